/*
 * Plain data types for messages exchanged with a certificate plug-in. Each request pairs a
 * usercode with a MethodCall that holds a function name, a caller and a PARAMS list of value/type
 * entries whose type defaults to BSTR. Payloads travel only as strings in those value fields, and
 * the request types do not reference the separate ...Value classes, so a caller must turn them
 * into text. Responses hold a type plus a value object carrying errorCode and errorMsg. Init and
 * cert-list calls preload one empty parameter, while encrypt and decrypt calls start with an empty
 * PARAMS list.
 */
using System.Collections.Generic;

namespace DALMELIO.Signature.MobileESign
{
    /// <summary>
    /// Certificate attributes are all kept as strings, including the validity bounds in
    /// certNotbefore and certAfter; a timeStamp holds one of these.
    /// </summary>
    public class certDetail
    {
        public string certVersion { get; set; }
        public string certSerial { get; set; }
        public string certIssuerC { get; set; }
        public string certIssuerO { get; set; }
        public string certIssuerOu { get; set; }
        public string certIssuerS { get; set; }
        public string certIssuerCn { get; set; }
        public string certIssuerL { get; set; }
        public string certNotbefore { get; set; }
        public string certAfter { get; set; }
        public string certSubjectC { get; set; }
        public string certSubjectO { get; set; }
        public string certSubjectOu { get; set; }
        public string certSubjectS { get; set; }
        public string certSubjectCn { get; set; }
        public string certSubjectL { get; set; }
        public string certIssuerDn { get; set; }
        public string certSubjectDn { get; set; }
        public string certDerPubkey { get; set; }
    }

    public class verifyMsg
    {
        public int isCovertWholeDoc { get; set; }
        public int isSignatureVerify { get; set; }
        public string exceptionMsg { get; set; }
    }

    public class timeStamp
    {
        public string signTime { get; set; }
        public string certB64 { get; set; }
        public int isRefDoc { get; set; }
        public certDetail certDetail { get; set; }
    }

    public class GetInterfaceRequest
    {
        public string usercode { get; set; }
        /// <summary>
        /// Initialized inline, so a new request already carries the fixed progid and interface
        /// identifier and only usercode needs setting.
        /// </summary>
        public GetInterface GetInterface { get; set; } = new GetInterface();
    }

    public class GetInterface
    {
        public string progid { get; set; } = "TGCertMgrCtrl";
        public string INTERFACE { get; set; } = "0DADE507-64D6-4306-956A-2ED144FF0ED1";
    }

    public class GetInterfaceResponse
    {
        public string type { get; set; }
        public string value { get; set; }
    }

    public class InitCAPluginRequest
    {
        /// <summary>
        /// Field initializers run before this body, so MethodCall already exists and only its
        /// caller is filled in; there is no parameterless constructor.
        /// </summary>
        public InitCAPluginRequest(string caller)
        {
            MethodCall.caller = caller;
        }

        public string usercode { get; set; }
        public InitCAPluginMethodCall MethodCall = new InitCAPluginMethodCall();
    }

    public class InitCAPluginMethodCall
    {
        public string caller { get; set; }
        public string function { get; set; } = "TG_InitCAPlugin";

        public List<InitCAPluginMethodCallParams> PARAMS = new List<InitCAPluginMethodCallParams>();
        
        /// <summary>
        /// Seeds exactly one parameter with a null value and type BSTR, so callers set
        /// PARAMS[0].value instead of adding an entry.
        /// </summary>
        public InitCAPluginMethodCall()
        {
            PARAMS.Add(new InitCAPluginMethodCallParams());
        }
    }

    public class InitCAPluginMethodCallParams
    {
        public string value { get; set; }
        public string type { get; set; } = "BSTR";
    }

    public class InitCAPluginMethodCallParamsValue
    {
        public string appId { get; set; }
        /// <summary>
        /// The defaults name a fixed provider and pass CAType "1" as a string, and initInfo and
        /// loginInfo default to empty strings rather than null.
        /// </summary>
        public string providerName { get; set; } = "招签宝";
        public string CAType { get; set; } = "1";
        public string initInfo { get; set; } = "";
        public string loginInfo { get; set; } = "";
    }

    /// <summary>
    /// These settings reach the init call only through the string initInfo field, so an instance
    /// has to be rendered to text before use.
    /// </summary>
    public class InitCAPluginMethodCallParamsValueInitInfo
    {
        public string Host { get; set; }
        public int BatchFileTimeOut { get; set; } = 10;
        public int AuthCodeTime { get; set; } = 600;
        public int useDoubleCertFlag { get; set; } = 0;
    }

    public class GetCertListRequest
    {
        /// <summary>
        /// Follows the init request's pattern: the constructor only stamps caller onto the
        /// pre-built MethodCall.
        /// </summary>
        public GetCertListRequest(string caller)
        {
            MethodCall.caller = caller;
        }

        public string usercode { get; set; }
        public GetCertListMethodCall MethodCall = new GetCertListMethodCall();
    }

    public class GetCertListMethodCall
    {
        public string caller { get; set; }
        public string function { get; set; } = "TG_GetCertList";

        public List<GetCertListMethodCallParams> PARAMS = new List<GetCertListMethodCallParams>();
        
        /// <summary>
        /// As with the init call, one empty BSTR parameter is pre-added for the caller to fill in.
        /// </summary>
        public GetCertListMethodCall()
        {
            PARAMS.Add(new GetCertListMethodCallParams());
        }
    }

    public class GetCertListMethodCallParams
    {
        public string value { get; set; }
        public string type { get; set; } = "BSTR";
    }

    public class GetCertListMethodCallParamsValue
    {
        public string providerName { get; set; } = "招签宝";
        public string CAType { get; set; } = "1";
        public string filterCondition { get; set; } = "";
    }

    /// <summary>
    /// Both value and its certData list are created up front, so a new instance has a non-null
    /// value with an empty certData list until something assigns otherwise.
    /// </summary>
    public class GetCertListResponse
    {
        public string type { get; set; } = "BSTR";
        public GetCertListResponseValue value { get; set; } = new GetCertListResponseValue();
    }

    public class GetCertListResponseValue
    {
        public int errorCode { get; set; }
        public string errorMsg { get; set; }
        public List<GetCertListResponseValueCertData> certData = new List<GetCertListResponseValueCertData>();
    }

    public class GetCertListResponseValueCertData
    {
        /// <summary>
        /// CAType is an int in returned certificate data but a string in the request payload
        /// classes and in DecryptDataResponceReceiverInfo.
        /// </summary>
        public int CAType { get; set; }
        public string ProviderName { get; set; }
        public string certAfter { get; set; }
        public string certBase64 { get; set; }
        public string certDerPubkey { get; set; }
        public string certIDNum { get; set; }
        public string certIssuerC { get; set; }
        public string certIssuerCn { get; set; }
        public string certIssuerDn { get; set; }
        public string certIssuerE { get; set; }
        public string certIssuerL { get; set; }
        public string certIssuerO { get; set; }
        public string certIssuerOu { get; set; }
        public string certIssuerS { get; set; }
        public string certNotbefore { get; set; }
        public string certSCCode { get; set; }
        public string certSerial { get; set; }
        public string certSignalg { get; set; }
        public string certSubjectC { get; set; }
        public string certSubjectCn { get; set; }
        public string certSubjectDn { get; set; }
        public string certSubjectE { get; set; }
        public string certSubjectGn { get; set; }
        public string certSubjectL { get; set; }
        public string certSubjectO { get; set; }
        public string certSubjectOu { get; set; }
        public string certSubjectPh { get; set; }
        public string certSubjectS { get; set; }
        public string certVersion { get; set; }
        /// <summary>
        /// Shares its name with Receiver.encPubKeyB64, the key by which an encryption receiver is
        /// addressed.
        /// </summary>
        public string encPubKeyB64 { get; set; }
        public string encryptCertBase64 { get; set; }
        public string userInfo { get; set; }
    }

    /// <summary>
    /// The init and cert-list requests have a constructor taking caller, but this one does not, and
    /// its method call adds no default parameter, so caller and every PARAMS entry must be set by
    /// hand.
    /// </summary>
    public class EncryptDataRequest
    {
        public string usercode { get; set; }

        public EncryptDataMethodCall MethodCall = new EncryptDataMethodCall();
    }

    public class EncryptDataMethodCall
    {
        public string caller { get; set; }
        public string function { get; set; } = "TG_EncryptData";

        public List<EncryptDataMethodCallParams> PARAMS = new List<EncryptDataMethodCallParams>();
    }

    public class EncryptDataMethodCallParams
    {
        public string value { get; set; }
        public string type { get; set; } = "BSTR";
    }

    public class EncryptDataMethodCallParamsValue
    {
        /// <summary>
        /// Defaults to version 6, an empty source hash string and no receivers; each Receiver added
        /// names one recipient public key.
        /// </summary>
        public int version { get; set; } = 6;
        public string srcFileSha256B64 { get; set; } = "";

        public List<Receiver> receiverList = new List<Receiver>();
    }

    public class Receiver
    {
        public string encPubKeyB64 { get; set; }
        /// <summary>
        /// Uses the same provider and CAType defaults as the init and cert-list payloads.
        /// </summary>
        public string providerName { get; set; } = "招签宝";
        public string CAType { get; set; } = "1";
        public string description { get; set; } = "";
    }

    public class EncryptDataResponce
    {
        public string type { get; set; }
        /// <summary>
        /// Not initialized, so value is null on a new instance, unlike CommonResponseMsg and
        /// GetCertListResponse.
        /// </summary>
        public EncryptDataResponceValue value { get; set; }
    }

    public class EncryptDataResponceValue
    {
        public string digitalEnvelopeB64 { get; set; }
        public int errorCode { get; set; }
        public string errorMsg { get; set; }
    }

    public class CommonResponseMsg
    {
        public string type { get; set; }
        /// <summary>
        /// Created inline, so errorCode reads as 0 and errorMsg as null on a fresh instance.
        /// </summary>
        public CommonResponseMsgValue value { get; set; } = new CommonResponseMsgValue();
    }

    public class CommonResponseMsgValue
    {
        public int errorCode { get; set; }
        public string errorMsg { get; set; }
    }

    public class DecryptDataRequest
    {
        public string usercode { get; set; }
        /// <summary>
        /// Has the same shape as the encrypt request: PARAMS starts empty and caller is unset.
        /// </summary>
        public DecryptDataMethodCall MethodCall = new DecryptDataMethodCall();
    }

    public class DecryptDataMethodCall
    {
        public string caller { get; set; }
        public string function { get; set; } = "TG_DecryptDigitalEnvelope";

        public List<DecryptDataMethodCallParams> PARAMS = new List<DecryptDataMethodCallParams>();
    }

    public class DecryptDataMethodCallParams
    {
        public string value { get; set; }
        public string type { get; set; } = "BSTR";
    }

    public class AppIdInfo
    {
        public string appId { get; set; }
    }

    public class DecryptDataResponce
    {
        public string type { get; set; }
        /// <summary>
        /// Null until assigned, as with the encrypt response.
        /// </summary>
        public DecryptDataResponceValue value { get; set; }
    }

    public class DecryptDataResponceValue
    {
        public int errorCode { get; set; }
        public string errorMsg { get; set; }
        public string outDataB64 { get; set; }
    }

    /// <summary>
    /// Mirrors Receiver's providerName, CAType and description, and adds outDataB64, the field name
    /// the decrypt response also uses.
    /// </summary>
    public class DecryptDataResponceReceiverInfo
    {
        public string CAType { get; set; }
        public string description { get; set; }
        public string outDataB64 { get; set; }
        public string providerName { get; set; }
    }
}
