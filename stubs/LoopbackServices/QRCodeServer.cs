// Stand-in for the QR-code server of 广联达移动CA (016). It plays the phone: it holds the phone's SM2 signing and
// encryption keys (kept beside the other keys), answers a poll as scanned after the code has asked once, signs the
// digests it is sent and decrypts the envelopes made for its encryption key.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Org.BouncyCastle.Asn1.GM;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;

namespace LoopbackServices
{
    class QRCodeServer
    {
        public const string AppId = "bidder-qr-app";
        static readonly ECDomainParameters Domain = new ECDomainParameters(GMNamedCurves.GetByName("sm2p256v1"));

        class Code { public string Type; public int Polls; public string Subject, Channel; }

        readonly ECPrivateKeyParameters signKey, encKey;
        readonly string company, certNo;
        readonly Dictionary<string, Code> codes = new Dictionary<string, Code>();
        readonly HashSet<string> openChannels = new HashSet<string>();

        public QRCodeServer(string dir, string company)
        {
            this.company = company;
            string file = Path.Combine(dir, "qr-phone.txt");
            if (!File.Exists(file))
            {
                var random = new SecureRandom();
                File.WriteAllLines(file, new[] { NewKey(random), NewKey(random), new BigInteger(64, random).ToString(16).ToUpper() });
            }
            var lines = File.ReadAllLines(file);
            signKey = new ECPrivateKeyParameters(new BigInteger(lines[0], 16), Domain);
            encKey = new ECPrivateKeyParameters(new BigInteger(lines[1], 16), Domain);
            certNo = lines[2];
        }

        static string NewKey(SecureRandom random)
        {
            BigInteger d;
            do d = new BigInteger(256, random); while (d.SignValue == 0 || d.CompareTo(Domain.N.Subtract(BigInteger.One)) >= 0);
            return d.ToString(16);
        }

        static string Public(ECPrivateKeyParameters key) => Convert.ToBase64String(Domain.G.Multiply(key.D).Normalize().GetEncoded(false));

        public string Handle(Request req)
        {
            if (req.Method != "POST" || !req.Path.StartsWith("/app/v2/scan/")) return null;
            var body = JObject.Parse(req.Body);
            if ((string)body["appId"] != AppId) return Answer(-1, false, "没有权限", null);
            lock (codes)
            {
                switch (req.Path.Substring("/app/v2/scan/".Length))
                {
                    case "generateQrCode":
                        string qr = Guid.NewGuid().ToString("N");
                        codes[qr] = new Code { Type = (string)body["qrCodeType"] };
                        return Answer(0, true, "成功", JsonConvert.SerializeObject(new { qrCode = qr, pollingTime = 1 }));
                    case "getSubjectInfo":
                        if (!codes.TryGetValue((string)body["qrCode"] ?? "", out var code)) return Answer(1, false, "二维码不存在", null);
                        if (++code.Polls < 2) return Answer(0, false, "等待扫码", null);
                        if (code.Channel == null)
                        {
                            code.Subject = Guid.NewGuid().ToString("N");
                            code.Channel = Guid.NewGuid().ToString("N");
                            openChannels.Add(code.Channel);
                        }
                        return Answer(0, true, "已扫码", JsonConvert.SerializeObject(new { subjectId = code.Subject, subjectName = company, certNo, channelId = code.Channel }));
                    case "getSealCertInfo":
                        if (!Open(body)) return Answer(1, false, "通道不存在或已关闭", null);
                        return Answer(0, true, "成功", JsonConvert.SerializeObject(new { certData = new { signPubKey = Public(signKey), encryptPubKey = Public(encKey) } }));
                    case "getSignInfo":
                        if (!Open(body)) return Answer(1, false, "通道不存在或已关闭", null);
                        string digest = (string)body["fileDigest"];
                        var signer = new SM2Signer();
                        signer.Init(true, new ParametersWithRandom(signKey, new SecureRandom()));
                        var message = Convert.FromBase64String(digest);
                        signer.BlockUpdate(message, 0, message.Length);
                        return Answer(0, true, "成功", new { fileDigest = digest, signPubKey = Public(signKey), signFileDigest = Convert.ToBase64String(signer.GenerateSignature()) });
                    case "getDecryptInfo":
                        if (!Open(body)) return Answer(1, false, "通道不存在或已关闭", null);
                        var list = new List<object>();
                        foreach (var item in (JArray)body["encryptList"])
                        {
                            if ((string)item["encryptPubKey"] != Public(encKey)) continue;
                            string envelope = (string)item["encryptFileDigest"];
                            var engine = new SM2Engine(SM2Engine.Mode.C1C3C2);
                            engine.Init(false, encKey);
                            var cipher = Convert.FromBase64String(envelope);
                            list.Add(new { encryptFileDigest = envelope, decryptFileDigest = Convert.ToBase64String(engine.ProcessBlock(cipher, 0, cipher.Length)) });
                        }
                        return Answer(0, true, "成功", new { decryptList = list });
                    case "closeChannel":
                        bool closed = openChannels.Remove((string)body["channelId"] ?? "");
                        return Answer(closed ? 0 : 1, closed, closed ? "成功" : "通道不存在或已关闭", null);
                }
            }
            return null;
        }

        bool Open(JObject body) => openChannels.Contains((string)body["channelId"] ?? "")
            && codes.Values.Any(c => c.Channel == (string)body["channelId"] && c.Subject == (string)body["subjectId"]);

        static string Answer(int code, bool success, string message, object data) => JsonConvert.SerializeObject(new { code, success, message, data });
    }
}
