/*
 * Opens bid-package archives as navigable document views and converts XML files into SQLite
 * tables. ModuleViewer first decides in AcceptFileForComn whether an archive belongs to its
 * region, caching a FILE_SORT value in a shared module domain. AcceptAndOpen later reads that
 * value, builds the navigation menus through InitNavsByFile and registers export, version-info and
 * debug tools. InitNavsByFile unpacks the archive into TempFolder, decrypts any .enc parts of bid
 * files, and passes the folder to one of two loaders that read structure.xml and the interface XML
 * to list the documents. SQLiteHelper opens a new connection per call, and its ConverXml2DB walks
 * an XML file with the recursive ParseXmlNode, creating one table per element path and linking
 * each row to its ancestors' row IDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using DALMELIO.Framework;
using Microsoft.Win32;
using System.Xml;
using System.IO;
using System.Reflection;
using System.Diagnostics;

namespace DALMELIO.ComnBidderV5
{
    /// <summary>
    /// Viewer module that matches and opens archives; the match step must run before AcceptAndOpen,
    /// because opening depends on the FILE_SORT value the match caches.
    /// </summary>
    public class ModuleViewer : GEBViewerBase
    {
        //当前页面模型
        NavTreeMainPageModel PageModel { get; set; }
        /// <summary>
        /// Folder the opened archive is unpacked into; InitNavsByFile sets it, and the debug "临时目录"
        /// tool opens it later, so it refers to the most recently opened archive.
        /// </summary>
        string TempFolder { get; set; }
        /// <summary>
        /// Reports the version of the assembly that contains this viewer, taken from its assembly
        /// name.
        /// </summary>
        public override string Version
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }
        /// <summary>
        /// The plain file check never accepts anything; matching for this viewer goes through
        /// AcceptFileForComn instead.
        /// </summary>
        public override bool AcceptFile(string file)
        {
            return false;
        }
        /// <summary>
        /// Decides whether the archive belongs to this viewer's region. A match caches the file
        /// sort in the module accept domain for AcceptAndOpen. Any exception, including the
        /// validation failures thrown below, is logged and turned into false, and the temporary
        /// unpack folder is deleted in every case.
        /// </summary>
        public override bool AcceptFileForComn(string file)
        {
            // Each call unpacks into its own GUID-named folder under the system temp path, so
            // concurrent checks do not share files.
            string tmppath = Path.Combine(Path.GetTempPath(), GuidHelper.GetGuid());
            try
            {
                if (!File.Exists(file))
                    throw new FileNotFoundException(string.Format("文件[{0}]不存在", Path.GetFileName(file)));
                //解压压缩包查看structure.xml文件
                ZipHelper.UnZipFile(file, tmppath);
                // structure.xml at the archive root lists the package's parts; without it the
                // package is rejected before anything else is read.
                string structure = Path.Combine(tmppath, "structure.xml");
                if (string.IsNullOrEmpty(structure) || !File.Exists(structure))
                    throw new GMatchException("[structure.xml]文件不存在！");
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(structure);
                //检查结构
                string structureVer = xmlDoc.ReadXPathNodeAttribute("文件组成", "文件结构版本号");
                if (string.IsNullOrEmpty(structureVer))
                    throw new GMatchException("未能读取Structure.xml版本！");
                // Schemas are looked up in an XSD folder next to the executing assembly and chosen
                // by version, e.g. version "1.0" selects Structure_1.0.xsd; a version with no
                // matching schema file is rejected as unsupported.
                string XMLXSDPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "XSD");
                string structureXsd = Path.Combine(XMLXSDPath, string.Format("Structure_{0}.xsd", structureVer));
                if (!File.Exists(structureXsd))
                    throw new GMatchException(string.Format("不支持的Structure.xml版本[{0}]！", structureVer));
                //结构校验
                try
                {
                    // A validation failure is logged with its detail, then rethrown as a short
                    // GMatchException that the outer catch turns into false.
                    XmlSchemaHelper.CheckXmlValidate(structure, structureXsd);
                }
                catch(Exception e)
                {
                    ServiceManager.LogError("XSD校验", e);
                    throw new GMatchException("Structure.xml接口不符合XSD校验！");
                }

                #region 比对专业标识
                // The zip comment is tried first: if it can be read, its region mark alone decides
                // the result, and the interface checks below run only when reading the comment
                // throws, since the empty catch falls through to them.
                try
                {
                    ZipComment comment = GIssuance.Zip.ReadComment(file);
                    // On a match the comment's own file mark becomes FILE_SORT, so the kind of
                    // file comes from the archive comment rather than from the XML.
                    if (comment.专业标识 == this.Region.专业标识)
                        GModulesManager.CacheValueToModuleAcceptDomain("FILE_SORT", comment.文件标识);
                    return comment.专业标识 == this.Region.专业标识;
                }
                catch { }               
                //检查文件
                string fileup = G7EnumDic.AsFilePath(xmlDoc.ReadXPathNodeAttribute("文件组成/文件[@文件标识='1']", "文件路径"));
                // Part "1" in structure.xml names the bid data interface XML, which the fallback
                // path needs to find the region mark.
                if (string.IsNullOrEmpty(fileup))
                    throw new GMatchException("文件不符合规范，没有指定招投数据接口！");
                string upFilePath = Path.Combine(tmppath, fileup);
                if (!File.Exists(upFilePath))
                    throw new GMatchException("文件不符合规范，缺少招投数据接口文件！");
                // A digest mismatch is only logged at debug level and does not reject the file.
                // The stored value is upper-cased before the comparison.
                if (xmlDoc.ReadXPathNodeAttribute("文件组成/文件[@文件标识='1']", "文件MD5")?.ToUpper() != SecurityHelper.MD5FileHash(upFilePath))
                {
                    ServiceManager.LogDebug(string.Format("招投数据接口文件校验已失效！[{0}]", SecurityHelper.MD5FileHash(upFilePath)));
                }
                //校验接口版本
                XmlDocument xmlupFileDoc = new XmlDocument();
                xmlupFileDoc.Load(upFilePath);
                //检查版本
                structureVer = xmlupFileDoc.ReadXPathNodeAttribute("项目信息", "接口版本");
                if (string.IsNullOrEmpty(structureVer))
                    throw new GMatchException("未能读取招投接口版本！");
                string upFileXsd = Path.Combine(XMLXSDPath, string.Format("ZT_{0}.xsd", structureVer));
                if (!File.Exists(upFileXsd))
                    throw new GMatchException(string.Format("不支持的招投接口版本[{0}]！", structureVer));
                //结构校验
                try
                {
                    XmlSchemaHelper.CheckXmlValidate(upFilePath, upFileXsd);
                }
                catch(Exception e)
                {
                    ServiceManager.LogError("招投接口XSD校验", e);
                    throw new GMatchException("招投数据接口不符合XSD校验！");
                }
                //检查专业标识
                string regionNumber = "";
                // Only interface version "1.0" has a reader; another version that still passed the
                // XSD check is rejected here.
                switch (structureVer)
                {
                    case "1.0":
                        regionNumber = new ComnReader_v1_0().ReadRegionMark(xmlupFileDoc);
                        break;
                    default:
                        throw new G7Exception(string.Format("当前版本不支持{0}接口，无法导入！", structureVer));
                }
                // The fallback path marks the file as ZB, since only the interface XML, not a zip
                // comment, was available to identify it.
                if (regionNumber == this.Region.专业标识)
                    GModulesManager.CacheValueToModuleAcceptDomain("FILE_SORT", BidSort.ZB.Name());
                return regionNumber == this.Region.专业标识;
                #endregion
            }
            catch(Exception e)
            {
                ServiceManager.LogError("匹配文件", e);
                return false;
            }
            finally
            {
                // Cleanup runs after either return or the exception path, so the unpacked copy
                // never outlives the check.
                GFileHelper.DirectoryDelete(tmppath, 5);
            }
        }
        /// <summary>
        /// Left empty; the page model is built in AcceptAndOpen instead.
        /// </summary>
        public override void CreateModel()
        {
        }
        public override void InitWorkBench()
        {

        }
        /// <summary>
        /// Reads the FILE_SORT value cached by the earlier AcceptFileForComn call, builds the
        /// navigation page for it and adds the workbench tools. An unknown sort makes
        /// InitNavsByFile throw, so no tools are added in that case.
        /// </summary>
        public override WpfPageModel AcceptAndOpen(string filepath)
        {
            // If no match step stored a value, the sort matches neither branch in InitNavsByFile
            // and opening fails there.
            string sort = GModulesManager.ReadValueFromModuleAcceptDomain("FILE_SORT");
            PageModel =
                 new NavTreeMainPageModel(
                  InitNavsByFile(filepath, sort)
                );
            // The export tool copies the PDF behind the selected menu to a path chosen by the
            // user; it is enabled only while a menu is selected, and the default file name joins
            // the archive name and the menu header, e.g. "工程A_招标文件".
            ServiceManager.WorkBenchService.ToolPads.Add(new NavTool("导出")
            {
                IcoImage = "导出.png",
                Command = new ToolCommand(sender =>
                {
                    if (PageModel != null && PageModel.SelectMenu != null)
                    {
                        var form = PageModel.SelectMenu;
                        string newName = string.Format("{0}_{1}", Path.GetFileNameWithoutExtension(filepath), form.Header);
                        // Every menu built by the two loaders carries a LookDocumentPageModel,
                        // whose File is the unpacked document path to copy.
                        string upPath = (form.PageModel as LookDocumentPageModel).File;
                        //创建保存对象
                        SaveFileDialog dialog = new SaveFileDialog();
                        dialog.Filter = "pdf|*.pdf";
                        dialog.FileName = newName;
                        if (dialog.ShowDialog() == true)
                        {
                            GFileHelper.FileCopy(upPath, dialog.FileName, ShareType.ReadWrite);
                            GMessageHelper.ShowSuccessInfo("导出成功！");
                        }
                    }
                }),
                Enabled = () => PageModel != null && PageModel.SelectMenu != null
            });
#pragma warning disable CS0618 // "BidSort.TB"已过时:"调试模式下的旧代码使用"
            // Only bid-type files carry version details in the zip comment, so the version-info
            // tool is added just for TB and KB_TB.
            if (sort == BidSort.TB.Name() || sort == BidSort.KB_TB.Name())
#pragma warning restore CS0618 // "BidSort.TB"已过时:"调试模式下的旧代码使用"
            {
                //检查专业标识
                ZipComment comment = GIssuance.Zip.ReadComment(filepath);
                // The comment is read once when the archive is opened and captured by the lambdas;
                // the tool stays hidden and disabled when the comment has no tool version number.
                ServiceManager.WorkBenchService.ToolPads.Add(new NavTool("版本信息")
                {
                    IcoImage = "版本信息.png",
                    Command = new ToolCommand(sender =>
                    {
                        GMessageHelper.ShowDialogWithBg(new frmDetailedVersion(comment.工具版本号, comment.专业名称, comment.文件备注));
                    }),
                    Visible= () => comment != null && !string.IsNullOrEmpty(comment.工具版本号),
                    Enabled= () => comment != null && !string.IsNullOrEmpty(comment.工具版本号)
                });
            }
            // In debug mode a tool opens the current TempFolder in the shell, which helps inspect
            // the unpacked and decrypted parts.
            if (ServiceManager.IsDebug)
            {
                ServiceManager.WorkBenchService.DebugTools.Add(new NavTool("临时目录")
                {
                    Command = new ToolCommand(sender =>
                    {
                        Process.Start(this.TempFolder);
                    })
                });
            }
            return PageModel;
        }

        /// <summary>
        /// 根据文件解析导航菜单
        /// </summary>
        /// <param name="path"></param>
        /// <param name="sort">文件类型:招标文件 非招标文件</param>
        public ObservableCollection<NavMenu> InitNavsByFile(string path, string sort)
        {
            // Builds the menu list for the archive at path according to sort. Any failure closes
            // the security service with false before it is rethrown, while a successful bid load
            // closes it with true inside UnZipAndLoadTBFiles.
            try
            {
                ObservableCollection<NavMenu> navs = new ObservableCollection<NavMenu>();
                //临时文件夹
                TempFolder = Path.Combine(ServiceManager.AppRoot, @"datas\views\" + DateTime.Now.Ticks);
                // The folder is named after the current tick count under the app root and
                // registered for deletion when the application quits, so it outlives this call and
                // the opened documents stay readable.
                ServiceManager.TempDirsClearOnQuit.Add(TempFolder);
                if (sort == BidSort.ZB.Name())
                {
                    // Tender archives (ZB) need no decryption; their parts are read straight from
                    // the unpacked folder.
                    ZipHelper.UnZipFile(path, TempFolder);
                    return UnZipAndLoadZBFiles(TempFolder);
                }
#pragma warning disable CS0618 // "BidSort.TB"已过时:"调试模式下的旧代码使用"
                else if (sort == BidSort.TB.Name() || sort == BidSort.KB_TB.Name())
#pragma warning restore CS0618 // "BidSort.TB"已过时:"调试模式下的旧代码使用"
                {
                    ZipHelper.UnZipFile(path, TempFolder);
                    //判断时候需要解密
                    foreach (string f in Directory.GetFiles(TempFolder, "*.enc", SearchOption.AllDirectories))
                    {
                        //先解密
                        GIssuance.SecurityService<ISecurityAutoXml>().DecryptAndVerifySign(f, Path.ChangeExtension(f, ".zip"));
                        // Each encrypted part is first decrypted and signature-checked into a
                        // sibling .zip, then unpacked into a folder named after the part, e.g.
                        // "a/b.enc" becomes "a/b.zip" and is unpacked into "TempFolder/b".
                        ZipHelper.UnZipFile(Path.ChangeExtension(f, ".zip"), Path.Combine(TempFolder, Path.GetFileNameWithoutExtension(f)));
                    }
                    return UnZipAndLoadTBFiles(TempFolder);
                }
                // Any sort other than ZB, TB or KB_TB ends here.
                throw new Exception("解析失败，不支持的文件类型");
            }
            catch (AggregateException e)
            {
                // Errors from the security service's tasks arrive wrapped in an
                // AggregateException; they are reduced to one message for the log and the caller.
                GIssuance.SecurityService<ISecurityAutoXml>().Close(false);
                string error = "";
                //任务错误转移
                foreach (var ex in e.InnerExceptions)
                {
                    // Messages are joined with a trailing comma and the trailing commas are
                    // trimmed afterwards, e.g. "A" and "B" give "A,B," and then "A,B".
                    error += string.Format("{0},", ex.Message);
                }
                error = error.Trim(new char[] { ',' });
                ServiceManager.LoggerFacade.Error(error, null);
                throw new Exception(error);
            }
            catch (Exception e)
            {
                // Every other failure also closes the security service with false before it is
                // rethrown.
                GIssuance.SecurityService<ISecurityAutoXml>().Close(false);
                throw e;
            }
        }
        /// <summary>
        /// Builds the menus for a tender archive: first the tender PDF (part "2"), then one entry
        /// per bill-of-quantities file of type "1" in each section of the interface XML (part "1").
        /// </summary>
        private ObservableCollection<NavMenu> UnZipAndLoadZBFiles(string tmppath)
        {
            ObservableCollection<NavMenu> navs = new ObservableCollection<NavMenu>();
            //查看Structure.xml文件，匹配文件
            string structure = Path.Combine(tmppath, "structure.xml");
            if (string.IsNullOrEmpty(structure) || !File.Exists(structure))
                throw new G7Exception("解包失败，文件中缺少structure.xml文件");
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(structure);
            //检查文件
            string fileup = G7EnumDic.AsFilePath(xmlDoc.ReadXPathNodeAttribute("文件组成/文件[@文件标识='1']", "文件路径"));
            if (string.IsNullOrEmpty(fileup))
                throw new G7Exception("文件不符合规范，没有指定招投数据接口！");
            string upFile = Path.Combine(tmppath, fileup);
            if (!File.Exists(upFile))
                throw new G7Exception("文件不符合规范，缺少招投数据接口文件！");
            // Part "2" must name the tender PDF and the file must exist; its 文件名称 attribute,
            // without extension, becomes the first menu header.
            string filedocu = G7EnumDic.AsFilePath(xmlDoc.ReadXPathNodeAttribute("文件组成/文件[@文件标识='2']", "文件路径"));
            if (string.IsNullOrEmpty(filedocu))
                throw new G7Exception("文件不符合规范，没有指定招标文件PDF！");
            if (!File.Exists(Path.Combine(tmppath, filedocu)))
                throw new G7Exception("文件不符合规范，缺少招标文件PDF！");
            string name = xmlDoc.ReadXPathNodeAttribute("文件组成/文件[@文件标识='2']", "文件名称");

            navs.Add(new NavMenu(Path.GetFileNameWithoutExtension(name), new LookDocumentPageModel(Path.Combine(tmppath, filedocu), true)));

            XmlDocument xmlupFileDoc = new XmlDocument();
            xmlupFileDoc.Load(upFile);
            // Each 标段信息 node is one section; its bill list entries are scanned in document order.
            var selNodes = xmlupFileDoc.SelectNodes("项目信息/标段信息");

            foreach (XmlNode section in selNodes)
            {
                var qdNodes = section.SelectNodes("招标清单文件/清单文件信息列表");
                foreach (XmlNode fileNode in qdNodes)
                {
                    // Only entries of type "1" become menus; others are skipped.
                    if (fileNode.ReadNodeAttribute("文件类型") != "1")
                        continue;
                    // A listed file that is absent from the unpacked folder is skipped silently
                    // instead of failing the whole load.
                    if (!File.Exists(Path.Combine(tmppath, G7EnumDic.AsFilePath(fileNode.ReadNodeAttribute("文件路径")))))
                        continue;
                    string judeName = fileNode.ReadNodeAttribute("文件名称").TrimEnd(Path.GetExtension(G7EnumDic.AsFilePath(fileNode.ReadNodeAttribute("文件路径"))));
                    // With more than one section the header is prefixed by the section name, e.g.
                    // "标段1/清单"; with a single section the file name alone is used.
                    if (xmlupFileDoc.SelectNodes("项目信息/标段信息").Count > 1)
                        navs.Add(new NavMenu(string.Format("{0}/{1}", section.ReadNodeAttribute("标段名称"), judeName), new LookDocumentPageModel(Path.Combine(tmppath, G7EnumDic.AsFilePath(fileNode.ReadNodeAttribute("文件路径"))), true)));
                    else
                        navs.Add(new NavMenu(judeName, new LookDocumentPageModel(Path.Combine(tmppath, G7EnumDic.AsFilePath(fileNode.ReadNodeAttribute("文件路径"))), true)));
                }
            }
            return navs;
        }
        /// <summary>
        /// Builds the menus for a decrypted bid archive from every part "7" (the opening and
        /// evaluation interface): bid documents grouped by review stage first, then the
        /// bill-of-quantities files. On success it closes the security service with true.
        /// </summary>
        private ObservableCollection<NavMenu> UnZipAndLoadTBFiles(string tmppath)
        {
            ObservableCollection<NavMenu> navs = new ObservableCollection<NavMenu>();
            //查看Structure.xml文件，匹配文件
            string structure = Path.Combine(tmppath, "structure.xml");
            if (string.IsNullOrEmpty(structure) || !File.Exists(structure))
                throw new G7Exception("解包失败，投标文件中缺少structure.xml文件");
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(structure);
            //检查文件
            var evaluationNodes = xmlDoc.SelectNodes("文件组成/文件[@文件标识='7']");
            // At least one part "7" entry is required, and every entry must name a file that
            // exists, otherwise the whole load fails.
            if (evaluationNodes == null || evaluationNodes.Count < 1)
                throw new G7Exception("投标文件不符合规范，没有指定投标开评标数据接口！");

            // Bill files from all interface documents are collected in one list and added after
            // the bid documents.
            List<XmlNode> clList = new List<XmlNode>();
            // Bid documents are grouped by their 评审阶段 value; the sorted dictionary orders the
            // groups by that string, so stage "1" comes before stage "2".
            SortedDictionary<string, List<XmlNode>> tbwjList = new SortedDictionary<string, List<XmlNode>>();
            foreach (XmlNode evals in evaluationNodes)
            {
                string fileV = G7EnumDic.AsFilePath(evals.ReadNodeAttribute("文件路径"));
                if (string.IsNullOrEmpty(fileV))
                    throw new G7Exception("投标文件不符合规范，没有指定投标开评标数据接口！");
                string evaluation = Path.Combine(tmppath, fileV);
                if (!File.Exists(evaluation))
                    throw new G7Exception("投标文件不符合规范，缺少投标开评标数据接口文件！");
                XmlDocument xmlevaluationDoc = new XmlDocument();
                xmlevaluationDoc.Load(evaluation);

                // Only the first 标段信息 under 投标项目 in each interface document is read.
                XmlNode bidSection = xmlevaluationDoc.SelectSingleNode("投标项目/标段信息");
                // 获取投标文件
                foreach (XmlNode tbNode in bidSection.SelectNodes("文件信息/投标文件"))
                {
                    // The first document with a new stage value creates that stage's list, and
                    // later documents with the same stage value are added to it.
                    if (!tbwjList.ContainsKey(tbNode.ReadNodeAttribute("评审阶段")))
                        tbwjList.Add(tbNode.ReadNodeAttribute("评审阶段"), new List<XmlNode>());
                    tbwjList[tbNode.ReadNodeAttribute("评审阶段")].Add(tbNode);
                }
                // 获取清单文件（目前只取1：清单文件
                foreach (XmlNode qdNode in bidSection.SelectNodes("投标清单文件/清单文件信息列表[@文件类型='1']"))
                {
                    clList.Add(qdNode);
                }
            }
            foreach (KeyValuePair<string, List<XmlNode>> kv in tbwjList)
            {
                // Stage "1" is labelled 一信封 and any other stage value 二信封.
                string head = kv.Key == "1" ? "一信封" : "二信封";
                foreach (XmlNode node in kv.Value)
                {
                    string name = node.ReadNodeAttribute("文件名称").TrimEnd(Path.GetExtension(G7EnumDic.AsFilePath(node.ReadNodeAttribute("文件路径"))));
                    string fileV = Path.Combine(tmppath, G7EnumDic.AsFilePath(node.ReadNodeAttribute("文件路径")));
                    // The envelope prefix is used only when more than one stage exists, e.g.
                    // "一信封/商务标" rather than "商务标". The menu header comes from the file path, and
                    // the 文件名称-derived name is passed as a third argument.
                    if (tbwjList.Count <= 1)
                        navs.Add(new NavMenu(string.Format("{0}", Path.GetFileNameWithoutExtension(fileV)), new LookDocumentPageModel(fileV, true), name));
                    else
                        navs.Add(new NavMenu(string.Format("{0}/{1}", head, Path.GetFileNameWithoutExtension(fileV)), new LookDocumentPageModel(fileV, true), name));
                }
            }
            // Bill files are already filtered to type "1" by the XPath that collected them, and
            // they get no envelope prefix.
            foreach (XmlNode node in clList)
            {
                string name = node.ReadNodeAttribute("文件名称").TrimEnd(Path.GetExtension(G7EnumDic.AsFilePath(node.ReadNodeAttribute("文件路径"))));
                string fileV = Path.Combine(tmppath, G7EnumDic.AsFilePath(node.ReadNodeAttribute("文件路径")));
                navs.Add(new NavMenu(Path.GetFileNameWithoutExtension(fileV), new LookDocumentPageModel(fileV, true), name));
            }
            // Closed with true only after every menu was built; every failure path in
            // InitNavsByFile closes it with false instead.
            GIssuance.SecurityService<ISecurityAutoXml>().Close(true);
            return navs;
        }
    }
    /// <summary>
    /// Static SQLite helpers. Each method opens its own connection from the database path, except
    /// ConnectToDatabase, which hands an open connection to the caller, who must close it.
    /// </summary>
    public static class SQLiteHelper
    {
        #region 静态函数
        /// <summary>
        /// 创建数据库
        /// </summary>
        public static bool CreateNewDatabase(string db)
        {
            // Reports failure as false instead of throwing; whatever CreateFile raised is
            // discarded.
            bool ok = true;
            try
            {
                // Create a new database
                System.Data.SQLite.SQLiteConnection.CreateFile(db);
            }
            catch
            {
                ok = false;
            }
            return ok;
        }
        /// <summary>
        /// 打开数据库连接
        /// </summary>
        public static System.Data.SQLite.SQLiteConnection ConnectToDatabase(string db)
        {
            // The connection string names the file as the data source with SQLite version 3, and
            // the connection is returned already open.
            System.Data.SQLite.SQLiteConnection cnn = new System.Data.SQLite.SQLiteConnection("Data Source=" + db + ";Version=3;");
            cnn.Open();
            return cnn;
        }
        /// <summary>
        /// 没有对应的ID，无法修改，只支持调用ExecuteQuery
        /// </summary>
        public static void Update(string db, string table, string item, string value, string key, int id)
        {
            // The table name is wrapped in single quotes while the column names are inserted as
            // given; only the new value and the id are bound as parameters, and the id is passed
            // as text.
            string sql = string.Format("UPDATE '{0}' SET {1} = @value WHERE {2} = @id", table, item, key);
            using (var cnn = new System.Data.SQLite.SQLiteConnection("Data Source = " + db + "; Version = 3;"))
            {
                cnn.Open();
                try
                {
                    using (var query = new System.Data.SQLite.SQLiteCommand(sql, cnn))
                    {
                        query.Parameters.AddWithValue("@value", value);
                        query.Parameters.AddWithValue("@id", id.ToString());
                        query.ExecuteNonQuery();
                    }
                }
                catch (Exception)
                {
                    Console.WriteLine(sql);
                    throw;
                }
                finally
                {
                    cnn.Close();
                }
            }
        }
        /// <summary>
        /// 执行语句
        /// </summary>
        public static System.Data.DataTable ExecuteQuery(string db, string sql)
        {
            // Shorthand that runs the statement with no parameters.
            return ExecuteQuery(db, sql, new System.Data.SQLite.SQLiteParameter[] { });
        }
        /// <summary>
        /// 执行查询
        /// </summary>
        public static System.Data.DataTable ExecuteQuery(string db, string sql, params System.Data.SQLite.SQLiteParameter[] parameters)
        {
            using (var cnn = new System.Data.SQLite.SQLiteConnection("Data Source = " + db + "; Version = 3;"))
            using (var query = new System.Data.SQLite.SQLiteCommand(sql, cnn))
            {
                // Parameters are attached only when some were passed; the adapter opens and closes
                // the connection itself while it fills the table.
                if (parameters.Length > 0)
                {
                    query.Parameters.AddRange(parameters);
                }
                var da = new System.Data.SQLite.SQLiteDataAdapter(query);
                var table = new System.Data.DataTable();
                try
                {
                    da.Fill(table);
                }
                catch (Exception)
                {
                    Console.WriteLine(sql);
                    throw;
                }
                return table;
            }
        }
        /// <summary>
        /// 表是否存在
        /// </summary>
        public static bool ExistsTable(string db, string table)
        {
            using (var cnn = new System.Data.SQLite.SQLiteConnection("Data Source = " + db + "; Version = 3;"))
            {
                // Counts the entries in sqlite_master with type 'table' and the given name, so a
                // view or an index with that name does not count.
                string sql = "SELECT COUNT(*) FROM sqlite_master where type = 'table' and name = @name";
                using (var _query = new System.Data.SQLite.SQLiteCommand(sql, cnn))
                {
                    // A null name is bound as an empty string, which matches no table, so the
                    // result is false.
                    _query.Parameters.AddWithValue("@name", table ?? string.Empty);
                    try
                    {
                        cnn.Open();
                        // The count is converted with Convert.ToInt32 because ExecuteScalar
                        // returns an object; a count of 0 means the table is absent.
                        if (Convert.ToInt32(_query.ExecuteScalar()) == 0)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    finally
                    {
                        cnn.Close();
                        cnn.Dispose();
                    }
                }
            }
        }
        /// <summary>
        /// 清理全部表
        /// </summary>
        public static bool DropDB(string db)
        {
            // Drops every table in the database one by one through ExecuteQuery; the first failure
            // stops the loop and returns false, and tables dropped before it stay dropped.
            bool ok = true;
            string sql = "select name from sqlite_master where type='table'";
            var tables = ExecuteQuery(db, sql);
            try
            {
                foreach (System.Data.DataRow T in tables.Rows)
                {
                    // SQLite keeps its AUTOINCREMENT counters in the internal table
                    // sqlite_sequence, so that table is left in place.
                    if (T["name"].Equals("sqlite_sequence"))
                    {
                        continue;
                    }
                    // Each table name read from sqlite_master is wrapped in single quotes in the
                    // DROP statement.
                    sql = "Drop TABLE '" + T["name"] + "'";
                    ExecuteQuery(db, sql);
                }
            }
            catch
            {
                ok = false;
            }
            return ok;
        }
        /// <summary>
        /// 清理指定表
        /// </summary>
        public static bool DropDB(string db, string table)
        {
            bool ok = true;
            try
            {
                // Single quotes in the name are doubled so the name stays inside its quoted
                // identifier, e.g. a'b becomes 'a''b'.
                string sql = "Drop TABLE '" + (table ?? string.Empty).Replace("'", "''") + "'";
                ExecuteQuery(db, sql);
            }
            catch
            {
                ok = false;
            }
            return ok;
        }
        /// <summary>
        /// 创建一个新的数据库，转换xml文件到其中，Xml文件夹名需要和xml文件名相同，例如 aaa.xml与文件夹 aaa 相匹配
        /// </summary>
        /// <param name="xml"></param>
        /// <param name="db"></param>
        public static bool ConverXml2DB(string xml, string db)
        {
            bool ok = true;
            try
            {
                // A new file is created when none exists; an existing database keeps its file but
                // loses its tables before the import.
                if (!File.Exists(db))
                {
                    CreateNewDatabase(db);
                }
                else
                {
                    DropDB(db);
                }
                System.Data.SQLite.SQLiteConnection cnn = ConnectToDatabase(db);
                System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(xml);
                // With no resolver set, the reader does not fetch external resources such as DTDs.
                reader.XmlResolver = null;
                // The whole import runs in one transaction, so a failure anywhere in the recursive
                // parse rolls back every table and row it created.
                var trans = cnn.BeginTransaction();
                try
                {
                    ParseXmlNode(reader, cnn, new Dictionary<string, string>() { });
                    trans.Commit();
                }
                catch (Exception)
                {
                    trans.Rollback();
                    ok = false;
                }
                finally
                {
                    reader.Close();
                    cnn.Close();
                    cnn.Dispose();
                    // The completion event fires with the database path even when the import was
                    // rolled back; it default-subscribes a no-op, so raising it never meets a null
                    // delegate.
                    PostConverXml2DB(db);
                }
            }
            catch
            {
                ok = false;
            }
            return ok;
        }
        /// <summary>
        /// 修改原始xml配合数据库更新后的内容，生成新的xml文件。返回true表示成功，false表示失败。
        /// </summary>
        public static bool UpdateDB2Xml(string src, string dest, string db, System.Xml.XmlNode config)
        {
            bool ok = true;
            try
            {
                // Returns false without creating the output when the database file does not exist.
                if (!File.Exists(db))
                {
                    return false;
                }
                var xmlReader = new System.Xml.XmlTextReader(src);
                xmlReader.XmlResolver = null;
                var xmlWriter = new System.Xml.XmlTextWriter(dest, null);
                using (var cnn = ConnectToDatabase(db))
                {
                    // Streams the source into dest node by node: elements are written with their
                    // attributes, and empty elements are closed immediately because the reader
                    // reports no EndElement for them.
                    while (xmlReader.Read())
                    {
                        switch (xmlReader.NodeType)
                        {
                            case System.Xml.XmlNodeType.Element:
                                xmlWriter.WriteStartElement(xmlReader.Prefix, xmlReader.Name, xmlReader.NamespaceURI);
                                xmlWriter.WriteAttributes(xmlReader, true);
                                if (xmlReader.IsEmptyElement)
                                {
                                    xmlWriter.WriteEndElement();
                                }
                                break;
                            case System.Xml.XmlNodeType.Text:
                                xmlWriter.WriteString(xmlReader.Value);
                                break;
                            case System.Xml.XmlNodeType.EndElement:
                                xmlWriter.WriteFullEndElement();
                                break;
                            // The XML declaration is written as a processing instruction carrying
                            // its name and text.
                            case System.Xml.XmlNodeType.XmlDeclaration:
                            case System.Xml.XmlNodeType.ProcessingInstruction:
                                xmlWriter.WriteProcessingInstruction(xmlReader.Name, xmlReader.Value);
                                break;
                            case System.Xml.XmlNodeType.SignificantWhitespace:
                                xmlWriter.WriteWhitespace(xmlReader.Value);
                                break;
                        }
                    }
                    xmlWriter.Close();
                    xmlReader.Close();
                }
            }
            catch
            {
                ok = false;
            }
            return ok;
        }
        /// <summary>
        /// 自动生成一个数据库表
        /// </summary>
        public static void ParseXmlNode(System.Xml.XmlReader reader, System.Data.SQLite.SQLiteConnection conn, Dictionary<string, string> nodes)
        {
            // Recursive walk. nodes maps each open ancestor element name to its inserted row ID;
            // each element becomes a row in a table named by its ancestor names plus its own, with
            // one integer column per ancestor holding that ancestor's ID.
            while (reader.Read())
            {
                if (reader.NodeType == System.Xml.XmlNodeType.EndElement)
                {
                }
                if (reader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    //使用单独的reader读取当前节点下的所有内容，完成后再处理该节点的Child节点。
                    var subtree = reader.ReadSubtree();
                    // The subtree reader starts on the current element; after this call it is
                    // passed to the recursion, which reads only that element's descendants and
                    // leaves the outer reader positioned after the element.
                    if (subtree.Read())
                    {
                        //创建数据库表
                        var cmd = new System.Data.SQLite.SQLiteCommand();

                        //连接数据库
                        cmd.Connection = conn;
                        // One static attribute map is shared by every call and cleared per
                        // element, mapping column names to SQL literal values for the insert
                        // below.
                        ParseXmlNodeAttrs.Clear();

                        // name may later receive the ancestor prefix, while original keeps the
                        // bare element name for the bookkeeping after the recursion.
                        string name = subtree.Name;
                        string original = subtree.Name;
                        //插入值
                        string @params = string.Empty;
                        //固定两个属性，文本内容 与 节点ID
                        @params += "Key Text"; ParseXmlNodeAttrs["Key"] = "'" + subtree.Name + "'";
                        // Every table has Key (the element name as a quoted literal) and PID,
                        // which is -1 unless an ancestor has the same name as this element.
                        @params += ", PID integer"; ParseXmlNodeAttrs["PID"] = "-1";
                        //获取父节点，如果是父节点创建表后移除不参与任何操作
                        if (nodes.ContainsKey(subtree.Name))
                        {
                            // An element named like an open ancestor takes that ancestor's ID as
                            // PID and drops it from the foreign-key columns, so nested same-name
                            // elements link by PID instead of by a column named after themselves.
                            ParseXmlNodeAttrs["PID"] = nodes[subtree.Name];
                            nodes.Remove(subtree.Name);
                        }
                        //动态修改字段生成表
                        foreach (var item in nodes)
                        {
                            //增加外链参数
                            @params += "," + item.Key + " integer";
                            // Each remaining ancestor adds an integer column named after it
                            // holding its row ID, e.g. a 标段 inside 项目 with ID 1 gets the column 项目
                            // = 1.
                            ParseXmlNodeAttrs[item.Key] = item.Value;
                        }
                        //读取属性名字创建新节点表头
                        while (subtree.MoveToNextAttribute())
                        {
                            // Namespace and schema-location attributes are not stored as columns.
                            if (subtree.Name.Equals("xmlns:xsi") || subtree.Name.Equals("xsi:noNamespaceSchemaLocation"))
                            {
                                continue;
                            }
                            @params += "," + subtree.Name + " Text";
                            ParseXmlNodeAttrs[subtree.Name] = string.IsNullOrEmpty(subtree.Value) ? "null" : "'" + (reader.Value.Replace("'", "''")) + "'";
                        }
                        subtree.MoveToElement();
                        // Child tables are named by their ancestor path, e.g. 项目/标段, so elements
                        // with the same name under different parents go to separate tables.
                        if (nodes.Count > 0)
                        {
                            //名字相同时候认为有外键
                            name = string.Join("/", nodes.Keys) + "/" + name;
                        }
                        //默认不勾选
                        @params += ", __Select integer default 0";
                        //创建表头
                        cmd.CommandText = string.Format("CREATE TABLE IF NOT EXISTS \"{0}\"(ID integer PRIMARY KEY autoincrement,{1});", name, @params);
                        //创建表头
                        int row = cmd.ExecuteNonQuery();
                        // Indexes on the ancestor ID columns are created only when the CREATE
                        // TABLE statement reports 1 from ExecuteNonQuery.
                        if (row == 1)
                        {
                            //创建索引
                            foreach (var item in nodes)
                            {
                                cmd.CommandText = string.Format("CREATE INDEX IF NOT EXISTS '{0}_{1}' ON '{2}'({3})", name, item.Key, name, item.Key);
                                cmd.ExecuteNonQuery();
                            }
                        }
                        // The insert builds its column and value lists from the attribute map; the
                        // values are already SQL literals (quoted text, null or integer IDs). The
                        // statement also selects last_insert_rowid.
                        if (ParseXmlNodeAttrs.Count > 0)
                        {
                            //插入数据
                            cmd.CommandText = string.Format("insert into \"{0}\" ({1}) values ({2}); select last_insert_rowid(); ", name, string.Join(",", ParseXmlNodeAttrs.Keys), string.Join(",", ParseXmlNodeAttrs.Values));
                            var _id = cmd.ExecuteScalar();
                            // The new row's ID is recorded under the element name so its
                            // descendants can point back to it.
                            nodes[subtree.Name] = _id.ToSafeString();
                        }
                        // 处理所有Child节点
                        string _pid = ParseXmlNodeAttrs["PID"];
                        // PID was copied into _pid just before this call because the recursion
                        // clears the shared attribute map. After the children are done, a
                        // top-level name is removed from nodes, while a same-named ancestor's ID
                        // is restored for the remaining siblings.
                        ParseXmlNode(subtree, conn, nodes);
                        // 移除该节点下的所有子节点
                        if (_pid == "-1")
                        {
                            nodes.Remove(original);
                        }
                        else
                        {
                            nodes[original] = _pid;
                        }
                        cmd.Dispose();
                    }
                }
            }
        }
        /// <summary>
        /// Static and shared by all ParseXmlNode calls; each element clears and refills it before
        /// its insert.
        /// </summary>
        static Dictionary<string, string> ParseXmlNodeAttrs = new Dictionary<string, string>();//属性列表
        /// <summary>
        /// Raised with the database path once ConverXml2DB has closed its connection.
        /// </summary>
        public static event Action<string> PostConverXml2DB = a => { };//xml数据库转换完成触发
        #endregion
    }
}
