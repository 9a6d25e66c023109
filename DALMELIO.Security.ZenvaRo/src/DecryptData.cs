/*
 * Holds the request and response shapes for the TG_DecryptData method call that
 * HttpHelper.DecryptString serializes and parses with Json.NET. The request nests a MethodCall
 * holding the caller handle, the function name and a positional parameter list. After
 * serialization, HttpHelper rewrites the PARAMS key to lowercase in the text. The response carries
 * an errorCode, and receiverInfo is read only when that code is 0.
 */
using System.Collections.Generic;

namespace DALMELIO.Security.ZenvaRo
{
    #region Request
    public class DecryptDataRequest
    {
        public string usercode { get; set; }

        /// <summary>
        /// This is a public field, and Json.NET serializes it like a property; it starts non-null
        /// so callers can set caller straight away.
        /// </summary>
        public DecryptDataMethodCall MethodCall = new DecryptDataMethodCall();
    }

    public class DecryptDataMethodCall
    {
        public string caller { get; set; }

        public string function { get; set; } = "TG_DecryptData";

        /// <summary>
        /// Starts empty, unlike the lists in the init and cert-list calls, so DecryptString must
        /// add the single envelope parameter itself.
        /// </summary>
        public List<DecryptDataMethodCallParams> PARAMS = new List<DecryptDataMethodCallParams>();
    }

    public class DecryptDataMethodCallParams
    {
        public string value { get; set; }

        /// <summary>
        /// Every parameter is tagged BSTR, even one whose value carries nested JSON text.
        /// </summary>
        public string type { get; set; } = "BSTR";
    }
    #endregion

    #region Response
    public class DecryptDataResponce
    {
        /// <summary>
        /// 参数类型
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// 返回体
        /// </summary>
        public DecryptDataResponceValue value { get; set; }
    }

    public class DecryptDataResponceValue
    {
        /// <summary>
        /// 错误码，0:成功非零失败
        /// </summary>
        public int errorCode { get; set; }

        /// <summary>
        /// 错误消息
        /// </summary>
        public string errorMsg { get; set; }

        /// <summary>
        /// 接收者信息
        /// </summary>
        public DecryptDataResponceReceiverInfo receiverInfo { get; set; }

        /// <summary>
        /// 接入协议版本号
        /// </summary>
        public int version { get; set; }
    }

    /// <summary>
    /// 接收者信息
    /// </summary>
    public class DecryptDataResponceReceiverInfo
    {
        /// <summary>
        /// CA商类型代码
        /// </summary>
        public string CAType { get; set; }

        /// <summary>
        /// 描述信息，在加密时指定，解密原样返回，UTF-16编码，一个GBK汉字占两个字符，调用方要依据描述信息确定解密使用的私钥
        /// </summary>
        public string description { get; set; }

        /// <summary>
        /// 加密证书序列号，调用方要依据此加密证书序列号确定解密使用的私钥
        /// </summary>
        public string encCertSN { get; set; }

        /// <summary>
        /// 解密得到的原始数据并进行base64编码
        /// </summary>
        public string outDataB64 { get; set; }

        /// <summary>
        /// CA商名称
        /// </summary>
        public string providerName { get; set; }
    }
    #endregion
}
