/*
 * Builds the bidder workbench by registering three flow pads and three tool pads on
 * ServiceManager.WorkBenchService. The "编制" flow holds a navigation tree of info panels and
 * template pages. Its SumErrorCount gates the later pads: "签章" and "生成" stay disabled while any
 * error remains, and "生成" also waits until ConvertFilesHelper reports no changed files. Signing
 * converts files inside a background progress task and puts the result into the flow's page model.
 * The tool pads view or export the tender files under the solution's WorkDir, or launch an
 * external viewer on the last generated bid.
 */
using DALMELIO.ComnBidderV5;
using DALMELIO.Framework;
using static DALMELIO.Framework.DataModel<DALMELIO.ComnBidderV5.DModel>;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.IO;
using System;

namespace DALMELIO.在线编标版政采.投标
{
    public class GvModuleBidder : ModuleBidder
    {
        /// <summary>
        /// Reads the version of the assembly that contains this code, which is this module rather
        /// than the host program.
        /// </summary>
        public override string Version => System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

        public override void InitWorkBench()
        {
            // The panels below look up their page models in this result by name.
            var pms = LoadG7PanelPageModels();

            var menus = new ObservableCollection<NavMenu>
            {
                new NavMenu("基本信息", new G7PanelListPageModel
                {
                    PagePanels = new ObservableCollection<G7Panel>
                    {
                        new G7Panel("项目信息", pms["PM_招标信息"]),
                        new G7Panel("投标单位信息", pms["PM_投标单位信息_联合体_分包"]),
                        new G7Panel("企业类型", pms["PM_政采_投标企业类型"]),
                        new G7Panel("报价信息", pms["PM_投标报价信息"]),
                        new G7Panel("开标信息", pms["PM_开标一览表"])
                    }
                })
            };

            // The bill menu is always created. Visible is a delegate that reads the current 是否有清单
            // value each time it is checked.
            menus.Add(new NavMenu("编制投标清单", new PM_范本模块设置(Current.投标清单))
            {
                Visible = () => Current.招标信息.是否有清单
            });
            menus.Add(new NavMenu("编制文件", new PM_范本模块设置()));

            // The Enabled delegates of the later pads capture pmEdit, so its error count decides
            // whether they can be used.
            NavFlow pmEdit = new NavFlow("编制", new NavTreeMainPageModel(menus));
            ServiceManager.WorkBenchService.FlowPads.Add(pmEdit);
            // Opens the first pad whose Visible returns true. At this point the edit flow is the
            // only pad that has been added.
            ServiceManager.WorkBenchService.OpenPage(ServiceManager.WorkBenchService.FlowPads.FirstOrDefault(p => p.Visible()));

            #region 增加签章,并转换为 PDF

            // Created with no page model. Its page is built only after a signature is chosen and
            // the conversion succeeds.
            NavFlow pmSign = new NavFlow("签章", null)
            {
                Command = (sender) =>
                {
                    // If the user cancels signature selection, the command returns before any
                    // conversion starts.
                    if (!GSignature.SelectSignature()) return;

                    // The conversion runs asynchronously under a progress bar. The page model is
                    // assigned and the page opened inside that task.
                    new ProgressBarTasker("转换文件", 20).StartAsync(() =>
                    {
                        try
                        {
                            sender.PageModel = new NavTreeMainPageModel(ConvertFilesHelper.RunConvert());
                            ServiceManager.WorkBenchService.OpenPage(sender);
                        }
                        catch (G7MergePdfException e)
                        {
                            // A merge failure reports the offending path so the user can replace
                            // that file and sign again. Any other exception gets a generic failure
                            // message.
                            ServiceManager.LogAndShow(e, $"转换文件失败，{e.MergePath} {e.Message}，请替换后重新签章！");
                        }                        
                        catch (Exception ex)
                        {
                            ServiceManager.LogAndShow("转换文件失败", ex);
                        }
                    }, true);
                },

                Enabled = () => pmEdit.SumErrorCount() <= 0
            };
            ServiceManager.WorkBenchService.FlowPads.Add(pmSign);

            #endregion

            // Generation requires zero editing errors and no changed files reported by
            // ConvertFilesHelper, the same helper that produces the signed pages.
            ServiceManager.WorkBenchService.FlowPads.Add(new NavFlow("生成", new IssuancePageModel(IssuanceHelper.IssuanceBidFile))
            {
                Enabled = () => pmEdit.SumErrorCount() <= 0 && ConvertFilesHelper.ChangedFilesCount() <= 0
            });

            ServiceManager.WorkBenchService.ToolPads.Add(new NavTool(G7ResDic.浏览招标文件)
            {
                IcoImage = "查看标书.png",
                Command = sender =>
                {
                    // Only one viewer window is kept. Any earlier window is closed before a new
                    // one replaces it in frmZB.
                    if (frmZB != null)
                    {
                        frmZB.Close();
                    }

                    ObservableCollection<NavMenu> fs = new ObservableCollection<NavMenu>
                    {
                        new NavMenu(
                            Current.招标信息.招标文件.标题,
                            new LookDocumentPageModel(Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, Current.招标信息.招标文件.路径),true))
                    };

                    if (Current.招标信息.是否有清单)
                    {
                        // Bill files that are missing from disk are skipped without any message.
                        foreach (var each in Current.招标信息.招标清单文件.Where(p => File.Exists(Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, p.路径))))
                        {
                            fs.Add(new NavMenu(each.标题, new LookDocumentPageModel(Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, each.路径),true)));
                        }
                    }

                    frmZB = new Viewer
                    {
                        DataContext = new ViewerPageModel(fs, "浏览文件")
                    };

                    frmZB.Show();
                }
            });

            ServiceManager.WorkBenchService.ToolPads.Add(new NavTool(G7ResDic.导出招标文件)
            {
                IcoImage = "导出.png",
                Command = sender =>
                {
                    var fbd = new System.Windows.Forms.FolderBrowserDialog();

                    if (fbd.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;

                    // The export goes into a subfolder, named after the solution, inside the
                    // folder the user chose.
                    var fc = Path.Combine(fbd.SelectedPath, ServiceManager.SlnService.CurrentSln.SlnName);

                    // An existing folder is replaced only after the user confirms. It is then
                    // deleted so that no old files remain alongside the new copies.
                    if (Directory.Exists(fc) && !GMessageHelper.Question("目录存在同名文件夹，确定覆盖吗？")) return;

                    GFileHelper.DirectoryDelete(fc);

                    // Each file keeps only its file name, so two sources with the same name would
                    // map to the same target path.
                    GFileHelper.FileCopy(Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, Current.招标信息.招标文件.路径), Path.Combine(fc, Path.GetFileName(Current.招标信息.招标文件.路径)));

                    if (Current.招标信息.是否有清单)
                    {
                        foreach (var each in Current.招标信息.招标清单文件.Where(p => File.Exists(Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, p.路径))))
                        {
                            GFileHelper.FileCopy(Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, each.路径), Path.Combine(fc, Path.GetFileName(each.路径)));
                        }

                        foreach (var each in Current.招标信息.招标清单附件.Where(p => File.Exists(Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, p.路径))))
                        {
                            GFileHelper.FileCopy(Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, each.路径), Path.Combine(fc, Path.GetFileName(each.路径)));
                        }
                    }

                    // All attachments are copied, whether or not the tender has a bill.
                    foreach (var each in Current.招标信息.所有附件.Where(p => File.Exists(Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, p.路径))))
                    {
                        GFileHelper.FileCopy(Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, each.路径), Path.Combine(fc, Path.GetFileName(each.路径)));
                    }

                    GMessageHelper.Success("文件导出成功");
                    // Opens the export folder in the shell after the success message.
                    System.Diagnostics.Process.Start(fc);
                }
            });

            ServiceManager.WorkBenchService.ToolPads.Add(new NavTool(G7ResDic.查看投标文件)
            {
                IcoImage = "查看标书.png",
                Command = sender =>
                {
                    // The Enabled delegate below requires zero errors, no changed files, a
                    // generated bid and a non-empty last bid location.
                    System.Diagnostics.Process p = new System.Diagnostics.Process();
                    p.StartInfo.FileName = Path.Combine(ServiceManager.ExesRoot, "DALMELIO.Viewer.exe");
                    // The path is quoted so that a path containing spaces reaches the viewer as
                    // one argument.
                    p.StartInfo.Arguments = $"\"{Current.最后一次标书位置}\"";
                    p.Start();
                },

                Enabled = () => pmEdit.SumErrorCount() <= 0 && ConvertFilesHelper.ChangedFilesCount() <= 0 && Current.是否已生成 && !string.IsNullOrEmpty(Current.最后一次标书位置)
            });
        }
    }
}
