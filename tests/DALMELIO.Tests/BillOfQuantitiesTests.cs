/*
 * These tests turn a 福建 bill of quantities from XML into an SQLite database, check it against the
 * work folder's Schema.xsd and render it to PDF, and also exercise the report data sources and
 * tools. Sections is the fixed data. Bill repeats it with numbered names, WriteBill serialises it,
 * and BillDir makes a new bid and returns its 施工清单 folder, where the schema is expected. The
 * database must exist before ConvertToPDF.Run or the data sources can use it.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using DALMELIO.ComnBidderV5;
using DALMELIO.ComnBidderV5.Report;
using DALMELIO.Framework;
using iTextSharp.text.pdf;
using Xunit;

namespace DALMELIO.Tests
{
    /// <summary>The 福建 bill of quantities: its XML becomes an SQLite database, is checked against the work folder's schema
    /// and is rendered by the report engine into a PDF (the path of PM_章节文件_清单's import).</summary>
    public class BillOfQuantitiesTests
    {
        /// <summary>
        /// Each row is a section name followed by items written as "code name". WriteBill splits on
        /// a space and takes parts 0 and 1, so names must not contain spaces.
        /// </summary>
        static readonly string[][] Sections =
        {
            new[] { "土石方工程", "010101001001 平整场地", "010101002001 挖一般土方", "010103001001 回填方" },
            new[] { "砌筑工程", "010401001001 砖基础", "010401003001 实心砖墙" },
            new[] { "混凝土工程", "010501001001 垫层", "010502001001 矩形柱", "010503002001 矩形梁", "010505001001 有梁板" },
        };

        /// <summary>The sections, repeated with a number so the bill runs over several pages, and their items.</summary>
        static string[][] Bill(int repeat) => Enumerable.Range(0, repeat)
            .SelectMany(r => Sections.Select(s => new[] { s[0] + (r == 0 ? "" : r.ToString()) }.Concat(s.Skip(1).Select(i => i + r)).ToArray())).ToArray();

        /// <summary>
        /// The quantity of the i-th item in a section is (i + 1) * 10.5, giving 10.5, 21.0, 31.5. A
        /// null unit adds no 计量单位 attribute, because XElement skips null content. When indented is
        /// false, DisableFormatting writes no whitespace between elements.
        /// </summary>
        static string WriteBill(string path, string[][] bill, bool indented, string unit = "m3")
        {
            new XElement("工程量清单", new XAttribute("项目名称", "福州市办公楼装修工程"),
                bill.Select(s => new XElement("分部", new XAttribute("名称", s[0]),
                    s.Skip(1).Select((item, i) => new XElement("清单", new XAttribute("项目编码", item.Split(' ')[0]), new XAttribute("项目名称", item.Split(' ')[1]),
                        unit == null ? null : new XAttribute("计量单位", unit), new XAttribute("工程量", (i + 1) * 10.5m))))))
                .Save(path, indented ? SaveOptions.None : SaveOptions.DisableFormatting);
            return path;
        }

        static string BillDir()
        {
            BiddingModuleTests.NewBid(TenderFiles.Write());
            return Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, "施工清单");
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void A_bill_becomes_a_database_and_a_pdf_listing_every_item_under_its_section(bool indented)
        {
            var dir = BillDir();
            // Bill(8) gives 24 sections of 72 items. In repeat 0 the section names stay plain, but
            // items still get the suffix, for example "平整场地0". Repeat 2 gives "土石方工程2" with
            // "平整场地2".
            var bill = Bill(8);
            var xml = WriteBill(Path.Combine(dir, "工程量清单.xml"), bill, indented);
            var db = Path.ChangeExtension(xml, ".sqlite");
            Assert.True(SQLiteHelper.ConverXml2DB(xml, db));
            // The table is named by the element path, quoted because of the slashes. The assert
            // expects ID order to follow the order in which the items were written.
            var items = SQLiteHelper.ExecuteQuery(db, "select 项目名称 from \"工程量清单/分部/清单\" order by ID").Rows.Cast<System.Data.DataRow>().Select(r => (string)r[0]);
            Assert.Equal(bill.SelectMany(s => s.Skip(1)).Select(i => i.Split(' ')[1]), items);
            // Validation reports failure by throwing (see the last test), so no Assert is needed
            // here.
            XmlSchemaHelper.CheckXmlValidate(xml, Path.Combine(dir, "Schema.xsd"));

            var pdf = Path.ChangeExtension(xml, ".pdf");
            Assert.True(ConvertToPDF.Run(db, pdf, "1"));
            var pages = PdfText.Read(pdf);
            var text = string.Join("\n", pages);
            // Each section title is located on a line of its own, and text.Length is appended as
            // an end marker, so section s spans starts[s] to starts[s + 1].
            var starts = bill.Select(s => text.IndexOf("\n" + s[0] + "\n")).Concat(new[] { text.Length }).ToList();
            // The project title must come before the first section heading.
            Assert.True(starts.First() > text.IndexOf("福州市办公楼装修工程"));
            for (int s = 0; s < bill.Length; s++)
                foreach (var item in bill[s].Skip(1).Select(i => i.Split(' ')))
                    Assert.Matches($"\\d+ +{item[0]} +{item[1]} +m3", text.Substring(starts[s], starts[s + 1] - starts[s]));
            var reader = new PdfReader(pdf);
            // With 24 sections the bill must run over several pages, so the footer and heading
            // checks cover more than one page.
            Assert.True(pages.Length > 1);
            for (int i = 1; i <= pages.Length; i++)
            {
                // Whitespace is removed before matching, so "第1页共N页" is found however extraction
                // spaces the footer.
                Assert.Contains($"第{i}页共{pages.Length}页", Regex.Replace(pages[i - 1], @"\s+", ""));
                // The heading is searched as big-endian UTF-16 bytes in the page's raw content
                // stream, and it must occur exactly once per page.
                Assert.Equal(1, Count(reader.GetPageContent(i), Encoding.BigEndianUnicode.GetBytes("分部分项工程量清单")));
            }
            // There is one bookmark per section, titled with its name and in bill order.
            Assert.Equal(bill.Select(s => s[0]), SimpleBookmark.GetBookmark(reader).Select(b => (string)b["Title"]));
        }

        /// <summary>
        /// Every start position is tried, so overlapping matches count; "aa" in "aaa" gives 2.
        /// </summary>
        static int Count(byte[] content, byte[] what) =>
            Enumerable.Range(0, content.Length - what.Length + 1).Count(i => what.Select((b, j) => content[i + j] == b).All(x => x));

        [Fact]
        public void The_report_sources_fill_tokens_keep_set_items_and_give_no_item_for_a_section_without_one()
        {
            var dir = BillDir();
            // The second section, 空分部, has no items.
            var xml = WriteBill(Path.Combine(dir, "工程量清单.xml"), new[] { Sections[0], new[] { "空分部" } }, true);
            var db = Path.ChangeExtension(xml, ".sqlite");
            Assert.True(SQLiteHelper.ConverXml2DB(xml, db));
            var helper = new DBConnHelper(db, new System.Collections.Generic.List<IParameter>(), "SQLITE");
            // The 分部 list is taken under the first 工程量清单 record. Its item source exists for the
            // first section and is null for the empty one.
            var sections = helper.CreateListDataSource("分部", helper.CreateListDataSource("工程量清单", null)[0]);
            Assert.NotNull(helper.CreateDataSource("清单", sections[0]));
            Assert.Null(helper.CreateDataSource("清单", sections[1]));
            var item = sections[0];
            // The list's indexer setter stores the assigned element, which Assert.Same confirms.
            sections[1] = item;
            Assert.Same(item, sections[1]);

            var doc = new System.Xml.XmlDocument();
            doc.Load(xml);
            var nodes = new XmlListDataSource(doc.SelectNodes("//分部"), null, null);
            var node = nodes[0];
            nodes[1] = node;
            Assert.Same(node, nodes[1]);
            // The @Index token becomes Index + 1, so Index 2 gives "第3项".
            Assert.Equal("第3项", new XmlDataSource(doc.DocumentElement, null, null) { Index = 2 }.GetValue("第@Index项"));
        }

        [Fact]
        public void The_report_tools_compute_render_any_table_and_report_what_fails()
        {
            Assert.True(CalculatorHelper.TryEvaluate("2*3+1", out double number));
            Assert.Equal(7, number);
            // The incomplete expression "2*" fails through the string overload.
            Assert.False(CalculatorHelper.TryEvaluate("2*", out string text));

            var dir = TestFiles.NewDir();
            var table = new System.Data.DataTable("清单");
            table.Columns.Add("序号");
            table.Columns.Add("名称");
            table.Rows.Add("1", "平整场地");
            var pdf = Path.Combine(dir, "table.pdf");
            Assert.True(new ReportController().ConvertToPDF(pdf, table));
            Assert.Contains("平整场地", PdfText.Read(pdf)[0]);
            // A file that does not exist is reported as not in use.
            Assert.False(ConvertToPDF.IsFileInUse(Path.Combine(dir, "missing.pdf")));

            var xml = WriteBill(Path.Combine(dir, "工程量清单.xml"), Bill(1), true);
            var db = Path.ChangeExtension(xml, ".sqlite");
            Assert.True(SQLiteHelper.ConverXml2DB(xml, db));
            // Any exception type is accepted for the unknown column.
            Assert.ThrowsAny<System.Exception>(() => SQLiteHelper.Update(db, "工程量清单/分部", "没有的列", "x", "ID", 1));
            // DropDB returns false for an unknown table and true for an existing one, named by its
            // element path.
            Assert.False(SQLiteHelper.DropDB(db, "没有的表"));
            Assert.True(SQLiteHelper.DropDB(db, "工程量清单/分部"));
        }

        [Fact]
        public void A_bill_that_fails_the_schema_is_refused()
        {
            var dir = BillDir();
            // The bill converts to SQLite without 计量单位, but the schema refuses it, and the error
            // message names the missing attribute.
            var xml = WriteBill(Path.Combine(dir, "工程量清单.xml"), Bill(1), true, unit: null);
            Assert.True(SQLiteHelper.ConverXml2DB(xml, Path.ChangeExtension(xml, ".sqlite")));
            var error = Assert.ThrowsAny<System.Exception>(() => XmlSchemaHelper.CheckXmlValidate(xml, Path.Combine(dir, "Schema.xsd")));
            Assert.Contains("计量单位", error.Message);
        }
    }
}
