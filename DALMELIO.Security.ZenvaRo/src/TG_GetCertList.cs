/*
 * Holds the request and response shapes for the TG_GetCertList call shared by HttpHelper's four
 * certificate getters. Building a request fills in the caller handle and one empty BSTR parameter,
 * and the getters place the serialized filter object in it. The reply is parsed into a list of
 * certificate records, and the getters read only the first one.
 */
using System.Collections.Generic;

namespace DALMELIO.Security.ZenvaRo
{
    #region Request
    public class GetCertListRequest
    {
        public string usercode { get; set; }

        public GetCertListMethodCall MethodCall = new GetCertListMethodCall();

        /// <summary>
        /// The caller passed here is copied into MethodCall.caller and should be a handle already
        /// initialized by InitCAPlugin.
        /// </summary>
        public GetCertListRequest(string caller)
        {
            this.MethodCall.caller = caller;
        }
    }

    public class GetCertListMethodCall
    {
        public string caller { get; set; }

        public string function { get; set; } = "TG_GetCertList";

        public List<GetCertListMethodCallParams> PARAMS = new List<GetCertListMethodCallParams>();

        public GetCertListMethodCall()
        {
            // Pre-adding one parameter lets the getters assign PARAMS[0].value directly.
            PARAMS.Add(new GetCertListMethodCallParams());
        }
    }

    public class GetCertListMethodCallParams
    {
        public string value { get; set; }

        public string type { get; set; } = "BSTR";
    }

    /// <summary>
    /// Serialized separately and stored as the string value of PARAMS[0]; the getters always send
    /// these defaults, so the filter is empty.
    /// </summary>
    public class GetCertListMethodCallParamsValue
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
        /// 签章过滤条件,字符串格式，分多组过滤条件，每组过滤条件的键值对用(;)隔开，多组过滤条件用&&隔开，&&前后有空格表示选择全部符合条件的证书，不加空格表示只要一个符合条件的证书。无过滤条件时，该方法返回所有符合条件的证书
        /// </summary>
        public string filterCondition { get; set; } = "";
    }
    #endregion

    #region Response
    public class GetCertListResponse
    {
        public string type { get; set; } = "BSTR";

        /// <summary>
        /// When the reply omits value or certData, these defaults keep them non-null, so the
        /// getters' Count check sees 0 instead of throwing. An explicit null in the JSON still
        /// replaces them.
        /// </summary>
        public GetCertListResponseValue value { get; set; } = new GetCertListResponseValue();
    }

    public class GetCertListResponseValue
    {
        public int errorCode { get; set; }
        public string errorMsg { get; set; }

        /// <summary>
        /// A public field, which Json.NET fills like a property.
        /// </summary>
        public List<GetCertListResponseValueCertData> certData = new List<GetCertListResponseValueCertData>();
    }

    /// <summary>
    /// HttpHelper reads four of these fields, certSubjectCn, encryptCertBase64, certDerPubkey and
    /// certSerial, each from the first entry only.
    /// </summary>
    public class GetCertListResponseValueCertData
    {
        /// <summary>
        /// Json.NET matches members by name, so members absent from the reply stay null, or 0 for
        /// this int.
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
        public string encryptCertBase64 { get; set; }
        public string ukeySN { get; set; }
    }
    #endregion
}
