// Stand-in for the servers the CA plug-ins talk to, all in one program on loopback:
//   18081  the E签宝 local signing plug-in (002, 008, 017)
//   18082  the E签宝 gateway, bid-sign tasks (017)
//   18083  the QR-code server of 广联达移动CA (016; app id bidder-qr-app)
//   9998   the 辽宁网联CA local HTTPS service (010; its address is fixed in 010's code)
// Keys and certificates are kept in the user's local data folder (dalmelio-stubs), shared by every copy of the
// program. Like the real service's installer, it makes Mono trust its TLS certificate: the user's Mono trust store
// is synced (cert-sync --user) with what it holds plus this certificate. It prints "ready" once every port is served.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

namespace LoopbackServices
{
    static class Program
    {
        public const string Company = "福建测试投标有限公司";

        static int Main(string[] args)
        {
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "dalmelio-stubs");
            var user = Identity.Load(dir, "user", Company);
            var tls = Identity.Load(dir, "tls", "localhost", "localhost");
            Trust(tls);

            MiniHttp.Serve(18081, null, new SigningPlugin(user).Handle);
            MiniHttp.Serve(18082, null, new Gateway(user, "http://127.0.0.1:18082").Handle);
            MiniHttp.Serve(18083, null, new QRCodeServer(dir, Company).Handle);
            MiniHttp.Serve(9998, tls.ForTls(), new ZalroVanService(user).Handle);
            Console.WriteLine("ready");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        /// <summary>Adds the TLS certificate to the current user's Mono trust store.</summary>
        static void Trust(Identity tls)
        {
            string store = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", ".mono", "new-certs", "Trust");
            var bundle = new StringBuilder();
            if (Directory.Exists(store)) foreach (var f in Directory.GetFiles(store)) bundle.AppendLine(File.ReadAllText(f));
            bundle.AppendLine("-----BEGIN CERTIFICATE-----").AppendLine(tls.CertificateBase64).AppendLine("-----END CERTIFICATE-----");
            string pem = Path.GetTempFileName();
            File.WriteAllText(pem, bundle.ToString());
            var p = Process.Start(new ProcessStartInfo("cert-sync", $"--user \"{pem}\"") { UseShellExecute = false, RedirectStandardOutput = true });
            p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            File.Delete(pem);
        }
    }
}
