// Stand-in for the E签宝 gateway's bid-sign task calls (017). It plays the phone: a task is scanned once the code
// has polled it, and then carries the public key of the user's certificate.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace LoopbackServices
{
    class Gateway
    {
        const string Tasks = "/v3/bid-sign/encryptTasks";
        readonly Identity user;
        readonly string baseUrl;
        readonly Dictionary<string, int> polls = new Dictionary<string, int>();

        public Gateway(Identity user, string baseUrl) { this.user = user; this.baseUrl = baseUrl; }

        public string Handle(Request req)
        {
            lock (polls)
            {
                if (req.Method == "POST" && req.Path == Tasks)
                {
                    string id = Guid.NewGuid().ToString("N");
                    polls[id] = 0;
                    return Answer(0, new { taskId = id, url = baseUrl + "/scan/" + id, scanMode = "QRCODE" });
                }
                if (req.Method == "GET" && req.Path.StartsWith(Tasks + "/"))
                {
                    string id = req.Path.Substring(Tasks.Length + 1);
                    if (!polls.ContainsKey(id)) return Answer(404, null, "任务不存在");
                    bool scanned = ++polls[id] > 1;
                    return Answer(0, new
                    {
                        publicKey = scanned ? user.PublicKeyBase64 : "",
                        authInfo = scanned ? new { orgName = user.CommonName, name = user.CommonName } : null
                    });
                }
            }
            return null;
        }

        static string Answer(int code, object data, string message = "成功") => JsonConvert.SerializeObject(new { code, message, data });
    }
}
