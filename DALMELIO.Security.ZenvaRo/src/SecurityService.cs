/*
 * Implements the framework's security interfaces on top of HttpHelper, doing real work only
 * through the local service's envelope encryption. EncryptFile encrypts a file with a random
 * symmetric key, then wraps that key in a digital envelope for a certificate obtained from the
 * service. DecryptFile asks the service to open an envelope and decrypts the file with the result.
 * The Caller property fetches and initializes a caller handle on first use and keeps it for the
 * instance's life. Most signing and key members return fixed values or throw.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using DALMELIO.Framework;
using Newtonsoft.Json;
using DALMELIO.Security.OneKeyDecrypt;

namespace DALMELIO.Security.ZenvaRo
{
    public class SecurityService : ISecurity, IRegionService
    {
        /// <summary>
        /// 父窗体的句柄
        /// </summary>
        public IntPtr ParentHandle { set; get; }

        /// <summary>
        /// Created by the first EncryptFile call and reused by later calls on this instance, so
        /// every file encrypted by one instance shares a key.
        /// </summary>
        private string randomKey = string.Empty;

        private string pubKey = string.Empty;
        Form frm = new Form();
        public SecurityService()
        {
            // Half the working-area width and height, which puts the form's corner at the screen
            // centre.
            int x = Screen.PrimaryScreen.WorkingArea.Width / 2;
            int y = Screen.PrimaryScreen.WorkingArea.Height / 2;

            frm.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            frm.ShowInTaskbar = false;
            frm.TopMost = true;
            // The form is shown first, then shrunk to zero size and moved; it stays a top-most
            // window that does not appear in the taskbar.
            frm.Show();
            frm.Size = new Size(0, 0);
            frm.Location = new Point(x, y);
            frm.Opacity = 1;
        }

        private string caller = string.Empty;

        public string Caller
        {
            get
            {
                // An empty value means not yet fetched, so setting an empty string through the
                // setter forces a fresh fetch and initialization on the next read.
                if (string.IsNullOrEmpty(caller))
                {
                    var result = HttpHelper.GetCaller();
                    if (result == null)
                    {
                        throw new Exception("无法获得caller,请检查是否安装了金格驱动!");
                    }
                    // The handle is cached only after both GetInterface and plugin initialization
                    // succeed. After a failure, the next read retries both steps, and each failure
                    // surfaces here as an exception.
                    bool bView = HttpHelper.InitCAPlugin(result.value);
                    if (!bView)
                    {
                        throw new Exception("初始化金格插件失败!");
                    }
                    caller = result.value;
                }
                return caller;
            }
            set
            {
                caller = value;
            }
        }

        public string SignFile(string file)
        {
            return "数字签名";
        }

        public string EncryptByCert(string text)
        {
            throw new Exception("未实现该功能");
        }

        public string EncryptByCertKey(string text, string pkey)
        {
            throw new Exception("未实现该功能");
        }

        public string DecryptByCert(string text, string certid)
        {
            throw new Exception("未实现该功能");
        }

        public bool VerifySignFile(string file, string sign, string pkey)
        {
            return true;
        }

        public string SignMD5(string md5)
        {
            return string.Empty;
        }

        public bool VerifySignMD5(string md5, string sign, string key)
        {
            throw new Exception("未实现该功能");
        }

        public bool InitService(OpSort sort)
        {
            return true;
        }

        public bool VerifySignFile(string file, List<DALMELIO.Framework.CAItem> items)
        {
            return true;
        }

        public string EncryptFile(string source, string dest)
        {
            string ret = "";

            //1.初始化对称密钥
            if (string.IsNullOrEmpty(randomKey))
            {
                randomKey = SecurityHelper.GetRandom(128);
            }
            // The key handed to SecurityHelper_AES is the Base64 of the random string's
            // default-encoding bytes, and that same Base64 string is what gets enveloped and
            // exposed through SymmetricKey.
            byte[] bytekey = Encoding.Default.GetBytes(randomKey);
            string Base64KeyEncode = System.Convert.ToBase64String(bytekey);
            symmetricKey = Base64KeyEncode;
            //2.对称加密文件
            SecurityHelper_AES.AESEncryptFile(source, dest, Base64KeyEncode);


            //1.获取加密证书
            string encCert = HttpHelper.GetEncCert(Caller);
            // The encrypted file is already written to dest at this point, so a failure here or in
            // the envelope step throws after dest exists.
            if (string.IsNullOrEmpty(encCert))
            {
                throw new Exception("获取加密证书失败!");
            }

            //4.使用加密证书对称密钥 生成数字信封
            ret = HttpHelper.EncryptString(Base64KeyEncode, Caller, encCert);
            // EncryptString returns an empty string on any service or network failure, and this
            // check turns that into an exception.
            if (string.IsNullOrEmpty(ret))
            {
                throw new Exception("数字信封为空!");
            }
            Logger.WriteLog(string.Format("数字信封:{0}", ret));

            return ret;
        }

        private string symmetricKey = string.Empty;

        public string SymmetricKey
        {
            get
            {
                return symmetricKey;
            }
        }

        /// <summary>
        /// This overload performs no work.
        /// </summary>
        public void DecryptFile(string source, string dest, List<CAItem> items)
        {
        }

        public void DecryptFile(string source, string dest, string envelope)
        {
            //通过服务器解密 数字信封
            string ret = HttpHelper.DecryptString(envelope, Caller);
            // Any failure inside DecryptString arrives as an empty string and is reported here as
            // a missing symmetric key.
            if (string.IsNullOrEmpty(ret))
            {
                throw new Exception("对称密钥为空!");
            }
            SecurityHelper_AES.AESDecryptFile(source, dest, ret);
        }

        public void Close(bool sussess)
        {
        }

        public string GetIssuer()
        {
            return "E签宝CA";
        }

        public string GetCASerial()
        {
            return string.Empty;
        }

        public string GetCAName()
        {
            // Each call sends a full certificate-list request, since nothing is cached; reading
            // Caller can also throw.
            string retStr = HttpHelper.GetCAName(Caller);
            return retStr;
        }

        public string GetPublicSignKey()
        {
            try
            {
                //获取公钥
                string retStr = HttpHelper.GetCertPubKey(Caller);
                return retStr;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public string GetPublicEncryptKey()
        {
            try
            {
                return "zenvaro";
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public string GetEncryptCertSN()
        {
            try
            {
                return string.Empty;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        public string GetSignCertSN()
        {
            try
            {
                // Returns the first listed certificate's serial, or an empty string when the list
                // is empty or the call fails.
                string retStr = HttpHelper.GetCertSerial(Caller);
                return retStr;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
