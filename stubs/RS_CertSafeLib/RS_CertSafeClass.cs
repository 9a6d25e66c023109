// Stand-in for the RS_CertSafe control (瑞术CA): a USB key (container RS-USBKEY-0001, a signing and an encryption key
// pair with certificates, user PIN 123456) and a phone key reached through the cloud calls, where the phone is
// played here (the login QR code is scanned a moment after it shows). Keys are RSA, kept in
// ~/.local/share/dalmelio-stubs. Every call answers JSON {code, msg, data}; code "0000" is success.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using LoopbackServices;
using Newtonsoft.Json;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Utilities.Collections;
using Org.BouncyCastle.X509;

namespace RS_CertSafeLib
{
    [Guid("f84c8f57-5a05-4d8c-826d-29589c7a121c")]
    [ClassInterface(ClassInterfaceType.None)]
    public partial class RS_CertSafeClass : _DRS_CertSafe, _DRS_CertSafeEvents
    {
        public const string Company = "福建测试投标有限公司", Container = "RS-USBKEY-0001", UserPin = "123456";

        static readonly string Dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "dalmelio-stubs");
        static readonly Identity KeySign = Identity.Load(Dir, "rs-usbkey-sign", Company);
        static readonly Identity KeyEnc = Identity.Load(Dir, "rs-usbkey-enc", Company);
        static readonly Identity Phone = Identity.Load(Dir, "rs-phone", Company);

        readonly Dictionary<string, string> parameters = new Dictionary<string, string>();
        readonly HashSet<string> scanned = new HashSet<string>();
        readonly Dictionary<string, string> tokens = new Dictionary<string, string>(), signResults = new Dictionary<string, string>();
        bool loggedIn;

        static string Answer(string code, string msg, object data = null) => JsonConvert.SerializeObject(new { code, msg, data });
        static string Ok(object data = null) => Answer("0000", "成功", data);

        static Identity Owner(string certBase64) =>
            new[] { KeySign, KeyEnc, Phone }.FirstOrDefault(i => i.CertificateBase64 == certBase64);

        #region USB key

        public string RS_GetUserList() => Ok(new { userlist = Company + "||" + Container });

        public string RS_KeyStatus(string containerId) => containerId != Container ? Answer("0001", "设备未找到") : loggedIn ? Ok() : Answer("0003", "未登录");

        /// <summary>An empty password makes the control ask for the PIN itself.</summary>
        public string RS_CertLogin(string containerId, string password)
        {
            if (containerId != Container) return Answer("0001", "设备未找到");
            if (string.IsNullOrEmpty(password))
            {
                using (var dialog = new PinDialog())
                {
                    if (dialog.ShowDialog() != DialogResult.OK) return Answer("0007", "用户取消");
                    password = dialog.Pin;
                }
            }
            loggedIn = password == UserPin;
            return loggedIn ? Ok() : Answer("0002", "PIN码错误");
        }

        public string RS_GetCertBase64String(string containerId, short certType) =>
            containerId != Container ? Answer("0001", "设备未找到") : Ok(new { certBase64 = (certType == 2 ? KeyEnc : KeySign).CertificateBase64 });

        /// <summary>type "56": the subject's common name; "2": the serial number.</summary>
        public string RS_GetCertInfo(string certBase64, string type)
        {
            X509Certificate cert;
            try { cert = new X509CertificateParser().ReadCertificate(Convert.FromBase64String(certBase64)); }
            catch (Exception) { return Answer("0005", "证书解析失败"); }
            if (type == "56") return Ok(new { info = cert.SubjectDN.GetValueList(Org.BouncyCastle.Asn1.X509.X509Name.CN)[0] });
            if (type == "2") return Ok(new { info = cert.SerialNumber.ToString(16).ToUpper() });
            return Answer("0009", "参数错误");
        }

        /// <summary>type "1": the hardware serial of the key.</summary>
        public string RS_KeyGetDeviceInfo(string containerId, string type) =>
            containerId != Container || type != "1" ? Answer("0009", "参数错误") : Ok(new { info = "RSK" + KeySign.Serial.Substring(0, 12) });

        public string RS_KeyEncryptData(string rsKey, string certBase64) => Envelope(rsKey, certBase64, "encRsKey");

        public string RS_KeyDecryptData(string encRsKey, string containerId)
        {
            // containerId is not checked here, so any container name decrypts once some login has
            // succeeded, while the real control works on the key in the container it is given.
            if (!loggedIn) return Answer("0003", "未登录");
            return Open(KeyEnc, encRsKey, "rsKey");
        }

        public string RS_KeySignByP1(string msg, string containerId)
        {
            // As in RS_KeyDecryptData, containerId is ignored and the one signing key always
            // signs, while the real control signs with the key of the named container.
            if (!loggedIn) return Answer("0003", "未登录");
            return Ok(new { signdMsg = Convert.ToBase64String(KeySign.Sign(Encoding.UTF8.GetBytes(msg))) });
        }

        public string RS_VerifySignByP1(string certBase64, string msg, string signdMsg)
        {
            try { return Identity.Verify(certBase64, Encoding.UTF8.GetBytes(msg), Convert.FromBase64String(signdMsg)) ? Ok() : Answer("0006", "验签失败"); }
            catch (Exception) { return Answer("0006", "验签失败"); }
        }

        public string RS_ConfigParameters(string cmd, string val)
        {
            parameters[cmd] = val;
            return Ok();
        }

        public string RS_GetParameters(string cmd) => parameters.TryGetValue(cmd, out var v) ? Ok(new { value = v }) : Answer("0009", "参数错误");

        static string Envelope(string text, string certBase64, string field)
        {
            try { return Ok(new Dictionary<string, string> { [field] = Convert.ToBase64String(Identity.Encrypt(certBase64, Encoding.UTF8.GetBytes(text))) }); }
            catch (Exception) { return Answer("0005", "证书解析失败"); }
        }

        static string Open(Identity key, string envelope, string field)
        {
            try { return Ok(new Dictionary<string, string> { [field] = Encoding.UTF8.GetString(key.Decrypt(Convert.FromBase64String(envelope))) }); }
            catch (Exception) { return Answer("0004", "解密失败"); }
        }

        #endregion

        #region Phone (cloud)

        /// <summary>Shows the login QR code for the transaction until the phone has scanned it.</summary>
        public string RS_CloudLoginAuth(string transid)
        {
            using (var dialog = new CloudQRDialog(transid))
            {
                if (dialog.ShowDialog() != DialogResult.OK) return Answer("0007", "用户取消");
            }
            scanned.Add(transid);
            return Ok();
        }

        public string RS_CloudGetAuth(string transid)
        {
            if (!scanned.Contains(transid)) return Answer("0008", "未授权");
            string token = Guid.NewGuid().ToString("N");
            tokens[token] = transid;
            return Ok(new { token });
        }

        bool Authorized(string transid, string token) => token != null && tokens.TryGetValue(token, out var t) && t == transid;

        public string RS_CloudGetCertBase64(string transid, string token) =>
            Authorized(transid, token) ? Ok(new { certBase64 = Phone.CertificateBase64 }) : Answer("0008", "未授权");

        /// <summary>The phone signs msg (PKCS#7, content attached); the result is fetched with RS_CloudGetSignResult.</summary>
        public string RS_CloudSignByP7(string msg, string keySn, string transid, string token)
        {
            // keySn is ignored here: the one phone key always signs, whatever key serial is
            // passed, while the real service signs with the key that serial names.
            if (!Authorized(transid, token)) return Answer("0008", "未授权");
            var gen = new CmsSignedDataGenerator();
            gen.AddSigner(Phone.Keys.Private, Phone.Certificate, CmsSignedGenerator.DigestSha256);
            gen.AddCertificates(CollectionUtilities.CreateStore(new[] { Phone.Certificate }));
            signResults[transid] = Convert.ToBase64String(gen.Generate(new CmsProcessableByteArray(Encoding.UTF8.GetBytes(msg)), true).GetEncoded());
            return Ok();
        }

        public string RS_CloudGetSignResult(string transid) =>
            signResults.TryGetValue(transid, out var s) ? Ok(new { signdMsg = s }) : Answer("0009", "参数错误");

        public string RS_VerifySignByP7(string msg, string signdMsg, string flag)
        {
            try
            {
                var signed = new CmsSignedData(Convert.FromBase64String(signdMsg));
                var signer = signed.GetSignerInfos().GetSigners().Cast<SignerInformation>().First();
                var cert = signed.GetCertificates().EnumerateMatches(signer.SignerID).First();
                var content = new MemoryStream();
                signed.SignedContent.Write(content);
                bool ok = signer.Verify(cert) && Encoding.UTF8.GetString(content.ToArray()) == msg;
                return ok ? Ok(new { certBase64 = Convert.ToBase64String(cert.GetEncoded()) }) : Answer("0006", "验签失败");
            }
            catch (Exception) { return Answer("0006", "验签失败"); }
        }

        public string RS_CloudEncryptDataByDigitalEnvelope(string dataStr, string certBase64) => Envelope(dataStr, certBase64, "encDataStr");

        /// <summary>The phone opens the envelope with its key.</summary>
        public string RS_CloudDecryptDataByDigitalEnvelope(string encDataStr, string url, string transid, string token) =>
            Authorized(transid, token) ? Open(Phone, encDataStr, "dataStr") : Answer("0008", "未授权");

        public string RS_CloudLogoutAuth(string token) => tokens.Remove(token ?? "") ? Ok() : Answer("0008", "未授权");

        #endregion
    }

    /// <summary>The control's own PIN prompt.</summary>
    public class PinDialog : Form
    {
        readonly TextBox pin = new TextBox { PasswordChar = '*', Location = new Point(20, 45), Width = 220 };

        public PinDialog()
        {
            var ok = new Button { Text = "确定", DialogResult = DialogResult.OK, Location = new Point(165, 80) };
            Controls.Add(new Label { Text = "请输入USB Key的PIN码", Location = new Point(20, 15), AutoSize = true });
            Controls.Add(pin);
            Controls.Add(ok);
            AcceptButton = ok;
            ClientSize = new Size(260, 120);
            Text = "瑞术CA";
            StartPosition = FormStartPosition.CenterScreen;
        }

        public string Pin => pin.Text;
    }

    /// <summary>The control's QR-code login window; the phone (played here) scans it after a moment.</summary>
    public class CloudQRDialog : Form
    {
        /// <summary>
        /// The phone is played by this timer: 1500 ms after the window shows, it closes with OK on
        /// its own, while the real control waits for an actual scan from the phone.
        /// </summary>
        readonly Timer phone = new Timer { Interval = 1500 };

        public CloudQRDialog(string transid)
        {
            var writer = new ZXing.BarcodeWriter { Format = ZXing.BarcodeFormat.QR_CODE, Options = new ZXing.Common.EncodingOptions { Width = 180, Height = 180 } };
            Controls.Add(new PictureBox { Image = writer.Write("rscloud://login/" + transid), SizeMode = PictureBoxSizeMode.AutoSize, Location = new Point(40, 40) });
            Controls.Add(new Label { Text = "请使用瑞术手机盾扫码", Location = new Point(40, 15), AutoSize = true });
            ClientSize = new Size(260, 240);
            Text = "瑞术移动CA";
            StartPosition = FormStartPosition.CenterScreen;
            phone.Tick += (s, e) => { phone.Stop(); DialogResult = DialogResult.OK; };
            Shown += (s, e) => phone.Start();
        }
    }
}
