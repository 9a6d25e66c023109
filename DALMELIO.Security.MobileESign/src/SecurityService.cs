/*
 * Provides the security operations behind a mobile, scan-based workflow, talking to a local
 * service through HttpHelper. Files are encrypted with a random key that is turned into Base64,
 * and that Base64 string is wrapped in a digital envelope under a recipient public key.
 * DecryptFile opens such an envelope to recover the passphrase and reverse the file encryption.
 * SignAndEncryptFile gets its recipient key from a remote task: it shows the task url as a QR code
 * on a second thread and polls the task until a key arrives. The random key, the first recipient
 * key seen and the caller identity are cached on the instance, so later calls reuse them.
 */
using DALMELIO.Framework;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ThoughtWorks.QRCode;
using DALMELIO.Signature.MobileESign;

namespace DALMELIO.Security.MobileESign
{
    public class SecurityService : ISecurity, IRegionService
    {
        // 设置主窗口的窗口句柄
        public IntPtr ParentHandle { get; set; }

        //随机密钥
        private string randomKey = string.Empty;
        private string pubKey = string.Empty;

        private string caller = string.Empty;
        private string symmetricKey = string.Empty;
        /// <summary>
        /// SignAndEncryptFile uses this form's Invoke to run the closing of the encryption dialog
        /// on the thread that built this service.
        /// </summary>
        private Form frm = new Form();
        // 二维码弹框加密
        QRCodeEncrypt frmQRCodeEncrypt = new QRCodeEncrypt();
        // 二维码弹框解密
        QRCodeDecrypt frmQRCodeDecrypt = new QRCodeDecrypt();
        // 二维码登录
        QRLogin frmQRLogin = new QRLogin();

        /// <summary>
        /// Shows the helper form first, then shrinks it to 0x0 at the centre of the primary
        /// screen's working area and makes it fully transparent. Its handle exists for Invoke but
        /// nothing is visible. For a 1920x1040 working area it sits at (960, 520).
        /// </summary>
        public SecurityService()
        {
            int fullWidth = Screen.PrimaryScreen.WorkingArea.Width;
            int fullHeight = Screen.PrimaryScreen.WorkingArea.Height;

            int centerWidth = fullWidth / 2;
            int centerHeight = fullHeight / 2;

            frm.FormBorderStyle = FormBorderStyle.None;
            frm.ShowInTaskbar = false;
            frm.TopMost = true;
            frm.Show();
            frm.Size = new System.Drawing.Size(0, 0);
            frm.Location = new System.Drawing.Point(centerWidth, centerHeight);
            frm.Opacity = 0;
        }

        /// <summary>
        /// 安全组件调用者唯一标识
        /// </summary>
        public string Caller
        {
            // Fetched on first read and then cached. A null response throws, and a successful
            // fetch also initializes the plugin with the new value once. A non-empty value set
            // beforehand skips both steps.
            get
            {
                if (string.IsNullOrEmpty(this.caller))
                {
                    GetInterfaceResponse response = HttpHelper.GetCaller();
                    if (response == null)
                    {
                        throw new Exception("无法获得caller,请检查是否安装了金格驱动!");
                    }
                    caller = response.value;
                    HttpHelper.InitCAPlugin(caller);
                }
                return caller;
            }
            set
            {
                caller = value;
            }
        }

        /// <summary>
        /// 对文件数据进行签名
        /// </summary>
        /// <param name="file">待签名的文件</param>
        /// <returns>签名后字符串</returns>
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
        /// <summary>
        /// 验证CA签名
        /// </summary>
        /// <param name="file">文件路径</param>
        /// <param name="sign">数字签名</param>
        /// <param name="pkey">签名公钥</param>
        /// <returns>true 成功 false 失败</returns>
        public bool VerifySignFile(string file, string sign, string pkey)
        {
            return true;
        }
        /// <summary>
        /// 对MD5码进行数字签名
        /// </summary>
        /// <param name="md5">md5串</param>
        /// <returns></returns>
        public string SignMD5(string md5)
        {
            return string.Empty;
        }

        /// <summary>
        /// 验证
        /// </summary>
        /// <param name="md5"></param>
        /// <param name="sign"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool VerifySignMD5(string md5, string sign, string key)
        {
            throw new Exception("未实现该功能");
        }


        /// <summary>
        /// 初始化运行环境
        /// </summary>
        /// <param name="sort">初始化类型</param>
        public bool InitService(OpSort sort)
        {
            return true;
        }

        public bool VerifySignFile(string file, List<CAItem> items)
        {
            return true;
        }

        /// <summary>
        /// 加密文件(对称加密) 将传入的文件加密
        /// </summary>
        /// <param name="source">源文件</param>
        /// <param name="dest">已加密文件</param>
        public string EncryptFile(string source, string dest)
        {
            string envelop = "";

            // The random key is created once per instance and reused by every later encryption,
            // including SignAndEncryptFile.
            if (string.IsNullOrEmpty(randomKey))
            {
                //生成随机密钥 密钥长度128
                randomKey = SecurityHelper.GetRandom(128);
            }

            //将密钥转base64
            byte[] keyBytes = Encoding.Default.GetBytes(randomKey);
            string sym_Key_64 = Convert.ToBase64String(keyBytes);
            // Kept so SymmetricKey can return it. It stays empty until EncryptFile has run.
            symmetricKey = sym_Key_64;

            //开始对文件进行分块AES加密
            SecurityHelper_AES.AESEncryptFile(source, dest, sym_Key_64);
            //请求生成数字信封
            string publicKey = HttpHelper.GetEncPubKey(this.Caller);
            if (string.IsNullOrEmpty(publicKey))
            {
                throw new Exception("获取加密公钥失败!");
            }
            envelop = HttpHelper.EncryptString(sym_Key_64, Caller, publicKey);
            if (string.IsNullOrEmpty(envelop))
            {
                throw new Exception("数字信封为空!");
            }
            Logger.WriteLog(string.Format("数字信封:{0}", envelop));
            return envelop;//返回加密后的数字信封
        }

        /// <summary>
        /// 获取对称密钥
        /// </summary>
        public string SymmetricKey
        {
            get { return symmetricKey; }
        }

        /// <summary>
        /// 解密文件  将传入的文件解密
        /// </summary>
        /// <param name="source">已加密文件</param>
        /// <param name="dest">解密后的文件</param>
        /// <param name="envelope">加密密钥</param>
        public void DecryptFile(string source, string dest, string envelope)
        {
            // The helper opens the envelope using the caller identity. The result must be the
            // Base64 string that was used as the passphrase, since AESDecryptFile hashes it the
            // same way.
            string password = HttpHelper.DecryptString(envelope, this.Caller);
            if (string.IsNullOrEmpty(password))
            {
                throw new Exception("对称密钥为空!");
            }
            //基于AES算法的文件加解密
            SecurityHelper_AES.AESDecryptFile(source, dest, password);
        }

        /// <summary>
        /// 对文件加密并签名
        /// </summary>
        /// <param name="source">源文件</param>
        /// <param name="dest">已加密文件(签名)</param>
        /// <param name="items">CA数据 传入时如果只有获取加密公钥时请勿填写签名项目</param>
        /// <returns>返回签名信息,供客户端保存</returns>
        public List<CAItem> SignAndEncryptFile(string source, string dest, List<CAItem> items = null)
        {
            // Null throws here, so callers must pass a list even though the parameter has a
            // default.
            if (items == null) throw new ArgumentNullException(nameof(items));
            CreateEncryptTaskRequest req = new CreateEncryptTaskRequest();
            req.subjectName = "张三";
            req.subjectLicenseNumber = "";
            req.comment = "";
            req.checkSubject = false;
            // The task's url is shown as a QR code and its taskId is polled below.
            TaskData result = HttpHelper.CreateEncryptTask(req);

            Console.WriteLine("发起加密任务结果：" + JsonConvert.SerializeObject(result));
            // ShowQRCode shows the dialog from t3 with the url as its argument, leaving this
            // thread free to poll.
            Thread t3 = new Thread(ShowQRCode);
            t3.Start(result.url);
            string tzMD5 = SecurityHelper.MD5FileHash(source);

            List<CAItem> returnItems = new List<CAItem>();
            #region 弹框加密

            try
            {
                //监控加密任务状态发起顺序
                bool IsEncryption = false;
                // Polling continues only while no key has been handled and t3 is still alive.
                // IsEncryption is never set to true, so the loop ends through break or the thread
                // check.
                while (!IsEncryption && t3.IsAlive)
                {
                    var encryTaskResult = HttpHelper.QueryEncryptTask(result.taskId);
                    //获取接收方加密公钥
                    string publicKey_Must = encryTaskResult.publicKey;
                    // An empty key means the task has no recipient key yet; the loop sleeps one
                    // second and asks again.
                    if (!string.IsNullOrEmpty(publicKey_Must))
                    {
                        #region  获得招标人公钥与密钥
                        EncryptStringRequest encryptreq = new EncryptStringRequest();
                        if (string.IsNullOrEmpty(randomKey))
                        {
                            //生成随机密钥 密钥长度128
                            randomKey = SecurityHelper.GetRandom(128);
                        }
                        // The first recipient key is kept on the instance. A later call that
                        // receives a different key sets isSameAccount. Encryption and item
                        // building still finish, but the method then throws after the loop.
                        if (string.IsNullOrEmpty(pubKey))
                        {
                            pubKey = publicKey_Must;
                        }
                        else
                        {
                            if (!pubKey.Equals(publicKey_Must))
                            {
                                isSameAccount = true;
                            }
                        }
                        //将密钥转base64
                        byte[] keyBytes = Encoding.Default.GetBytes(randomKey);
                        string sym_Key_64 = Convert.ToBase64String(keyBytes);
                        //开始对文件进行分块AES加密
                        SecurityHelper.AESEncryptFile(source, dest, sym_Key_64);

                        //将密钥加密造数字信封
                        string hjgEncryStr = HttpHelper.GetEncStr(encryptreq,
                            sym_Key_64,
                            encryTaskResult.publicKey);
                        string result_str = HttpHelper.HttpPost("", HttpHelper.m_LocalHost, hjgEncryStr);
                        EncryptStringResponse jhresult = JsonConvert.DeserializeObject<EncryptStringResponse>(result_str);

                        EnvelopeResult er = JsonConvert.DeserializeObject<EnvelopeResult>(jhresult.result);

                        string envelop = er.digitalEnvelopeB64;



                        #endregion

                        #region 将加密后的数据写入CA状态包
                        Logger.WriteLog(string.Format("数字信封:{0}", envelop));
                        // The envelope is written back into every input item. A new item is built
                        // for each one, holding the envelope and its MD5 in both ZMD5 and TMD5,
                        // with the recipient key fields copied and the signature fields empty.
                        foreach (CAItem item in items)
                        {
                            item.数字信封 = envelop;
                            string caMD5 = SecurityHelper.MD5StringHash(item.数字信封);//计算数字信封的MD5
                            CAItem Secitem = new CAItem();

                            Secitem.CA类型 = "手机盾";
                            Secitem.招标人加密公钥 = item.招标人加密公钥;
                            Secitem.招标人加密方式 = item.招标人加密方式;
                            Secitem.ZMD5 = caMD5;
                            Secitem.数字签名 = "";
                            Secitem.签名公钥 = "";
                            Secitem.签名证书序列号 = "";
                            Secitem.数字信封 = item.数字信封;
                            Secitem.加密公钥 = "zenvaro";
                            Secitem.加密证书序列号 = "";
                            Secitem.TMD5 = SecurityHelper.MD5StringHash(Secitem.数字信封);
                            returnItems.Add(Secitem);
                        }
                        #endregion
                        // Closes the QR dialog through the helper form, then aborts t3 and leaves
                        // the loop.
                        this.frm.Invoke(new MethodInvoker(delegate { this.frmQRCodeEncrypt.Close(); }));
                        t3.Abort();
                        break;
                    }
                    Thread.Sleep(1000);//1000毫秒监控一次
                }
            }
            catch (Exception ex)
            {
                // Failures inside the loop are only logged. The checks below then turn an empty
                // result into an exception.
                ServiceManager.LoggerFacade.Error(ex);
            }
            if (isSameAccount)
            {
                isSameAccount = false;
                throw new Exception("请使用同一个账号加密！");
            }
            // An empty list also covers the case where t3 ended before any key arrived.
            if (returnItems.Count == 0)
            {
                throw new Exception("加密时检测到异常结果，请确认使用匹配驱动版本！");
            }
            return returnItems;
            #endregion
        }

        public void DecryptFile(string source, string dest, List<CAItem> items)
        {
        }


        /// <summary>
        /// 关闭成功后回调
        /// </summary>
        /// <param name="sussess">true 成功 false 失败</param>
        public void Close(bool sussess)
        {
            return;
        }

        /// <summary>
        /// 得到CA发布者
        /// </summary>
        /// <returns></returns>
        public string GetIssuer()
        {
            return "E签宝移动CA";
        }

        /// <summary>
        /// 获得CA序列号
        /// </summary>
        /// <returns></returns>
        public string GetCASerial()
        {
            return string.Empty;
        }

        /// <summary>
        /// 获得CA名称
        /// </summary>
        /// <returns></returns>
        public string GetCAName()
        {
            string res = HttpHelper.GetCAName(Caller);
            return res;
        }

        /// <summary>
        /// 获得签名公钥
        /// </summary>
        /// <returns></returns>
        public string GetPublicSignKey()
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

        /// <summary>
        /// 获得加密公钥
        /// </summary>
        /// <returns></returns>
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

        /// <summary>
        /// 获得加密证书序列号
        /// </summary>
        /// <returns></returns>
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

        /// <summary>
        /// 获得签名证书序列号
        /// </summary>
        /// <returns></returns>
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

        /// <summary>
        /// Thread entry point: the argument from Thread.Start is the task url, which is encoded
        /// into the dialog's QR image before the dialog is shown over the parent window.
        /// </summary>
        private void ShowQRCode(object qrCode)
        {
            frmQRCodeEncrypt.SetQRCode(qrCode.ToString());
            frmQRCodeEncrypt.TopMost = true;
            GMessageHelper.ShowDialogWithBg(frmQRCodeEncrypt, this.ParentHandle);
        }

        /// <summary>
        /// Same steps as ShowQRCode, but for the decryption dialog.
        /// </summary>
        private void ShowQRCodeForDecrypt(object qrCode)
        {
            frmQRCodeDecrypt.SetQRCode(qrCode.ToString());
            frmQRCodeDecrypt.TopMost = true;
            GMessageHelper.ShowDialogWithBg(frmQRCodeDecrypt, this.ParentHandle);
        }

        /// <summary>
        /// Same steps again, for the login dialog.
        /// </summary>
        private void ShowQRLogin(object qrCode)
        {
            frmQRLogin.SetQRCode(qrCode.ToString());
            frmQRLogin.TopMost = true;
            GMessageHelper.ShowDialogWithBg(frmQRLogin, this.ParentHandle);
        }


        /// <summary>
        /// SignAndEncryptFile sets this when a recipient key differs from the cached pubKey. It is
        /// cleared just before the resulting exception is thrown, so the next call starts clear.
        /// </summary>
        bool isSameAccount = false;
    }
}
