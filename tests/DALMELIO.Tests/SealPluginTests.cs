/*
 * Embeds seal plug-ins in a shown Form and counts seals by reading the file before and after a
 * tool is clicked. Host binds a plug-in by window handle and client size. Tool clicks the one
 * visible button with a given caption anywhere in the control tree. Plugin maps a CA name to a
 * service, and Adapt wraps the two plug-ins that expose only ISignDocument and IProcessDocument.
 * The selector tests answer frmSelect, call ShowSelect, and check which browser control type lands
 * in the host.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DALMELIO.Framework;
using Xunit;

namespace DALMELIO.Tests
{
    /// <summary>The seal plug-ins on the iWebPDF control stand-in (004, 012, 008 over 020's browser) and 009's selector.</summary>
    [Collection("loopback")]
    public class SealPluginTests
    {
        /// <summary>A host window with a plug-in bound into it, as the host embeds one.</summary>
        public static Form Host(IProcessDocument plugin)
        {
            var host = new Form { Width = 900, Height = 700 };
            host.Show();
            // The handle is passed as a long, together with the client size rather than the outer
            // form size.
            plugin.BindWindow((long)host.Handle, host.ClientSize.Width, host.ClientSize.Height);
            return host;
        }

        /// <summary>
        /// The search is depth-first: root itself, then each child subtree in order, returning the
        /// first match or null.
        /// </summary>
        public static T Find<T>(Control root) where T : Control =>
            root is T t ? t : root.Controls.Cast<Control>().Select(Find<T>).FirstOrDefault(c => c != null);

        /// <summary>
        /// This yields every descendant in pre-order, without root itself.
        /// </summary>
        static System.Collections.Generic.IEnumerable<Control> All(Control root) => root.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        /// <summary>Clicks the seal control's tool with that caption.</summary>
        public static void Tool(Control host, string caption) => All(host).OfType<Button>().Single(b => b.Text == caption && b.Visible).PerformClick();

        [Theory]
        [InlineData("瑞术CA", "介质盖章", "1")]
        [InlineData("瑞术移动CA", "手机扫码盖章", "0")]
        [InlineData("广联达移动CA", "手机签章", "0")]
        [InlineData("E签宝CA", "电子签章", "0")]
        public void A_seal_placed_in_the_plugin_is_saved_and_counted_from_the_file(string ca, string tool, string hardKey)
        {
            // The variable is process-wide and is set before the plug-in is created, so it stays
            // in effect for later tests. The non-PDF test sets it again itself.
            Environment.SetEnvironmentVariable("IWEBPDF_HARDKEY", hardKey);
            var dir = TestFiles.NewDir();
            string pdf = TestPdf.Write(Path.Combine(dir, "bid.pdf"), "第一页", "第二页"), plain = TestPdf.Write(Path.Combine(dir, "plain.pdf"), "无章");
            var plugin = Plugin(ca);
            using (var host = Host(plugin))
            {
                // The plain file is counted before and after sealing, so sealing must touch only
                // the opened file.
                Assert.Equal(0, plugin.GetSealCount(plain));
                plugin.Open(pdf, true, true);
                Tool(host, tool);
                // No Save is called in this test, so the count of 1 read after Close means Close
                // wrote the seal.
                plugin.Close();
                Assert.Equal(1, plugin.GetSealCount(pdf));
                Assert.Equal(0, plugin.GetSealCount(plain));
                // QuitService runs before the host form is disposed.
                plugin.QuitService();
            }
        }

        static ISignatrueService Plugin(string ca)
        {
            // Any other name, including the E-sign row, gets the MobileESign service.
            switch (ca)
            {
                case "瑞术CA": return Adapt(new DALMELIO.Signature.MidaDor.SignatureService(true));
                case "瑞术移动CA": return Adapt(new DALMELIO.Signature.MidaDor.SignatureService(false));
                case "广联达移动CA": return Adapt(new DALMELIO.Signature.EvtaLin.SignatureService());
                default: return new DALMELIO.Signature.MobileESign.SignatureService();
            }
        }

        /// <summary>004 and 012 are documents and windows without the whole-service interface.</summary>
        static ISignatrueService Adapt(object plugin) => new Both((ISignDocument)plugin, (IProcessDocument)plugin);

        /// <summary>
        /// Forwards each member to one of two views of the same object. Service and seal calls go
        /// to the document, and window calls go to the process view.
        /// </summary>
        class Both : ISignatrueService
        {
            readonly ISignDocument d; readonly IProcessDocument p;
            public Both(ISignDocument d, IProcessDocument p) { this.d = d; this.p = p; }
            public bool InitService() => d.InitService();
            public int GetSealCount(string file) => d.GetSealCount(file);
            public void Save() => d.Save();
            public void Close() => d.Close();
            public void QuitService() => d.QuitService();
            public long BindWindow(long handle, int width, int height) => p.BindWindow(handle, width, height);
            public void ChangSize(int width, int height) => p.ChangSize(width, height);
            public void Open(string path, bool sign, bool bookmark) => p.Open(path, sign, bookmark);
            public void Print() => p.Print();
        }

        [Theory]
        [InlineData("pBtn_VALLEMEX", typeof(DALMELIO.Signature.MidaDor.SignBrowser))]
        [InlineData("pBtn_Telphone", typeof(DALMELIO.Signature.MidaDor.SignBrowser))]
        [InlineData("pBtn_BraletorSW", typeof(DALMELIO.Signature.EvtaLin.SignBrowser))]
        [InlineData("pBtn_ESign", typeof(DALMELIO.Signature.ZenvaRo.SignBrowser))]
        [InlineData("pBtn_MobileESign", typeof(DALMELIO.Signature.ZenvaRo.SignBrowser))]
        [InlineData("pBtn_RalviLin", typeof(DALMELIO.Signature.RalviLin.SignBrowser))]
        public void The_selector_reaches_the_chosen_plugin(string button, Type browser)
        {
            // The selection is answered before ShowSelect, which must return true.
            Ui.Answer<DALMELIO.Signature.GarteTec.frmSelect>(f => Ui.Click(f.Controls.Find(button, true).Single()));
            Assert.True(DALMELIO.Signature.GarteTec.SignatureService.ShowSelect());
            var service = new DALMELIO.Signature.GarteTec.SignatureService();
            using (var host = Host(service))
                Assert.Contains(All(host), c => c.GetType() == browser);
            // Here QuitService runs after the host form is disposed.
            service.QuitService();
        }

        [Fact]
        public void The_eSeals_plugin_seals_through_the_selector()
        {
            var dir = TestFiles.NewDir();
            string pdf = TestPdf.Write(Path.Combine(dir, "bid.pdf"), "第一页"), plain = TestPdf.Write(Path.Combine(dir, "plain.pdf"), "无章");
            Ui.Answer<DALMELIO.Signature.GarteTec.frmSelect>(f => Ui.Click(f.Controls.Find("pBtn_RalviLin", true).Single()));
            Assert.True(DALMELIO.Signature.GarteTec.SignatureService.ShowSelect());
            var service = new DALMELIO.Signature.GarteTec.SignatureService();
            using (var host = Host(service))
            {
                Assert.Equal(0, service.GetSealCount(plain));
                service.Open(pdf, true, true);
                Tool(host, "盖章");
                // Before Save the plain file still has no seal. The opened file's count is read
                // only after Save.
                Assert.Equal(0, service.GetSealCount(plain));
                service.Save();
                Assert.Equal(1, service.GetSealCount(pdf));
                service.Close();
                // The seal count stays at 1 after Close.
                Assert.Equal(1, service.GetSealCount(pdf));
                service.QuitService();
            }
        }

        [Fact]
        public void A_file_that_is_not_a_PDF_is_refused_and_the_open_document_keeps_its_own_file()
        {
            var dir = TestFiles.NewDir();
            string bad = Path.Combine(dir, "bad.pdf");
            File.WriteAllText(bad, "not a pdf");
            // Opening a non-PDF before any window is bound does not throw, and it counts zero
            // seals.
            var usbKey = new DALMELIO.Signature.MidaDor.SignatureService(true);
            usbKey.Open(bad, true, true);
            Assert.Equal(0, usbKey.GetSealCount(bad));
            Environment.SetEnvironmentVariable("IWEBPDF_HARDKEY", "1");
            string pdf = TestPdf.Write(Path.Combine(dir, "bid.pdf"), "第一页");
            using (var host = Host(Adapt(usbKey)))
            {
                usbKey.Open(pdf, true, true);
                // Opening the bad file while the PDF is open does not replace the document. The
                // seal goes into the PDF and the bad file keeps its text.
                usbKey.Open(bad, true, true);
                Tool(host, "介质盖章");
                Assert.Equal("not a pdf", File.ReadAllText(bad));
                usbKey.Close();
                Assert.Equal(1, usbKey.GetSealCount(pdf));
                usbKey.QuitService();
            }
            var phone = new DALMELIO.Signature.EvtaLin.SignatureService();
            // The phone plug-in throws for the same non-PDF file.
            Assert.ThrowsAny<Exception>(() => phone.Open(bad, true, true));
        }
    }
}
