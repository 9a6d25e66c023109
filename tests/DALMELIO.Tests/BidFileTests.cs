/*
 * These tests take a new bid from tender import to PDF conversion, sealing and an issued bid file
 * that the viewer then opens. Converted is shared by all three tests. It imports the tender
 * through BiddingModuleTests.NewBid, writes a generated PDF for each PDF chapter, requires a zero
 * error count, answers the plug-in choice dialog and runs the conversion, returning one menu per
 * top chapter. Until pumps Windows Forms messages while it polls, because seal state changes only
 * as UI work runs. As an xUnit collection member, this class does not run in parallel with other
 * tests of the "loopback" collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DALMELIO.ComnBidderV5;
using DALMELIO.Framework;
using iTextSharp.text.pdf;
using Xunit;

namespace DALMELIO.Tests
{
    /// <summary>The bid's chapters converted to PDFs and sealed, the bid file generated, and tender and bid files viewed.</summary>
    [Collection("loopback")]
    public class BidFileTests
    {
        /// <summary>A new bid whose PDF chapters have their files imported (as the chapter page does) and whose pages were
        /// checked (the 编制 flow's error count, which also binds each HTML chapter to its page model), then converted as
        /// the 签章 flow does: the seal plug-in chosen (eSeals), the chapters merged.</summary>
        static List<NavMenu> Converted(string tender)
        {
            // NewBid leaves the imported model in DModel.Current, and every later line reads it
            // from there.
            BiddingModuleTests.NewBid(tender);
            // Only the direct children of each top chapter are visited, so a PDF chapter nested
            // deeper would get no file.
            foreach (var node in DModel.Current.一信封投标文件.SelectMany(n => n.下级节点).OfType<PDF节点>())
            {
                node.用户文件 = node.节点名称 + ".pdf";
                // The text is "chapter " plus the chapter number, for example "chapter 1.2", which
                // the first test later finds on page two of the merged business PDF.
                TestPdf.Write(node.UserFilePath(), "chapter " + node.节点序号);
            }
            // The error sum must be zero before conversion starts, so a failure here points at
            // import or the written files rather than at conversion.
            Assert.Equal(0, DModel.Current.一信封投标文件.Sum(n => n.SumErrorCount()));
            // The answer is arranged before SelectSignature is called, so the handler is in place
            // when frmSelect appears. Find with true searches all nested controls, and Single
            // fails unless exactly one button has that name.
            Ui.Answer<DALMELIO.Signature.GarteTec.frmSelect>(f => Ui.Click(f.Controls.Find("pBtn_RalviLin", true).Single()));
            Assert.True(GSignature.SelectSignature());
            // ToList materialises the menus so that tests can index them and cast each PageModel
            // more than once.
            return ConvertFilesHelper.RunConvert().ToList();
        }

        static bool Until(Func<bool> done)
        {
            // The deadline is 20 seconds with a 50 ms sleep between checks, so there are roughly
            // 400 polls at most. A timeout returns false, so the caller's Assert.True fails
            // instead of the test hanging.
            for (var until = DateTime.Now.AddSeconds(20); DateTime.Now < until; Thread.Sleep(50))
            {
                Application.DoEvents();
                if (done()) return true;
            }
            return false;
        }

        [Fact]
        public void Each_top_chapter_becomes_one_pdf_of_its_chapters_in_order_with_a_bookmark_each()
        {
            var menus = Converted(TenderFiles.Write(bills: false));
            Assert.Equal(new[] { "商务文件", "技术文件" }, menus.Select(m => m.Header));
            var business = ((SignaturePageModel)menus[0].PageModel).File;
            Assert.True(File.Exists(((SignaturePageModel)menus[1].PageModel).File));
            // The business file holds two pages in chapter order: the HTML letter (投标函) converted
            // first, then the PDF chapter written by Converted.
            var pages = PdfText.Read(business);
            Assert.Equal(2, pages.Length);
            Assert.Contains("投标函", pages[0]);
            Assert.Contains("chapter 1.2", pages[1]);
            // iText gives each bookmark's "Page" as the page number followed by the fit type. That
            // is why the child entries read "投标函 1 Fit" and "资格证明 2 Fit" under one top bookmark
            // for the whole chapter.
            var top = SimpleBookmark.GetBookmark(new PdfReader(business)).Single();
            Assert.Equal("商务文件", top["Title"]);
            var kids = (IList<System.util.INullValueDictionary<string, object>>)top["Kids"];
            Assert.Equal(new[] { "投标函 1 Fit", "资格证明 2 Fit" }, kids.Select(k => k["Title"] + " " + k["Page"]));
            // Right after conversion the model is flagged as converted and no changed files are
            // counted.
            Assert.True(DModel.Current.是否已转换);
            Assert.Equal(0, ConvertFilesHelper.ChangedFilesCount());
        }

        [Fact]
        public void A_chapter_is_sealed_in_the_regions_seal_plugin_and_one_without_a_seal_is_counted()
        {
            var menus = Converted(TenderFiles.Write(bills: false));
            var sealedPage = (SignaturePageModel)menus[0].PageModel;
            var unsealedPage = (SignaturePageModel)menus[1].PageModel;
            // Before sealing, each converted chapter counts one error, because it has no seal yet.
            Assert.Equal(1, sealedPage.SumErrorCount());

            sealedPage.OpenFile();
            // The seal host window is found by a title equal to the file name. Last takes the most
            // recently opened form if several match.
            var host = Application.OpenForms.Cast<Form>().Last(f => f.Text == Path.GetFileName(sealedPage.File));
            SealPluginTests.Tool(host, "盖章");
            GSignature.SaveAllDocument();
            // The count is polled because it reaches zero only once the save has been processed
            // through the message loop.
            Assert.True(Until(() => sealedPage.SumErrorCount() == 0));
            sealedPage.CloseFile();
            // The seal count is read from the saved file after it is closed, so it reflects what
            // was written to disk.
            Assert.Equal(1, GSignature.GetSealCount(sealedPage.File));

            unsealedPage.OpenFile();
            // Opening the unsealed file should clear its seal-file entry's mark, and its single
            // error must remain.
            Assert.True(Until(() => DModel.Current.签章文件[1].SignedMark == ""));
            Assert.Equal(1, unsealedPage.SumErrorCount());
            unsealedPage.CloseFile();
            Assert.Equal(0, GSignature.GetSealCount(unsealedPage.File));
            // A file without a seal-file entry has no mark to count.
            Assert.Equal(0, new SignaturePageModel(Path.Combine(TestFiles.NewDir(), "other.pdf"), true, true, true).SumErrorCount());
            // The sealing windows go, with the plug-in: Mono leaves a window disabled by a later modal dialog.
            GSignature.Service.QuitService();
            // ToList copies the matching forms first, so OpenForms is not enumerated while forms
            // are being disposed.
            foreach (var form in Application.OpenForms.Cast<Form>().Where(f => menus.Any(m => f.Text == Path.GetFileName(((SignaturePageModel)m.PageModel).File))).ToList()) form.Dispose();
        }

        [Fact]
        public void A_bid_file_made_from_a_tender_is_opened_by_the_viewer_and_one_of_another_region_is_refused()
        {
            var tender = TenderFiles.Write(bills: false);
            var outputs = Converted(tender).Select(m => ((SignaturePageModel)m.PageModel).File).ToList();
            // The bid path has no extension. Issuing writes bid + ".FJTZ", and the viewer is given
            // bid + ".FJTF".
            var bid = Path.Combine(TestFiles.NewDir(), "投标文件");
            var security = GIssuance.SecurityService<ISecurityAutoXml>();
            // Both scopes end with the using block, so the frmSelect answer (clicking
            // pBtn_VALLEMEX) applies only to issuing and viewing here.
            using (GarteTecTests.Pins())
            using (Ui.Keep<DALMELIO.Security.GarteTec.frmSelect>(f => Ui.Click(f.Controls.Find("pBtn_VALLEMEX", true).Single())))
            {
                // The background task of IssuanceHelper.IssuanceBidFile names a WPF type, so here the host's part and the
                // one-envelope issuing it runs are called as that task calls them.
                Assert.True(security.Init(OpSort.生成标书));
                // The method is private and static, so it is found with NonPublic | Static and
                // invoked with a null target.
                typeof(IssuanceHelper).GetMethod("IssuanceBidForOneStage", BindingFlags.NonPublic | BindingFlags.Static)
                    .Invoke(null, new object[] { new ProgressBarTasker("生成投标文件", 10), bid });
                security.Close(true);
                Assert.True(File.Exists(bid + ".FJTZ"));

                var viewer = GModulesManager.CreateModule<GEBViewerBase>();
                // A snapshot of temp directories is taken so that Except can show the accept check
                // leaves no new directory behind.
                var temps = Directory.GetDirectories(Path.GetTempPath());
                Assert.True(viewer.AcceptFileForComn(tender));
                Assert.Empty(Directory.GetDirectories(Path.GetTempPath()).Except(temps));
                var opened = (NavTreeMainPageModel)viewer.AcceptAndOpen(tender);
                Assert.Equal(new[] { "福州市办公设备采购招标文件", "招标清单" }, opened.Menus.Select(m => m.Header));

                Assert.True(viewer.AcceptFileForComn(bid + ".FJTF"));
                opened = (NavTreeMainPageModel)viewer.AcceptAndOpen(bid + ".FJTF");
                Assert.Equal(new[] { "商务文件", "技术文件" }, opened.Menus.Select(m => m.Header));
                // Hashes are compared in menu order, so the viewer's files must match the
                // converted PDFs byte for byte and in the same sequence.
                Assert.Equal(outputs.Select(SecurityHelper.MD5FileHash), opened.Menus.Select(m => SecurityHelper.MD5FileHash(((LookDocumentPageModel)m.PageModel).File)));
            }
            var mark = ServiceManager.Region.专业标识;
            // The region mark is swapped to another region's value, and finally restores it so
            // later tests see the original region. The bid made under the original mark must be
            // refused.
            ServiceManager.Region.专业标识 = "福建.施工.1.0";
            try { Assert.False(GModulesManager.CreateModule<GEBViewerBase>().AcceptFileForComn(bid + ".FJTF")); }
            finally { ServiceManager.Region.专业标识 = mark; }
        }
    }
}
