// Example of the ElveLor wrapper (007): signs a file, verifies it, then verifies it again once changed, printing the
// control's progress and finish events. Usage: ElveLorSign <file>
using System;
using System.IO;
using System.Threading;
using AxElveLor;

static class Program
{
    [STAThread]
    static int Main(string[] args)
    {
        var ax = new AxVALLEMEX_FUN_GT();
        // Attaches the control found by the wrapper's CLSID and wires its events; this must happen
        // before any VALLEMEX_ call.
        ComRuntime.ActiveX.Activate(ax);
        // One auto-reset event serves all three waits: each finish handler sets it and each
        // WaitOne consumes it, so the steps run strictly in turn.
        var finished = new AutoResetEvent(false);
        ax.EVENT_FileSignProgressChange += (s, e) => Console.WriteLine("sign progress " + e.nPos);
        ax.EVENT_FileSignFinish += (s, e) => { Console.WriteLine("sign finished " + e.result); finished.Set(); };
        ax.EVENT_FileVerifySignProgressChange += (s, e) => Console.WriteLine("verify progress " + e.nPos);
        // A result of 0 prints as valid and any other value as invalid.
        ax.EVENT_FileVerifySignFinish += (s, e) => { Console.WriteLine("verify finished " + e.result + (e.result == 0 ? " (valid)" : " (invalid)")); finished.Set(); };

        ax.VALLEMEX_OpenKey();
        Console.WriteLine("key: " + ax.VALLEMEX_GetKeyCN());
        ax.VALLEMEX_SignFileAsync(args[0]);
        // Blocks until the sign-finish handler fires; asyncSignResult is read only after that.
        finished.WaitOne();
        string signature = ax.asyncSignResult, cert = ax.VALLEMEX_ExportUserCert(1);
        // Substring(0, 32) throws if the signature is shorter than 32 characters.
        Console.WriteLine("signature: " + signature.Substring(0, 32) + "...");
        ax.VALLEMEX_VerifySignFileAsync(args[0], signature, cert);
        finished.WaitOne();

        string changed = Path.GetTempFileName();
        File.Copy(args[0], changed, true);
        // Appending text changes the copy's bytes, so this second verification is expected to
        // print invalid.
        File.AppendAllText(changed, "changed");
        Console.WriteLine("after a change:");
        ax.VALLEMEX_VerifySignFileAsync(changed, signature, cert);
        finished.WaitOne();
        ax.VALLEMEX_CloseKey();
        return 0;
    }
}
