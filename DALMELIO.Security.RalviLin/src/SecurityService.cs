/*
 * Implements the ISecurity operations on an SKF hardware key reached through SKFApi, keeping
 * device, application and container handles in fields that every method shares. Encryption creates
 * a random passphrase once per instance, wraps it with the container's encryption public key after
 * a PIN prompt, returns the Base64 wrapped blob as the envelope, and AES-encrypts the file with
 * the plain passphrase. Decryption connects, opens the first application and container, verifies
 * the PIN, unwraps the envelope on the key and AES-decrypts the file. pDev, pApp and pCon must be
 * opened in that order, each step using the one before.
 */
using DALMELIO.Framework;
using DALMELIO.Framework.Extensions;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Drawing;
using System.Resources;
using System.Dynamic;
using System.Reflection;
using System.Text.RegularExpressions;

namespace DALMELIO.Security.RalviLin
{
    public class SecurityService : ISecurity, IRegionService
    {

        public IntPtr ParentHandle { get; set; }

        //加密证书类型
        bool enCerType = false;

        /// <summary>
        /// Passphrase for the AES step. It is generated on first use and reused by every later
        /// encryption on this instance, so all files encrypted by one instance share it.
        /// </summary>
        string randomKey = string.Empty;
        /// <summary>
        /// Base64 encryption public key of the first device used for an envelope. Later envelopes
        /// are rejected if the device reports a different key.
        /// </summary>
        string pubKey = string.Empty;

        /// <summary>
        /// Copy of randomKey made by EncryptFile, so callers can read the plain passphrase
        /// afterwards through SymmetricKey.
        /// </summary>
        string symmetricKey = string.Empty;
        public string SymmetricKey { get
            {
                return symmetricKey;
            }
        }

        #region SKF

        /// <summary>
        /// Native handles for the connected device, the opened application and the opened
        /// container. The code checks pDev and pCon against 0 before use, and each handle is
        /// obtained from the one before it.
        /// </summary>
        private uint pDev;
        private uint pApp;
        private uint pCon;
        /// <summary>
        /// Status of the most recent SKFApi call; 0 means success wherever it is checked.
        /// </summary>
        private uint rtn;

        /// <summary>
        /// Hidden window whose thread runs SM2Encrypt's PIN dialog and key calls through Invoke.
        /// </summary>
        private Form frm = new Form();

        public SecurityService()
        {
            var x = Screen.PrimaryScreen.WorkingArea.Width / 2;
            var y = Screen.PrimaryScreen.WorkingArea.Height / 2;

            frm.FormBorderStyle = FormBorderStyle.None;
            frm.ShowInTaskbar = false;
            frm.TopMost = true;
            // Show runs first so the form gets the window handle that Invoke in SM2Encrypt
            // requires. The form is then sized 0 by 0 at the centre of the primary screen's
            // working area.
            frm.Show();
            frm.Size = new System.Drawing.Size(0, 0);
            frm.Location = new System.Drawing.Point(x, y);
            frm.Opacity = 1;
        }

        #endregion


        #region ISecurity 接口实现

        public bool InitService(OpSort sort)
        {
            return true;
        }
        public string SignFile(string file)
        {
            string FileEnvelope = "数字签名";
            return FileEnvelope;
        }

        public bool VerifySignFile(string file, List<CAItem> items)
        {
            return true;
        }

        /// <summary>
        /// Builds one envelope for the shared passphrase and returns a new CAItem for each input
        /// item, carrying the envelope together with recipient fields copied from that item.
        /// </summary>
        public List<CAItem> SignAndEncryptFile(string source, string dest, List<CAItem> items = null)
        {
            // items may be empty but not null. An empty list still wraps the key and encrypts the
            // file, and returns an empty list.
            if (items == null) throw new ArgumentNullException(nameof(items));
            if (string.IsNullOrEmpty(randomKey))
            {
                randomKey = SecurityHelper.GetRandom(128);
            }
            ConnectDev();
            Byte[] ZBRBS = System.Text.Encoding.UTF8.GetBytes(randomKey);
            // The envelope is made before the file is touched, so a cancelled PIN or a failed wrap
            // throws before dest is written.
            byte[] DZXF = SM2Encrypt(ZBRBS, (uint)ZBRBS.Length);
            string szDZXFBASE64 = "";
            if (DZXF != null)
            {
                szDZXFBASE64 = System.Convert.ToBase64String(DZXF);
                SecurityHelper.AESEncryptFile(source, dest, randomKey);
                Logger.WriteLog(string.Format("数字信封:{0}", szDZXFBASE64));
            }
            else
            {
                throw new Exception("获取数字信封失败!");
            }

            List<CAItem> res = new List<CAItem>();
            foreach (var item in items)
            {
                // This writes the envelope into the caller's item as well as into the new one.
                item.数字信封 = szDZXFBASE64;
                string zmd5 = SecurityHelper.MD5StringHash(item.数字信封);

                CAItem newItem = new CAItem();
                newItem.CA类型 = "手机盾";
                newItem.招标人加密公钥 = item.招标人加密公钥;
                newItem.招标人加密方式 = item.招标人加密方式;
                // ZMD5 and TMD5 are both the MD5 of the same envelope string, so they always hold
                // equal values.
                newItem.ZMD5 = zmd5;
                newItem.数字签名 = "";
                newItem.签名公钥 = "";
                newItem.签名证书序列号 = "";
                newItem.数字信封 = item.数字信封;
                // pubKey was set by SM2Encrypt during this call, so each item records the key of
                // the device that wrapped the passphrase.
                newItem.加密公钥 = pubKey;
                newItem.加密证书序列号 = "";
                newItem.TMD5 = SecurityHelper.MD5StringHash(newItem.数字信封);
                res.Add(newItem);
            }
            return res;
        }

        /// <summary>
        /// Works like SignAndEncryptFile, but encrypts with SecurityHelper_AES and returns the
        /// Base64 envelope directly; DecryptFile takes that envelope to recover the passphrase.
        /// </summary>
        public string EncryptFile(string source, string dest)
        {
            if (string.IsNullOrEmpty(randomKey))
            {
                randomKey = SecurityHelper.GetRandom(128);
            }
            symmetricKey = randomKey;
            ConnectDev();
            Byte[] ZBRBS = System.Text.Encoding.UTF8.GetBytes(randomKey);
            // The UTF-8 bytes of the passphrase are what gets wrapped, which is why DecryptFile
            // turns the unwrapped bytes back into text with UTF-8.
            byte[] DZXF = SM2Encrypt(ZBRBS, (uint)ZBRBS.Length);
            string szDZXFBASE64 = "";
            if (DZXF != null)
            {
                szDZXFBASE64 = System.Convert.ToBase64String(DZXF);
                SecurityHelper_AES.AESEncryptFile(source, dest, randomKey);
                Logger.WriteLog(string.Format("数字信封:{0}", szDZXFBASE64));
                return szDZXFBASE64;
            }
            else
            {
                throw new Exception("获取数字信封失败!");
            }
        }


        #region 暂不支持的方法
        public string SignMD5(string md5)
        {
            return string.Empty;
        }

        public bool VerifySignMD5(string md5, string sign, string key)
        { throw new Exception("未实现该功能"); }
        #endregion


        #endregion

        #region 解密

        /// <summary>
        /// Needs the envelope produced by EncryptFile and the device that holds the matching
        /// private key.
        /// </summary>
        public void DecryptFile(string source, string dest, string envelope)
        {
             string key = string.Empty;
            // A failed connection, a cancelled PIN dialog or a failed unwrap all leave key empty
            // and end in the exception below. Only a wrong PIN throws its own exception, from
            // Verify.
            if (ConnectDev())
            {
                if (Verify())
                {
                    var b = System.Convert.FromBase64String(envelope);
                    // Verify opened pCon, which SM2Decrypt needs.
                    byte[] szKeyResult = SM2Decrypt(b);
                    if (szKeyResult != null)
                        key = System.Text.Encoding.UTF8.GetString(szKeyResult);
                }
            }
            if (string.IsNullOrEmpty(key)) throw new Exception("解密数字信封失败!");
            SecurityHelper_AES.AESDecryptFile(source, dest, key);
        }

        private byte[] SM2Decrypt(byte[] ec)
        {
            if (pCon == 0)
            {
                return null;
            }
            // The envelope bytes are laid back into the cipher blob structure that SM2Encrypt
            // serialized with StructToBytes.
            SKFApi.Struct_ECCCIPHERBLOB strECCCIPHERBLOB = (SKFApi.Struct_ECCCIPHERBLOB)SKFApi.BytesToStruct(ec, new SKFApi.Struct_ECCCIPHERBLOB().GetType());


            Byte[] PlainText = new Byte[1024];
            // PlainTextLen goes in as the buffer capacity of 1024 bytes and comes back as the
            // decrypted length, which trims the result below. Any failure returns null.
            uint PlainTextLen = Convert.ToUInt32(PlainText.Length);
            rtn = SKFApi.SKF_ECCPrvKeyDecryptEx(pCon, enCerType, ref strECCCIPHERBLOB, PlainText, ref PlainTextLen);

            if (rtn != 0)
            {
                return null;
            }
            byte[] TempText = new byte[PlainTextLen];
            Array.Copy(PlainText, 0, TempText, 0, PlainTextLen);
            return TempText;
        }

        public void DecryptFile(string source, string dest, List<CAItem> items)
        {
              
        }

        #endregion

        #region 未实现
      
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

        public bool VerifySignFile(string file, string sign, string pkey)
        {
            return true;
        }
        public void Close(bool sussess)
        {

        }


        public string GetIssuer()
        {
            return "新疆CA";
        }

        public string GetCASerial()
        {
            return string.Empty;
        }

        public string GetCAName()
        {
            string name = string.Empty;
            ConnectDev();
            // GetPublicCert reopens the first application and container and exports the
            // certificate selected by true, the same flag GetPublicSignKey passes for its key.
            byte[] cert = GetPublicCert();
            X509Certificate2 pubCert = new X509Certificate2(cert);
            // Example: a subject of "CN=Name, O=Org" splits on commas and gives "Name". If the
            // first part is not a CN entry, it is returned unchanged.
            string[] infos = pubCert.Subject.Split(',');
            name = infos[0].Replace("CN=", "");
            return name;
        }

        /// <summary>
        /// Runs the whole connect, open-application, open-container chain itself, so it needs no
        /// prior setup. It leaves pApp and pCon pointing at the first application and container.
        /// </summary>
        public string GetPublicSignKey()
        {
            try
            {
                ConnectDev();
            string szPubkey = "";
                uint ulSize = 1024;
                if (pDev == 0)
                {
                    throw new Exception("请先连接设备!");
                }
                ulSize = 1024;
                byte[] EnumAppInfo = new byte[2048];
                rtn = SKFApi.SKF_EnumApplication(pDev, EnumAppInfo, ref ulSize);
                if (rtn != 0)
                {
                throw new Exception("SKF_EnumApplication失败!");
                }
                string[] splitSKF_EnumApplication = GetStringName(EnumAppInfo);
                rtn = SKFApi.SKF_OpenApplication(pDev, splitSKF_EnumApplication[0], ref pApp);
                if (rtn != 0)
                {
                    throw new Exception("SKF_OpenApplication失败!");
                }
                byte[] EnumConInfo = new byte[1024];
                ulSize = 1024;
                rtn = SKFApi.SKF_EnumContainer(pApp, EnumConInfo, ref ulSize);
                if (rtn != 0)
                {
                throw new Exception("SKF_EnumContainer失败!");
                }
                string[] splitSKF_EnumContainer = GetStringName(EnumConInfo);
                rtn = SKFApi.SKF_OpenContainer(pApp, splitSKF_EnumContainer[0], ref pCon);
                if (rtn != 0)
                {
                throw new Exception("SKF_OpenContainer失败!");
                }
                // The key is exported into a fixed 132-byte buffer, and the whole buffer is
                // Base64-encoded whatever length ulSize reports back.
                byte[] PubkeyByte = new byte[132];
                ulSize = 1024;

                // true 获取签名公钥
                rtn = SKFApi.SKF_ExportPublicKey(pCon, true, PubkeyByte, ref ulSize);
                if (rtn != 0)
                {
                    throw new Exception("SKF_ExportPublicKey失败!");
                }
            szPubkey = Convert.ToBase64String(PubkeyByte);

                return szPubkey;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Same chain as GetPublicSignKey, but it exports with enCerType, which is false, instead
        /// of true. SM2Encrypt uses this key for envelopes.
        /// </summary>
        public string GetPublicEncryptKey()
        {
            try
            {
                ConnectDev();
            string szPubkey = "";
                uint ulSize = 1024;
                if (pDev == 0)
                {
                    throw new Exception("请先连接设备!");
                }
                ulSize = 1024;
                byte[] EnumAppInfo = new byte[2048];
                rtn = SKFApi.SKF_EnumApplication(pDev, EnumAppInfo, ref ulSize);
                if (rtn != 0)
                {
                throw new Exception("SKF_EnumApplication失败!");
                }
                string[] splitSKF_EnumApplication = GetStringName(EnumAppInfo);
                rtn = SKFApi.SKF_OpenApplication(pDev, splitSKF_EnumApplication[0], ref pApp);
                if (rtn != 0)
                {
                    throw new Exception("SKF_OpenApplication失败!");
                }
                byte[] EnumConInfo = new byte[1024];
                ulSize = 1024;
                rtn = SKFApi.SKF_EnumContainer(pApp, EnumConInfo, ref ulSize);
                if (rtn != 0)
                {
                throw new Exception("SKF_EnumContainer失败!");
                }
                string[] splitSKF_EnumContainer = GetStringName(EnumConInfo);
                rtn = SKFApi.SKF_OpenContainer(pApp, splitSKF_EnumContainer[0], ref pCon);
                if (rtn != 0)
                {
                throw new Exception("SKF_OpenContainer失败!");
                }
                byte[] PubkeyByte = new byte[132];
                ulSize = 1024;

                rtn = SKFApi.SKF_ExportPublicKey(pCon, enCerType, PubkeyByte, ref ulSize);
                if (rtn != 0)
                {
                    throw new Exception("SKF_ExportPublicKey失败!");
                }
            szPubkey = Convert.ToBase64String(PubkeyByte);

                return szPubkey;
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

                return string.Empty;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion


        #region Private




        /// <summary>
        /// Enumerates devices and connects to the first name in the list, storing the handle in
        /// pDev. Returns false when that connect fails.
        /// </summary>
        private bool ConnectDev()
        {
            uint ulSize = 1024;

            Byte[] EnumDevDigit = new Byte[255];

            uint devSta = SKFApi.SKF_EnumDev(true, EnumDevDigit, ref ulSize);

            string readerTemp = System.Text.Encoding.UTF8.GetString(EnumDevDigit);
            // The enumeration fills a NUL-separated list of names, so element 0 of the split is
            // the first device. An empty list gives an empty first element.
            string[] splitSDK_devName = System.Text.RegularExpressions.Regex.Split(readerTemp, "\0", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            if (EnumDevDigit.ToString() == null ||EnumDevDigit.ToString()=="")
            {
               
                return false;
            }
            devSta = SKFApi.SKF_ConnectDev(splitSDK_devName[0], ref pDev);
            if (devSta != 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Opens the first application and container, then asks for the PIN in a dialog. Returns
        /// false when pDev is unset, an SKF step fails or the dialog is cancelled, and throws when
        /// the key rejects the PIN.
        /// </summary>
        private bool Verify()
        {
            if (pDev == 0)
            {
                return false;
            }

            uint ulSize = 1024;
            byte[] EnumAppInfo = new byte[2048];
            rtn = SKFApi.SKF_EnumApplication(pDev, EnumAppInfo, ref ulSize);
            if (rtn != 0)
            {

                return false;
            }
            string[] splitSKF_EnumApplication = GetStringName(EnumAppInfo);
            rtn = SKFApi.SKF_OpenApplication(pDev, splitSKF_EnumApplication[0], ref pApp);
            if (rtn != 0)
            {
                return false;
            }

            byte[] EnumConInfo = new byte[1024];
            ulSize = 1024;
            rtn = SKFApi.SKF_EnumContainer(pApp, EnumConInfo, ref ulSize);
            if (rtn != 0)
            {
                return false;
            }
            string[] splitSKF_EnumContainer = GetStringName(EnumConInfo);
            rtn = SKFApi.SKF_OpenContainer(pApp, splitSKF_EnumContainer[0], ref pCon);
            if (rtn != 0)
            {

                return false;
            }
            //验证密码
            VerifyPIN verify = new VerifyPIN();
            verify.SetTitle(false);
            verify.Activate();
            WinAPIHelper.SetActiveWindow(verify.Handle);
            verify.ShowDialog();
            if (verify.DialogResult == DialogResult.OK)
            {
                //前台验证pin码
                string pin = verify.PIN;
                StringBuilder pinBuilder = new StringBuilder();
                pinBuilder.Append(pin);
                uint pinRetryTimes = 10;
                // The PIN is checked against pApp, so the application must be opened first, which
                // the steps above do.
                rtn = SKFApi.SKF_VerifyPIN(pApp, 1, pinBuilder, ref pinRetryTimes);
                if (rtn != 0)
                {
                    throw new Exception("验证失败,请输入正确的PIN码！");

                }
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Decodes a NUL-separated name list from an SKF buffer. Trailing NUL padding turns into
        /// empty strings after the real names, which is why callers take element 0.
        /// </summary>
        private string[] GetStringName(byte[] name)
        {
            string readerTemp = Encoding.UTF8.GetString(name);
            string[] splitSKF_ = System.Text.RegularExpressions.Regex.Split(readerTemp, "\0", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            return splitSKF_;
        }

        /// <summary>
        /// Runs entirely on frm's thread through Invoke, so exceptions thrown inside reach the
        /// caller. A cancelled dialog throws rather than returning null.
        /// </summary>
        public Byte[] SM2Encrypt(Byte[] pbPlainText, uint pbPlainTextLen)
        {
            Byte[] benSTR = null;
            frm.Invoke(new MethodInvoker(() =>
            {
                VerifyPIN verify = new VerifyPIN();
                verify.SetTitle(true);
                verify.Activate();
                WinAPIHelper.SetActiveWindow(verify.Handle);
                verify.ShowDialog();
                if (verify.DialogResult == DialogResult.OK)
                {

                    // GetPublicEncryptKey also reconnects and opens pApp and pCon, which the PIN
                    // check and key export below rely on.
                    var pk = GetPublicEncryptKey();
                    if (string.IsNullOrEmpty(pubKey))
                    {
                        pubKey = pk;
                    }
                    else
                    {
                        // A device other than the first one throws and clears pubKey, so the next
                        // call accepts whichever device it meets first.
                        if (!pubKey.Equals(pk))
                        {
                            pubKey = string.Empty;
                            throw new Exception("请使用同一把锁加密！");
                        }
                    }

                    //前台验证pin码
                    string pin = verify.PIN;
                    StringBuilder pinBuilder = new StringBuilder();
                    pinBuilder.Append(pin);
                    uint pinRetryTimes = 10;
                    rtn = SKFApi.SKF_VerifyPIN(pApp, 1, pinBuilder, ref pinRetryTimes);
                    if (rtn != 0)
                    {
                        throw new Exception("验证失败,请输入正确的PIN码！");

                    }
                }
                else
                {
                    throw new Exception("请输入PIN码！");
                }

                SKFApi.Struct_ECCPUBLICKEYBLOB spub = new SKFApi.Struct_ECCPUBLICKEYBLOB();
                byte[] bPubRes = new byte[132];
                uint BptPubKeyLen = 1024;
                rtn = SKFApi.SKF_ExportPublicKey(pCon, enCerType, bPubRes, ref BptPubKeyLen);
                if (rtn != 0)
                {
                    throw new Exception(string.Format("SKF_ExportPublicKey:ErrorCode ={0}", rtn));
                }
                spub.BitLen = 256;

                byte[] bPubKeyX = new byte[BptPubKeyLen];
                byte[] bPubKeyY = new byte[BptPubKeyLen];
                // The 132-byte export is split as bytes 4 to 67 for X and 68 to 131 for Y: 4 + 64
                // + 64 = 132.
                Array.Copy(bPubRes, 4, bPubKeyX, 0, 64);
                Array.Copy(bPubRes, 68, bPubKeyY, 0, 64);
                spub.XCoordinate = bPubKeyX;
                spub.YCoordinate = bPubKeyY;

                SKFApi.Struct_ECCCIPHERBLOB sec = new SKFApi.Struct_ECCCIPHERBLOB();
                sec.CipherLen = 256;

                // ExtECCEncrypt takes the device handle and the explicit public key blob built
                // above.
                rtn = SKFApi.SKF_ExtECCEncrypt(pDev, ref spub, pbPlainText, pbPlainTextLen, ref sec);
                if (rtn != 0)
                {
                    throw new Exception("加密失败 Error:" + rtn.ToString("x8"));
                }
                // The serialized blob is what SM2Decrypt converts back with BytesToStruct.
                benSTR = SKFApi.StructToBytes(sec);
            }));
            return benSTR;
        }

        /// <summary>
        /// Opens the first application and container and exports the certificate. Unlike the other
        /// chains, an unset pDev shows a message box and returns null instead of throwing.
        /// </summary>
        private byte[] GetPublicCert()
        {
            uint ulSize = 1024;
            if (pDev == 0)
            {
                MessageBox.Show("请先连接设备！");
                return null;
            }
            ulSize = 1024;
            byte[] EnumAppInfo = new byte[2048];
            rtn = SKFApi.SKF_EnumApplication(pDev, EnumAppInfo, ref ulSize);
            if (rtn != 0)
            {
                throw new Exception(string.Format("SKF_EnumApplication:ErrorCode ={0}", rtn));

            }
            string[] splitSKF_EnumApplication = GetStringName(EnumAppInfo);
            rtn = SKFApi.SKF_OpenApplication(pDev, splitSKF_EnumApplication[0], ref pApp);
            if (rtn != 0)
            {
                throw new Exception(string.Format("SKF_OpenApplication:ErrorCode ={0}", rtn));
            }
            byte[] EnumConInfo = new byte[1024];
            ulSize = 1024;
            rtn = SKFApi.SKF_EnumContainer(pApp, EnumConInfo, ref ulSize);
            if (rtn != 0)
            {
                throw new Exception(string.Format("SKF_EnumContainer:ErrorCode ={0}", rtn));
            }
            string[] splitSKF_EnumContainer = GetStringName(EnumConInfo);
            rtn = SKFApi.SKF_OpenContainer(pApp, splitSKF_EnumContainer[0], ref pCon);
            if (rtn != 0)
            {
                throw new Exception(string.Format("SKF_OpenContainer:ErrorCode ={0}", rtn));
            }
            byte[] PubEncKeyByte = new byte[2048];
            // The length goes in as a capacity and comes back as the certificate size, which trims
            // the copy below.
            uint PubEncKeyByteLen = 2014;
            rtn = SKFApi.SKF_ExportCertificate(pCon, true, PubEncKeyByte, ref PubEncKeyByteLen);
            if (rtn != 0)
            {
                throw new Exception(string.Format("SKF_ExportPublicKey:ErrorCode ={0}", rtn));
            }
            byte[] res = new byte[PubEncKeyByteLen];
            Array.Copy(PubEncKeyByte, 0, res, 0, PubEncKeyByteLen);
            return res;

        }

        #endregion
    }
}
