// Stand-in for the servers the CA plug-ins talk to: a small HTTP/1.1 server on loopback (plain or TLS).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

namespace LoopbackServices
{
    class Request
    {
        public string Method, Path, Body;
        public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    }

    static class MiniHttp
    {
        /// <summary>Serves every connection on its own thread; the handler returns the JSON body of the answer.</summary>
        public static void Serve(int port, X509Certificate2 tls, Func<Request, string> handle)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    new Thread(() => Answer(client, tls, handle)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        static void Answer(TcpClient client, X509Certificate2 tls, Func<Request, string> handle)
        {
            using (client)
            {
                try
                {
                    Stream stream = client.GetStream();
                    if (tls != null)
                    {
                        var ssl = new SslStream(stream);
                        ssl.AuthenticateAsServer(tls);
                        stream = ssl;
                    }
                    var req = Read(stream);
                    if (req == null) return;
                    string body;
                    int status = 200;
                    try { body = handle(req); }
                    catch (Exception ex) { status = 500; body = ex.Message; Console.Error.WriteLine(ex); }
                    if (body == null) { status = 404; body = "not found"; }
                    var data = Encoding.UTF8.GetBytes(body);
                    var head = Encoding.ASCII.GetBytes($"HTTP/1.1 {status} {(status == 200 ? "OK" : "Error")}\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: {data.Length}\r\nConnection: close\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                    stream.Write(data, 0, data.Length);
                    stream.Flush();
                }
                catch (Exception ex) { Console.Error.WriteLine(ex.Message); }
            }
        }

        static Request Read(Stream stream)
        {
            string line = ReadLine(stream);
            if (string.IsNullOrEmpty(line)) return null;
            var parts = line.Split(' ');
            var req = new Request { Method = parts[0], Path = Uri.UnescapeDataString(parts[1]) };
            while (!string.IsNullOrEmpty(line = ReadLine(stream)))
            {
                int i = line.IndexOf(':');
                if (i > 0) req.Headers[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
            }
            if (req.Headers.TryGetValue("Expect", out var expect) && expect.StartsWith("100"))
            {
                var cont = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                stream.Write(cont, 0, cont.Length);
            }
            int length = req.Headers.TryGetValue("Content-Length", out var l) ? int.Parse(l) : 0;
            var buffer = new byte[length];
            for (int read = 0; read < length;)
            {
                int n = stream.Read(buffer, read, length - read);
                if (n <= 0) break;
                read += n;
            }
            req.Body = Encoding.UTF8.GetString(buffer);
            return req;
        }

        static string ReadLine(Stream stream)
        {
            var bytes = new List<byte>();
            int b;
            while ((b = stream.ReadByte()) >= 0 && b != '\n') if (b != '\r') bytes.Add((byte)b);
            return b < 0 && bytes.Count == 0 ? null : Encoding.UTF8.GetString(bytes.ToArray());
        }
    }
}
