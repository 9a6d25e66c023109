/*
 * These tests cover the bidding module: which tender files it accepts, importing a tender into a
 * new bid (one lot, or one lot chosen from several), moving chapters, and the error counts of the
 * bid pages. NewBid is also used by the bid file and bill tests. It creates a solution, accepts
 * the tender, creates the model and syncs the tender data in that order, leaving the bid in
 * DModel.Current. AssertImported holds the checks shared by both tender readers, with only the lot
 * name varying.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DALMELIO.ComnBidderV5;
using DALMELIO.Framework;
using Xunit;

namespace DALMELIO.Tests
{
    /// <summary>The bidding module (019, with the region's 018 variant): accepting a tender file and importing it into a new bid.</summary>
    public class BiddingModuleTests
    {
        /// <summary>The host's part for a new bid: the region's module, a new solution, the tender accepted and imported.</summary>
        public static GTBSolutionBase NewBid(string tender)
        {
            // The module type depends on the configured region. The first test asserts it is the
            // GvModuleBidder of 在线编标版政采.
            var module = GModulesManager.CreateModule<GTBSolutionBase>();
            // The solution's WorkDir is where imported files land, and AssertImported looks for
            // the tender file there.
            ServiceManager.SlnService.CreateSln(Path.Combine(TestFiles.NewDir(), "投标"), "投标");
            // If acceptance fails, the assert stops the test before CreateModel and SyncZBData run
            // on an unaccepted tender.
            Assert.True(module.AcceptAndVerifyZBFileForComn(tender));
            module.CreateModel();
            module.SyncZBData(tender);
            return module;
        }

        [Fact]
        public void A_tender_of_this_region_is_accepted_and_others_are_refused()
        {
            var module = GModulesManager.CreateModule<GTBSolutionBase>();
            Assert.IsType<DALMELIO.在线编标版政采.投标.GvModuleBidder>(module);
            // A snapshot of the temp folder lets the test show that accepting a tender leaves no
            // extracted directory behind.
            var temps = Directory.GetDirectories(Path.GetTempPath());
            Assert.True(module.AcceptAndVerifyZBFileForComn(TenderFiles.Write()));
            Assert.Empty(Directory.GetDirectories(Path.GetTempPath()).Except(temps));
            // The gv.1.0 reader is accepted as well as the default one.
            Assert.True(module.AcceptAndVerifyZBFileForComn(TenderFiles.Write("gv.1.0")));
            // Each refused tender changes a single property: another template, XML that breaks the
            // schema, or a missing structure.
            Assert.False(module.AcceptAndVerifyZBFileForComn(TenderFiles.Write(template: "SG2023")));
            Assert.False(module.AcceptAndVerifyZBFileForComn(TenderFiles.Write(breakXsd: true)));
            Assert.False(module.AcceptAndVerifyZBFileForComn(TenderFiles.Write(structure: false)));
        }

        [Fact]
        public void Reader_1_0_imports_the_tender_and_a_second_import_gives_the_same()
        {
            var tender = TenderFiles.Write();
            var module = NewBid(tender);
            var first = DModel.Current;
            AssertImported(first, "第1包");
            // Only the default tender carries bills, so the bill files and the priced bill node
            // appear here. The gv tender in the lot test has 是否有清单 false.
            Assert.True(first.招标信息.是否有清单);
            Assert.Equal("招标清单", first.招标信息.招标清单文件.Single().标题);
            Assert.Equal("控制价清单", first.招标信息.控制价清单文件.Single().标题);
            Assert.Empty(first.招标信息.招标清单附件);
            Assert.Equal("已标价工程量清单", first.投标清单.Single().节点名称);

            // Importing again on the same module keeps the same DModel instance (Assert.Same) and
            // gives the same data, including the tender file's path.
            module.SyncZBData(tender);
            Assert.Same(first, DModel.Current);
            AssertImported(DModel.Current, "第1包");
            Assert.Equal(first.招标信息.招标文件.路径, DModel.Current.招标信息.招标文件.路径);

            // Saving writes the imported project name into the solution file.
            ServiceManager.SlnService.SaveSln();
            Assert.Contains("福州市办公设备采购", File.ReadAllText(ServiceManager.SlnService.CurrentSln.SlnFile));
        }

        /// <summary>
        /// The lot name is the only difference between the two readers' results: 第1包 here and 第2包
        /// in the lot test.
        /// </summary>
        static void AssertImported(DModel model, string lot)
        {
            var work = ServiceManager.SlnService.CurrentSln.WorkDir;
            Assert.Equal("福州市办公设备采购", model.招标信息.项目名称);
            Assert.Equal("福建", model.招标信息.地区);
            Assert.Equal("货物", model.招标信息.专业);
            Assert.Equal(lot, model.招标信息.标段名称);
            Assert.True(File.Exists(Path.Combine(work, model.招标信息.招标文件.路径)));
            // Prices pair by position: 投标总价 is a 金额报价 and 优惠率 is a 费率报价.
            Assert.Equal(new[] { "投标总价", "优惠率" }, model.投标报价列表.Select(p => p.报价名称));
            Assert.Equal(new[] { "金额报价", "费率报价" }, model.投标报价列表.Select(p => p.报价方式));
            Assert.Equal("数值", model.一信封开标信息列表.Single().信息类型);
            Assert.Empty(model.二信封开标信息列表);
            Assert.Equal(new[] { "商务文件", "技术文件" }, model.一信封投标文件.Select(n => n.节点名称));
            var chapters = model.一信封投标文件[0];
            // The first top chapter holds an HTML letter with a template and then a PDF chapter
            // whose template file was copied into the bid.
            var letter = Assert.IsType<HTML节点>(chapters.下级节点[0]);
            Assert.True(letter.HasTemplateFile);
            var form = Assert.IsType<PDF节点>(chapters.下级节点[1]);
            Assert.True(File.Exists(form.TemplateFilePath()));
        }

        [Fact]
        public void Reader_gv_1_0_imports_the_lot_chosen_among_several()
        {
            var tender = TenderFiles.Write("gv.1.0", lots: 3);
            // Cancelling the lot dialog makes NewBid throw a plain Exception with the message
            // below, so no model is created without a lot.
            Ui.Answer<PageModelForm>(f => f.CancelButton.PerformClick());
            var error = Assert.Throws<Exception>(() => NewBid(tender));
            Assert.Equal("新建失败，没有选择标段（包）！", error.Message);

            // 确定 does nothing while no lot is ticked; the user ticks the second lot's box with the mouse: the red
            // message clears and 确定 imports that lot.
            IList<G7标段选择项> lots = null;
            string message = null;
            // The value starts as OK, so the assert that expects None also proves the handler ran
            // and read the result.
            var unticked = DialogResult.OK;
            Ui.Answer<PageModelForm>(f =>
            {
                f.AcceptButton.PerformClick();
                unticked = f.DialogResult;
                var grid = (DataGridView)f.Controls.Find("标段信息列表", true).Single();
                // The grid is bound through a BindingSource whose List holds the lot rows; it is
                // kept to read the tick states afterwards.
                lots = (IList<G7标段选择项>)((BindingSource)grid.DataSource).List;
                // Row index 1 is the second lot. With cutOverflow false the full cell rectangle is
                // used, and the click lands at its centre.
                var box = grid.GetCellDisplayRectangle(grid.Columns["选择状态"].Index, 1, false);
                Ui.MouseClick(grid, new System.Drawing.Point(box.X + box.Width / 2, box.Y + box.Height / 2));
                message = f.Controls.Find("ErrorMsg", true).Single().Text;
                f.AcceptButton.PerformClick();
            });
            // The handler arranged above runs inside this NewBid, while the lot dialog is shown.
            var module = NewBid(tender);
            Assert.Equal(DialogResult.None, unticked);
            Assert.Equal(new[] { 1, 2, 3 }, lots.Select(l => l.RowNum));
            // The rows are numbered 1 to 3, and only the second is ticked, so 第2包 is imported.
            Assert.Equal(new[] { false, true, false }, lots.Select(l => l.选择状态));
            Assert.Equal("", message);
            AssertImported(DModel.Current, "第2包");
            Assert.False(DModel.Current.招标信息.是否有清单);
        }

        [Fact]
        public void A_chapter_moves_down_within_its_own_list_past_leaves_and_one_without_template_counts_no_page()
        {
            var first = new PDF节点 { 节点名称 = "1" };
            var second = new PDF节点 { 节点名称 = "2" };
            var group = new 文件组 { 节点名称 = "技术文件", 下级节点 = new System.Collections.ObjectModel.ObservableCollection<G7节点> { first, second } };
            var tree = new System.Collections.ObjectModel.ObservableCollection<G7节点> { new PDF节点 { 节点名称 = "投标函" }, group };
            // MoveDown is called on the top list but finds first inside the group and swaps it
            // with its next sibling there.
            tree.MoveDown(first);
            Assert.Equal(new[] { second, first }, group.下级节点);
            // Once first is last in its own list, another move throws instead of carrying the node
            // into the top list.
            Assert.Throws<Exception>(() => tree.MoveDown(first));
            // An HTML chapter without a template counts no errors.
            Assert.Equal(0, new HTML节点 { 节点名称 = "说明" }.SumErrorCount());
        }

        [Fact]
        public void The_bid_info_pages_count_the_errors_that_gate_sealing()
        {
            NewBid(TenderFiles.Write());
            var prices = new PM_投标报价信息();
            // Both prices start empty, so the count is 2.
            Assert.Equal(2, prices.SumErrorCount());
            // 1234567.891, with three decimals, and 100.01 each still count one error, while
            // 1234567.89 and 5 below count none.
            prices.投标报价列表[0].报价内容 = "1234567.891";
            prices.投标报价列表[1].报价内容 = "100.01";
            Assert.Equal(2, prices.SumErrorCount());
            prices.投标报价列表[0].报价内容 = "1234567.89";
            prices.投标报价列表[1].报价内容 = "5";
            Assert.Equal(0, prices.SumErrorCount());

            var opening = new PM_开标一览表();
            // The opening table has the one 数值 entry seen on import; left empty it counts 1, and a
            // number clears it.
            Assert.Equal(1, opening.SumErrorCount());
            opening.一信封开标一览表[0].信息内容 = "1234567.89";
            Assert.Equal(0, opening.SumErrorCount());

            var bidder = new PM_投标单位信息_无联合体();
            Assert.Equal(1, bidder.SumErrorCount());
            bidder.投标单位名称 = "福建测试投标有限公司";
            Assert.Equal(0, bidder.SumErrorCount());

            // The HTML chapter's page model is the region module's (018) page model.
            var letter = (HTML节点)DModel.Current.一信封投标文件[0].下级节点[0];
            Assert.Equal(0, letter.SumErrorCount());
            Assert.IsType<DALMELIO.在线编标版政采.投标.TestPageModel>(letter.PageModel);
            // Only the start of the sign mark is checked: the fixed prefix shown, then the project
            // name and an underscore.
            Assert.StartsWith("ZC-2026-001_福州市办公设备采购_", letter.PageModel.CalcSignMark());
        }
    }
}
