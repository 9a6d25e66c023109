// Stand-in for the 辽宁网联CA local HTTPS service (010): it reads and writes the files named in the request itself,
// encrypting with a fresh AES key that it wraps to its certificate's key (the returned certCipher).
using System;
using System.IO;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LoopbackServices
{
    class ZalroVanService
    {
        readonly Identity user;

        public ZalroVanService(Identity user) { this.user = user; }

        public string Handle(Request req)
        {
            var body = string.IsNullOrEmpty(req.Body) ? new JObject() : JObject.Parse(req.Body);
            try
            {
                switch (req.Path)
                {
                    case "/qd/getCertInfo":
                        return Answer(new { certSN = user.Serial, unitName = user.CommonName, subjectCN = user.CommonName, subjectDN = user.Certificate.SubjectDN.ToString(), certBase64 = user.CertificateBase64 });
                    case "/qd/encryptFile":
                        using (var aes = Aes.Create())
                        {
                            Transform((string)body["inFile"], (string)body["outFile"], aes.CreateEncryptor());
                            var keyIv = new byte[48];
                            aes.Key.CopyTo(keyIv, 0);
                            aes.IV.CopyTo(keyIv, 32);
                            return Answer(new { certCipher = Convert.ToBase64String(Identity.Encrypt(user.CertificateBase64, keyIv)) });
                        }
                    case "/qd/decryptFile":
                        var plain = user.Decrypt(Convert.FromBase64String((string)body["certCipher"]));
                        using (var aes = Aes.Create())
                        {
                            aes.Key = Sub(plain, 0, 32);
                            aes.IV = Sub(plain, 32, 16);
                            Transform((string)body["inFile"], (string)body["outFile"], aes.CreateDecryptor());
                        }
                        return Answer(new { result = true });
                }
            }
            catch (Exception ex)
            {
                return JsonConvert.SerializeObject(new { code = 1, message = ex.Message });
            }
            return null;
        }

        static byte[] Sub(byte[] a, int start, int length) { var r = new byte[length]; Array.Copy(a, start, r, 0, length); return r; }

        static void Transform(string inFile, string outFile, ICryptoTransform transform)
        {
            using (transform)
            using (var input = File.OpenRead(inFile))
            using (var output = new CryptoStream(File.Create(outFile), transform, CryptoStreamMode.Write))
                input.CopyTo(output);
        }

        static string Answer(object data) => JsonConvert.SerializeObject(new { code = 0, message = "success", data });
    }
}
