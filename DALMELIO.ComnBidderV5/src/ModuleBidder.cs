/*
 * Decides whether a packaged bid file belongs to this module, imports it, and builds the workbench
 * navigation and tools. AcceptAndVerifyZBFileForComn unzips the package into a temporary folder
 * and checks structure.xml and the bid-data XML against XSD files kept beside the assembly. It
 * then builds a reader key from the project region, industry type and interface version. When that
 * reader's region mark matches this module, the key is cached under "ZT_VERS", and SyncZBData
 * reads it back to pick the same reader for import, so acceptance must succeed before sync.
 * InitWorkBench wires the edit, sign and issue flows and three tool buttons against
 * DModel.Current.
 */
using DALMELIO.Framework;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using DALMELIO.ComnBidderV5;
using System.Reflection;
using System.Diagnostics;
using System.Collections.ObjectModel;
using System.Threading;
using System.Linq;
namespace DALMELIO.ComnBidderV5
{
    public class ModuleBidder : GTBSolutionBase
    {
        /// <summary>
        /// Maps an interface key, as built in AcceptAndVerifyZBFileForComn (for example "1.0" or
        /// "gv.1.0"), to the reader that extracts the region mark and imports the data; it is
        /// virtual so a derived module can supply other readers.
        /// </summary>
        public virtual Dictionary<string, IComnReader> ZTReaders { get; set; } = new Dictionary<string, IComnReader>
		{
            { "1.0",new ComnReader_v1_0()},
            { "gv.1.0",new ComnReader_D_gv1_0()}

		};
        public override string Version => Assembly.GetExecutingAssembly().GetName().Version.ToString();

        /// <summary>
        /// The plain entry point always refuses; packaged files are accepted only through
        /// AcceptAndVerifyZBFileForComn.
        /// </summary>
        public override bool AcceptAndVerifyZBFile(string zbfile) => false;
        public override bool AcceptAndVerifyZBFileForComn(string file)
        {
            // A fresh folder per call keeps extracted files apart, and the finally block removes
            // it on every path, including early returns and exceptions.
            var dir = Path.Combine(Path.GetTempPath(), GuidHelper.GetGuid());
            try
            {
                // This exception is caught by the generic handler below, so a missing file yields
                // false rather than reaching the caller.
                if (!File.Exists(file)) throw new FileNotFoundException($"文件[{Path.GetFileName(file)}]不存在");
                ZipHelper.UnZipFile(file, dir);

                #region 校验Structure.xml
                var structure = Path.Combine(dir, "structure.xml");
                if (string.IsNullOrEmpty(structure)
                    || !File.Exists(structure)) throw new GMatchException("[structure.xml]文件不存在！");
                var doc = new XmlDocument();
                doc.Load(structure);
                // The declared structure version selects the schema, e.g. version "1.0" needs
                // XSD/Structure_1.0.xsd next to the assembly; if that file is absent the version
                // is treated as unsupported.
                var xsd版本为 = doc.ReadXPathNodeAttribute("文件组成", "文件结构版本号");
                if (string.IsNullOrEmpty(xsd版本为)) throw new GMatchException($"未能读取Structure.xml版本！");
                var xsdpath_v = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "XSD");
                var xsdpath_f = Path.Combine(xsdpath_v, $"Structure_{xsd版本为}.xsd");
                if (!File.Exists(xsdpath_f)) throw new GMatchException($"不支持的Structure.xml版本[{xsd版本为}]！");
                #region xsd 校验
                try
                {
                    XmlSchemaHelper.CheckXmlValidate(structure, xsdpath_f);
                }
                catch (Exception xe)
                {
                    // Schema error details go only to the log; the caller just sees the method
                    // return false.
                    ServiceManager.LogError("XSD校验", xe);
                    throw new GMatchException($"Structure.xml接口不符合XSD校验！");
                }
                #endregion
                #endregion
                #region 校验招投信息文件
                // The entry whose 文件标识 is '1' names the bid-data interface file inside the
                // package, relative to the extracted folder.
                var zb_file = G7EnumDic.AsFilePath(doc.ReadXPathNodeAttribute("文件组成/文件[@文件标识='1']", "文件路径"));
                if (string.IsNullOrEmpty(zb_file)) throw new GMatchException($"文件不符合规范，没有指定招投数据接口！");
                var zb_file_path = Path.Combine(dir, zb_file);
                if (!File.Exists(zb_file_path)) throw new GMatchException($"文件不符合规范，缺少招投数据接口文件！");
                var zb_file_md5 = doc.ReadXPathNodeAttribute("文件组成/文件[@文件标识='1']", "文件MD5");

				// The declared hash is upper-cased before comparison; a mismatch is only logged at
				// debug level and the check carries on.
				if (zb_file_md5?.ToUpper() != SecurityHelper.MD5FileHash(zb_file_path))
				{
					ServiceManager.LogDebug($"招投数据接口文件校验已失效！[{SecurityHelper.MD5FileHash(zb_file_path)}]");
				}

				var zb_doc = new XmlDocument();
                zb_doc.Load(zb_file_path);
                Debug.WriteLine($"正在匹配专业标识：{Region.专业标识}");
                var zb_projRegion = zb_doc.ReadXPathNodeAttribute("项目信息", "项目所属区域");
                if (string.IsNullOrEmpty(zb_projRegion)) throw new GMatchException($"未能读取招投接口项目所属区域！");
                var zb_projType = zb_doc.ReadXPathNodeAttribute("项目信息", "行业类型");
                if (string.IsNullOrEmpty(zb_projType)) throw new GMatchException($"未能读取招投接口行业类型！");
                var zbxsd版本为 = zb_doc.ReadXPathNodeAttribute("项目信息", "接口版本");
                if (string.IsNullOrEmpty(zbxsd版本为)) throw new GMatchException($"未能读取招投接口版本！");
                // Schema lookup tries three names from most to least specific: for region R, type
                // T and version V it looks for ZT_R_T_V.xsd, then ZT_R_V.xsd, then ZT_V.xsd.
                // Whichever name was tried last stays in zbxsdverpath and becomes the reader key.
                var zbxsdverpath = string.Format("{0}_{1}_{2}", zb_projRegion, zb_projType, zbxsd版本为);
                var xsdpath_zb_f = Path.Combine(xsdpath_v, $"ZT_{zbxsdverpath}.xsd");
                if (!File.Exists(xsdpath_zb_f))
                {
                    zbxsdverpath = string.Format("{0}_{1}", zb_projRegion, zbxsd版本为);
                    xsdpath_zb_f = Path.Combine(xsdpath_v, $"ZT_{zbxsdverpath}.xsd");
                }
                if (!File.Exists(xsdpath_zb_f))
                {
                    zbxsdverpath = string.Format("{0}", zbxsd版本为);
                    xsdpath_zb_f = Path.Combine(xsdpath_v, $"ZT_{zbxsdverpath}.xsd");
                }
                if (!File.Exists(xsdpath_zb_f)) throw new GMatchException($"不支持的招投接口版本[{zbxsdverpath}]！");
                #region xsd 校验
                try
                {
                    XmlSchemaHelper.CheckXmlValidate(zb_file_path, xsdpath_zb_f);
                }
                catch (Exception xe)
                {
                    ServiceManager.LogError("招投接口XSD校验", xe);
                    throw new GMatchException($"招投数据接口不符合XSD校验！");
                }
				#endregion
				#region B123 专业标识Check

				var zb_region = "";
                // The key that located the schema must also be a ZTReaders key; G7Exception is not
                // a GMatchException, so it reaches the generic handler and the method still
                // returns false.
                if (!ZTReaders.ContainsKey(zbxsdverpath)) throw new G7Exception($"当前版本不支持{zbxsdverpath}接口，无法导入！");
                zb_region = ZTReaders[zbxsdverpath].ReadRegionMark(zb_doc);
				// Only a matching file stores its key under "ZT_VERS" for SyncZBData; a
				// non-matching file leaves any earlier cached value as it was.
				if (zb_region == Region.专业标识) GModulesManager.CacheValueToModuleAcceptDomain("ZT_VERS", zbxsdverpath);
				return zb_region == Region.专业标识;

				#endregion
				#endregion
			}
			catch (GMatchException ml)
            {
                // Both handlers turn every failure into false and differ only in the log category.
                ServiceManager.LogError("招标文件不匹配", ml);
                return false;
            }
            catch (Exception xe)
            {
                ServiceManager.LogError("匹配招标文件", xe);
                return false;
            }
            finally
            {
                GFileHelper.DirectoryDelete(dir, 5);
            }
        }
        public override void CreateModel()
        {
            GCache.Init<DModel>();
            HtmlModels.Init();
        }

        public override void SyncZBData(string zbfile)
        {
            if (!File.Exists(zbfile)) throw new FileNotFoundException($"文件[{Path.GetFileName(zbfile)}]不存在");
			// Depends on the key cached by a successful AcceptAndVerifyZBFileForComn; without a
			// cached key that names a reader, import is refused with G7Exception.
			var vers = GModulesManager.ReadValueFromModuleAcceptDomain("ZT_VERS");
			if (!ZTReaders.ContainsKey(vers)) throw new G7Exception($"当前版本不支持{vers}接口，无法导入！");
			ZTReaders[vers].ImportToDB(zbfile);
            // The solution save is handed to GTasker once the import call has returned.
            GTasker.Run(() => ServiceManager.SlnService.SaveSln(), false);
        }

        public override void InitWorkBench()
		{
            // Panels are looked up by type name, so each key below, such as "PM_招标信息", must be an
            // exported G7PanelPageModel type in this assembly, or the indexer throws
            // KeyNotFoundException.
            var modmap = LoadG7PanelPageModels();
            // The bill menu's Visible delegate is evaluated when asked, so it follows the current
            // 是否有清单 value rather than its value at build time.
            var menus = new ObservableCollection<NavMenu>
            {
                new NavMenu("基本信息", new G7PanelListPageModel{
					PagePanels = new ObservableCollection<G7Panel>
					{
						new G7Panel("项目信息",modmap["PM_招标信息"]),
						new G7Panel("投标单位信息",modmap["PM_投标单位信息_无联合体"]),
						new G7Panel("报价信息",modmap["PM_投标报价信息"]),
						new G7Panel("开标信息",modmap["PM_开标一览表"])
					}
				}),
				new NavMenu("编制投标清单",new PM_范本模块设置(DModel.Current.投标清单))
                {
                    Visible=()=>DModel.Current.招标信息.是否有清单
                },
                new NavMenu("编制文件",new PM_范本模块设置()),
            };
            var edit = new NavFlow("编制", new NavTreeMainPageModel(menus));
			ServiceManager.WorkBenchService.FlowPads.Add(edit);
			// Opens the first flow pad whose Visible returns true, which may be a pad added before
			// edit.
			ServiceManager.WorkBenchService.OpenPage(ServiceManager.WorkBenchService.FlowPads.FirstOrDefault(p => p.Visible()));

			// The sign flow starts without a page; its command builds one from the converted
			// files, and it is enabled only while edit reports no errors.
			var sign = new NavFlow("签章", null)
			{
				Command = (sender) =>
				{
					// Choosing no signature abandons the command before any conversion starts.
					if (!GSignature.SelectSignature()) return;
					// Flag shared by two tasks: 0 while conversion runs, 1 on success, 99 on
					// failure. The second task polls every 50 ms and opens the sign page only on
					// 1.
					var success = 0;

					new ProgressBarTasker("转换文件", 20).StartAsync(() =>
					{
						try
						{
							sender.PageModel = new NavTreeMainPageModel(ConvertFilesHelper.RunConvert());
                            success = 1;
                        }
                        catch (G7MergePdfException me)
                        {
                            ServiceManager.LogAndShow(me, $"转换文件失败，{me.MergePath} {me.Message}，请替换后重新签章！");
                            success = 99;
                        }
                        catch (Exception e)
						{
							ServiceManager.LogAndShow("转换文件失败", e);
                            success = 99;
                        }
					}, true);
                    GTasker.Run(() => {
                        while (success == 0) { Thread.Sleep(50); }
                        if (success == 1) ServiceManager.WorkBenchService.OpenPage(sender);
                    }, true);
				},
				Enabled = () => edit.SumErrorCount() <= 0
			};
			ServiceManager.WorkBenchService.FlowPads.Add(sign);
			// Issuing also requires ChangedFilesCount() to be zero, in addition to an error-free
			// edit flow.
			var issue = new NavFlow("生成", new IssuancePageModel(IssuanceHelper.IssuanceBidFile))
			{
				Enabled = () => edit.SumErrorCount() <= 0 && ConvertFilesHelper.ChangedFilesCount() <= 0
			};
			ServiceManager.WorkBenchService.FlowPads.Add(issue);

			#region tool
			ServiceManager.WorkBenchService.ToolPads.Add(new NavTool(G7ResDic.浏览招标文件)
			{
				IcoImage = "查看标书.png",
				Command = (sender) =>
				{
					// Any viewer already open is closed first; frmZB then keeps the new window for
					// the next click.
					if(frmZB != null) {
						frmZB.Close();
					}
					var items = new ObservableCollection<NavMenu>()
					{
						new NavMenu(DModel.Current.招标信息.招标文件.标题, new LookDocumentPageModel(
							Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, DModel.Current.招标信息.招标文件.路径), true)
							,""),
					};
					if (DModel.Current.招标信息.是否有清单)
					{
						// Only bill files present in the solution work folder are listed; missing
						// ones are skipped without notice.
						foreach (var f in DModel.Current.招标信息.招标清单文件.Where(p => File.Exists(
								Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, p.路径))))
						{
							items.Add(new NavMenu(f.标题, new LookDocumentPageModel(
								Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, f.路径), true), ""));
						}
					}
                    frmZB = new Viewer()
                    {
                        DataContext = new ViewerPageModel(items, "浏览文件")
                    };

                    frmZB.Show();

				}
			}); ;
			ServiceManager.WorkBenchService.ToolPads.Add(new NavTool(G7ResDic.导出招标文件)
			{
				IcoImage = "导出.png",
				Command = (sender) =>
				{
					var fbd = new System.Windows.Forms.FolderBrowserDialog();
					var result = fbd.ShowDialog();

					if (result != System.Windows.Forms.DialogResult.OK) return;
                    // Export goes into a subfolder named after the solution. An existing one is
                    // replaced only after confirmation, then the tender file, bill files, bill
                    // attachments and all attachments are copied flat into it by file name.
                    var dir = Path.Combine(fbd.SelectedPath, ServiceManager.SlnService.CurrentSln.SlnName);

                    if (Directory.Exists(dir))
                    {
                        if (!GMessageHelper.Question("目录存在同名文件夹，确定覆盖吗？"))
                            return;
                    }
                    GFileHelper.DirectoryDelete(dir, 5);
                    GFileHelper.FileCopy(Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, DModel.Current.招标信息.招标文件.路径),
                        Path.Combine(dir, Path.GetFileName(DModel.Current.招标信息.招标文件.路径)), 5);
                    if (DModel.Current.招标信息.是否有清单)
                    {
                        foreach (var f in DModel.Current.招标信息.招标清单文件.Where(p => File.Exists(
                            Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, p.路径))))
                        {
                            GFileHelper.FileCopy(Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, f.路径),
                                Path.Combine(dir, Path.GetFileName(f.路径)), 5);
                        }
                        foreach (var f in DModel.Current.招标信息.招标清单附件.Where(p => File.Exists(
                            Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, p.路径))))
                        {
                            GFileHelper.FileCopy(Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, f.路径),
                                Path.Combine(dir, Path.GetFileName(f.路径)), 5);
                        }
                   }
                    foreach(var f in DModel.Current.招标信息.所有附件.Where(p => File.Exists(
                            Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, p.路径)))){
                        GFileHelper.FileCopy(Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, f.路径),
                                Path.Combine(dir, Path.GetFileName(f.路径)), 5);
                    }
                    GMessageHelper.Success("文件导出成功");
                    // Opens the export folder through the shell so the user sees the result.
                    Process.Start(dir);
				}
			});

            ServiceManager.WorkBenchService.ToolPads.Add(new NavTool(G7ResDic.查看投标文件)
			{
				IcoImage = "查看标书.png",
				Command = (sender) =>
				{
					// Runs the separate viewer executable with the last generated bid path quoted
					// as one argument. The button is enabled only when the file has been
					// generated, the path is non-empty and the same conditions as issuing hold.
					var pro = new Process();
					pro.StartInfo.FileName = Path.Combine(ServiceManager.ExesRoot, "DALMELIO.Viewer.exe");
					pro.StartInfo.Arguments = $"\"{DModel.Current.最后一次标书位置}\"";
					pro.Start();
				},
				Enabled = () => edit.SumErrorCount() <= 0 && ConvertFilesHelper.ChangedFilesCount() <= 0
						&& DModel.Current.是否已生成 && !string.IsNullOrEmpty(DModel.Current.最后一次标书位置)
			});
			#endregion
		}

		/// <summary>
		/// Holds the tender viewer window opened by the browse tool between clicks.
		/// </summary>
		protected Viewer frmZB;

		/// <summary>
		/// Creates one instance of each exported type assignable to G7PanelPageModel through its
		/// parameterless constructor, keyed by simple type name. Types whose creation throws, or
		/// whose name is already a key, are skipped by the empty catch.
		/// </summary>
		public Dictionary<string, G7PanelPageModel> LoadG7PanelPageModels()
		{
			var dt = new Dictionary<string, G7PanelPageModel>();
			foreach (var type in Assembly.GetExecutingAssembly().GetExportedTypes())
			{
				try
				{
					if (typeof(G7PanelPageModel).IsAssignableFrom(type))
						dt.Add(type.Name, Activator.CreateInstance(type) as G7PanelPageModel);
				}
				catch (Exception)
				{

				}
			}
			return dt;
		}
	}
}
