/*
 * Imports a zipped tender package into the current data model. ImportToDB sets UnZipZBFolder
 * first, because UnZipDir, AsPackagePath and the PDF node builder all resolve paths against it. It
 * unpacks the archive and reads structure.xml to find the tender data XML and the tender PDF. From
 * that XML it takes project and section details, file lists, the quotation list, per-envelope
 * opening tables and bid-file template trees. It can ask the user to choose a section and builds a
 * fixed bill branch when one applies. ReadRegionMark stands alone and derives a dotted key from
 * the project header; G7开标信息 is one opening-table row with change notification.
 */
using DALMELIO.Framework;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml;

namespace DALMELIO.ComnBidderV5
{
    public class ComnReader_v1_0 : IComnReader
    {
        /// <summary>
        /// Combines the current solution's WorkDir with the folder chosen by ImportToDB. Until
        /// ImportToDB has run, UnZipZBFolder is null and Path.Combine throws ArgumentNullException.
        /// </summary>
        public string UnZipDir { get { return Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, UnZipZBFolder); } }
        /// <summary>
        /// Relative to WorkDir, so every 路径 stored in the model stays relative and resolves through
        /// the solution's work directory.
        /// </summary>
        public string UnZipZBFolder { get; private set; }

        /// <summary>
        /// Maps the region and template number through the data dictionaries and appends the
        /// version. For example, if the region maps to "A", the template to "B" and the version is
        /// "1", it returns "A.B.1".
        /// </summary>
        public string ReadRegionMark(XmlDocument ZTXml)
        {
            G7EnumDic.InitEnums();
            var node = ZTXml.SelectSingleNode("项目信息");
            var region = G7EnumDic.数据字典.地区[node.ReadNodeAttribute("项目所属区域")];
            var pzh = node.ReadNodeAttribute("范本模板编号");
            var ver = node.ReadNodeAttribute("业务版本");
            return string.Format("{0}.{1}.{2}", region, G7EnumDic.数据字典.模板标识[pzh], ver);
        }

        public void ImportToDB(string zbfile)
        {
            G7EnumDic.InitEnums();
            G7EnumDic.InitTemplates();

            // The folder name is the MD5 of the archive path string, so importing the same path
            // again reuses the same folder.
            UnZipZBFolder = Path.Combine("招标书", MD5Helper.GetMD5FromString(zbfile, null));
            // Clears any earlier unpack of the same path, so files from a previous import cannot
            // be picked up.
            GFileHelper.DirectoryDelete(UnZipDir, 5);
            ZipHelper.UnZipFile(zbfile, UnZipDir);
            //---解压招标书<<
            //>>读取structure.xml
            var structurefile = Path.Combine(UnZipDir, @"structure.xml");
            if (string.IsNullOrEmpty(structurefile) || File.Exists(structurefile) == false) throw new G7Exception("文件不符合规范，缺少Structure.xml");

            var structureXml = new XmlDocument();
            structureXml.Load(structurefile);
            // The structure entry with identifier 1 names the tender data XML. AsPackagePath
            // rejects paths that resolve outside the unpack folder.
            var ztxmlfile = AsPackagePath(G7EnumDic.AsFilePath(structureXml.ReadXPathNodeAttribute("文件组成/文件[@文件标识='1']", "文件路径")));
            if (string.IsNullOrEmpty(ztxmlfile)) throw new G7Exception("文件不符合规范，没有指定招投数据接口！");
            var ztfile = Path.Combine(UnZipDir, ztxmlfile);
            if (File.Exists(ztfile) == false) throw new G7Exception("文件不符合规范，缺少招投数据接口文件！");

            // The entry with identifier 2 is the tender PDF, and its file name without extension
            // becomes the displayed title.
            var title = Path.GetFileNameWithoutExtension(structureXml.ReadXPathNodeAttribute("文件组成/文件[@文件标识='2']", "文件名称"));
            var zbfilepath = AsPackagePath(G7EnumDic.AsFilePath(structureXml.ReadXPathNodeAttribute("文件组成/文件[@文件标识='2']", "文件路径")));
            if (string.IsNullOrEmpty(zbfilepath)) throw new G7Exception("文件不符合规范，没有指定招标文件PDF！");
            if (File.Exists(Path.Combine(UnZipDir, zbfilepath)) == false) throw new G7Exception("文件不符合规范，缺少招标文件PDF！");

            //---读取structure.xml<<
            //>>读取招标文件.xml
            var zbxml = new XmlDocument();
            zbxml.Load(ztfile);
            var szxm = zbxml.SelectSingleNode("项目信息");
            // Defaults to the first section; in the multi-section case below it is replaced by the
            // section the user picked.
            var szbd = zbxml.SelectSingleNode("项目信息/标段信息");

            //---多标段处理
            if (zbxml.SelectNodes("项目信息/标段信息").Count > 1)
            {
                var list = new ObservableCollection<G7标段选择项>();
                foreach (XmlNode node in zbxml.SelectNodes("项目信息/标段信息"))
                {
                    list.Add(new G7标段选择项 { 标段标识码 = node.ReadNodeAttribute("标段统一交易标识码"), 标段编号 = node.ReadNodeAttribute("标段编号"), 标段名称 = node.ReadNodeAttribute("标段名称") });
                }
                list.UpdateRowNum();
                if (GMessageHelper.ShowDialogWithBg(ServiceManager.CreateWindow(new PM_多标段选择(list))) == false) { throw new Exception("新建失败，没有选择标段（包）！"); }
                var bdbh = list.FirstOrDefault(p => p.选择状态).标段标识码;
                // Re-selects the section node by matching its transaction identifier attribute
                // against the chosen item's value.
                szbd = zbxml.SelectSingleNode(string.Format("项目信息/标段信息[@标段统一交易标识码='{0}']", bdbh));
            }

            // A new object replaces any tender info from an earlier import before it is filled.
            DataModel<DModel>.Current.招标信息 = new G7招标信息();
            DataModel<DModel>.Current.招标信息.地区 = G7EnumDic.数据字典.地区[szxm.ReadNodeAttribute("项目所属区域")];
            DataModel<DModel>.Current.招标信息.行业 = G7EnumDic.数据字典.行业[szxm.ReadNodeAttribute("行业类型")];
            DataModel<DModel>.Current.招标信息.专业 = G7EnumDic.数据字典.专业[szxm.ReadNodeAttribute("专业类别")];
            DataModel<DModel>.Current.招标信息.项目标识码 = szxm.ReadNodeAttribute("项目统一交易标识码");
            DataModel<DModel>.Current.招标信息.项目编号 = szxm.ReadNodeAttribute("招标项目编号");
            DataModel<DModel>.Current.招标信息.项目名称 = szxm.ReadNodeAttribute("招标项目名称");
            DataModel<DModel>.Current.招标信息.招标方式 = szxm.ReadNodeAttribute("招标方式");
            DataModel<DModel>.Current.招标信息.资格审查方式 = szxm.ReadNodeAttribute("资格审查方式");
            DataModel<DModel>.Current.招标信息.范本模板名称 = szxm.ReadNodeAttribute("范本模板名称");
            DataModel<DModel>.Current.招标信息.文件类型 = szxm.ReadNodeAttribute("文件类型");
            DataModel<DModel>.Current.招标信息.招标文件标识 = szxm.ReadNodeAttribute("招标文件标识");

            DataModel<DModel>.Current.招标信息.标段标识码 = szbd.ReadNodeAttribute("标段统一交易标识码");
            DataModel<DModel>.Current.招标信息.标段编号 = szbd.ReadNodeAttribute("标段编号");
            DataModel<DModel>.Current.招标信息.标段名称 = szbd.ReadNodeAttribute("标段名称");
            DataModel<DModel>.Current.招标信息.是否接受联合体 = szbd.ReadNodeAttribute("是否接受联合体").ToSafeBoolean();
            DataModel<DModel>.Current.招标信息.清单类型 = szbd.ReadNodeAttribute("清单类型");
            // Any bill type other than "1" means a bill exists. For example, type "2" gives true,
            // and later selects the XML attachment extensions.
            DataModel<DModel>.Current.招标信息.是否有清单 = DataModel<DModel>.Current.招标信息.清单类型 != "1";
            DataModel<DModel>.Current.招标信息.评标办法名称 = szbd.ReadNodeAttribute("评标办法模板名称");
            // Double envelope if the section has any envelope-2 bid-file information or envelope-2
            // opening table.
            DataModel<DModel>.Current.招标信息.是否双信封 = szbd.SelectNodes(@"投标文件信息[@信封='2']").Count > 0 || szbd.SelectNodes(@"开标一览表[@信封='2']").Count > 0;

            DataModel<DModel>.Current.招标信息.招标文件 = new 文件项() { 标题 = title, 路径 = Path.Combine(UnZipZBFolder, zbfilepath) };

            DataModel<DModel>.Current.招标信息.招标清单文件 = new List<文件项>();
            DataModel<DModel>.Current.招标信息.招标清单附件 = new List<文件项>();
            DataModel<DModel>.Current.招标信息.控制价清单文件 = new List<文件项>();
            DataModel<DModel>.Current.招标信息.控制价清单附件 = new List<文件项>();
            DataModel<DModel>.Current.招标信息.所有附件 = new List<文件项>();
            // Each bill file is routed by its type: 1 goes to bill files, 2 to bill attachments, 3
            // to control-price bill files. Any other value stops the import.
            foreach (XmlNode node in szbd.SelectNodes("招标清单文件/清单文件信息列表"))
            {
                switch (node.ReadNodeAttribute("文件类型"))
                {
                    case "1": DataModel<DModel>.Current.招标信息.招标清单文件.Add(new 文件项() { 标题 = Path.GetFileNameWithoutExtension(node.ReadNodeAttribute("文件名称")), 路径 = Path.Combine(UnZipZBFolder, AsPackagePath(G7EnumDic.AsFilePath(node.ReadNodeAttribute("文件路径")))) }); break;
                    case "2": DataModel<DModel>.Current.招标信息.招标清单附件.Add(new 文件项() { 标题 = Path.GetFileNameWithoutExtension(node.ReadNodeAttribute("文件名称")), 路径 = Path.Combine(UnZipZBFolder, AsPackagePath(G7EnumDic.AsFilePath(node.ReadNodeAttribute("文件路径")))) }); break;
                    case "3": DataModel<DModel>.Current.招标信息.控制价清单文件.Add(new 文件项() { 标题 = Path.GetFileNameWithoutExtension(node.ReadNodeAttribute("文件名称")), 路径 = Path.Combine(UnZipZBFolder, AsPackagePath(G7EnumDic.AsFilePath(node.ReadNodeAttribute("文件路径")))) }); break;
                    default: throw new G7Exception(string.Format("文件不符合规范，无法识别的清单节点类型[{0}]", node.ReadNodeAttribute("文件类型")));
                }
            }

            // Attachments are taken without a type check; each path is still checked by
            // AsPackagePath.
            foreach (XmlNode node in szbd.SelectNodes("附件/附件列表"))
            {
                DataModel<DModel>.Current.招标信息.所有附件.Add(new 文件项() { 标题 = Path.GetFileNameWithoutExtension(node.ReadNodeAttribute("文件名称")), 路径 = Path.Combine(UnZipZBFolder, AsPackagePath(G7EnumDic.AsFilePath(node.ReadNodeAttribute("文件路径")))) });
            }
            //---读取招标文件.xml<<
            //>>读取投标报价列表
            var quotationdetails = new SortedList<int, G7投标报价>();
            foreach (XmlNode node in szbd.SelectNodes(@"报价明细/报价明细列表"))
            {
                quotationdetails.Add(node.ReadNodeAttribute("报价序号").ToSafeInt(), new G7投标报价
                {
                    报价序号 = node.ReadNodeAttribute("报价序号"),
                    报价名称 = node.ReadNodeAttribute("报价名称"),
                    报价方式 = G7EnumDic.数据字典.报价方式[node.ReadNodeAttribute("报价方式")],
                    报价单位 = string.IsNullOrEmpty(node.ReadNodeAttribute("报价单位")) ? "" : G7EnumDic.数据字典.报价单位[node.ReadNodeAttribute("报价单位")],
                    最高限价 = node.ReadNodeAttribute("最高投标限价"),
                    最高限价单位 = node.ReadNodeAttribute("最高限价单位")
                });
            }
            DataModel<DModel>.Current.投标报价列表 = new ObservableCollection<G7投标报价>(quotationdetails.Values);
            DataModel<DModel>.Current.投标报价列表.UpdateRowNum();
            //---读取投标报价列表<<

            //>>读取一信封开标信息列表
            var onestages = new SortedList<int, G7开标信息>();
            // Envelope-1 opening rows, ordered by numeric detail sequence in the same way as the
            // quotation list.
            foreach (XmlNode node in szbd.SelectNodes(@"开标一览表[@信封='1']/开标一览表明细"))
            {
                onestages.Add(node.ReadNodeAttribute("明细序号").ToSafeInt(), new G7开标信息
                {
                    信息序号 = node.ReadNodeAttribute("明细序号"),
                    信息名称 = node.ReadNodeAttribute("明细名称"),
                    信息类型 = G7EnumDic.数据字典.开标类型.TryGetValue(node.ReadNodeAttribute("明细类型"), node.ReadNodeAttribute("明细类型")),
                    信息单位 = node.ReadNodeAttribute("明细单位")
                });
            }
            DataModel<DModel>.Current.一信封开标信息列表 = new ObservableCollection<G7开标信息>(onestages.Values);
            DataModel<DModel>.Current.一信封开标信息列表.UpdateRowNum();
            //---读取一信封开标信息列表<<
            //>>读取二信封开标信息列表
            var twostages = new SortedList<int, G7开标信息>();
            // Envelope-2 rows. On a single-envelope tender the XPath matches nothing and the list
            // ends up empty.
            foreach (XmlNode node in szbd.SelectNodes(@"开标一览表[@信封='2']/开标一览表明细"))
            {
                twostages.Add(node.ReadNodeAttribute("明细序号").ToSafeInt(), new G7开标信息
                {
                    信息序号 = node.ReadNodeAttribute("明细序号"),
                    信息名称 = node.ReadNodeAttribute("明细名称"),
                    信息类型 = G7EnumDic.数据字典.开标类型.TryGetValue(node.ReadNodeAttribute("明细类型"), node.ReadNodeAttribute("明细类型")),
                    信息单位 = node.ReadNodeAttribute("明细单位")
                });
            }
            DataModel<DModel>.Current.二信封开标信息列表 = new ObservableCollection<G7开标信息>(twostages.Values);
            DataModel<DModel>.Current.二信封开标信息列表.UpdateRowNum();
            //---读取二信封开标信息列表<<

            //>>一信封投标文件范本
            DataModel<DModel>.Current.一信封投标文件 = ReadTemplateTree(szbd.SelectNodes(@"投标文件信息[@信封='1']/投标文件格式"));
            // SelectNodes returns an empty list when envelope 2 is absent, so the tree is an empty
            // collection.
            DataModel<DModel>.Current.二信封投标文件 = ReadTemplateTree(szbd.SelectNodes(@"投标文件信息[@信封='2']/投标文件格式"));
            //---一信封投标文件范本<<

            //>>投标清单（增加清单类型）
            if (DataModel<DModel>.Current.招标信息.是否有清单)
            {
                // Builds a fixed bill branch: optional cover and general description PDFs, and a
                // mandatory bill PDF whose attachment extensions depend on the bill type.
                DataModel<DModel>.Current.投标清单 = new ObservableCollection<清单文件> {
                    new 清单文件 { 节点序号 = "0", 节点名称 = "已标价工程量清单", IsAB = false ,MustSignature=true}
                };
                DataModel<DModel>.Current.投标清单.Last().下级节点 = new ObservableCollection<G7节点> {
                    new PDF节点{ 节点序号 = "1", 节点名称 = "封面",Import=true,  Export = false,ExportUserFile=false,Preview=false, CheckSignature=true,MustImport=false},
                    new PDF节点{ 节点序号 = "2", 节点名称 = "总说明",Import=true,  Export = false,ExportUserFile=false,Preview=false,CheckSignature=true,MustImport=false},
                    new 清单节点{ 节点序号 = "3", 节点名称 = "投标清单",Import=true, CheckSignature=true,MustImport=true,
                        Extensions="*.pdf",EnclosureExtensions=DataModel<DModel>.Current.招标信息.清单类型 == "2" ?G7ResDic.XML清单附件后缀: G7ResDic.EXCEL清单附件后缀}
                };
            }
            //---投标清单<<
        }

        /// <summary>
        /// Keeps package-relative paths inside the unpack folder and returns the input unchanged,
        /// not the resolved full path.
        /// </summary>
        private string AsPackagePath(string filepath)
        {
            if (string.IsNullOrEmpty(filepath)) return filepath;
            // Forces exactly one trailing separator, so a sibling folder whose name merely starts
            // with the same text does not pass the prefix test.
            var root = Path.GetFullPath(UnZipDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // GetFullPath collapses ".." segments. For example, "..\x.pdf" resolves to the parent
            // of the unpack folder and is rejected. An absolute filepath replaces root in
            // Path.Combine and must itself lie under root.
            var full = Path.GetFullPath(Path.Combine(root, filepath));
            if (full.StartsWith(root, StringComparison.OrdinalIgnoreCase) == false) throw new G7Exception(string.Format("文件不符合规范，文件路径[{0}]超出招标书目录！", filepath));
            return filepath;
        }

        /// <summary>
        /// Walks the XML recursively: each node is built by its node type (0 title, 1 PDF, 2 HTML),
        /// and then its child nodes are read into the new node's children. Any other type aborts
        /// the import.
        /// </summary>
        private ObservableCollection<G7节点> ReadTemplateTree(XmlNodeList list)
        {
            var nodes = new ObservableCollection<G7节点>();
            foreach (XmlNode xmlnode in list)
            {
                switch (xmlnode.ReadNodeAttribute("文件节点类型"))
                {
                    case "0": nodes.Add(CreateG7标题(xmlnode)); break;
                    case "1": nodes.Add(CreateG7章节_PDF(xmlnode)); break;
                    case "2": nodes.Add(CreateG7章节_HTML(xmlnode)); break;
                    default: throw new G7Exception(string.Format("文件不符合规范，无法识别的文件节点类型[{0}]", xmlnode.ReadNodeAttribute("文件节点类型")));
                }
                nodes.Last().下级节点.AddRange(ReadTemplateTree(xmlnode.ChildNodes));
            }
            return nodes;
        }
        /// <summary>
        /// MustSignature passes true to ToSafeBoolean, while IsAB and Delete use the parameterless
        /// form.
        /// </summary>
        private 标题节点 CreateG7标题(XmlNode node)
        {
            return new 标题节点 //标题格式
            {
                节点序号 = node.ReadNodeAttribute("序号"),
                节点名称 = node.ReadNodeAttribute("文件节点名称"),
                文件类型 = node.ReadNodeAttribute("文件类型").ToSafeInt(),
                IsAB = node.ReadNodeAttribute("是否暗标文件").ToSafeBoolean(),
                MustSignature = node.ReadNodeAttribute("投标人是否必须签章").ToSafeBoolean(true),
                Delete = node.ReadNodeAttribute("投标人是否可以删除").ToSafeBoolean()
            };
        }
        private 清单节点 CreateG7章节_清单(XmlNode node)
        {
            return new 清单节点//清单格式
            {
                节点序号 = node.ReadNodeAttribute("序号"),
                节点名称 = node.ReadNodeAttribute("文件节点名称"),
                文件类型 = node.ReadNodeAttribute("文件类型").ToSafeInt(),
                IsAB = node.ReadNodeAttribute("是否暗标文件").ToSafeBoolean(),
                MustSignature = node.ReadNodeAttribute("投标人是否必须签章").ToSafeBoolean(true),
                Delete = node.ReadNodeAttribute("投标人是否可以删除").ToSafeBoolean()
            };
        }
        private PDF节点 CreateG7章节_PDF(XmlNode node)
        {
            // The path is checked for leaving the package before the node is built, so an escaping
            // path throws even if no such file exists.
            var filepath = AsPackagePath(G7EnumDic.AsFilePath(node.ReadNodeAttribute("文件路径")));
            var pdfnode = new PDF节点//PDF格式
            {
                节点序号 = node.ReadNodeAttribute("序号"),
                节点名称 = node.ReadNodeAttribute("文件节点名称"),
                文件类型 = node.ReadNodeAttribute("文件类型").ToSafeInt(),
                IsAB = node.ReadNodeAttribute("是否暗标文件").ToSafeBoolean(),
                MustSignature = node.ReadNodeAttribute("投标人是否必须签章").ToSafeBoolean(true),
                MustImport = node.ReadNodeAttribute("投标人是否必须导入").ToSafeBoolean(true),
                Delete = node.ReadNodeAttribute("投标人是否可以删除").ToSafeBoolean()
            };

            // A node with no path keeps an unset 模板文件.
            if (string.IsNullOrEmpty(filepath)) //如果PDF文件路径未指定，则直接跳过
                return pdfnode;
            pdfnode.模板文件 = Path.Combine(UnZipZBFolder, filepath);
            // A missing file is only logged, unlike the missing-file checks in ImportToDB, which
            // throw.
            if (File.Exists(pdfnode.TemplateFilePath()) == false)
            {
                ServiceManager.LogDebug(string.Format("节点[{0}]指定的文件路径[{1}]未找到文件", pdfnode.节点名称, filepath));
            }
            return pdfnode;
        }
        private HTML节点 CreateG7章节_HTML(XmlNode node)
        {
            var htmlnode = new HTML节点//HTML格式
            {
                节点序号 = node.ReadNodeAttribute("序号"),
                节点名称 = node.ReadNodeAttribute("文件节点名称"),
                文件类型 = node.ReadNodeAttribute("文件类型").ToSafeInt(),
                IsAB = node.ReadNodeAttribute("是否暗标文件").ToSafeBoolean(),
                MustSignature = node.ReadNodeAttribute("投标人是否必须签章").ToSafeBoolean(true),
                Delete = node.ReadNodeAttribute("投标人是否可以删除").ToSafeBoolean()
            };
            // The chapter type picks the template file: a key found in 范本 uses its mapped value,
            // otherwise the key plus ".html". For example, "X" not in 范本 gives "X.html".
            var r = node.ReadNodeAttribute("范本章节类型");
            if (string.IsNullOrEmpty(r) == false)
            {
                htmlnode.范本文件 = G7EnumDic.范本.ContainsKey(r) ? G7EnumDic.范本[r] : string.Format("{0}.html", r);
            }
            // Also throws when the chapter type is empty, because 范本文件 is then never assigned
            // here.
            if (htmlnode.HasTemplateFile == false) throw new G7Exception(string.Format("文件不符合规范，不支持的范本章节类型[{0}]！", r));
            return htmlnode;
        }
    }

    /// <summary>
    /// The importer fills sequence, name, type and unit; 信息内容 is left unset, and it carries the
    /// Required and 250-character MaxLength annotations.
    /// </summary>
    public class G7开标信息 : NotifyDataRow
    {
        /// <summary>
        /// Setters compare ordinally and return early on equal values, so a change notification is
        /// raised only for a real change, including one of letter case.
        /// </summary>
        public string 信息序号 { get { return _信息序号; } set { if (string.Equals(_信息序号, value, StringComparison.Ordinal)) return; _信息序号 = value; RaisePropertyChanged("信息序号"); } } string _信息序号;
        public string 信息名称 { get { return _信息名称; } set { if (string.Equals(_信息名称, value, StringComparison.Ordinal)) return; _信息名称 = value; RaisePropertyChanged("信息名称"); } } string _信息名称;
        public string 信息类型 { get { return _信息类型; } set { if (string.Equals(_信息类型, value, StringComparison.Ordinal)) return; _信息类型 = value; RaisePropertyChanged("信息类型"); } } string _信息类型;
        [MaxLength(250)]
        [Required]
        public string 信息内容 { get { return _信息内容; } set { if (string.Equals(_信息内容, value, StringComparison.Ordinal)) return; _信息内容 = value; RaisePropertyChanged("信息内容"); } } string _信息内容;
        public string 信息单位 { get { return _信息单位; } set { if (string.Equals(_信息单位, value, StringComparison.Ordinal)) return; _信息单位 = value; RaisePropertyChanged("信息单位"); } } string _信息单位;
    }
}
