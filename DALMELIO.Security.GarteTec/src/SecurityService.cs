/*
 * Routes the framework's sign, encrypt, decrypt and verify calls to one of several per-vendor CA
 * service objects, chosen by the single CASort field CA类型. A CA is picked lazily through dialogs
 * in InitCA, or set directly by the static ChangeSort and RegistQRService. Those two act on
 * whichever instance was constructed last, through the static current. Sign and SignAndEncrypt
 * write a sidecar "<name>CaInfo.xml" next to their output, rendered from a template and checked
 * against an XSD, then at once decrypt and verify their own output. Decrypt and VerifySign choose
 * their service by the vendor string stored in that sidecar rather than by CA类型, and Close returns
 * the instance to 未初始化.
 */
using DALMELIO.Framework;
using static DALMELIO.Framework.GIssuance;
using DALMELIO.Security.MidaDor;
using DALMELIO.Security.MobileESign;
using DALMELIO.Security.Telphone;
using DALMELIO.Security.RalviLin;
using DALMELIO.Security.ZenvaRo;
using DALMELIO.Security.ZalroVan;
using DALMELIO.Security.OneKeyDecrypt;
using DALMELIO.Security.BidderDecrypt;
using DALMELIO.Security.DRAVETIA;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
namespace DALMELIO.Security.GarteTec
{
    public class SecurityService : ISecurityAutoXmlService
    {
        #region 适配合同

        /// <summary>
        /// 适配器配置文件
        /// </summary>
        private static string Ini = Path.ChangeExtension(Assembly.GetExecutingAssembly().Location, "ini");

        /// <summary>
        /// AppID
        /// </summary>
        public static string appId = IniHelper.Get(Ini, "QRAppID", "YOUR_QR_APP_ID");

        /// <summary>
        /// 密钥
        /// </summary>
        public static string appKey = IniHelper.Get(Ini, "QRAppKey", "YOUR_QR_APP_KEY");

        /// <summary>
        /// 二维码服务器
        /// </summary>
        public static string serviceUrl = IniHelper.Get(Ini, "QRServer", "http://qrcode-server.example/api");

        /// <summary>
        /// Ini文件开启关闭广联达二维码加密
        /// </summary>
        private static bool QREnabled = IniHelper.Get(Ini, "QREnabled", true);

        /// <summary>
        /// Template that CreateExCAInfoXml renders every sidecar from. It sits in a "template"
        /// folder beside this assembly, and because the property is virtual a subclass can point it
        /// elsewhere.
        /// </summary>
        public virtual string ExCA_XML
        {
            get
            {
                return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "template", "CAInfo.gxml");
            }
        }

        /// <summary>
        /// Schema that CreateExCAInfoXml validates each freshly written sidecar against; it is
        /// found through the same template folder as ExCA_XML.
        /// </summary>
        public virtual string ExCA_XSD
        {
            get
            {
                return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "template", "CAInfo.xsd");
            }
        }
        #endregion 适配合同

        /// <summary>
        /// Overwritten by every constructor call, so the static ChangeSort and RegistQRService
        /// always reach the most recently built instance. Before any instance exists, both
        /// dereference null.
        /// </summary>
        private static SecurityService current;

        public SecurityService()
        {
            current = this;
            // Showing and then hiding a fully transparent form creates its window handle without a
            // visible flash. frm.Invoke in InitCA and Decrypt needs that handle to marshal the
            // dialog code onto this form's thread.
            frm.Opacity = 0;
            frm.Show();
            frm.Hide();
        }

        /// <summary>
        /// The one selector every dispatch reads. 未初始化 means no CA is chosen; Close and InitCA's
        /// failure path put it back to this value.
        /// </summary>
        private CASort CA类型 = CASort.未初始化;
        /// <summary>
        /// Hidden form kept only as the UI-thread target for Invoke. It is never shown to the user
        /// after the constructor.
        /// </summary>
        private Form frm = new Form();
        /// <summary>
        /// 福建CA
        /// </summary>
        private MidaDor.SecurityService 瑞术CA_Service = new MidaDor.SecurityService();
        /// <summary>
        /// 瑞术移动CA
        /// </summary>
        private Telphone.SecurityService 瑞术移动CA_Service = new Telphone.SecurityService();
        /// <summary>
        /// E签宝CA
        /// </summary>
        private ZenvaRo.SecurityService E签宝CA_Service = new ZenvaRo.SecurityService();
        /// <summary>
        /// E签宝移动CA
        /// </summary>
        private MobileESign.SecurityService E签宝移动CA_Service = new MobileESign.SecurityService();
        /// <summary>
        /// 新疆CA
        /// </summary>
        private RalviLin.SecurityService 新疆CA_Service = new RalviLin.SecurityService();
        /// <summary>
        /// 辽宁网联CA
        /// </summary>
        private ZalroVan.SecurityService 辽宁网联CA_Service = new ZalroVan.SecurityService();
        /// <summary>
        /// 一键解密仿真投标系统
        /// </summary>
        private OneKeyDecrypt.SecurityService 一键解密CA_Service = new OneKeyDecrypt.SecurityService();
        /// <summary>
        /// 投标人解密系统
        /// </summary>
        private BidderDecrypt.SecurityService 投标人解密CA_Service = new BidderDecrypt.SecurityService();
        /// <summary>
        /// 广联达二维码所有的key，多个二维码情况下用于解密和免除重复扫描
        /// </summary>
        private List<DRAVETIA.SecurityService> QRServices = new List<DRAVETIA.SecurityService>();

        /// <summary>
        /// 初始化客户端通讯模块
        /// </summary>
        public override bool Init(OpSort sort)
        {
            // Performs no work; the real CA choice happens lazily in InitCA on the first operation
            // that needs one.
            return true;
        }
        /// <summary>
        /// Lets the user choose a CA when none is chosen yet, and scans QR codes for 广联达移动CA.
        /// Returns true only for the hardware and mobile CAs listed below, or for 广联达移动CA with
        /// registered or newly scanned QR services. On false, the finally block resets the session.
        /// </summary>
        private bool InitCA(OpSort sort)
        {
            // Read in the finally block. It stays false when the selection dialog is cancelled,
            // when the chosen type is not in the accepted list, or when an exception escapes, and
            // each of those triggers Close(false).
            bool retInit = false;
            try
            {
                // Control.Invoke runs the lambda synchronously on frm's thread and rethrows any
                // exception raised inside it in this caller.
                frm.Invoke(new MethodInvoker(() => {

                    // The selection dialog appears only if no type is set yet, and every handled
                    // sort shows the same frmSelect. Cancel returns from the lambda early with
                    // retInit still false; for any other sort no dialog is shown.
                    if (CA类型 == CASort.未初始化)
                    {
                        if (sort == OpSort.封装 && GMessageHelper.ShowDialogWithBg(new frmSelect(), ParentHandle) == DialogResult.Cancel) return;
                        if (sort == OpSort.签名 && GMessageHelper.ShowDialogWithBg(new frmSelect(), ParentHandle) == DialogResult.Cancel) return;
                        if (sort == OpSort.解密 && GMessageHelper.ShowDialogWithBg(new frmSelect(), ParentHandle) == DialogResult.Cancel) return;
                    }

                    // && binds tighter than ||, so the last term reads (QR type && Count > 0). The
                    // 一键解密 and 投标人解密 types are not listed, so InitCA reports false for them.
                    retInit = CA类型 == CASort.瑞术CA
                        || CA类型 == CASort.瑞术移动CA
                        || CA类型 == CASort.E签宝CA
                        || CA类型 == CASort.E签宝移动CA
                        || CA类型 == CASort.新疆CA
                        || CA类型 == CASort.辽宁网联CA
                        || CA类型 == CASort.广联达移动CA && QRServices.Count > 0;

                    // The QR type with nothing registered yet needs a scan; the form shown depends
                    // on the operation sort, and only an OK result counts as success.
                    if (CA类型 == CASort.广联达移动CA && QRServices.Count <= 0)
                    {
                        QRBaseForm frm;
                        switch (sort)
                        {
                            case OpSort.封装: frm = new frmQRCode(); break;
                            case OpSort.签名: frm = new frmQRCodeSign(); break;
                            case OpSort.解密: frm = new frmQRCodeEncrypt(); break;
                            // Only the three handled sorts have a scan form; any other sort aborts
                            // here, and the finally block then resets the session.
                            default: throw new Exception(string.Format("未实现的操作类型{0}", sort.Name()));
                        }
                        retInit = DialogResult.OK == GMessageHelper.ShowDialogWithBg(frm, ParentHandle);
                        // An exception captured by the scan form is rethrown even when the dialog
                        // returned OK, so it takes precedence over the dialog result.
                        if (frm.LastException != null) throw frm.LastException;
                    }
                }));
                return retInit;
            }
            finally
            {
                // Cancel or failure resets the type and clears the QR services, so the next call
                // starts again from the selection dialog.
                if (!retInit) Close(false);
            }
        }

        public override string GetCAName()
        {
            // True only when no CA is chosen on entry. In that case this call owns a short
            // session: it initializes with the 封装 sort and closes again in the finally block. A
            // call made mid-operation leaves the current choice untouched.
            bool inited = CASort.未初始化 == CA类型;
            try
            {
                // The return value is ignored. A cancel leaves CA类型 at 未初始化, which matches no
                // branch below and reaches the throw at the end.
                if (inited) InitCA(OpSort.封装);
                if (CA类型 == CASort.瑞术CA)
                {
                    return 瑞术CA_Service.GetCAName();
                }
                if (CA类型 == CASort.瑞术移动CA)
                {
                    return 瑞术移动CA_Service.GetCAName();
                }
                // With several registered QR services, the first one supplies the name. The 一键解密
                // and 投标人解密 types have no branch here and also end at the throw.
                if (CA类型 == CASort.广联达移动CA && QRServices.Count > 0)
                {
                    return QRServices[0].GetCAName();
                }
                if (CA类型 == CASort.E签宝CA)
                {
                    return E签宝CA_Service.GetCAName();
                }
                if (CA类型 == CASort.E签宝移动CA)
                {
                    return E签宝移动CA_Service.GetCAName();
                }
                if (CA类型 == CASort.新疆CA)
                {
                    return 新疆CA_Service.GetCAName();
                }
                if (CA类型 == CASort.辽宁网联CA)
                {
                    return 辽宁网联CA_Service.GetCAName();
                }
                // Reached on cancel, on the QR type with no services, and on the two simulated
                // decryption types.
                throw new Exception("已取消操作，未能读取单位名称！");
            }
            finally
            {
                if (inited) Close(true);
            }
        }

        /*
         * 发标打包端抽签
         * */
        /// <summary>
        /// 打包投标文件并进行单位数字签名(解密:一键解密 投标人解密 都是发标方解密)
        /// </summary>
        public override void Sign(string file)
        {
            // Sign leaves the CA choice in place afterwards, because it never calls Close.
            if (!System.IO.File.Exists(file)) throw new Exception(string.Format("文件{0}不存在", Path.GetFileName(file)));

            // GetDecryptMode reads the 解密方式 attribute from the CaInfo.xml under the sibling 招标书
            // folder, and each of the two checks rereads that file. Mode 1 switches to 一键解密 only
            // if the info dialog returns OK; mode 2 switches to 投标人解密 unconditionally. Mode 0
            // keeps whatever type is already set.
            if (GetDecryptMode(file) == 1)
            {
                if (DialogResult.OK == GMessageHelper.ShowDialogWithBg(new frmOneKeyDecGenInfo(), ParentHandle)) {
                    ChangeSort(CASort.一键解密);
                }
                
            }
            if (GetDecryptMode(file) == 2)
            {
                ChangeSort(CASort.投标人解密);
            }
            // Initialization uses the 解密 sort, so on the QR path the scan form is
            // frmQRCodeEncrypt. If mode 1's dialog was cancelled and no type was set, the user
            // gets the selection dialog here instead.
            if (CA类型 == CASort.未初始化)
            {
                if (!InitCA(OpSort.解密))
                {
                    throw new Exception("已取消操作！");
                }
            }
            ExCAInfoXmlModel cainfo = new ExCAInfoXmlModel();
            // After a successful InitCA the type is set. For the QR type every registered service
            // signs, giving one signature entry per service, all tagged with the same GetSignMode
            // value.
            IEnumerable<ISecurity> services = GetService();
            foreach (var srv in services)
            {
                string signature = srv.SignFile(file);
                string key = srv.GetPublicSignKey();
                string issuer = srv.GetIssuer();
                string serial = srv.GetSignCertSN();
                cainfo.数字签名.Add(new 扩展签名信息(signature, key, issuer, serial, GetSignMode()));
            }
            // The sidecar sits beside the signed file and is named after its name without
            // extension: "bid\pack.zip" gives "bid\packCaInfo.xml".
            string caxml = Path.Combine(Path.GetDirectoryName(file), string.Format("{0}CaInfo.xml", Path.GetFileNameWithoutExtension(file)));
            CreateExCAInfoXml(caxml, cainfo);
            // Checks the just-written sidecar against the file through the same VerifySign that
            // the verifying side uses.
            VerifyInCreateFunc(() => VerifySign(file, caxml));
        }

        /// <summary>
        /// Returns null when CA类型 is 未初始化. Sign would then fail in foreach and GetIssuer in First,
        /// so both rely on a type being set first.
        /// </summary>
        private IEnumerable<ISecurity> GetService()
        {
            IEnumerable<ISecurity> services = null;
            switch (CA类型)
            {
                case CASort.瑞术CA:
                    services = new[] { 瑞术CA_Service };
                    break;
                case CASort.瑞术移动CA:
                    services = new[] { 瑞术移动CA_Service };
                    break;
                case CASort.广联达移动CA:
                    // ToList takes a copy, so a later Close that replaces QRServices does not
                    // change the sequence already handed out.
                    services = QRServices.ToList();
                    break;
                case CASort.E签宝CA:
                    services = new[] { E签宝CA_Service };
                    break;
                case CASort.E签宝移动CA:
                    services = new[] { E签宝移动CA_Service };
                    break;
                case CASort.新疆CA:
                    services = new[] { 新疆CA_Service };
                    break;
                case CASort.辽宁网联CA:
                    services = new[] { 辽宁网联CA_Service };
                    break;
                case CASort.一键解密:
                    services = new[] { 一键解密CA_Service };
                    break;
                case CASort.投标人解密:
                    services = new[] { 投标人解密CA_Service };
                    break;
            }
            return services;
        }

        /// <summary>
        /// Mode 1 for the token-style types and 2 for the mobile, QR and two simulated decryption
        /// types. An unmatched type, including 未初始化, keeps the initial 1.
        /// </summary>
        private int GetSignMode()
        {
            int signMode = 1;
            switch (CA类型)
            {
                case CASort.瑞术CA:
                    signMode = 1;
                    break;
                case CASort.瑞术移动CA:
                    signMode = 2;
                    break;
                case CASort.广联达移动CA:
                    signMode = 2;
                    break;
                case CASort.E签宝CA:
                    signMode = 1;
                    break;
                case CASort.E签宝移动CA:
                    signMode = 2;
                    break;
                case CASort.新疆CA:
                    signMode = 1;
                    break;
                case CASort.辽宁网联CA:
                    signMode = 1;
                    break;
                case CASort.一键解密:
                    signMode = 2;
                    break;
                case CASort.投标人解密:
                    signMode = 2;
                    break;
            }
            return signMode;
        }

        /*
             * 投标端解密
             * */
        /// <summary>
        /// 校验数字签名
        /// </summary>
        public override void VerifySign(string file)
        {
            /*打包端的逻辑*/
            string caxml = Path.Combine(Path.GetDirectoryName(file), string.Format("{0}CaInfo.xml", Path.GetFileNameWithoutExtension(file)));
            // Uses the same sidecar naming rule as Sign, so a file signed by Sign can be checked
            // by its path alone.
            VerifySign(file, caxml);
        }

        private void VerifySign(string file, string caxml)
        {
            if (!System.IO.File.Exists(file)) throw new Exception(string.Format("{0}不存在！", Path.GetFileName(file)));
            if (!System.IO.File.Exists(caxml)) throw new Exception(string.Format("{0}不存在！", Path.GetFileName(caxml)));

            // Only the first signature entry is checked, even when the QR path wrote one entry per
            // service.
            扩展签名信息 signCa = new ExCAInfoXmlModel(caxml).数字签名[0];
            // One vendor is exempt from these checks because SignAndEncrypt stores an empty public
            // key for it.
            if (signCa.签名证书厂家!= "辽宁网联CA")
            {
                if (string.IsNullOrEmpty(signCa.数字签名)) throw new Exception("文件信息损坏：数字签名为空！");
                if (string.IsNullOrEmpty(signCa.签名公钥)) throw new Exception("文件信息损坏：签名公钥为空！");
            }

            ISecurity api = null;
            // Dispatch follows the vendor string stored in the sidecar, not CA类型, so verification
            // needs no InitCA. The QR case builds a fresh service from the ini settings instead of
            // using a registered one.
            switch (signCa.签名证书厂家)
            {
                case "瑞术CA":
                    api = 瑞术CA_Service;
                    break;
                case "瑞术移动CA":
                    api = 瑞术移动CA_Service;
                    break;
                case "广联达移动CA":
                    api = new DRAVETIA.SecurityService(serviceUrl, appId, appKey);
                    break;
                case "E签宝CA":
                    api = E签宝CA_Service;
                    break;
                case "E签宝移动CA":
                    api = E签宝移动CA_Service;
                    break;
                case "新疆CA":
                    api = 新疆CA_Service;
                    break;
                case "辽宁网联CA":
                    api = 辽宁网联CA_Service;
                    break;
                case "一键解密":
                    api = 一键解密CA_Service;
                    break;
                case "投标人解密":
                    api = 投标人解密CA_Service;
                    break;
            }
            if (!api.VerifySignFile(file, signCa.数字签名, signCa.签名公钥)) throw new Exception("签名验证不通过");
        }




        /*
         *上传加密文件 
         * */
        /// <summary>
        /// 进行数字封装，数字签名，进行加密处理
        /// </summary>
        public override void SignAndEncrypt(string source, string dest)
        {
            if (!System.IO.File.Exists(source)) throw new Exception(string.Format("文件{0}不存在", Path.GetFileName(source)));
            // Same lazy initialization as in Sign. The 一键解密 and 投标人解密 types are reached only when
            // already set beforehand, since InitCA rejects them.
            if (CA类型 == CASort.未初始化)
            {
                if (!InitCA(OpSort.解密))
                {
                    throw new Exception("已取消操作！");
                }
            }
            ExCAInfoXmlModel cainfo = new ExCAInfoXmlModel();
            // The MD5 of the plaintext is taken before encryption. Each self-check compares it
            // with the hash of the decrypted copy, and the QR path signs this hash instead of the
            // file.
            string smd5 = SecurityHelper.MD5FileHash(source);
            // The non-QR branches share one pattern: sign the source, encrypt it into dest, record
            // the envelope together with the service's SymmetricKey, write the sidecar and run the
            // self-check. In every branch the last number of 扩展信封项 equals the signature mode
            // passed to 扩展签名信息.
            if (CA类型 == CASort.瑞术CA)
            {
                string signature = 瑞术CA_Service.SignFile(source);
                string key = 瑞术CA_Service.GetPublicSignKey();
                string issuer = 瑞术CA_Service.GetIssuer();
                string serial = 瑞术CA_Service.GetSignCertSN();
                cainfo.数字签名.Add(new 扩展签名信息(signature, key, issuer, serial, 1));

                List<扩展信封项> infos = new List<扩展信封项>();
                string envelope = 瑞术CA_Service.EncryptFile(source, dest);
                string epub = 瑞术CA_Service.GetPublicEncryptKey();
                string eissuer = 瑞术CA_Service.GetIssuer();
                string eserial = 瑞术CA_Service.GetEncryptCertSN();
                infos.Add(new 扩展信封项(envelope, epub, eissuer, eserial, 1, 1));
                cainfo.加密信封.Add(new 扩展信封信息(envelope, 瑞术CA_Service.SymmetricKey, "", infos));

                //内容保存到扩展xml
                string caxml = Path.Combine(Path.GetDirectoryName(dest), string.Format("{0}CaInfo.xml", Path.GetFileNameWithoutExtension(dest)));
                //验证
                CreateExCAInfoXml(caxml, cainfo);
                // The self-check decrypts dest into a temp file, compares it with smd5 and
                // verifies the signature against the decrypted copy. The finally block deletes the
                // temp file whether or not the check passes.
                VerifyInCreateFunc(() =>
                {
                    var temp = Path.GetTempFileName();
                    try
                    {
                        Decrypt(dest, temp, caxml, smd5);
                        VerifySign(temp, caxml);
                    }
                    finally { System.IO.File.Delete(temp); }
                });
            }
            else if (CA类型 == CASort.瑞术移动CA)
            {
                string signature = 瑞术移动CA_Service.SignFile(source);
                string key = 瑞术移动CA_Service.GetPublicSignKey();
                string issuer = 瑞术移动CA_Service.GetIssuer();
                string serial = 瑞术移动CA_Service.GetSignCertSN();
                cainfo.数字签名.Add(new 扩展签名信息(signature, key, issuer, serial, 2));

                List<扩展信封项> infos = new List<扩展信封项>();
                string envelope = 瑞术移动CA_Service.EncryptFile(source, dest);
                string epub = 瑞术移动CA_Service.GetPublicEncryptKey();
                string eissuer = 瑞术移动CA_Service.GetIssuer();
                string eserial = 瑞术移动CA_Service.GetEncryptCertSN();
                infos.Add(new 扩展信封项(envelope, epub, eissuer, eserial, 1, 2));
                cainfo.加密信封.Add(new 扩展信封信息(envelope, 瑞术移动CA_Service.SymmetricKey, "", infos));

                string caxml = Path.Combine(Path.GetDirectoryName(dest), string.Format("{0}CaInfo.xml", Path.GetFileNameWithoutExtension(dest)));
                //验证
                CreateExCAInfoXml(caxml, cainfo);
                VerifyInCreateFunc(() =>
                {
                    var temp = Path.GetTempFileName();
                    try
                    {
                        Decrypt(dest, temp, caxml, smd5);
                        VerifySign(temp, caxml);
                    }
                    finally { System.IO.File.Delete(temp); }
                });
            }
            else if (CA类型 == CASort.广联达移动CA)
            {
                // A single random key encrypts the whole file once. Each service then wraps that
                // same key with its own certificate, so the sidecar holds one signature and one
                // envelope per service, in registration order.
                string key = SecurityHelper.GetRandom(128);
                DRAVETIA.SecurityHelper_AES.AESEncryptFile(source, dest, key);
                List<string> cmps = new List<string>();
                foreach (var one in QRServices)
                {
                    // Collects distinct company names; the check after the loop demands exactly
                    // one.
                    if (!cmps.Contains(one.GetCAName())) cmps.Add(one.GetCAName());
                    string signature = one.SignMD5(smd5);
                    string publickey = one.GetPublicSignKey();
                    string issuer = one.GetIssuer();
                    string serial = one.GetSignCertSN();
                    cainfo.数字签名.Add(new 扩展签名信息(signature, publickey, issuer, serial, 2));

                    List<扩展信封项> infos = new List<扩展信封项>();
                    string envelope = one.EncryptByCert(key);
                    string epub = one.GetPublicEncryptKey();
                    string eissuer = one.GetIssuer();
                    string eserial = one.GetEncryptCertSN();
                    infos.Add(new 扩展信封项(envelope, epub, eissuer, eserial, 1, 2));
                    cainfo.加密信封.Add(new 扩展信封信息(envelope, key, "", infos));
                }
                // A count of 0, meaning no services, also throws here. By then dest is already
                // encrypted, but no sidecar has been written.
                if (cmps.Count != 1)
                {
                    ServiceManager.LogDebug(string.Format("加密企业名称有多个：{0}", cmps.Join("、")));
                    throw new Exception("请使用同一单位的手机扫码加密");
                }
                string caxml = Path.Combine(Path.GetDirectoryName(dest), string.Format("{0}CaInfo.xml", Path.GetFileNameWithoutExtension(dest)));
                CreateExCAInfoXml(caxml, cainfo);
                // One self-check per service, each decrypting with that service, which proves that
                // every envelope opens the file.
                foreach (var one in QRServices)
                {
                    VerifyInCreateFunc(() =>
                    {
                        var temp = Path.GetTempFileName();
                        try
                        {
                            Decrypt(dest, temp, caxml, smd5, one);
                            VerifySign(temp, caxml);
                        }
                        finally { System.IO.File.Delete(temp); }
                    });
                }
            }
            else if (CA类型 == CASort.E签宝CA)
            {
                string signature = E签宝CA_Service.SignFile(source);
                string key = E签宝CA_Service.GetPublicSignKey();
                string issuer = E签宝CA_Service.GetIssuer();
                string serial = E签宝CA_Service.GetSignCertSN();
                cainfo.数字签名.Add(new 扩展签名信息(signature, key, issuer, serial, 1));

                List<扩展信封项> infos = new List<扩展信封项>();
                string envelope = E签宝CA_Service.EncryptFile(source, dest);
                string epub = E签宝CA_Service.GetPublicEncryptKey();
                string eissuer = E签宝CA_Service.GetIssuer();
                string eserial = E签宝CA_Service.GetEncryptCertSN();
                infos.Add(new 扩展信封项(envelope, epub, eissuer, eserial, 1, 1));
                cainfo.加密信封.Add(new 扩展信封信息(envelope, E签宝CA_Service.SymmetricKey, "", infos));

                //内容保存到扩展xml
                string caxml = Path.Combine(Path.GetDirectoryName(dest), string.Format("{0}CaInfo.xml", Path.GetFileNameWithoutExtension(dest)));
                //验证
                CreateExCAInfoXml(caxml, cainfo);
                VerifyInCreateFunc(() =>
                {
                    var temp = Path.GetTempFileName();
                    try
                    {
                        Decrypt(dest, temp, caxml, smd5);
                        VerifySign(temp, caxml);
                    }
                    finally { System.IO.File.Delete(temp); }
                });
            }
            else if (CA类型 == CASort.E签宝移动CA)
            {
                string signature = E签宝移动CA_Service.SignFile(source);
                string key = E签宝移动CA_Service.GetPublicSignKey();
                string issuer = E签宝移动CA_Service.GetIssuer();
                string serial = E签宝移动CA_Service.GetSignCertSN();
                cainfo.数字签名.Add(new 扩展签名信息(signature, key, issuer, serial, 2));

                List<扩展信封项> infos = new List<扩展信封项>();
                string envelope = E签宝移动CA_Service.EncryptFile(source, dest);
                string epub = E签宝移动CA_Service.GetPublicEncryptKey();
                string eissuer = E签宝移动CA_Service.GetIssuer();
                string eserial = E签宝移动CA_Service.GetEncryptCertSN();
                infos.Add(new 扩展信封项(envelope, epub, eissuer, eserial, 1, 2));
                cainfo.加密信封.Add(new 扩展信封信息(envelope, E签宝移动CA_Service.SymmetricKey, "", infos));

                string caxml = Path.Combine(Path.GetDirectoryName(dest), string.Format("{0}CaInfo.xml", Path.GetFileNameWithoutExtension(dest)));
                //验证
                CreateExCAInfoXml(caxml, cainfo);
                VerifyInCreateFunc(() =>
                {
                    var temp = Path.GetTempFileName();
                    try
                    {
                        Decrypt(dest, temp, caxml, smd5);
                        VerifySign(temp, caxml);
                    }
                    finally { System.IO.File.Delete(temp); }
                });
            }
            else if (CA类型 == CASort.新疆CA)
            {
                string signature = 新疆CA_Service.SignFile(source);
                string key = 新疆CA_Service.GetPublicSignKey();
                string issuer = 新疆CA_Service.GetIssuer();
                string serial = 新疆CA_Service.GetSignCertSN();
                cainfo.数字签名.Add(new 扩展签名信息(signature, key, issuer, serial, 1));

                List<扩展信封项> infos = new List<扩展信封项>();
                string envelope = 新疆CA_Service.EncryptFile(source, dest);
                string epub = 新疆CA_Service.GetPublicEncryptKey();
                string eissuer = 新疆CA_Service.GetIssuer();
                string eserial = 新疆CA_Service.GetEncryptCertSN();
                infos.Add(new 扩展信封项(envelope, epub, eissuer, eserial, 1, 1));
                cainfo.加密信封.Add(new 扩展信封信息(envelope, 新疆CA_Service.SymmetricKey, "", infos));

                //内容保存到扩展xml
                string caxml = Path.Combine(Path.GetDirectoryName(dest), string.Format("{0}CaInfo.xml", Path.GetFileNameWithoutExtension(dest)));
                //验证
                CreateExCAInfoXml(caxml, cainfo);
                VerifyInCreateFunc(() =>
                {
                    var temp = Path.GetTempFileName();
                    try
                    {
                        Decrypt(dest, temp, caxml, smd5);
                        VerifySign(temp, caxml);
                    }
                    finally { System.IO.File.Delete(temp); }
                });
            }
            else if (CA类型 == CASort.辽宁网联CA)
            {
                string signature = 辽宁网联CA_Service.SignFile(source);
                // This vendor records empty signing and encryption public keys. This matches
                // VerifySign skipping the empty-key checks and Decrypt skipping the MD5 comparison
                // for the same vendor.
                string key = "";
                string issuer = 辽宁网联CA_Service.GetIssuer();
                string serial = 辽宁网联CA_Service.GetSignCertSN();
                cainfo.数字签名.Add(new 扩展签名信息(signature, key, issuer, serial, 1));

                List<扩展信封项> infos = new List<扩展信封项>();
                string envelope = 辽宁网联CA_Service.EncryptFile(source, dest);
                string epub = "";
                string eissuer = 辽宁网联CA_Service.GetIssuer();
                string eserial = 辽宁网联CA_Service.GetEncryptCertSN();
                infos.Add(new 扩展信封项(envelope, epub, eissuer, eserial, 1, 1));
                cainfo.加密信封.Add(new 扩展信封信息(envelope, 辽宁网联CA_Service.SymmetricKey, "", infos));

                //内容保存到扩展xml
                string caxml = Path.Combine(Path.GetDirectoryName(dest), string.Format("{0}CaInfo.xml", Path.GetFileNameWithoutExtension(dest)));
                //验证
                CreateExCAInfoXml(caxml, cainfo);
                VerifyInCreateFunc(() =>
                {

                    // The temp file only provides a unique name and is deleted at once. Decryption
                    // goes into a "tmp" folder beside dest's parent folder: dest "work\out\a.enc"
                    // decrypts into "work\tmp\<temp name>". The whole tmp folder is removed
                    // recursively afterwards, but only when no exception occurs.
                    var temp = Path.GetTempFileName();
                    //辽宁网联解密出来的文件放在上级目录的tmp文件夹里，用完后删除
                    DirectoryInfo p = Directory.GetParent(dest);
                    string decTemp = p.Parent.FullName + "\\tmp\\";
                    Directory.CreateDirectory(decTemp);
                    string decrypttemp = decTemp + new FileInfo(temp).Name;
                    System.IO.File.Delete(temp);
                    
                    Decrypt(dest, decrypttemp, caxml, smd5);
                    VerifySign(decrypttemp, caxml);
                    Directory.Delete(decTemp, true);
                });
            }
            else if (CA类型 == CASort.一键解密)
            {
                string signature = 一键解密CA_Service.SignFile(source);
                string key = 一键解密CA_Service.GetPublicSignKey();
                string issuer = 一键解密CA_Service.GetIssuer();
                string serial = 一键解密CA_Service.GetSignCertSN();
                cainfo.数字签名.Add(new 扩展签名信息(signature, key, issuer, serial, 2));

                List<扩展信封项> infos = new List<扩展信封项>();
                string envelope = 一键解密CA_Service.EncryptFile(source, dest);
                // The envelope is cut to its first 128 characters before being recorded, e.g. a
                // 200-character result keeps characters 0 to 127. Decrypt reads 数字公私钥 for this
                // type rather than 数字信封.
                if (envelope.Length > 128) {
                    envelope = envelope.Substring(0, 128);
                }
                string epub = 一键解密CA_Service.GetPublicEncryptKey();
                string eissuer = 一键解密CA_Service.GetIssuer();
                string eserial = 一键解密CA_Service.GetEncryptCertSN();
                infos.Add(new 扩展信封项(envelope, epub, eissuer, eserial, 1, 2));
                // These two simulated types pass EncodePassword as the third value, where every
                // other branch passes "".
                cainfo.加密信封.Add(new 扩展信封信息(envelope, 一键解密CA_Service.SymmetricKey, 一键解密CA_Service.EncodePassword, infos));

                //内容保存到扩展xml
                string caxml = Path.Combine(Path.GetDirectoryName(dest), string.Format("{0}CaInfo.xml", Path.GetFileNameWithoutExtension(dest)));
                //解析加密并且验证
                CreateExCAInfoXml(caxml, cainfo);
                VerifyInCreateFunc(() =>
                {
                    var temp = Path.GetTempFileName();
                    try
                    {
                        Decrypt(dest, temp, caxml, smd5);
                        VerifySign(temp, caxml);
                    }
                    finally { System.IO.File.Delete(temp); }
                });
            }
            else if (CA类型 == CASort.投标人解密)
            {
                string signature = 投标人解密CA_Service.SignFile(source);
                string key = 投标人解密CA_Service.GetPublicSignKey();
                string issuer = 投标人解密CA_Service.GetIssuer();
                string serial = 投标人解密CA_Service.GetSignCertSN();
                cainfo.数字签名.Add(new 扩展签名信息(signature, key, issuer, serial, 2));

                List<扩展信封项> infos = new List<扩展信封项>();
                string envelope = 投标人解密CA_Service.EncryptFile(source, dest);
                if (envelope.Length > 128)
                {
                    envelope = envelope.Substring(0, 128);
                }
                string epub = 投标人解密CA_Service.GetPublicEncryptKey();
                string eissuer = 投标人解密CA_Service.GetIssuer();
                string eserial = 投标人解密CA_Service.GetEncryptCertSN();
                infos.Add(new 扩展信封项(envelope, epub, eissuer, eserial, 1, 2));
                cainfo.加密信封.Add(new 扩展信封信息(envelope, 投标人解密CA_Service.SymmetricKey, 投标人解密CA_Service.EncodePassword, infos));

                //内容保存到扩展xml
                string caxml = Path.Combine(Path.GetDirectoryName(dest), string.Format("{0}CaInfo.xml", Path.GetFileNameWithoutExtension(dest)));
                //解析加密并且验证
                CreateExCAInfoXml(caxml, cainfo);
                VerifyInCreateFunc(() =>
                {
                    var temp = Path.GetTempFileName();
                    try
                    {
                        Decrypt(dest, temp, caxml, smd5);
                        VerifySign(temp, caxml);
                    }
                    finally { System.IO.File.Delete(temp); }
                });
            }
        }
        /*
         * 投标端解密
         * */
        /// <summary>
        /// 解密并进行数字签名验签
        /// </summary>
        public override void DecryptAndVerifySign(string source, string dest)
        {
            //CaInfo.xml与source在同一目录下，文件名为dest的文件名加CaInfo.xml
            //这个路径目录是写死的，每个CA厂家都是这个目录结构
            string caxml = Path.Combine(Path.GetDirectoryName(source), string.Format("{0}CaInfo.xml", Path.GetFileNameWithoutExtension(dest)));
            // The sidecar is looked up in source's folder under dest's base name: source
            // "in\x.enc" with dest "out\x.zip" gives "in\xCaInfo.xml". The first registered QR
            // service is reused if there is one; otherwise Decrypt prompts for a scan when the
            // vendor needs it.
            var qrService = QRServices.Count > 0 ? QRServices[0] : null;
            // checkmd5 is null on this path, so Decrypt only confirms that dest exists and
            // compares no hashes.
            Decrypt(source, dest, caxml,null,qrService);
            VerifySign(dest, caxml);
        }
        /// <summary>
        /// 执行解密过程
        /// </summary>
        /// <param name="source">要解密的数据</param>
        /// <param name="dest">解密后保存的文件</param>
        private void Decrypt(string source, string dest, string caxml,string checkmd5 = null, DRAVETIA.SecurityService qrService = null)
        {
            // checkmd5 and qrService are optional: the self-checks in SignAndEncrypt pass the
            // expected MD5, and the QR self-check also passes the specific service to use.
            if (!System.IO.File.Exists(source)) throw new Exception(string.Format("{0}不存在", Path.GetFileName(source)));
            if (!System.IO.File.Exists(caxml)) throw new Exception(string.Format("{0}不存在", Path.GetFileName(caxml)));
            ExCAInfoXmlModel cainfo = new ExCAInfoXmlModel(caxml);
            if (cainfo.加密信封 == null || cainfo.加密信封.Count <= 0) throw new Exception("文件信息损坏：数字信封为空！");
            // The vendor of the first item of the first envelope decides the route for the whole
            // file.
            var vendor = cainfo.加密信封[0].信封项[0].加密证书厂家;
            if (vendor == "广联达移动CA" && qrService == null)
            {
                // A QR file without a supplied service clears the registered services and asks for
                // a fresh scan. After OK, QRServices[0] is expected to exist, and the lambda
                // assigns it to the captured qrService used below. Exceptions raised here reach
                // the caller through Invoke.
                frm.Invoke(new MethodInvoker(() =>
                {
                    QRServices.Clear();
                    QRBaseForm frm = new frmQRCodeDecrypt();
                    var retFrm = GMessageHelper.ShowDialogWithBg(frm, ParentHandle);
                    if (frm.LastException != null) throw frm.LastException;
                    if (retFrm != DialogResult.OK) throw new Exception("已取消操作，未扫描二维码");
                    qrService = QRServices[0];
                }));
            }
            if (vendor == "瑞术CA")
            {
                瑞术CA_Service.DecryptFile(source, dest, cainfo.加密信封[0].数字信封);
            }
            else if (vendor == "瑞术移动CA")
            {
                瑞术移动CA_Service.DecryptFile(source, dest, cainfo.加密信封[0].数字信封);
            }
            else if (vendor == "广联达移动CA")
            {
                // Every envelope is handed over, each paired with its first item's encryption key
                // and certificate serial, since each registered phone has its own envelope.
                List<CAItem> items = new List<CAItem>();
                foreach (var one in cainfo.加密信封)
                {
                    items.Add(new CAItem { 数字信封 = one.数字信封, 加密公钥 = one.信封项[0].加密公钥, 加密证书序列号 = one.信封项[0].加密证书序列号 });
                }
                qrService.DecryptFile(source, dest, items);
            }
            else if (vendor == "E签宝CA")
            {
                E签宝CA_Service.DecryptFile(source, dest, cainfo.加密信封[0].数字信封);
            }
            else if (vendor == "E签宝移动CA")
            {
                E签宝移动CA_Service.DecryptFile(source, dest, cainfo.加密信封[0].数字信封);
            }
            else if (vendor == "新疆CA")
            {
                新疆CA_Service.DecryptFile(source, dest, cainfo.加密信封[0].数字信封);
            }
            else if (vendor == "辽宁网联CA")
            {
                辽宁网联CA_Service.DecryptFile(source, dest, cainfo.加密信封[0].数字信封);
            }
            else if (vendor == "一键解密")
            {
                // The two simulated decryption types read 数字公私钥 instead of 数字信封.
                一键解密CA_Service.DecryptFile(source, dest, cainfo.加密信封[0].数字公私钥);
            }
            else if (vendor == "投标人解密")
            {
                投标人解密CA_Service.DecryptFile(source, dest, cainfo.加密信封[0].数字公私钥);
            }
            // An unrecognised vendor decrypts nothing, so this check throws unless dest already
            // existed.
            if (!System.IO.File.Exists(dest)) throw new Exception("解密校验：未能解出文件！");
            var md5 = SecurityHelper.MD5FileHash(dest);
            // The comparison ignores case, so "AB12" matches "ab12". It runs only when checkmd5
            // was supplied and the vendor is not the one exempt from hashing.
            if (vendor != "辽宁网联CA")
                if (!string.IsNullOrEmpty(checkmd5) && md5.ToLower() != checkmd5.ToLower()) throw new Exception("解密校验：与原始文件不一致！加密前MD5：" + checkmd5 + " 解密后MD5：" + md5);
        }

        /// <summary>
        /// 安全模块关闭客户端通讯模块
        /// </summary>
        public override void Close(bool success)
        {
            // Only the mobile type and the QR services are closed explicitly; every other type
            // just has its selection cleared below.
            if (CA类型 == CASort.瑞术移动CA) 瑞术移动CA_Service.Close();
            else if (CA类型 == CASort.广联达移动CA)
            {
                foreach (var one in QRServices)
                {
                    one.Close(success);
                }
                // A new list replaces the old one, so copies already returned by GetService keep
                // the services they held.
                QRServices = new List<DRAVETIA.SecurityService>();
            }
            // Runs for every type, so any later operation starts with the selection dialog again.
            CA类型 = CASort.未初始化;

        }



        public static void ChangeSort(CASort casort)
        {
            // Sets the type without any dialog, bypassing InitCA's checks. Sign uses this to force
            // the two simulated decryption types.
            current.CA类型 = casort;
        }

        /*标书制作端抽签时，一个标段中只有一个CA厂家
         * 实现广联达CA和瑞术CA的混合实现
         * */
        public static void RegistQRService(DRAVETIA.SecurityService service)
        {
            // Appends without checking for duplicates. A non-empty list makes InitCA skip scanning
            // for the QR type and is used as-is by GetCAName, GetService and DecryptAndVerifySign.
            current.QRServices.Add(service);
        }

        /// <summary>
        /// 返回 CA 签发厂商的 CA 中心 DN。
        /// </summary>
        public string GetIssuer()
        {
            // The first service of the current type answers; 广联达移动CA needs at least one registered.
            return GetService().First().GetIssuer();
        }
        /// <summary>
        /// 获取客户端通讯模块CA序列号
        /// </summary>
        public string GetCASerial()
        {
            string strRet = string.Empty;
            // Valid only while a CA is chosen. At most one of the independent checks below
            // matches; the QR type with no services returns the empty string.
            if (CASort.未初始化 == CA类型) throw new Exception("只能在生成过程中调用！");
            if (CA类型 == CASort.瑞术CA) strRet = 瑞术CA_Service.GetCASerial();
            if (CA类型 == CASort.瑞术移动CA) strRet = 瑞术移动CA_Service.GetCASerial();
            // For the QR type the first service's signing-certificate serial serves as the CA
            // serial.
            if (CA类型 == CASort.广联达移动CA && QRServices.Count > 0) strRet = QRServices[0].GetSignCertSN();
            if (CA类型 == CASort.E签宝CA) strRet = E签宝CA_Service.GetCASerial();
            if (CA类型 == CASort.E签宝移动CA) strRet = E签宝移动CA_Service.GetCASerial();
            if (CA类型 == CASort.新疆CA) strRet = 新疆CA_Service.GetCASerial();
            if (CA类型 == CASort.辽宁网联CA) strRet = 辽宁网联CA_Service.GetCASerial();
            if (CA类型 == CASort.一键解密) strRet = 一键解密CA_Service.GetCASerial();
            if (CA类型 == CASort.投标人解密) strRet = 投标人解密CA_Service.GetCASerial();
            return strRet;
        }




        /*获取现行文件的解密方式*/
        private int GetDecryptMode(string zipFile)
        {
            // The default of 0 is kept when the attribute is absent; Sign then leaves the current
            // CA type unchanged.
            int mode = 0;
            
            string tempFolder = Path.GetDirectoryName(zipFile);
            // The 招标书 folder sits beside the zip's folder: zip "work\pack\b.zip" leads to
            // "work\招标书".
            DirectoryInfo info = Directory.GetParent(tempFolder);
            //到达招标书目录
            var tbpath = new DirectoryInfo(info.FullName + "\\招标书");
            if (!tbpath.Exists)
            {
                throw new Exception("工作目录下不存在招标书路径!");
            }

            DirectoryInfo[] dirs = tbpath.GetDirectories();
            if (dirs == null || dirs.Length == 0)
            {
                throw new Exception("不存在CaInfo.xml的父目录!");
            }

            // Whichever subdirectory GetDirectories lists first is searched; any others are
            // ignored.
            DirectoryInfo tmpDic = dirs[0];
            FileInfo[] fis = tmpDic.GetFiles("*.xml");
            if (fis == null || fis.Length == 0)
            {
                throw new Exception("CaInfo.xml的父目录下无xml文件!");
            }

            // The name must match "CaInfo.xml" exactly, including case.
            var file1 = fis.FirstOrDefault(file => file.Name.Equals("CaInfo.xml"));

            if (file1 == null || !file1.Exists)
            {
                throw new Exception("未找到CaInfo.xml文件!");
            }

            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.Load(file1.FullName);

            var sign = doc.SelectSingleNode("CA信息/数字签名") as System.Xml.XmlElement;
            if (sign != null)
            {
                // A missing attribute yields 0, and the text is converted with ToSafeInt using 0
                // as its fallback.
                mode = sign.HasAttribute("解密方式") ? sign.GetAttribute("解密方式").ToSafeInt(0) : 0;
            }
            else {
                throw new Exception("CaInfo.xml不存在数字签名节点!");
            }
            return mode;
        }


        private void CreateExCAInfoXml(string destXml, ExCAInfoXmlModel cainfo)
        {
            // The template is rendered with the model into destXml first; the XSD check then runs
            // on the written file.
            Xml.RunCompile(ExCA_XML, destXml, cainfo, null);
            //验证XML是否符合要求
            Xsd.Validate(destXml, ExCA_XSD);
        }
    }
}
