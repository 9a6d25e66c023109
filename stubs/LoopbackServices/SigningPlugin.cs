// Stand-in for the E签宝 local signing plug-in (the local certificate service that 002 and 008/017 call over HTTP).
// It holds the user's certificate and key: envelopes are really encrypted to a public key and decrypted with the key.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LoopbackServices
{
    class SigningPlugin
    {
        readonly Identity user;
        readonly HashSet<string> callers = new HashSet<string>();

        public SigningPlugin(Identity user) { this.user = user; }

        public string Handle(Request req)
        {
            if (req.Method != "POST") return null;
            string path = req.Path.TrimEnd('/');
            if (path == "") return Command(JObject.Parse(req.Body));
            if (!req.Body.StartsWith("value=")) return null;
            var call = JObject.Parse(req.Body.Substring("value=".Length));
            if (path == "/GetInterface")
            {
                string caller = Guid.NewGuid().ToString("N");
                lock (callers) callers.Add(caller);
                return JsonConvert.SerializeObject(new { type = "BSTR", value = caller });
            }
            if (path == "/MethodCall") return MethodCall((JObject)call["MethodCall"]);
            return null;
        }

        /// <summary>GetInterface/MethodCall style: {MethodCall:{caller, function, params:[{value,type}]}} → {type, value:{errorCode,…}}.</summary>
        string MethodCall(JObject call)
        {
            var ps = (JArray)call["params"] ?? new JArray();
            string P(int i) => i < ps.Count ? (string)ps[i]["value"] : null;
            object value;
            bool known;
            lock (callers) known = callers.Contains((string)call["caller"]);
            if (!known) value = new { errorCode = 2, errorMsg = "caller无效" };
            else
            {
                try
                {
                    switch ((string)call["function"])
                    {
                        case "TG_InitCAPlugin":
                            value = new { errorCode = 0, errorMsg = "" };
                            break;
                        case "TG_GetCertList":
                            value = new
                            {
                                errorCode = 0,
                                certData = new[] { new {
                                    certSubjectCn = user.CommonName, certSubjectDn = user.Certificate.SubjectDN.ToString(),
                                    certIssuerDn = user.Certificate.IssuerDN.ToString(), certSerial = user.Serial,
                                    certBase64 = user.CertificateBase64, encryptCertBase64 = user.CertificateBase64,
                                    certDerPubkey = user.PublicKeyBase64, encPubKeyB64 = user.PublicKeyBase64 } }
                            };
                            break;
                        case "TG_EncryptData":
                            var receiver = JObject.Parse(P(1))["receiverList"][0];
                            string key = (string)receiver["encCertB64"] ?? (string)receiver["encPubKeyB64"];
                            value = new { errorCode = 0, digitalEnvelopeB64 = Convert.ToBase64String(Identity.Encrypt(key, Convert.FromBase64String(P(0)))) };
                            break;
                        case "TG_DecryptData":
                            string plain = Convert.ToBase64String(user.Decrypt(Convert.FromBase64String(P(0))));
                            value = new { errorCode = 0, version = 6, receiverInfo = new { encCertSN = user.Serial, outDataB64 = plain } };
                            break;
                        case "TG_DecryptDigitalEnvelope":
                            value = new { errorCode = 0, outDataB64 = Convert.ToBase64String(user.Decrypt(Convert.FromBase64String(P(0)))) };
                            break;
                        default:
                            value = new { errorCode = 1, errorMsg = "未知函数" };
                            break;
                    }
                }
                catch (Exception ex) { value = new { errorCode = 3, errorMsg = ex.Message }; }
            }
            return JsonConvert.SerializeObject(new { type = "BSTR", value });
        }

        /// <summary>funcName style: {param, serverName, funcName} → {errorCode, funcName, result}.</summary>
        string Command(JObject cmd)
        {
            string func = (string)cmd["funcName"];
            object result;
            try
            {
                switch (func)
                {
                    case "TG_SetConfig":
                        result = new { errorCode = 0 };
                        break;
                    case "TG_EncryptData":
                        var param = JObject.Parse((string)cmd["param"]);
                        string key = (string)JObject.Parse((string)param["encParam"])["receiverList"][0]["pubKeyB64"];
                        result = new { errorCode = 0, digitalEnvelopeB64 = Convert.ToBase64String(Identity.Encrypt(key, Convert.FromBase64String((string)param["inDataB64"]))) };
                        break;
                    default:
                        return JsonConvert.SerializeObject(new { errorCode = 1, errorMsg = "未知函数", funcName = func });
                }
            }
            catch (Exception ex) { return JsonConvert.SerializeObject(new { errorCode = 3, errorMsg = ex.Message, funcName = func }); }
            return JsonConvert.SerializeObject(new { errorCode = 0, funcName = func, serverName = cmd["serverName"], result = JsonConvert.SerializeObject(result) });
        }
    }
}
