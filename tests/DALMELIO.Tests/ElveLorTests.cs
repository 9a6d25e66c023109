/*
 * Signs a file through the ActiveX wrapper after activating it and waits for the finish event. It
 * then verifies the signature synchronously, changes the file, and verifies again asynchronously.
 * Finally it checks the exact order of the progress and result events. One AutoResetEvent serves
 * both asynchronous calls because it resets itself after each successful wait.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using AxElveLor;
using Xunit;

namespace DALMELIO.Tests
{
    /// <summary>The ElveLor file-signing wrapper (007 over 005) reaching the control stand-in.</summary>
    public class ElveLorTests
    {
        [Fact]
        public void A_signed_file_verifies_and_a_changed_one_does_not()
        {
            var file = TestFiles.WriteBytes(Path.Combine(TestFiles.NewDir(), "bid.zip"), 20000);
            var ax = new AxVALLEMEX_FUN_GT();
            // The wrapper's methods reach the control only after activation.
            ComRuntime.ActiveX.Activate(ax);
            var events = new List<string>();
            var done = new AutoResetEvent(false);
            ax.EVENT_FileSignProgressChange += (s, e) => events.Add("sign " + e.nPos);
            ax.EVENT_FileSignFinish += (s, e) => { events.Add("signed " + e.result); done.Set(); };
            ax.EVENT_FileVerifySignFinish += (s, e) => { events.Add("verified " + e.result); done.Set(); };

            Assert.True(ax.VALLEMEX_OpenKey());
            ax.VALLEMEX_SignFileAsync(file);
            Assert.True(done.WaitOne(10000));
            // asyncSignResult is read only after the sign-finish event has fired. The certificate
            // is exported with argument 1.
            string signature = ax.asyncSignResult, cert = ax.VALLEMEX_ExportUserCert(1);
            Assert.True(ax.VALLEMEX_VerifySignFile(file, signature, cert));

            File.AppendAllText(file, "changed");
            ax.VALLEMEX_VerifySignFileAsync(file, signature, cert);
            Assert.True(done.WaitOne(10000));
            // The expected list fixes progress at 0, 50 and 100 for signing, and no progress
            // events at all for verification. The verification result comes last.
            Assert.Equal(new[] { "sign 0", "sign 50", "sign 100", "signed 0", "verified 1" }, events);
        }
    }
}
