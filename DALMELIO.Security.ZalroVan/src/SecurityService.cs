/*
 * Gives the framework's ISecurity and IRegionService interfaces a client that hands file
 * encryption, file decryption and certificate lookups to HttpHelper. It turns HttpHelper's empty
 * or false failure results into exceptions for encrypt and decrypt. The certificate lookups pass
 * empty strings through. Members not backed by HttpHelper return constants or throw
 * NotSupportedException. The constructor creates and shows a borderless, topmost form outside the
 * taskbar.
 */
using DALMELIO.Framework;
using System;
using System.Collections.Generic;
using System.Windows.Forms;


namespace DALMELIO.Security.ZalroVan
{
    /// <summary>
    /// 辽宁网联CA客户端类 
    /// </summary>
    public class SecurityService : ISecurity, IRegionService
    {
        private string randomKey = string.Empty;
        private string pubKey = string.Empty;
        private string caller = string.Empty;
        private string symmetricKey = string.Empty;

        public IntPtr ParentHandle { get; set; }

        Form frm = new Form();

        /// <summary>
        /// The form's top-left corner goes to the middle of the primary screen's working area. For
        /// a 1920×1040 working area that is (960, 520). Its size is set to zero only after Show.
        /// </summary>
        public SecurityService()
        {
            int width = Screen.PrimaryScreen.WorkingArea.Width / 2;
            int height = Screen.PrimaryScreen.WorkingArea.Height / 2;

            frm.FormBorderStyle = FormBorderStyle.None;
            frm.ShowInTaskbar = false;
            frm.TopMost = true;
            frm.Show();
            frm.Size = new System.Drawing.Size(0, 0);
            frm.Location = new System.Drawing.Point(width, height);
            frm.Opacity = 1;
        }
        public string SignFile(string file)
        {
            return "数字签名";
        }

        public string EncryptByCert(string text)
        {
            throw new NotSupportedException();
        }

        public string EncryptByCertKey(string text, string pkey)
        {
            throw new NotSupportedException();
        }

        public string DecryptByCert(string text, string certid)
        {
            throw new NotSupportedException();
        }

        public Boolean VerifySignFile(string file, string sign,string pkey)
        {           
            return true;
        }

        public string SignMD5(string md5)
        {
            return string.Empty;
        }

        public bool VerifySignMD5(string md5, string sign, string key)
        {
            throw new NotSupportedException();
        }

        public bool InitService(OpSort sort)
        {
            return true;
        }

        public bool VerifySignFile(string file, List<CAItem> items)
        {
            return true;
        }

        /// <summary>
        /// An empty envelope means either a failed request or an empty `certCipher`, and both
        /// become an exception. A non-empty envelope is logged and returned, and the caller must
        /// keep it to decrypt the file later.
        /// </summary>
        public string EncryptFile(string source, string dest)
        {
            string envelope = HttpHelper.EncryptFile(source, dest);

            if (string.IsNullOrEmpty(envelope))
            {
                throw new Exception("数字信封为空!");
            }

            Logger.WriteLog(string.Format("数字信封:{0}", envelope));

            return envelope;
        }

        public string SymmetricKey
        {
            get
            {
                return symmetricKey;
            }
        }

        public void DecryptFile(string source, string dest, List<CAItem> items)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// An empty envelope is rejected before any request is sent. A false result covers request
        /// failure, an empty reply or `result` being false, and each of them throws.
        /// </summary>
        public void DecryptFile(string source, string dest, string envelope)
        {
            if (string.IsNullOrEmpty(envelope))
            {
                throw new Exception("对称密钥为空!");
            }

            bool bresult = HttpHelper.DecryptFile(source, dest, envelope);

            if(!bresult)
            {
                throw new Exception("辽宁CA预解密失败！");
            }
        }

        public void Close(bool sussess)
        {
        }

        public string GetIssuer()
        {
            return "辽宁网联CA";
        }

        public string GetCASerial()
        {
            return string.Empty;
        }

        /// <summary>
        /// Returns an empty string rather than throwing when the lookup fails, because HttpHelper
        /// catches its own errors.
        /// </summary>
        public string GetCAName()
        {
            string str = HttpHelper.GetCAName();
            return str;
        }
        public string GetPublicSignKey()
        {
            return string.Empty;
        }   

        public string GetPublicEncryptKey()
        {
            try
            {
                return "zalrovan";
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// HttpHelper.GetCertSerial catches its own exceptions, so on failure this returns an empty
        /// string instead of throwing.
        /// </summary>
        public string GetEncryptCertSN()
        {
            try
            {
                return HttpHelper.GetCertSerial();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the same `certSN` from the same certificate-info request as GetEncryptCertSN.
        /// </summary>
        public string GetSignCertSN()
        {
            try
            {
                return HttpHelper.GetCertSerial();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

    }
}
