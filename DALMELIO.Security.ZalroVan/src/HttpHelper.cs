/*
 * Calls a local HTTPS service with JSON POST requests and pulls single fields out of its replies.
 * Each public wrapper fills a request type from bean.cs, serializes it with Newtonsoft.Json, sends
 * it through HttpPost to one of the static paths under m_Ca_Host, and deserializes the reply into
 * the matching response type. Only the `data` part of the reply is read. If the reply is empty the
 * wrapper returns its starting value (empty string or false). Any exception, including a missing
 * `data` object, is logged through Logger and turned into an empty string or false, so callers
 * never see it.
 */
using System;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.IO;
using System.Net.Security;
using Newtonsoft.Json;
using System.Windows;
using System.Windows.Forms;

namespace DALMELIO.Security.ZalroVan
{
    public class HttpHelper
    {
        //接口地址
        public static String m_Ca_Host = "https://localhost:9998";
        /// <summary>
        /// Each path is appended to m_Ca_Host by HttpPost. GetCAName and GetCertSerial share the
        /// certificate-info path. These fields are static and writable, so changing one affects
        /// every later call in the process.
        /// </summary>
        public static String m_Ca_Api_Version = "/qd/getVersion";
        public static String m_Ca_Api_CaInfo = "/qd/getCertInfo";
        public static String m_Ca_Api_Sign = "/qd/signMsg";
        public static String m_Ca_Api_VerifySign = "/qd/verifyMsgSignature";
        public static String m_Ca_Api_encriptFile = "/qd/encryptFile";
        public static String m_Ca_Api_decryptFile = "/qd/decryptFile";

        public static string HttpPost(string urlPath, string host, string jsonParam)
        {
            //访问方式
            String contentType = "application/json;charset=UTF-8";
            String method = "POST";
            String accept = "*/*";
            //创建请求
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(host + urlPath);
            byte[] bytes = null;
            //处理参数
            if (string.IsNullOrEmpty(jsonParam))
            {
                // A null or empty parameter still gets a zero-length body, so the stream write
                // below always matches ContentLength.
                bytes = new byte[0];
            }
            else
            {
                bytes = Encoding.UTF8.GetBytes(jsonParam);
            }

            request.ContentType = contentType;
            // ContentLength must be set before GetRequestStream and must equal the number of bytes
            // written.
            request.ContentLength = bytes.Length;
            request.Accept = accept;
            request.Method = method;
            //设置请求超时时间
            request.Timeout = 120000;
            // Both limits are 120000 ms, which is two minutes. Timeout covers getting the request
            // stream and the response; ReadWriteTimeout covers each read or write on those
            // streams.
            request.ReadWriteTimeout = 120000;
            //入参
            request.GetRequestStream().Write(bytes, 0, bytes.Length);
            //返回值类型
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            // The body is decoded as UTF-8 whatever charset the response header names.
            StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
            string responseContent = reader.ReadToEnd();

            reader.Close();
            response.Close();
            request.Abort();

            return responseContent;
        }

        /// <summary>
        /// Posts an empty body and returns `data.version`. It returns an empty string if the reply
        /// is empty or if anything fails.
        /// </summary>
        public static string GetVersion()
        {
            string version = string.Empty;
            try
            {
                string responseContent = HttpPost(m_Ca_Api_Version, m_Ca_Host, string.Empty);

                if (!string.IsNullOrEmpty(responseContent))
                {
                    VersionResp vResp = JsonConvert.DeserializeObject<VersionResp>(responseContent);

                    version = vResp.data.version;
                }
            }
            catch (System.Exception ex)
            {
                Logger.WriteLog(string.Format("获取辽宁网联CA信息错误，无法获取版本号数据:{0}", ex.Message));
                return string.Empty;
            }

            return version;
        }

        /// <summary>
        /// Asks the certificate-info path and returns `data.unitName`. It returns an empty string
        /// on an empty reply or any failure.
        /// </summary>
        public static string GetCAName()
        {
            string companyName = string.Empty;
            try
            {
                string responseContent = HttpPost(m_Ca_Api_CaInfo, m_Ca_Host, string.Empty);

                if (!string.IsNullOrEmpty(responseContent))
                {
                    CaInfoResp caInfoResp = JsonConvert.DeserializeObject<CaInfoResp>(responseContent);

                    companyName = caInfoResp.data.unitName;
                }
            }
            catch (System.Exception ex)
            {
                Logger.WriteLog(string.Format("获取辽宁网联CA信息错误，无法获取企业中文名称:{0}", ex.Message));
                return string.Empty;
            }

            return companyName;
        }

        /// <summary>
        /// Sends its own request to the same path as GetCAName and returns `data.certSN` instead,
        /// so each call makes a new round trip.
        /// </summary>
        public static string GetCertSerial()
        {
            string certSn = string.Empty;
            try
            {
                string responseContent = HttpPost(m_Ca_Api_CaInfo, m_Ca_Host, string.Empty);
                if (!string.IsNullOrEmpty(responseContent))
                {
                    CaInfoResp caInfoResp = JsonConvert.DeserializeObject<CaInfoResp>(responseContent);

                    certSn = caInfoResp.data.certSN;

                }
            }
            catch (System.Exception ex)
            {
                Logger.WriteLog(string.Format("获取辽宁网联CA信息错误，无法获取加密证书序列号:{0}", ex.Message));
                return string.Empty;
            }

            return certSn;
        }

        /// <summary>
        /// Puts the given string into `strSrcData`, posts it to the signing path, and returns
        /// `data.certSigned` from the reply.
        /// </summary>
        public static string EncryptString(string key)
        {
            string certSN = string.Empty;
            try
            {
                SignMsgReq signMsgReq = new SignMsgReq();
                signMsgReq.strSrcData = key;
                string requestContent = JsonConvert.SerializeObject(signMsgReq);

                string responseContent = HttpPost(m_Ca_Api_Sign, m_Ca_Host, requestContent);
                if (!string.IsNullOrEmpty(responseContent))
                {
                    SignMsgResp signMsgResp = JsonConvert.DeserializeObject<SignMsgResp>(responseContent);

                    certSN = signMsgResp.data.certSigned;

                }
            }
            catch (System.Exception ex)
            {
                Logger.WriteLog(string.Format("获取辽宁网联CA信息错误，无法进行数据签名加密:{0}", ex.Message));
                return string.Empty;
            }

            return certSN;
        }

        /// <summary>
        /// The request carries only the two file paths, not the file contents. The returned
        /// `data.certCipher` is the envelope that DecryptFile later needs to restore the file.
        /// </summary>
        public static string EncryptFile(string srcFile, string destFile)
        {
            string envelop = string.Empty;
            try
            {
                EncryptFileReq EncryptFileReq = new EncryptFileReq();
                EncryptFileReq.inFile = srcFile;
                EncryptFileReq.outFile = destFile;
                string requestContent = JsonConvert.SerializeObject(EncryptFileReq);

                string responseContent = HttpPost(m_Ca_Api_encriptFile, m_Ca_Host, requestContent);
                if(!string.IsNullOrEmpty(responseContent))
                {
                    EncryptFileResp encryptFileResp = JsonConvert.DeserializeObject<EncryptFileResp>(responseContent);

                    envelop = encryptFileResp.data.certCipher;

                }
            }
            catch (System.Exception ex)
            {
                Logger.WriteLog(string.Format("获取辽宁网联CA信息错误，无法进行文件加密:{0}", ex.Message));
                return string.Empty;
            }

            return envelop;
        }

        /// <summary>
        /// Sends both paths plus the envelope from an earlier EncryptFile and returns
        /// `data.result`. It logs its inputs before the call and the raw reply after it.
        /// </summary>
        public static bool DecryptFile(string src, string dest, string certCipher)
        {
            try
            {
                Logger.WriteLog(string.Format("源文件:{0}，目标文件{1}，数字信封{2}", src, dest, certCipher));

                DecryptFileReq DecryptFileReq = new DecryptFileReq();
                DecryptFileReq.inFile = src;
                DecryptFileReq.outFile = dest;
                DecryptFileReq.certCipher = certCipher;
                string requestContent = JsonConvert.SerializeObject(DecryptFileReq);

                String responseContent = HttpPost(m_Ca_Api_decryptFile, m_Ca_Host, requestContent);
                Logger.WriteLog(String.Format("签章服务返回:{0}", responseContent));

                if (!string.IsNullOrEmpty(responseContent))
                {
                    DecryptFileResp decryptFileResp = JsonConvert.DeserializeObject<DecryptFileResp>(responseContent);

                    return decryptFileResp.data.result;
                }
            }
            catch (System.Exception ex)
            {
                Logger.WriteLog(string.Format("获取辽宁网联CA信息错误，无法进行文件预解密验证:{0}", ex.Message));
                return false;
            }

            // Reached only when the reply body is empty.
            return false;
        }
    }
}
