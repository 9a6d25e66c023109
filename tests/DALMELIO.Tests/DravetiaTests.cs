/*
 * Runs the QR-code security service against the loopback server on port 18083. Scanned builds a
 * service, applies for a sign-and-encrypt QR code, and returns only once QueryQrStatus reports
 * true. The facts then use that service to read certificate data, sign files and MD5 strings, and
 * decrypt an envelope. Each fact that scans ends with Close(true). The "loopback" collection makes
 * xUnit create the Loopback fixture first, and it keeps these tests from running in parallel with
 * other classes in that collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DALMELIO.Framework;
using DALMELIO.Security.DRAVETIA;
using Xunit;

namespace DALMELIO.Tests
{
    /// <summary>广联达移动CA (016) against the QR-code server stand-in, which plays the phone.</summary>
    [Collection("loopback")]
    public class DravetiaTests
    {
        public const string Url = "http://127.0.0.1:18083", AppId = "bidder-qr-app", AppKey = "bidder-qr-key";

        /// <summary>A service whose QR code the phone has scanned for signing and encrypting.</summary>
        public static SecurityService Scanned()
        {
            // ApplyQrCode has to come before QueryQrStatus. The code must be non-empty and its
            // ExpireTime later than now before the status is polled.
            var service = new SecurityService(Url, AppId, AppKey);
            var code = service.ApplyQrCode(StatusHelper.QRCodeType.签名及加密);
            Assert.NotEmpty(code.QRCode);
            Assert.True(code.ExpireTime > DateTime.Now);
            Assert.True(service.QueryQrStatus());
            return service;
        }

        [Fact]
        public void A_scanned_QR_code_brings_the_subject_channel_and_keys()
        {
            var service = Scanned();
            Assert.Equal(Loopback.Company, service.GetCAName());
            Assert.NotEmpty(service._ChannelId);
            Assert.NotEmpty(service.GetSignCertSN());
            Assert.NotEqual(service.GetPublicSignKey(), service.GetPublicEncryptKey());
            // After Close(true), GetCAName returns an empty string, so the subject name is only
            // available while the session is open.
            Assert.True(service.Close(true));
            Assert.Equal("", service.GetCAName());
        }

        [Fact]
        public void Signatures_from_the_phone_verify_with_the_returned_key_and_not_for_another_file()
        {
            var service = Scanned();
            var dir = TestFiles.NewDir();
            string file = TestFiles.WriteBytes(Path.Combine(dir, "a.zip"), 5000), other = TestFiles.WriteBytes(Path.Combine(dir, "b.zip"), 5000, seed: 2);

            string sign = service.SignFile(file);
            string key = service.GetPublicSignKey();
            // The verifier never applies for or scans a code, so verification needs only the file,
            // the signature and the public key the signer returned.
            var verifier = new SecurityService(Url, AppId, AppKey);
            Assert.True(verifier.VerifySignFile(file, sign, key));
            Assert.False(verifier.VerifySignFile(other, sign, key));

            // The MD5 path signs a hash string instead of the file. Checking that signature
            // against the other file's hash (seed 2) must fail.
            string md5 = SecurityHelper.MD5FileHash(file);
            string signMd5 = service.SignMD5(md5);
            Assert.True(verifier.VerifySignMD5(md5, signMd5, key));
            Assert.False(verifier.VerifySignMD5(SecurityHelper.MD5FileHash(other), signMd5, key));
            service.Close(true);
        }

        [Fact]
        public void A_file_encrypted_to_the_phone_is_decrypted_through_the_server()
        {
            var service = Scanned();
            var dir = TestFiles.NewDir();
            string source = TestFiles.WriteBytes(Path.Combine(dir, "bid.zip"), 70000), enc = source + ".enc", back = source + ".back";

            string envelope = service.EncryptFile(source, enc);
            var items = new List<CAItem>
            {
                new CAItem { 数字信封 = "not-for-this-phone", 加密公钥 = "other" },
                new CAItem { 数字信封 = envelope, 加密公钥 = service.GetPublicEncryptKey(), 加密证书序列号 = service.GetEncryptCertSN() }
            };
            service.DecryptFile(enc, back, items);
            Assert.Equal(File.ReadAllBytes(source), File.ReadAllBytes(back));
            service.Close(true);
        }

        [Fact]
        public void A_QR_code_the_server_refuses_is_reported()
        {
            // An unknown app id makes ApplyQrCode throw a plain Exception whose message is the
            // server's refusal text.
            var ex = Assert.Throws<Exception>(() => new SecurityService(Url, "unknown-app", AppKey).ApplyQrCode(StatusHelper.QRCodeType.签名));
            Assert.Equal("没有权限", ex.Message);
        }

        [Fact]
        public void An_unscanned_QR_code_is_not_ready()
        {
            // A new service that never applied for a code reports that the code is not ready.
            var service = new SecurityService(Url, AppId, AppKey);
            Assert.False(service.QueryQrStatus());
        }
    }
}
