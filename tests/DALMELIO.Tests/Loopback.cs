/*
 * An xUnit collection fixture. It starts LoopbackServices.exe under mono unless something already
 * accepts TCP connections on port 18081. It then blocks until the process prints a "ready" line.
 * Dispose kills only a process that this fixture started.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using Xunit;

namespace DALMELIO.Tests
{
    /// <summary>Starts the loopback stand-ins (stubs/LoopbackServices) once for the tests that need them.</summary>
    public class Loopback : IDisposable
    {
        public const string Company = "福建测试投标有限公司";
        Process process;

        public Loopback()
        {
            // When the port already answers, process stays null, so Dispose leaves the running
            // services alone.
            if (Listening(18081)) return;
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LoopbackServices.exe");
            process = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\"") { UseShellExecute = false, RedirectStandardOutput = true });
            string line;
            // Standard output is read line by line until "ready". A null line means the output
            // ended first.
            while ((line = process.StandardOutput.ReadLine()) != null && line != "ready") { }
            if (line == null) throw new Exception("the loopback stand-ins did not start");
        }

        static bool Listening(int port)
        {
            // A completed connection means something is listening, and a SocketException means
            // nothing is. Any other exception propagates.
            try { using (new TcpClient("127.0.0.1", port)) return true; }
            catch (SocketException) { return false; }
        }

        public void Dispose()
        {
            if (process != null && !process.HasExited) process.Kill();
        }
    }

    [CollectionDefinition("loopback")]
    public class LoopbackCollection : ICollectionFixture<Loopback> { }
}
