/*
 * Holds the request and response shapes for the TG_InitCAPlugin call, which must succeed for a
 * caller handle before certificate or envelope calls use it. The request constructor fills in the
 * caller, and the MethodCall constructor adds one empty parameter. InitCAPlugin then sets that
 * parameter to the serialized settings object. The reply is parsed into a small common error-code
 * shape.
 */
using System.Collections.Generic;

namespace DALMELIO.Security.ZenvaRo
{
    #region Request
    public class InitCAPluginRequest
    {
        public string usercode { get; set; }

        public InitCAPluginMethodCall MethodCall = new InitCAPluginMethodCall();

        /// <summary>
        /// The caller must be the handle returned by GetInterface.
        /// </summary>
        public InitCAPluginRequest(string caller)
        {
            this.MethodCall.caller = caller;
        }
    }

    public class InitCAPluginMethodCall
    {
        public string caller { get; set; }

        public string function { get; set; } = "TG_InitCAPlugin";

        public List<InitCAPluginMethodCallParams> PARAMS = new List<InitCAPluginMethodCallParams>();

        public InitCAPluginMethodCall()
        {
            // This single pre-added parameter is what lets InitCAPlugin assign PARAMS[0].value
            // without adding anything.
            PARAMS.Add(new InitCAPluginMethodCallParams());
        }
    }

    public class InitCAPluginMethodCallParams
    {
        public string value { get; set; }

        public string type { get; set; } = "BSTR";
    }

    /// <summary>
    /// Serialized on its own and sent as the string value of PARAMS[0]; InitCAPlugin always sends
    /// these defaults.
    /// </summary>
    public class InitCAPluginMethodCallParamsValue
    {
        /// <summary>
        /// CA商。仅TG_EncryptData和TG_DecryptData源参数和TG_SetPin、TG_UnLockReferPin目标参数使用优先使用该参数，如果不传会自动选择插件机器里面插入的CA，只有证书列表中出现一种CA证书时使用
        /// </summary>
        public string providerName { get; set; } = "浙江CA";


        /// <summary>
        /// 0没有CA根服务端证书模式，1本CA的CA根服务端证书模式，2other CA的CA根服务端证书模式
        /// </summary>
        public string CAType { get; set; } = "0";

        /// <summary>
        /// 初始化参数,字符串格式，暂时只有云证书方式这个参数才有用
        /// </summary>
        public string initInfo { get; set; } = "";
    }

    /// <summary>
    /// 云签名初始化信息
    /// </summary>
    public class InitCAPluginMethodCallParamsValueInitInfo
    {
        public string Host { get; set; }
        public string appId { get; set; }

        /// <summary>
        /// 批量签名文件URL下载超时时间
        /// </summary>
        public int BatchFileTimeOut { get; set; } = 10;

        /// <summary>
        /// 授权码有效时间，客户端的验证授权码接口的有效时长比此参数长10分钟
        /// </summary>
        public int AuthCodeTime { get; set; } = 600;

        /// <summary>
        /// 是否使用双证书方案
        /// </summary>
        public int useDoubleCertFlag { get; set; } = 0;

        /// <summary>
        /// OAuth2.0认证方式(AUTH_MODE_PWD)和云应用认证方式(AUTH_MODE_CLOUDAPP)传" "即可；OAuth2.0认证(AUTH_MODE_OAUTH)方式传授权码；临时授权（AUTH_MODE_RANDOM）方式不传，该参数后续版本将统一使用json格式，临时授权码方式暂时不支持使用显示印章和短信验证，无OAuth2.0认证方式(AUTH_MODE_PWD)时需拷贝js引用的金格云验证文件到webserver目录下
        /// </summary>
        public string loginInfo { get; set; } = "";
    }
    #endregion

    #region Response
    /// <summary>
    /// Parsed from InitCAPlugin's reply; only value.errorCode is examined.
    /// </summary>
    public class CommonResponseMsg
    {
        public string type { get; set; }

        /// <summary>
        /// Because value is pre-initialized, a reply with no value member still yields an object
        /// whose errorCode is 0.
        /// </summary>
        public CommonResponseMsgValue value { get; set; } = new CommonResponseMsgValue();
    }

    public class CommonResponseMsgValue
    {
        public int errorCode { get; set; }
        public string errorMsg { get; set; }
    }
    #endregion
}
