/*
 * Drives the CA adapter through its selection form. Bid writes a tender CaInfo.xml and a bid zip.
 * Choose pre-answers frmSelect with a named button. Pins answers the PIN dialogs of the USB keys.
 * The facts then sign, sign-and-encrypt, decrypt and verify. They read the bidCaInfo.xml that the
 * adapter writes beside each output to see which vendor and password it recorded. In the
 * decrypt-mode theory no selection is answered, because the tender's mode picks the kind.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DALMELIO.Framework;
using DALMELIO.Security.GarteTec;
using RS_CertSafeLib;
using Xunit;
using GarteTec = DALMELIO.Security.GarteTec;

namespace DALMELIO.Tests
{
    /// <summary>015, the CA adapter: the CA chosen in frmSelect (or by the tender's 解密方式) signs, seals, decrypts, verifies.</summary>
    [Collection("loopback")]
    public class GarteTecTests
    {
        /// <summary>A bid folder beside the tender's 招标书/lot1/CaInfo.xml.</summary>
        public static (string work, string zip) Bid(int mode = 0)
        {
            // mode goes into the tender CaInfo. The vendor theory uses 0, and the mode theory
            // passes 1 or 2.
            var work = TestFiles.NewDir();
            TestFiles.WriteTenderCaInfo(work, "代理密码", mode);
            // 2 * 1024 * 1024 + 3 = 2097155 bytes, a length that is not a multiple of any
            // power-of-two block.
            return (work, TestFiles.WriteBytes(Path.Combine(work, "投标书", "bid.zip"), 2 * 1024 * 1024 + 3));
        }

        /// <summary>Answers the PIN prompts of the USB keys (001, 014) while a CA job runs.</summary>
        public static IDisposable Pins() => new Both(
            Ui.Keep<DALMELIO.Security.RalviLin.VerifyPIN>(f => { f.Controls.OfType<TextBox>().First().Text = "123456"; f.AcceptButton.PerformClick(); }),
            Ui.Keep<PinDialog>(f => { f.Controls.OfType<TextBox>().First().Text = RS_CertSafeClass.UserPin; f.AcceptButton.PerformClick(); }));

        /// <summary>
        /// Combines the two PIN answerers so that one using block ends both. a is disposed before
        /// b.
        /// </summary>
        class Both : IDisposable
        {
            readonly IDisposable a, b;
            public Both(IDisposable a, IDisposable b) { this.a = a; this.b = b; }
            public void Dispose() { a.Dispose(); b.Dispose(); }
        }

        /// <summary>
        /// Find searches the whole control tree of the form. Single throws if the button name
        /// matches no control or several.
        /// </summary>
        public static void Choose(string button) => Ui.Answer<frmSelect>(f => Ui.Click(f.Controls.Find(button, true).Single()));

        /// <summary>
        /// signs marks the rows expected to reject a changed file. The other rows skip that check.
        /// </summary>
        [Theory]
        [InlineData("pBtn_VALLEMEX", "瑞术CA", "福建测试投标有限公司", true)]
        [InlineData("pBtn_Telphone", "瑞术移动CA", "福建测试投标有限公司", true)]
        [InlineData("pBtn_BraletorSW", "广联达移动CA", "福建测试投标有限公司", true)]
        [InlineData("pBtn_ESign", "E签宝CA", "福建测试投标有限公司", false)]
        [InlineData("pBtn_MobileESign", "E签宝移动CA", "福建测试投标有限公司", false)]
        [InlineData("pBtn_RalviLin", "新疆CA", "新疆测试投标有限公司", false)]
        [InlineData("pBtn_LiaoNingChaoyang", "辽宁网联CA", "福建测试投标有限公司", false)]
        public void The_chosen_CA_signs_seals_and_opens_the_bid(string button, string vendor, string company, bool signs)
        {
            var (work, zip) = Bid();
            string enc = Path.Combine(work, "标书", "bid.enc"), back = Path.Combine(work, "解密", "bid.zip");
            Directory.CreateDirectory(Path.GetDirectoryName(enc));
            Directory.CreateDirectory(Path.GetDirectoryName(back));
            // Both answerers stay registered for every call in this block. They are disposed
            // before the tamper check.
            using (Pins())
            {
                var service = new GarteTec.SecurityService();
                // The selection answer is set up after the adapter exists and before Sign.
                Choose(button);
                service.Sign(zip);
                // Sign writes bidCaInfo.xml into 投标书 beside the zip. Its first signature entry
                // carries the vendor name.
                var signed = new ExCAInfoXmlModel(Path.Combine(work, "投标书", "bidCaInfo.xml"));
                Assert.Equal(vendor, signed.数字签名[0].签名证书厂家);
                service.VerifySign(zip);
                // The company is checked after VerifySign. The RalviLin row expects a different
                // company from the rest.
                Assert.Equal(company, service.GetCAName());

                // This snapshot lets the test require that SignAndEncrypt leaves no new tmp*.tmp
                // file in the temp folder.
                var temps = Directory.GetFiles(Path.GetTempPath(), "tmp*.tmp");
                service.SignAndEncrypt(zip, enc);
                Assert.Empty(Directory.GetFiles(Path.GetTempPath(), "tmp*.tmp").Except(temps));
                var sealedInfo = new ExCAInfoXmlModel(Path.Combine(work, "标书", "bidCaInfo.xml"));
                Assert.Equal(vendor, sealedInfo.加密信封[0].信封项[0].加密证书厂家);
                // Close(true) ends the session between sealing and opening. DecryptAndVerifySign
                // then runs on the same adapter with no new Choose.
                service.Close(true);

                service.DecryptAndVerifySign(enc, back);
                Assert.Equal(File.ReadAllBytes(zip), File.ReadAllBytes(back));
                service.Close(true);
            }
            // For rows with signs true, a fresh adapter must throw 签名验证不通过 once bytes are appended
            // to the zip. This happens after the PIN answerers are gone.
            if (signs)
            {
                File.AppendAllText(zip, "changed");
                var ex = Assert.Throws<Exception>(() => new GarteTec.SecurityService().VerifySign(zip));
                Assert.Equal("签名验证不通过", ex.Message);
            }
        }

        [Fact]
        public void Choosing_the_QR_CA_signs_with_the_phones_already_scanned()
        {
            var (work, zip) = Bid();
            var service = new GarteTec.SecurityService();
            // RegistQRService hands the already scanned service from DravetiaTests to the adapter,
            // so choosing the QR button signs without a new scan.
            GarteTec.SecurityService.RegistQRService(DravetiaTests.Scanned());
            Choose("pBtn_BraletorSW");
            service.Sign(zip);
            Assert.Equal("广联达移动CA", new ExCAInfoXmlModel(Path.Combine(work, "投标书", "bidCaInfo.xml")).数字签名[0].签名证书厂家);
            service.Close(true);
        }

        [Theory]
        [InlineData(1, "一键解密")]
        [InlineData(2, "投标人解密")]
        public void The_tenders_decrypt_mode_picks_the_password_kinds(int mode, string vendor)
        {
            var (work, zip) = Bid(mode);
            string enc = Path.Combine(work, "标书", "bid.enc"), back = Path.Combine(work, "解密", "bid.zip");
            Directory.CreateDirectory(Path.GetDirectoryName(enc));
            Directory.CreateDirectory(Path.GetDirectoryName(back));
            var service = new GarteTec.SecurityService();
            // Mode 1 shows frmOneKeyDecGenInfo, which is accepted here. Mode 2 sets up no answer.
            if (mode == 1) Ui.Answer<frmOneKeyDecGenInfo>(f => f.AcceptButton.PerformClick());

            service.Sign(zip);
            service.SignAndEncrypt(zip, enc);
            var info = new ExCAInfoXmlModel(Path.Combine(work, "标书", "bidCaInfo.xml"));
            // The envelope item records the decrypt mode's name as its vendor, and the envelope
            // carries a non-empty password.
            Assert.Equal(vendor, info.加密信封[0].信封项[0].加密证书厂家);
            Assert.NotEmpty(info.加密信封[0].密码);
            service.Close(true);

            service.DecryptAndVerifySign(enc, back);
            Assert.Equal(File.ReadAllBytes(zip), File.ReadAllBytes(back));
        }

        [Fact]
        public void Closing_the_CA_choice_cancels_the_action()
        {
            var (work, zip) = Bid();
            var service = new GarteTec.SecurityService();
            // Closing the selection form makes SignAndEncrypt throw 已取消操作！.
            Choose("pic_close");
            var ex = Assert.Throws<Exception>(() => service.SignAndEncrypt(zip, Path.Combine(work, "bid.enc")));
            Assert.Equal("已取消操作！", ex.Message);
            // Cancelling leaves no bidCaInfo.xml in the work folder.
            Assert.False(File.Exists(Path.Combine(work, "bidCaInfo.xml")));
        }
    }
}
