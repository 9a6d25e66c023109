/*
 * Round-trips files through three CA plug-ins that reach local services and checks the certificate
 * fields they report. It also checks that each plug-in refuses an unopenable envelope or a missing
 * input with a fixed message. Files makes a fresh folder holding a source file of the given
 * length, plus the encrypted and restored paths. Several decryptions use a new service instance,
 * so the envelope that EncryptFile returns is all they need.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DALMELIO.Framework;
using Xunit;
using ZenvaRo = DALMELIO.Security.ZenvaRo;
using ZalroVan = DALMELIO.Security.ZalroVan;
using MobileESign = DALMELIO.Security.MobileESign;

namespace DALMELIO.Tests
{
    /// <summary>The CA plug-ins that talk to local services: E签宝CA (002), 辽宁网联CA (010), E签宝移动CA (017).</summary>
    [Collection("loopback")]
    public class LocalServiceCaTests
    {
        static (string source, string enc, string back) Files(int length)
        {
            var dir = TestFiles.NewDir();
            return (TestFiles.WriteBytes(Path.Combine(dir, "bid.zip"), length), Path.Combine(dir, "bid.enc"), Path.Combine(dir, "back.zip"));
        }

        [Fact]
        public void ZenvaRo_reads_the_certificate_and_round_trips_a_file_through_its_envelope()
        {
            var service = new ZenvaRo.SecurityService();
            Assert.Equal(Loopback.Company, service.GetCAName());
            Assert.Equal("E签宝CA", service.GetIssuer());
            // The serial number must be uppercase hexadecimal with no separators.
            Assert.Matches("^[0-9A-F]+$", service.GetSignCertSN());
            Assert.NotEmpty(service.GetPublicSignKey());

            // The source is 11 * 1024 * 1024 = 11534336 bytes.
            var f = Files(11 * 1024 * 1024);
            string envelope = service.EncryptFile(f.source, f.enc);
            // The envelope differs from the service's symmetric key, so EncryptFile does not hand
            // back the raw key.
            Assert.NotEqual(envelope, service.SymmetricKey);
            new ZenvaRo.SecurityService().DecryptFile(f.enc, f.back, envelope);
            Assert.Equal(File.ReadAllBytes(f.source), File.ReadAllBytes(f.back));
        }

        [Fact]
        public void ZenvaRo_refuses_an_envelope_the_plugin_cannot_open()
        {
            var f = Files(100);
            // An envelope the plug-in cannot open must end in the 对称密钥为空! message.
            var ex = Assert.Throws<Exception>(() => new ZenvaRo.SecurityService().DecryptFile(f.source, f.back, Convert.ToBase64String(new byte[256])));
            Assert.Equal("对称密钥为空!", ex.Message);
        }

        [Fact]
        public void ZalroVan_reads_the_certificate_and_its_service_round_trips_a_file()
        {
            var service = new ZalroVan.SecurityService();
            Assert.Equal(Loopback.Company, service.GetCAName());
            Assert.Matches("^[0-9A-F]+$", service.GetEncryptCertSN());

            var f = Files(300 * 1024);
            string envelope = service.EncryptFile(f.source, f.enc);
            // The encrypted file must differ from the source before the round trip is checked.
            Assert.NotEqual(File.ReadAllBytes(f.source), File.ReadAllBytes(f.enc));
            service.DecryptFile(f.enc, f.back, envelope);
            Assert.Equal(File.ReadAllBytes(f.source), File.ReadAllBytes(f.back));
        }

        [Fact]
        public void ZalroVan_without_an_envelope_from_the_service_refuses()
        {
            var dir = TestFiles.NewDir();
            // The source file does not exist, yet the expected failure is the empty-envelope
            // message, not a file error.
            var ex = Assert.Throws<Exception>(() => new ZalroVan.SecurityService().EncryptFile(Path.Combine(dir, "missing.zip"), Path.Combine(dir, "x.enc")));
            Assert.Equal("数字信封为空!", ex.Message);
        }

        [Fact]
        public void MobileESign_round_trips_a_file_through_the_plugin()
        {
            var service = new MobileESign.SecurityService();
            Assert.Equal(Loopback.Company, service.GetCAName());
            var f = Files(5000);
            string envelope = service.EncryptFile(f.source, f.enc);
            new MobileESign.SecurityService().DecryptFile(f.enc, f.back, envelope);
            Assert.Equal(File.ReadAllBytes(f.source), File.ReadAllBytes(f.back));
        }

        [Fact]
        public void MobileESign_SignAndEncryptFile_shows_the_QR_code_and_seals_once_the_phone_has_scanned()
        {
            var service = new MobileESign.SecurityService();
            var f = Files(2 * 1024 * 1024);
            // Two tenderee items go in: the first names SM2 as its method and the second names
            // none. The result keeps their count and order.
            var items = new List<CAItem> { new CAItem { 招标人加密公钥 = "K1", 招标人加密方式 = "SM2" }, new CAItem { 招标人加密公钥 = "K2" } };
            bool shown = false;
            // SignAndEncryptFile blocks this thread while the QR form is up, so a second thread
            // watches for the form. It is joined before shown is read.
            var watcher = new System.Threading.Thread(() => shown = Ui.Seen<MobileESign.QRCodeEncrypt>());
            watcher.Start();

            var result = service.SignAndEncryptFile(f.source, f.enc, items);
            watcher.Join();

            Assert.True(shown);
            Assert.Equal(2, result.Count);
            Assert.Equal("K2", result[1].招标人加密公钥);
            // Each item's ZMD5 equals the MD5 of that item's own envelope string.
            Assert.All(result, r => Assert.Equal(SecurityHelper.MD5StringHash(r.数字信封), r.ZMD5));
            // The first item's envelope opens the file on a new instance.
            new MobileESign.SecurityService().DecryptFile(f.enc, f.back, result[0].数字信封);
            Assert.Equal(File.ReadAllBytes(f.source), File.ReadAllBytes(f.back));

            // Without items the call throws ArgumentNullException and creates no output file.
            Assert.Throws<ArgumentNullException>(() => service.SignAndEncryptFile(f.source, f.enc + "2"));
            Assert.False(File.Exists(f.enc + "2"));
        }

        [Fact]
        public void MobileESign_refuses_an_envelope_the_plugin_cannot_open()
        {
            var f = Files(100);
            var ex = Assert.Throws<Exception>(() => new MobileESign.SecurityService().DecryptFile(f.source, f.back, Convert.ToBase64String(new byte[256])));
            Assert.Equal("对称密钥为空!", ex.Message);
        }
    }
}
