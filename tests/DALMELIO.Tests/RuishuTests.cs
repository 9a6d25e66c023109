/*
 * Covers the USB-key CA and the phone CA over RS_CertSafe, the bidder-decrypt service, and the
 * ActiveX wrapper. Files makes two 300000-byte files that differ only by seed, plus output paths.
 * EnterKeyPin queues an answer for the control's PIN dialog before the call that shows it.
 * BidderDecrypt reads the tender CaInfo when it is called, and the ActiveX wrapper works only once
 * activated.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DALMELIO.Security.MidaDor;
using RS_CertSafeLib;
using Xunit;
using MidaDor = DALMELIO.Security.MidaDor;
using Telphone = DALMELIO.Security.Telphone;
using BidderDecrypt = DALMELIO.Security.BidderDecrypt;

namespace DALMELIO.Tests
{
    /// <summary>瑞术CA (014 MidaDor), 瑞术移动CA (022 Telphone) over the RS_CertSafe stand-in, and 投标人解密.</summary>
    public class RuishuTests
    {
        static (string a, string b, string enc, string back) Files()
        {
            var dir = TestFiles.NewDir();
            return (TestFiles.WriteBytes(Path.Combine(dir, "a.zip"), 300000), TestFiles.WriteBytes(Path.Combine(dir, "b.zip"), 300000, seed: 2),
                Path.Combine(dir, "a.enc"), Path.Combine(dir, "back.zip"));
        }

        /// <summary>Answers the RS_CertSafe control's own PIN prompt.</summary>
        public static void EnterKeyPin(string pin) => Ui.Answer<PinDialog>(f =>
        {
            f.Controls.OfType<TextBox>().First().Text = pin;
            f.AcceptButton.PerformClick();
        });

        [Fact]
        public void MidaDor_signs_verifies_seals_and_opens_with_the_USB_key()
        {
            // A new RS_CertSafeClass is assigned to the static helper at the start of each USB-key
            // test, so one test's key state does not carry into the next.
            CryptoHelper_VALLEMEX.rcSafeClass = new RS_CertSafeClass();
            var f = Files();
            var service = new MidaDor.SecurityService();
            // The PIN answer is queued before the first call on the service.
            EnterKeyPin(RS_CertSafeClass.UserPin);

            Assert.Equal(RS_CertSafeClass.Company, service.GetCAName());
            Assert.Matches("^[0-9A-F]+$", service.GetSignCertSN());
            Assert.NotEqual(service.GetSignCertSN(), service.GetEncryptCertSN());
            // The serial number starts with RSK.
            Assert.StartsWith("RSK", service.GetCASerial());

            string sign = service.SignFile(f.a);
            Assert.True(service.VerifySignFile(f.a, sign, service.GetPublicSignKey()));
            Assert.False(service.VerifySignFile(f.b, sign, service.GetPublicSignKey()));

            string envelope = service.EncryptFile(f.a, f.enc);
            // After EncryptFile, the symmetric key string is 128 characters long.
            Assert.Equal(128, service.SymmetricKey.Length);
            new MidaDor.SecurityService().DecryptFile(f.enc, f.back, envelope);
            Assert.Equal(File.ReadAllBytes(f.a), File.ReadAllBytes(f.back));
        }

        [Fact]
        public void MidaDor_refuses_a_wrong_PIN()
        {
            CryptoHelper_VALLEMEX.rcSafeClass = new RS_CertSafeClass();
            var f = Files();
            EnterKeyPin("000000");
            var ex = Assert.Throws<Exception>(() => new MidaDor.SecurityService().SignFile(f.a));
            // Only part of the message is matched, so any text may surround PIN码错误.
            Assert.Contains("PIN码错误", ex.Message);
        }

        [Fact]
        public void Telphone_signs_verifies_seals_and_opens_once_the_phone_has_scanned()
        {
            var f = Files();
            // No QR dialog answer is queued here, unlike the cancel test below.
            var service = new Telphone.SecurityService();
            Assert.Equal(RS_CertSafeClass.Company, service.GetCAName());
            Assert.Matches("^[0-9A-F]+$", service.GetSignCertSN());

            string sign = service.SignFile(f.a);
            string key = service.GetPublicSignKey();
            Assert.True(service.VerifySignFile(f.a, sign, key));
            Assert.False(service.VerifySignFile(f.b, sign, key));

            string envelope = service.EncryptFile(f.a, f.enc);
            service.DecryptFile(f.enc, f.back, envelope);
            Assert.Equal(File.ReadAllBytes(f.a), File.ReadAllBytes(f.back));
            // The phone service is closed with no argument.
            service.Close();
        }

        [Fact]
        public void Telphone_stops_when_the_QR_login_is_cancelled()
        {
            // Closing the cloud QR dialog makes the first call throw with the cancel message.
            Ui.Answer<CloudQRDialog>(d => d.Close());
            var ex = Assert.Throws<Exception>(() => new Telphone.SecurityService().GetCAName());
            Assert.Equal("瑞术移动CA：用户取消", ex.Message);
        }

        [Fact]
        public void BidderDecrypt_seals_with_the_tender_password_under_its_own_vendor_name()
        {
            var work = TestFiles.NewDir();
            string source = TestFiles.WriteBytes(Path.Combine(work, "投标书", "bid.zip"), 5000);
            var service = new BidderDecrypt.SecurityService();
            // Before the tender CaInfo exists, EncryptFile throws. The same instance succeeds once
            // it is written, so the file is read at call time.
            Assert.Throws<Exception>(() => service.EncryptFile(source, source + ".enc"));

            string encoded = TestFiles.WriteTenderCaInfo(work, "投标人密码", mode: 2);
            string key = service.EncryptFile(source, source + ".enc");
            Assert.Equal(encoded, service.EncodePassword);
            // GetIssuer is called through the interface and returns the decrypt mode's own name.
            Assert.Equal("投标人解密", ((DALMELIO.Framework.ISecurity)service).GetIssuer());
            new BidderDecrypt.SecurityService().DecryptFile(source + ".enc", source + ".back", key);
            Assert.Equal(File.ReadAllBytes(source), File.ReadAllBytes(source + ".back"));
        }

        [Fact]
        public void The_ActiveX_wrapper_reaches_the_control_once_activated()
        {
            var ax = new AxRS_CertSafeLib.AxRS_CertSafe();
            // Before Activate, calls throw InvalidActiveXStateException.
            Assert.Throws<AxHost.InvalidActiveXStateException>(() => ax.RS_GetUserList());
            ComRuntime.ActiveX.Activate(ax);
            Assert.Contains(RS_CertSafeClass.Container, ax.RS_GetUserList());
            // A value set with RS_ConfigParameters appears in RS_GetParameters for the same name.
            ax.RS_ConfigParameters("authCode", "A-1");
            Assert.Contains("A-1", ax.RS_GetParameters("authCode"));
        }
    }
}
