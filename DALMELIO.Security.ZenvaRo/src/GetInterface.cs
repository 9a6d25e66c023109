/*
 * Holds the shapes for the GetInterface call, whose reply value string is the caller handle that
 * every later method call carries.
 */
namespace DALMELIO.Security.ZenvaRo
{
    #region Request
    public class GetInterfaceRequest
    {
        public string usercode { get; set; }

        public GetInterface GetInterface { get; set; } = new GetInterface();
    }

    public class GetInterface
    {
        public string progid { get; set; } = "TGCertMgrCtrl";

        /// <summary>
        /// Serialized under the key INTERFACE, then renamed to interface by text replacement in
        /// GetCaller.
        /// </summary>
        public string INTERFACE { get; set; } = "0DADE507-64D6-4306-956A-2ED144FF0ED1";
    }


    #endregion

    #region Response
    public class GetInterfaceResponse
    {
        public string type { get; set; }

        public string value { get; set; }
    }
    #endregion
}
