/*
 * Tests the USB-key CA service for company name and public keys, file round trips, and
 * per-tenderee results. It also checks the messages for a wrong or cancelled PIN. Each call that
 * asks for the PIN is preceded by its own Pin.Enter. Decryption on a new instance needs only the
 * envelope and the PIN.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DALMELIO.Framework;
using Xunit;
using RalviLin = DALMELIO.Security.RalviLin;

namespace DALMELIO.Tests
{
    /// <summary>新疆CA (001) against the SKF USB-key stand-in (stubs/SKF), PIN 123456.</summary>
    public class RalviLinTests
    {
        [Fact]
        public void Reads_the_company_and_both_public_keys_from_the_key()
        {
            var service = new RalviLin.SecurityService();
            Assert.Equal("新疆测试投标有限公司", service.GetCAName());
            var sign = Convert.FromBase64String(service.GetPublicSignKey());
            var enc = Convert.FromBase64String(service.GetPublicEncryptKey());
            // The sign key decodes to 132 bytes, and its first four bytes read by BitConverter
            // give 256.
            Assert.Equal(132, sign.Length);
            Assert.Equal(256, BitConverter.ToInt32(sign, 0));
            Assert.NotEqual(sign, enc);
        }

        [Fact]
        public void EncryptFile_then_DecryptFile_with_the_envelope_and_the_PIN_gives_back_the_bytes()
        {
            var dir = TestFiles.NewDir();
            string source = TestFiles.WriteBytes(Path.Combine(dir, "bid.zip"), 12 * 1024 * 1024), enc = source + ".enc", back = source + ".back";

            // Encryption and decryption each need a Pin.Enter. One answer does not cover both
            // calls.
            Pin.Enter("123456");
            string envelope = new RalviLin.SecurityService().EncryptFile(source, enc);
            Assert.NotEmpty(envelope);

            Pin.Enter("123456");
            new RalviLin.SecurityService().DecryptFile(enc, back, envelope);
            Assert.Equal(File.ReadAllBytes(source), File.ReadAllBytes(back));
        }

        [Fact]
        public void SignAndEncryptFile_returns_one_item_per_tenderee_with_the_envelope()
        {
            var dir = TestFiles.NewDir();
            string source = TestFiles.WriteBytes(Path.Combine(dir, "bid.zip"), 4096), enc = source + ".enc", back = source + ".back";
            var service = new RalviLin.SecurityService();
            var items = new List<CAItem> { new CAItem { 招标人加密公钥 = "A" }, new CAItem { 招标人加密公钥 = "B" } };

            Pin.Enter("123456");
            var result = service.SignAndEncryptFile(source, enc, items);

            Assert.Equal(new[] { "A", "B" }, result.ConvertAll(r => r.招标人加密公钥));
            Assert.All(result, r => Assert.Equal(service.GetPublicEncryptKey(), r.加密公钥));
            // Both items carry the same envelope and this service's encrypt key, not the
            // tenderee's key.
            Assert.Equal(result[0].数字信封, result[1].数字信封);
            Pin.Enter("123456");
            service.DecryptFile(enc, back, result[0].数字信封);
            Assert.Equal(File.ReadAllBytes(source), File.ReadAllBytes(back));
        }

        [Fact]
        public void A_wrong_or_cancelled_PIN_stops_decryption()
        {
            var dir = TestFiles.NewDir();
            string source = TestFiles.WriteBytes(Path.Combine(dir, "bid.zip"), 100);
            Pin.Enter("123456");
            string envelope = new RalviLin.SecurityService().EncryptFile(source, source + ".enc");

            // A wrong PIN and a cancelled PIN give different messages, and both are checked.
            Pin.Enter("000000");
            var ex = Assert.Throws<Exception>(() => new RalviLin.SecurityService().DecryptFile(source + ".enc", source + ".back", envelope));
            Assert.Equal("验证失败,请输入正确的PIN码！", ex.Message);

            Ui.Answer<RalviLin.VerifyPIN>(f => f.CancelButton.PerformClick());
            ex = Assert.Throws<Exception>(() => new RalviLin.SecurityService().DecryptFile(source + ".enc", source + ".back", envelope));
            Assert.Equal("解密数字信封失败!", ex.Message);
        }

        [Fact]
        public void SignAndEncryptFile_without_items_fails_before_writing_the_encrypted_file()
        {
            string source = TestFiles.WriteBytes(Path.Combine(TestFiles.NewDir(), "bid.zip"), 100);
            // The answerer is given 3000 and joined at the end, so the test waits for it whether
            // or not the dialog appeared.
            var pin = Ui.Answer<RalviLin.VerifyPIN>(f => f.CancelButton.PerformClick(), 3000);
            Assert.Throws<ArgumentNullException>(() => new RalviLin.SecurityService().SignAndEncryptFile(source, source + ".enc"));
            Assert.False(File.Exists(source + ".enc"));
            pin.Join();
        }
    }
}
