/*
 * Unpacks a tender package and loads it into the current data model. ImportToDB first sets
 * UnZipZBFolder, then extracts the archive under the solution's WorkDir. It checks structure.xml
 * and the two files it lists (entry 1 is the data interface XML, entry 2 is the tender PDF). If
 * the XML has more than one section, the user picks one; the project and chosen section are then
 * copied into DataModel<DModel>.Current. ReadTemplateTree, the Create helpers and InUnZipDir all
 * read UnZipZBFolder, so they depend on ImportToDB having set it first. ReadRegionMark is
 * independent and works on an XmlDocument the caller has already loaded.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using DALMELIO.Framework;
using static DALMELIO.Framework.ServiceManager;
using System.Xml;

namespace DALMELIO.ComnBidderV5
{
    /// <summary>
    /// 招标文件读取器
    /// </summary>
    public class ComnReader_D_gv1_0 : IComnReader
    {
        /// <summary>
        /// 解压实际路径
        /// </summary>
        public string UnZipDir
        {
            // Recomputed on every read from the current solution's WorkDir. Path.Combine throws on
            // a null argument, so this must not be read before ImportToDB has assigned
            // UnZipZBFolder.
            get { return Path.Combine(SlnService.CurrentSln.WorkDir,UnZipZBFolder); }
        }

        /// <summary>
        /// 招标书文件夹下以zb文件路径MD5命名的相对路径
        /// </summary>
        public string UnZipZBFolder { get; private set; }

        /// <summary>
        /// 读取区域数字水印
        /// </summary>
        public string ReadRegionMark(XmlDocument ZTXml)
        {
            // The enum tables are initialised before the lookups below use them. The result joins
            // region, template identifier and version with dots: region "A", identifier "B" and
            // version "3" give "A.B.3".
            G7EnumDic.InitEnums();
            var node = ZTXml.SelectSingleNode("项目信息");
            var region = G7EnumDic.数据字典.地区[node.ReadNodeAttribute("项目所属区域")];
            var pzh = node.ReadNodeAttribute("范本模板编号");
            var ver = node.ReadNodeAttribute("业务版本");

            return $"{region}.{G7EnumDic.数据字典.模板标识[pzh]}.{ver}";
        }

        /// <summary>
        ///  从指定位置解压招标书包到本地，并读取招标书信息到数据模型
        /// </summary>
        /// <param name="zbfile"></param>
        public void ImportToDB(string zbfile)
        {
            G7EnumDic.InitEnums();
            G7EnumDic.InitTemplates();
            // The folder name is the MD5 of the package path string, not of its contents.
            // Importing the same path again maps to the same folder, which is why it is deleted
            // before extraction: otherwise files from the earlier import would stay mixed in.
            UnZipZBFolder = Path.Combine("招标书", MD5Helper.GetMD5FromString(zbfile));

            GFileHelper.DirectoryDelete(UnZipDir);
            ZipHelper.UnZipFile(zbfile, UnZipDir);

            var structFile = Path.Combine(UnZipDir, "structure.xml");
            // Every check from here through the PDF check runs before the data model is touched. A
            // package that fails them leaves the current model as it was, apart from the extracted
            // folder.
            if (string.IsNullOrEmpty(structFile) || !File.Exists(structFile))
                throw new G7Exception("文件不符合规范，缺少Structure.xml");

            var structXml = new XmlDocument();
            structXml.Load(structFile);
            // Entry 1 must name the interface XML. Its path goes through InUnZipDir before use, so
            // a path resolving outside the extraction folder aborts the import.
            var FilePath = G7EnumDic.AsFilePath(structXml.ReadXPathNodeAttribute("文件组成/文件[@文件标识='1']", "文件路径"));
            if (string.IsNullOrEmpty(FilePath))
                throw new G7Exception("文件不符合规范，没有指定招投数据接口！");
            var interfaceFile = Path.Combine(UnZipDir, InUnZipDir(FilePath));
            if (!File.Exists(interfaceFile))
                throw new G7Exception("文件不符合规范，缺少招投数据接口文件！");
            // The displayed title of the tender PDF is entry 2's file name without its extension.
            var bidtitle = Path.GetFileNameWithoutExtension(structXml.ReadXPathNodeAttribute("文件组成/文件[@文件标识='2']", "文件名称"));
            var FilePath2 = G7EnumDic.AsFilePath(structXml.ReadXPathNodeAttribute("文件组成/文件[@文件标识='2']", "文件路径"));
            if (string.IsNullOrEmpty(FilePath2))
                throw new G7Exception("文件不符合规范，没有指定招标文件PDF！");
            var bidfile = Path.Combine(UnZipDir, InUnZipDir(FilePath2));
            if (!File.Exists(bidfile))
                throw new G7Exception("文件不符合规范，缺少招标文件PDF！");

            var xml = new XmlDocument();
            xml.Load(interfaceFile);
            var proNode = xml.SelectSingleNode("项目信息");
            // SelectSingleNode returns the first section, so a package with exactly one section
            // uses it without asking.
            var qdbNode = xml.SelectSingleNode("项目信息/标段信息");

            #region 使用标段选择界面
            // The selection dialog appears only when two or more sections exist.
            if (xml.SelectNodes("项目信息/标段信息").Count > 1)
            {
                var list = new ObservableCollection<G7标段选择项>();

                foreach (XmlNode node in xml.SelectNodes("项目信息/标段信息"))
                {
                    list.Add(new G7标段选择项
                    {
                        标段标识码 = node.ReadNodeAttribute("标段统一交易标识码"),
                        标段编号 = node.ReadNodeAttribute("标段编号"),
                        标段名称 = node.ReadNodeAttribute("标段名称")
                    });
                }
                list.UpdateRowNum("");
                // If the dialog is not confirmed, the import stops here with a plain Exception.
                // The extracted files remain on disk, but the data model is unchanged.
                if (!GMessageHelper.ShowDialogWithBg(ServiceManager.CreateWindow(new PM_多标段选择(list))))
                {
                    throw new Exception("新建失败，没有选择标段（包）！");
                }
                // The first list item with 选择状态 set wins. The chosen section node is then found
                // again in the XML by its transaction identifier attribute.
                var FBBH = list.FirstOrDefault(p => p.选择状态).标段标识码;
                qdbNode = xml.SelectSingleNode($"项目信息/标段信息[@标段统一交易标识码='{FBBH}']");
            } 
            #endregion
            
            // A fresh 招标信息 replaces any previous one, so no fields carry over from an earlier
            // import.
            DataModel<DModel>.Current.招标信息 = new G7招标信息();
            DataModel<DModel>.Current.招标信息.地区 = G7EnumDic.数据字典.地区[proNode.ReadNodeAttribute("项目所属区域")];
            DataModel<DModel>.Current.招标信息.行业 = G7EnumDic.数据字典.行业[proNode.ReadNodeAttribute("行业类型")];
            DataModel<DModel>.Current.招标信息.项目标识码 = proNode.ReadNodeAttribute("项目统一交易标识码");
            DataModel<DModel>.Current.招标信息.项目编号 = proNode.ReadNodeAttribute("招标项目编号");
            DataModel<DModel>.Current.招标信息.项目名称 = proNode.ReadNodeAttribute("招标项目名称");
            DataModel<DModel>.Current.招标信息.招标方式 = proNode.ReadNodeAttribute("招标方式");
            DataModel<DModel>.Current.招标信息.资格审查方式 = proNode.ReadNodeAttribute("资格审查方式");
            DataModel<DModel>.Current.招标信息.范本模板编号 = proNode.ReadNodeAttribute("范本模板编号");
            DataModel<DModel>.Current.招标信息.范本模板名称 = proNode.ReadNodeAttribute("范本模板名称");
            DataModel<DModel>.Current.招标信息.文件类型 = proNode.ReadNodeAttribute("文件类型");
            DataModel<DModel>.Current.招标信息.招标文件标识 = proNode.ReadNodeAttribute("招标文件标识");

            DataModel<DModel>.Current.招标信息.标段标识码 = qdbNode.ReadNodeAttribute("标段统一交易标识码");
            DataModel<DModel>.Current.招标信息.标段编号 = qdbNode.ReadNodeAttribute("标段编号");
            DataModel<DModel>.Current.招标信息.标段名称 = qdbNode.ReadNodeAttribute("标段名称");
            DataModel<DModel>.Current.招标信息.专业 = G7EnumDic.数据字典.专业[qdbNode.ReadNodeAttribute("采购类型")];
            DataModel<DModel>.Current.招标信息.是否接受联合体 = qdbNode.ReadNodeAttribute("是否接受联合体").ToSafeBoolean();
            DataModel<DModel>.Current.招标信息.是否接受分包 = qdbNode.ReadNodeAttribute("是否允许分包").ToSafeBoolean();
            DataModel<DModel>.Current.招标信息.清单类型 = qdbNode.ReadNodeAttribute("清单类型");
            // Only the value "1" means there is no bill of quantities; any other value, including
            // an empty one, counts as having one. For example, "2" gives true and later selects
            // the XML attachment extensions.
            DataModel<DModel>.Current.招标信息.是否有清单 = DataModel<DModel>.Current.招标信息.清单类型 != "1";
            DataModel<DModel>.Current.招标信息.评标办法名称 = qdbNode.ReadNodeAttribute("评标办法模板名称");
            // The tender is treated as two-envelope if either the response-file definitions or the
            // opening sheet contain an envelope-2 entry.
            DataModel<DModel>.Current.招标信息.是否双信封 = qdbNode.SelectNodes("投标文件信息[@信封='2']").Count > 0 || qdbNode.SelectNodes("开标一览表[@信封='2']").Count > 0;

            // Stored paths are relative to WorkDir (they begin with UnZipZBFolder), not absolute.
            // FilePath2 was already checked by InUnZipDir above.
            DataModel<DModel>.Current.招标信息.招标文件 = new 文件项 { 标题 = bidtitle, 路径 = Path.Combine(UnZipZBFolder, FilePath2)};
            DataModel<DModel>.Current.招标信息.招标清单文件 = new List<文件项>();
            DataModel<DModel>.Current.招标信息.招标清单附件 = new List<文件项>();
            DataModel<DModel>.Current.招标信息.所有附件 = new List<文件项>();

            // File type 1 goes to the list files, while types 2 and 3 both go to the list
            // attachments. Any other value aborts the import, leaving the fields set so far
            // already written.
            foreach (XmlNode node in qdbNode.SelectNodes("招标清单文件/清单文件信息列表"))
            {
                switch (node.ReadNodeAttribute("文件类型"))
                {
                    case "1":
                        DataModel<DModel>.Current.招标信息.招标清单文件.Add(new 文件项 { 标题 = Path.GetFileNameWithoutExtension(node.ReadNodeAttribute("文件名称")), 路径 = Path.Combine(UnZipZBFolder, InUnZipDir(G7EnumDic.AsFilePath( node.ReadNodeAttribute("文件路径"))))});
                        break;
                    case "2":
                        DataModel<DModel>.Current.招标信息.招标清单附件.Add(new 文件项 { 标题 = Path.GetFileNameWithoutExtension(node.ReadNodeAttribute("文件名称")), 路径 = Path.Combine(UnZipZBFolder, InUnZipDir(G7EnumDic.AsFilePath(node.ReadNodeAttribute("文件路径")))) });
                        break;
                    case "3":
                        DataModel<DModel>.Current.招标信息.招标清单附件.Add(new 文件项 { 标题 = Path.GetFileNameWithoutExtension(node.ReadNodeAttribute("文件名称")), 路径 = Path.Combine(UnZipZBFolder, InUnZipDir(G7EnumDic.AsFilePath(node.ReadNodeAttribute("文件路径")))) });
                        break;
                    default:
                        throw new G7Exception($"文件不符合规范，无法识别的清单节点类型[{node.ReadNodeAttribute("文件类型")}]");
                }
            }

            foreach (XmlNode node in qdbNode.SelectNodes("附件/附件列表"))
            {
                DataModel<DModel>.Current.招标信息.所有附件.Add(new 文件项 { 标题 = Path.GetFileNameWithoutExtension(node.ReadNodeAttribute("文件名称")), 路径 = Path.Combine(UnZipZBFolder, InUnZipDir(G7EnumDic.AsFilePath(node.ReadNodeAttribute("文件路径")))) });
            }

            // Keying a SortedList by the parsed 报价序号 orders items numerically whatever their XML
            // order, so "10" and "2" come out as 2 then 10. Two items with the same number make
            // SortedList.Add throw ArgumentException.
            SortedList<int, G7投标报价> bjDic = new SortedList<int, G7投标报价>();
            foreach (XmlNode node in qdbNode.SelectNodes("报价明细/报价明细列表"))
            {
                bjDic.Add(node.ReadNodeAttribute("报价序号").ToSafeInt(), new G7投标报价
                {
                    报价序号 = node.ReadNodeAttribute("报价序号"),
                    报价名称 = node.ReadNodeAttribute("报价名称"),
                    报价方式 = G7EnumDic.数据字典.报价方式[node.ReadNodeAttribute("报价方式")],
                    报价单位 = string.IsNullOrEmpty(node.ReadNodeAttribute("报价单位"))? "": G7EnumDic.数据字典.报价单位[node.ReadNodeAttribute("报价单位")],
                    最高限价 = node.ReadNodeAttribute("最高投标限价"),
                    最高限价单位 = node.ReadNodeAttribute("最高限价单位")
                });
            }
            DataModel<DModel>.Current.投标报价列表 = new ObservableCollection<G7投标报价>(bjDic.Values);
            DataModel<DModel>.Current.投标报价列表.UpdateRowNum();

            // Envelope-1 opening-sheet rows are ordered numerically by 明细序号, the same way as the
            // price items, and repeated numbers also throw.
            SortedList<int, G7开标信息> dict = new SortedList<int, G7开标信息>();
            foreach (XmlNode node in qdbNode.SelectNodes("开标一览表[@信封='1']/开标一览表明细"))
            {
                dict.Add(node.ReadNodeAttribute("明细序号").ToSafeInt(), new G7开标信息
                {
                    信息序号 = node.ReadNodeAttribute("明细序号"),
                    信息名称 = node.ReadNodeAttribute("明细名称"),
                    信息类型 = G7EnumDic.数据字典.开标类型.TryGetValue(node.ReadNodeAttribute("明细类型"), node.ReadNodeAttribute("明细类型")),
                    信息单位 = node.ReadNodeAttribute("明细单位")
                });
            }
            DataModel<DModel>.Current.一信封开标信息列表 = new ObservableCollection<G7开标信息>(dict.Values);
            DataModel<DModel>.Current.一信封开标信息列表.UpdateRowNum();

            // For a single-envelope tender this query matches nothing, so the envelope-2 list is
            // empty rather than null.
            SortedList<int, G7开标信息> dict2 = new SortedList<int, G7开标信息>();
            foreach (XmlNode node in qdbNode.SelectNodes("开标一览表[@信封='2']/开标一览表明细"))
            {
                dict2.Add(node.ReadNodeAttribute("明细序号").ToSafeInt(), new G7开标信息
                {
                    信息序号 = node.ReadNodeAttribute("明细序号"),
                    信息名称 = node.ReadNodeAttribute("明细名称"),
                    信息类型 = G7EnumDic.数据字典.开标类型.TryGetValue(node.ReadNodeAttribute("明细类型"), node.ReadNodeAttribute("明细类型")),
                    信息单位 = node.ReadNodeAttribute("明细单位")
                });
            }
            DataModel<DModel>.Current.二信封开标信息列表 = new ObservableCollection<G7开标信息>(dict2.Values);
            DataModel<DModel>.Current.二信封开标信息列表.UpdateRowNum();


            // Both envelope trees are always assigned; the envelope-2 tree is an empty collection
            // when the package defines no envelope 2.
            DataModel<DModel>.Current.一信封投标文件 = ReadTemplateTree(qdbNode.SelectNodes("投标文件信息[@信封='1']/投标文件格式"));
            DataModel<DModel>.Current.二信封投标文件 = ReadTemplateTree(qdbNode.SelectNodes("投标文件信息[@信封='2']/投标文件格式"));

            #region 投标清单
            // The bid-list tree is not read from the package. It is a fixed root "0" with three
            // children: cover "1" and general notes "2" are optional PDF imports, and the list
            // node "3" must be imported.
            if (DataModel<DModel>.Current.招标信息.是否有清单)
            {
                DataModel<DModel>.Current.投标清单 = new ObservableCollection<清单文件>
                    {
                        new 清单文件
                        {
                            节点序号 = "0",
                            节点名称 = "已标价工程量清单",
                            IsAB = false,
                            MustSignature = true
                        }
                    };

                // Last() is the single root node created just above.
                DataModel<DModel>.Current.投标清单.Last().下级节点 = new ObservableCollection<G7节点>
                {
                    new PDF节点
                    {
                        节点序号 = "1",
                        节点名称 = "封面",
                        Import = true,
                        Export = false,
                        ExportUserFile = false,
                        Preview = false,
                        CheckSignature = true,
                        MustImport = false
                    },
                    new PDF节点
                    {
                        节点序号 = "2",
                        节点名称 = "总说明",
                        Import = true,
                        Export = false,
                        ExportUserFile = false,
                        Preview = false,
                        CheckSignature = true,
                        MustImport = false
                    },
                    new 清单节点
                    {
                        节点序号 = "3",
                        节点名称 = "投标清单",
                        Import = true,
                        CheckSignature = true,
                        MustImport = true,
                        Extensions = "*.pdf",
                        EnclosureExtensions = DataModel<DModel>.Current.招标信息.清单类型 == "2" ? G7ResDic.XML清单附件后缀 : G7ResDic.EXCEL清单附件后缀,
                    }
                };

            }
            #endregion
        }

        /// <summary>
        /// 读取文件组成节点获取投标文件格式
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private ObservableCollection<G7节点> ReadTemplateTree(XmlNodeList list)
        {
            // Each XML node becomes one node in the list, and its ChildNodes are converted
            // recursively and attached under it through Last(). The result therefore has the same
            // nesting as the XML. Type 0 gives a heading, 1 a PDF chapter and 2 an HTML chapter.
            // Any other type throws, which ends the whole import.
            ObservableCollection<G7节点> arr = new ObservableCollection<G7节点>();
            foreach (XmlNode node in list)
            {
                switch (node.ReadNodeAttribute("文件节点类型"))
                {
                    case "0"://目录
                        arr.Add(CreateG7标题(node));
                        break;
                    case "1"://章节(pdf)
                        arr.Add(CreateG7章节_PDF(node));
                        break;
                    case "2"://章节(html)
                        arr.Add(CreateG7章节_HTML(node));
                        break;
                    default://如果是其他类型的文件，则直接抛出异常
                        throw new G7Exception($"文件不符合规范，无法识别的文件节点类型[{node.ReadNodeAttribute("文件节点类型")}]");
                }
                arr.Last().下级节点.AddRange(ReadTemplateTree(node.ChildNodes));
            }
            return arr;
        }

        /// <summary>
        /// Builds a heading node from attributes only; no file path is read for this node type.
        /// </summary>
        private 标题节点 CreateG7标题(XmlNode node)
        {
            var ret = new 标题节点
            {
                节点序号 = node.ReadNodeAttribute("序号"),
                节点名称 = node.ReadNodeAttribute("文件节点名称"),
                文件类型 = node.ReadNodeAttribute("文件类型").ToSafeInt(),
                IsAB = node.ReadNodeAttribute("是否暗标文件").ToSafeBoolean(),
                MustSignature = node.ReadNodeAttribute("投标人是否必须签章").ToSafeBoolean(true),
                Delete = node.ReadNodeAttribute("投标人是否可以删除").ToSafeBoolean()
            };
            return ret;
        }

        private 清单节点 CreateG7章节_清单(XmlNode node)
        {
            var ret = new 清单节点
            {
                节点序号 = node.ReadNodeAttribute("序号"),
                节点名称 = node.ReadNodeAttribute("文件节点名称"),
                文件类型 = node.ReadNodeAttribute("文件类型").ToSafeInt(),
                IsAB = node.ReadNodeAttribute("是否暗标文件").ToSafeBoolean(),
                MustSignature = node.ReadNodeAttribute("投标人是否必须签章").ToSafeBoolean(true),
                Delete = node.ReadNodeAttribute("投标人是否可以删除").ToSafeBoolean()
            };

            return ret;
        }

        /// <summary>
        /// Builds a PDF chapter. Like the heading, it reads the sign and delete flags, and it also
        /// reads 投标人是否必须导入 with true passed to ToSafeBoolean.
        /// </summary>
        private PDF节点 CreateG7章节_PDF(XmlNode node)
        {
            var ret = new PDF节点
            {
                节点序号 = node.ReadNodeAttribute("序号"),
                节点名称 = node.ReadNodeAttribute("文件节点名称"),
                文件类型 = node.ReadNodeAttribute("文件类型").ToSafeInt(),
                IsAB = node.ReadNodeAttribute("是否暗标文件").ToSafeBoolean(),
                MustSignature = node.ReadNodeAttribute("投标人是否必须签章").ToSafeBoolean(true),
                MustImport = node.ReadNodeAttribute("投标人是否必须导入").ToSafeBoolean(true),
                Delete = node.ReadNodeAttribute("投标人是否可以删除").ToSafeBoolean()
            };
            // A node with no file path is returned without a template file. Otherwise the path is
            // checked by InUnZipDir and stored relative to WorkDir.
            var FilePath = G7EnumDic.AsFilePath(node.ReadNodeAttribute("文件路径"));
            if (string.IsNullOrEmpty(FilePath))
                return ret;
            ret.模板文件 = Path.Combine(UnZipZBFolder, InUnZipDir(FilePath));
            // A missing template file is only written to the debug log; the node is still returned
            // and the import continues.
            if (!File.Exists(ret.TemplateFilePath()))
            {
                ServiceManager.LogDebug($"节点[{ret.节点名称}]指定的文件路径[{FilePath}]未找到文件");
            }
            return ret;
        }

        /// <summary>
        /// Returns filePath unchanged if it stays inside UnZipDir and throws otherwise; null or
        /// empty input passes through untouched.
        /// </summary>
        private string InUnZipDir(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                return filePath;
            // The base gets exactly one trailing separator so that a sibling folder sharing the
            // prefix, such as base "...\abc\" against "...\abcd\x", fails the StartsWith test.
            var baseDir = Path.GetFullPath(UnZipDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // GetFullPath collapses ".." segments before the comparison, so "a/../../x.pdf"
            // resolves above the base and is rejected. The comparison ignores case.
            var fullPath = Path.GetFullPath(Path.Combine(UnZipDir, filePath));
            if (!fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                throw new G7Exception($"文件不符合规范，文件路径[{filePath}]不在招标书目录内！");
            return filePath;
        }

        /// <summary>
        /// Builds an HTML chapter whose template comes from the 范本章节类型 attribute rather than from a
        /// file path.
        /// </summary>
        private HTML节点 CreateG7章节_HTML(XmlNode node)
        {
            var ret = new HTML节点
            {
                节点序号 = node.ReadNodeAttribute("序号"),
                节点名称 = node.ReadNodeAttribute("文件节点名称"),
                文件类型 = node.ReadNodeAttribute("文件类型").ToSafeInt(),
                IsAB = node.ReadNodeAttribute("是否暗标文件").ToSafeBoolean(),
                MustSignature = node.ReadNodeAttribute("投标人是否必须签章").ToSafeBoolean(true),
                Delete = node.ReadNodeAttribute("投标人是否可以删除").ToSafeBoolean()
            };
            var kual = node.ReadNodeAttribute("范本章节类型");
            if (!string.IsNullOrEmpty(kual))
            {
                // A known type maps through G7EnumDic.范本; an unknown one becomes "{type}.html", so
                // "abc" gives "abc.html". An empty type leaves 范本文件 unset.
                ret.范本文件 = G7EnumDic.范本.ContainsKey(kual) ? G7EnumDic.范本[kual] : $"{kual}.html";
            }
            // If HasTemplateFile is false, the whole import stops with the offending type in the
            // message.
            if (!ret.HasTemplateFile)
                throw new G7Exception($"文件不符合规范，不支持的范本章节类型[{kual}]！");
            return ret;
        }
    }
}
