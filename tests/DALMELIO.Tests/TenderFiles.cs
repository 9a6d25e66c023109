/*
 * Builds a sample tender package in a fresh temp folder and returns the zip's path. It writes
 * one-page PDFs for the tender, a qualification format and two bill files, then an XML project
 * description with one lot element per requested lot and a CA info file. When asked, it also
 * writes a structure.xml that lists the XML with its MD5 hash, plus the PDF. The flags change
 * parts of the XML so tests can cover version variants, lots without bills and a price item the
 * schema refuses.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Framework;

namespace DALMELIO.Tests
{
    /// <summary>Tender files as a tendering system issues them: structure.xml, the data XML and the tender PDF, zipped.</summary>
    static class TenderFiles
    {
        /// <param name="version">接口版本: "1.0" or "gv.1.0"</param>
        /// <param name="template">范本模板编号: ZC2023 is this region's (福建.政采.1.0), SG2023 another's</param>
        /// <param name="breakXsd">a price item without a number, which the schema refuses</param>
        /// <param name="bills">the first lot has a bill of quantities (清单类型 2)</param>
        public static string Write(string version = "1.0", int lots = 1, string template = "ZC2023", bool structure = true, bool breakXsd = false, bool bills = true)
        {
            // Each call gets its own folder, so packages from different tests never share files;
            // the zip is written beside src rather than inside it, so the archive does not try to
            // contain itself.
            var dir = TestFiles.NewDir();
            var src = Path.Combine(dir, "src");
            // These paths under src match the 文件路径 attributes written into the XML, such as
            // /清单/招标清单.pdf, which are taken relative to the zip root.
            TestPdf.Write(Path.Combine(src, "招标文件.pdf"), "招标文件");
            TestPdf.Write(Path.Combine(src, "格式", "资格证明.pdf"), "资格证明格式");
            TestPdf.Write(Path.Combine(src, "清单", "招标清单.pdf"), "招标清单");
            TestPdf.Write(Path.Combine(src, "清单", "控制价清单.pdf"), "控制价清单");
            // Versions starting with "gv" drop the project's 专业类别 and put 采购类型 on each lot
            // instead. XElement skips null content, so each ternary simply leaves its attribute
            // out.
            var gv = version.StartsWith("gv");
            // Lots are numbered from 1: with lots = 3 they get codes L-1 to L-3 and numbers
            // ZC-2026-001-1 to -3, and only lot 1 gets 清单类型 2 when bills is true. The price items
            // are listed with number 2 before 1, and breakXsd removes the first one's 报价序号.
            var project = new XElement("项目信息",
                new XAttribute("接口版本", version), new XAttribute("项目所属区域", "350000"), new XAttribute("行业类型", "02"),
                new XAttribute("范本模板编号", template), new XAttribute("业务版本", "1.0"), new XAttribute("项目统一交易标识码", "P-001"),
                new XAttribute("招标项目编号", "ZC-2026-001"), new XAttribute("招标项目名称", "福州市办公设备采购"), new XAttribute("招标方式", "公开招标"),
                gv ? null : new XAttribute("专业类别", "C01"),
                Enumerable.Range(1, lots).Select(i => new XElement("标段信息",
                    new XAttribute("标段统一交易标识码", "L-" + i), new XAttribute("标段编号", "ZC-2026-001-" + i), new XAttribute("标段名称", "第" + i + "包"),
                    new XAttribute("是否接受联合体", "true"), new XAttribute("清单类型", i == 1 && bills ? "2" : "1"), new XAttribute("评标办法模板名称", "综合评分法"),
                    gv ? new XAttribute("采购类型", "C01") : null,
                    new XElement("招标清单文件", new XElement("清单文件信息列表", new XAttribute("文件类型", "1"), new XAttribute("文件名称", "招标清单.pdf"), new XAttribute("文件路径", "/清单/招标清单.pdf")),
                        new XElement("清单文件信息列表", new XAttribute("文件类型", "3"), new XAttribute("文件名称", "控制价清单.pdf"), new XAttribute("文件路径", "/清单/控制价清单.pdf"))),
                    new XElement("报价明细",
                        new XElement("报价明细列表", breakXsd ? null : new XAttribute("报价序号", "2"), new XAttribute("报价名称", "优惠率"), new XAttribute("报价方式", "2"), new XAttribute("报价单位", "3")),
                        new XElement("报价明细列表", new XAttribute("报价序号", "1"), new XAttribute("报价名称", "投标总价"), new XAttribute("报价方式", "1"), new XAttribute("报价单位", "1"), new XAttribute("最高投标限价", "1000000"))),
                    new XElement("开标一览表", new XAttribute("信封", "1"),
                        new XElement("开标一览表明细", new XAttribute("明细序号", "1"), new XAttribute("明细名称", "投标报价"), new XAttribute("明细类型", "1"), new XAttribute("明细单位", "元"))),
                    new XElement("投标文件信息", new XAttribute("信封", "1"),
                        new XElement("投标文件格式", new XAttribute("序号", "1"), new XAttribute("文件节点名称", "商务文件"), new XAttribute("文件节点类型", "0"),
                            new XElement("投标文件格式", new XAttribute("序号", "1.1"), new XAttribute("文件节点名称", "投标函"), new XAttribute("文件节点类型", "2"), new XAttribute("范本章节类型", "投标函")),
                            new XElement("投标文件格式", new XAttribute("序号", "1.2"), new XAttribute("文件节点名称", "资格证明"), new XAttribute("文件节点类型", "1"), new XAttribute("文件路径", "/格式/资格证明.pdf"))),
                        new XElement("投标文件格式", new XAttribute("序号", "2"), new XAttribute("文件节点名称", "技术文件"), new XAttribute("文件节点类型", "0"),
                            new XElement("投标文件格式", new XAttribute("序号", "2.1"), new XAttribute("文件节点名称", "技术方案"), new XAttribute("文件节点类型", "1")))))));
            // The XML has to be saved before structure.xml is built, because its MD5 is read from
            // the file on disk; changing the XML later would leave the hash stale.
            project.Save(Path.Combine(src, "招标文件.xml"));
            File.WriteAllText(Path.Combine(src, "CaInfo.xml"), "<CA信息><数字签名 签名方式=\"1\" 解密方式=\"0\" 密码=\"\" /></CA信息>");
            // With structure false, no structure.xml is written, which gives a package without its
            // file list.
            if (structure)
                new XElement("文件组成", new XAttribute("文件结构版本号", "1.0"),
                    new XElement("文件", new XAttribute("文件标识", "1"), new XAttribute("文件名称", "招标文件.xml"), new XAttribute("文件路径", "/招标文件.xml"),
                        new XAttribute("文件MD5", SecurityHelper.MD5FileHash(Path.Combine(src, "招标文件.xml")))),
                    new XElement("文件", new XAttribute("文件标识", "2"), new XAttribute("文件名称", "福州市办公设备采购招标文件.pdf"), new XAttribute("文件路径", "/招标文件.pdf")))
                    .Save(Path.Combine(src, "structure.xml"));
            var zip = Path.Combine(dir, "招标文件.FJZF");
            // Entries are stored relative to src, so the archive root holds 招标文件.xml, the PDF and
            // the 格式 and 清单 folders.
            ZipFile.CreateFromDirectory(src, zip);
            // The working folder is never deleted here.
            return zip;
        }
    }
}
