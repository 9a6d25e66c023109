/*
 * Signs, verifies, encrypts and decrypts files through the RS_CertSafeClass control's cloud calls,
 * which are gated by a login session. Every control reply is JSON checked by Result, which throws
 * on any code other than 0000 and otherwise hands back the data part. Token runs the cloud login
 * once and caches the transid and token pair until Close logs out and clears them. Files are
 * encrypted locally with a random AES key, and only that key is wrapped in an envelope for the
 * session's certificate; decryption asks the cloud to unwrap it.
 */
using System;
using DALMELIO.Framework;
using DALMELIO.Security.OneKeyDecrypt;
using Newtonsoft.Json.Linq;
using RS_CertSafeLib;

namespace DALMELIO.Security.Telphone
{
    /// <summary>
    /// 瑞术移动CA（手机盾）客户端类：通过瑞术控件的云端接口，由手机扫码授权后签名、解密
    /// </summary>
    public class SecurityService : ISecurity
    {
        private readonly RS_CertSafeClass rcSafeClass = new RS_CertSafeClass();
        private readonly CommonlyControl commonly = new CommonlyControl();

        /// <summary>
        /// transid and token belong together: Token sets both, Close clears both, and the cloud
        /// calls below pass them as a pair.
        /// </summary>
        private string transid = string.Empty;
        private string token = string.Empty;
        /// <summary>
        /// Holds the key from the last EncryptFile call so the caller can read it afterwards; it
        /// stays empty until then.
        /// </summary>
        private string symmetricKey = string.Empty;

        /// <summary>
        /// 对称密钥
        /// </summary>
        public string SymmetricKey
        {
            get { return symmetricKey; }
        }

        /// <summary>
        /// 手机扫码登录授权，取得令牌；同一会话内只扫码一次
        /// </summary>
        private string Token
        {
            get
            {
                // An empty token means no session yet, or Close has run, so the login runs here;
                // later reads reuse the token without another authorisation.
                if (string.IsNullOrEmpty(token))
                {
                    // A fresh transid for each login; the auth request and the token fetch must
                    // use the same one.
                    transid = commonly.NewTransid();
                    Result(rcSafeClass.RS_CloudLoginAuth(transid));
                    // If either step returns a non-0000 code, Result throws and token stays empty,
                    // so the next read retries the whole login.
                    token = Convert.ToString(Result(rcSafeClass.RS_CloudGetAuth(transid))["token"]);
                }
                return token;
            }
        }

        /// <summary>
        /// 控件返回 {code, msg, data}，"0000" 为成功
        /// </summary>
        private static JToken Result(string json)
        {
            JObject result = JObject.Parse(json);
            // Compared as a string, so a reply with no code becomes "" through Convert.ToString
            // and also counts as a failure.
            if (Convert.ToString(result["code"]) != "0000")
            {
                throw new Exception("瑞术移动CA：" + Convert.ToString(result["msg"]));
            }
            return result["data"];
        }

        private string Cert()
        {
            // Token is read first because it sets transid; passing transid before the login ran
            // would send an empty value.
            string t = Token;
            return Convert.ToString(Result(rcSafeClass.RS_CloudGetCertBase64(transid, t))["certBase64"]);
        }

        public string SignFile(string file)
        {
            string t = Token;
            // The file's MD5 hash, not its content, is what gets sent for signing.
            Result(rcSafeClass.RS_CloudSignByP7(SecurityHelper.MD5FileHash(file), "", transid, t));
            // The signed message comes back from a second call keyed by the same transid.
            return Convert.ToString(Result(rcSafeClass.RS_CloudGetSignResult(transid))["signdMsg"]);
        }

        public bool VerifySignFile(string file, string sign, string pkey)
        {
            // Needs no Token, so verification never triggers the login.
            JObject result = JObject.Parse(rcSafeClass.RS_VerifySignByP7(SecurityHelper.MD5FileHash(file), sign, "1"));
            // Valid only when the control accepts the signature and the certificate it reports
            // equals pkey exactly as base64 text.
            return Convert.ToString(result["code"]) == "0000" && Convert.ToString(result["data"]["certBase64"]) == pkey;
        }

        /// <summary>
        /// 随机密钥对称加密文件，手机证书封装密钥，返回数字信封
        /// </summary>
        public string EncryptFile(string source, string dest)
        {
            // A fresh key on each call replaces the previous one, so SymmetricKey always matches
            // the latest encrypted file.
            symmetricKey = SecurityHelper.GetRandom(128);
            SecurityHelper_AES.AESEncryptFile(source, dest, symmetricKey);
            // Cert() may trigger the login here, after the file has already been written encrypted
            // to dest.
            return Convert.ToString(Result(rcSafeClass.RS_CloudEncryptDataByDigitalEnvelope(symmetricKey, Cert()))["encDataStr"]);
        }

        /// <summary>
        /// 手机解开数字信封，解密文件
        /// </summary>
        public void DecryptFile(string source, string dest, string envelope)
        {
            // Read before the call so that transid is already set when it is passed.
            string t = Token;
            // dataStr is the unwrapped AES key that EncryptFile put into the envelope.
            string key = Convert.ToString(Result(rcSafeClass.RS_CloudDecryptDataByDigitalEnvelope(envelope, string.Empty, transid, t))["dataStr"]);
            SecurityHelper_AES.AESDecryptFile(source, dest, key);
        }

        /// <summary>
        /// 退出云端授权
        /// </summary>
        public void Close()
        {
            // Logs out only when a session exists; both fields are cleared regardless, so the next
            // Token read logs in again.
            if (!string.IsNullOrEmpty(token))
            {
                rcSafeClass.RS_CloudLogoutAuth(token);
            }
            token = string.Empty;
            transid = string.Empty;
        }

        public string GetIssuer()
        {
            return "瑞术移动CA";
        }

        public string GetCAName()
        {
            // Each of these queries calls Cert() again, so every call fetches the certificate from
            // the cloud anew.
            return Convert.ToString(Result(rcSafeClass.RS_GetCertInfo(Cert(), "56"))["info"]);
        }

        public string GetCASerial()
        {
            // The serial and both public keys all come from the one certificate, so the sign and
            // encrypt values are identical.
            return GetSignCertSN();
        }

        public string GetPublicSignKey()
        {
            return Cert();
        }

        public string GetPublicEncryptKey()
        {
            return Cert();
        }

        public string GetSignCertSN()
        {
            return Convert.ToString(Result(rcSafeClass.RS_GetCertInfo(Cert(), "2"))["info"]);
        }

        public string GetEncryptCertSN()
        {
            return GetSignCertSN();
        }
    }
}
