/*
 * Holds the request and response shapes for the TG_EncryptData call made by
 * HttpHelper.EncryptString. The parameter list is positional: the plaintext key goes first. The
 * second entry's value is the receiver object below serialized to JSON, so a JSON string is
 * embedded inside the JSON request. The reply returns a Base64 digital envelope, which is read
 * only when errorCode is 0.
 */
using System.Collections.Generic;

namespace DALMELIO.Security.ZenvaRo
{
    #region Request
    public class EncryptDataRequest
    {
        public string usercode { get; set; }

        public EncryptDataMethodCall MethodCall = new EncryptDataMethodCall();
    }

    public class EncryptDataMethodCall
    {
        public string caller { get; set; }

        public string function { get; set; } = "TG_EncryptData";

        /// <summary>
        /// Empty on construction; EncryptString appends the key and then the receiver JSON, and
        /// that list order is the order the service receives them in.
        /// </summary>
        public List<EncryptDataMethodCallParams> PARAMS = new List<EncryptDataMethodCallParams>();
    }

    public class EncryptDataMethodCallParams
    {
        public string value { get; set; }

        public string type { get; set; } = "BSTR";
    }

    /// <summary>
    /// Never sent as an object; it is serialized on its own, and the resulting text becomes the
    /// string value of the second parameter.
    /// </summary>
    public class EncryptDataMethodCallParamsValue
    {
        /// <summary>
        /// 接入协议版本号
        /// </summary>
        public int version { get; set; } = 6;

        /// <summary>
        /// 接收者信息
        /// </summary>
        public List<Receiver> receiverList = new List<Receiver>();
    }

    /// <summary>
    /// 接收者信息
    /// </summary>
    public class Receiver
    {
        /// <summary>
        /// 证书base64
        /// </summary>
        public string encCertB64 { get; set; }


        /// <summary>
        /// CA商名称或ID号
        /// </summary>
        public string providerName { get; set; } = "浙江CA";

        /// <summary>
        /// 0:CA模式，1:TSS模式，2:金盘CA模式
        /// </summary>
        public string CAType { get; set; } = "0";

        /// <summary>
        /// 加密证书描述信息
        /// </summary>
        public string description { get; set; } = "";
    }
    #endregion

    #region Response
    /// <summary>
    /// Parsed from the raw reply body. If value is absent, reading value.errorCode throws and
    /// EncryptString's catch turns that into an empty string.
    /// </summary>
    public class EncryptDataResponce
    {
        /// <summary>
        /// 参数类型
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// 返回体
        /// </summary>
        public EncryptDataResponceValue value { get; set; }
    }

    /// <summary>
    /// 返回体
    /// </summary>
    public class EncryptDataResponceValue
    {
        /// <summary>
        /// 数字信封base64
        /// </summary>
        public string digitalEnvelopeB64 { get; set; }

        /// <summary>
        /// 错误码，0:成功非零失败
        /// </summary>
        public int errorCode { get; set; }

        /// <summary>
        /// 错误消息
        /// </summary>
        public string errorMsg { get; set; }
    }
    #endregion
}
