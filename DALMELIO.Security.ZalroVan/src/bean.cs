/*
 * Defines the JSON shapes exchanged with the local service. It also includes a check for whether
 * that service's Windows service is running. Serialized request keys are exactly the property
 * names, so renaming a property changes what the service receives. Each response type wraps its
 * payload in a `code`/`data`/`message` envelope. HttpHelper reads only `data`, and a missing
 * `data` there causes an exception that is caught and logged.
 */
using System;
using System.ServiceProcess;

namespace DALMELIO.Security.ZalroVan
{
    #region 获取版本信息接口数据结构
        
    public class VersionResp
    {
        public int code { get; set; }
        public VersionObj data { get; set; }
        public string message { get; set; }
    }

    public class VersionObj
    {
        public string version { get; set; }
    }
    #endregion

    #region 获取版本证书信息的数据结构

    public class CaInfoResp
    {
        public int code { get; set; }
        public CaInfoObj data { get; set; }
        public string message { get; set; }
    }

    public class CaInfoObj
    {
        /// <summary>
        /// Filled from the certificate-info reply. HttpHelper reads only `certSN` and `unitName`
        /// from it.
        /// </summary>
        public string certBase64 { get; set; }
        public string keySN { get; set; }
        public string certSN { get; set; }
        public string certId { get; set; }
        public string unitName { get; set; }
        public long validityStartDate { get; set; }
        public long validityEndDate { get; set; }
        public string subjectDN { get; set; }
        public string subjectCN { get; set; }
       
    }
    #endregion

    #region 数字签名接口的数据结构

    public class SignMsgReq
    {
        /// <summary>
        /// Holds the string passed to HttpHelper.EncryptString.
        /// </summary>
        public string strSrcData { get; set; }
    }

    public class SignMsgResp
    {
        public int code { get; set; }
        public SignMsObj data { get; set; }
        public string message { get; set; }
    }

    public class SignMsObj
    {
        /// <summary>
        /// The value HttpHelper.EncryptString returns.
        /// </summary>
        public string certSigned { get; set; }
    }

    #endregion

    #region 验证数字签名的数据结构
    public class VerifySignMsgReq
    {
        public string strSignature { get; set; }
        public string strSrcData { get; set; }
    }

    public class VerifySignMsgResp
    {
        public int code { get; set; }
        public SignMsObj data { get; set; }
        public string message { get; set; }
    }

    public class VerifySignMsgObj
    {
        public Boolean certSigned { get; set; }
    }
    #endregion

    #region 文件加密接口数据结构

   
    public class EncryptFileReq
    {
        /// <summary>
        /// Paths only: the service receives no file contents.
        /// </summary>
        public string inFile { get; set; }
        public string outFile { get; set; }
    }

    public class EncryptFileResp
    {
        public int code { get; set; }
        public EncryptFileObj data { get; set; }
        public string message { get; set; }
    }

    public class EncryptFileObj
    {
        /// <summary>
        /// SecurityService.EncryptFile returns this value, and DecryptFileReq.certCipher must send
        /// it back to decrypt the same file.
        /// </summary>
        public string certCipher { get; set; }
    }
    #endregion

    #region 文件解密接口数据结构

    public class DecryptFileReq
    {
        public string inFile { get; set; }
        public string outFile { get; set; }
        /// <summary>
        /// An empty value is rejected by SecurityService.DecryptFile before this request is built.
        /// </summary>
        public string certCipher { get; set; }
    }

    public class DecryptFileResp
    {
        public int code { get; set; }
        public DecryptFileObj data { get; set; }
        public string message { get; set; }
    }

    public class DecryptFileObj
    {
        /// <summary>
        /// A false here makes SecurityService.DecryptFile throw.
        /// </summary>
        public Boolean result { get; set; }
    }
    #endregion

    //CA 服务
    public class ServiceCheck
    {
        /// <summary>
        /// Compared with == against each service name, so the match is exact and case-sensitive.
        /// </summary>
        public static string caServiceName = "lnwlqd";
        /// <summary>
        /// 判断 CA服务是否存在
        /// </summary>
        public static bool CheckCaServiceExist()
        {
            // Lists services on the local machine. The first service whose name matches decides
            // the result: true only when its status is Running. Any other status, such as
            // StartPending, returns false. If no service has the name, the method returns false.
            ServiceController[] services = ServiceController.GetServices();
            foreach (var sv in services)
            {
                if (sv.ServiceName == caServiceName)
                {
                    if (sv.Status == ServiceControllerStatus.Running)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return false;
        }
    }
}
