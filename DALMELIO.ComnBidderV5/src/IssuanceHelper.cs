/*
 * Builds the bid files from the current solution's documents. IssuanceBidFile checks that every
 * visible output file that is not IsAB carries a seal. It then hands off to a one-stage or
 * two-stage routine, which copies files into a 标书 work folder, generates XML from templates, zips
 * and signs each stage, and writes an unencrypted bid file. It then encrypts the stage archives
 * and writes the encrypted bid file. A file list scanned before zipping is passed to
 * ScanAndRunCompileToCreateStructure, so structure.xml lists the original files plus whatever
 * top-level archives exist at that moment.
 */
using DALMELIO.Framework;
using System;
using System.IO;
using System.Linq;
using System.Windows;

namespace DALMELIO.ComnBidderV5
{
    public class IssuanceHelper : NotifyModel
    {
        /// <summary>
        /// If the security service's Init for this operation fails, nothing runs and no progress
        /// bar is shown.
        /// </summary>
        public static void IssuanceBidFile(string filename)
        {
            //校验授权
            if (!GIssuance.SecurityService<ISecurityAutoXml>().Init(OpSort.生成标书)) return;
            var pTask = new ProgressBarTasker("生成投标文件", 10) { ConsumingTime = 10 };//进度条
            // All work runs inside the tasker's delegate, and any exception thrown below ends here
            // in the catch. That includes the missing-seal checks and any copy, zip, sign or XML
            // step.
            pTask.StartAsync(() =>
            {
                try
                {
                    pTask.WorkName = "检查签章";
                    // Documents are saved and closed before seal counts are read, so GetSealCount
                    // sees the saved files on disk rather than unsaved edits.
                    GSignature.SaveAllDocument();
                    GSignature.CloseAllDocument();
                    //标记，是否有清单的文件名特殊处理
                    var 是否有清单 = DataModel<DModel>.Current.一信封投标文件.Count > 0 && DataModel<DModel>.Current.二信封投标文件.Count > 0;
                    foreach (G7节点 file in DataModel<DModel>.Current.一信封投标文件.Where(p => p.IsVisible && File.Exists(p.OutputFilePath())))
                    {
                        // Nodes flagged IsAB are exempt from the seal check. Every other visible
                        // file that exists must have at least one seal, or the whole run aborts
                        // with a message naming the file.
                        if (!file.IsAB)
                        {
                            if (GSignature.GetSealCount(file.OutputFilePath()) <= 0)
                            {
                                throw new Exception((是否有清单 ? $"一信封/{file.节点名称}" : file.节点名称) + " 没有签章或者签章后没有保存！");
                            }
                        }
                    }
                    foreach (G7节点 file in DataModel<DModel>.Current.二信封投标文件.Where(p => p.IsVisible && File.Exists(p.OutputFilePath())))
                    {
                        if (!file.IsAB)
                        {
                            if (GSignature.GetSealCount(file.OutputFilePath()) <= 0)
                            {
                                throw new Exception((是否有清单 ? $"二信封/{file.节点名称}" : file.节点名称) + " 没有签章或者签章后没有保存！");
                            }
                        }
                    }
                    if (DataModel<DModel>.Current.招标信息.是否有清单)
                    {
                        foreach (清单文件 file in DataModel<DModel>.Current.投标清单.Where(p => p.IsVisible && File.Exists(p.OutputFilePath())))
                        {
                            if (!file.IsAB)
                            {
                                if (GSignature.GetSealCount(file.OutputFilePath()) <= 0)
                                {
                                    throw new Exception(file.节点名称 + " 没有签章或者签章后没有保存！");
                                }
                            }
                        }
                    }

                    //复制文件路径与自动编号
                    if (DataModel<DModel>.Current.招标信息.是否双信封)
                    {
                        IssuanceBidForTwoStage(pTask, filename);
                    }
                    else
                    {
                        IssuanceBidForOneStage(pTask, filename);
                    }
                    // The remaining state changes and the success message are marshalled onto the
                    // application dispatcher, because they touch UI-bound model properties.
                    pTask.Percent = 95;
                    Application.Current.Dispatcher.Invoke(() => {
                        pTask.Percent = 100;
                        DataModel<DModel>.Current.最后一次标书位置 = filename;
                        DataModel<DModel>.Current.是否已生成 = true;
                        GIssuance.SecurityService<ISecurityAutoXml>().Close(true);
                        GMessageHelper.ShowSuccessInfo("文件生成成功！");
                    });
                }
                catch (Exception ex)
                {
                    // Closing the security service with false on failure, and with true on
                    // success, pairs each Init above with exactly one Close.
                    GIssuance.SecurityService<ISecurityAutoXml>().Close(false);
                    ServiceManager.LogAndShow("生成失败", ex);
                    return;
                }
            }, false);
        }

        /// <summary>
        /// The step order matters. The folder scan must happen before the stage folders are zipped
        /// and deleted, or their individual files would be lost from structure.xml. structure.xml
        /// must be deleted and regenerated after encryption so it lists the .enc files instead of
        /// the removed .zip files.
        /// </summary>
        private static void IssuanceBidForTwoStage(ProgressBarTasker pTask, string filename)
        {
            //复制一信封文件
            pTask.WorkName = "复制文件";
            // The 标书 folder is emptied first so files from a previous run are not scanned, zipped
            // or packaged again.
            GIssuance.File.FolderDelete(WorkDir("标书"));
            foreach (G7节点 file in DataModel<DModel>.Current.一信封投标文件.Where(p => p.IsVisible && File.Exists(p.OutputFilePath())))
            {
                GIssuance.File.FileCopy(file.OutputFilePath(), WorkDir(Path.Combine("标书", DataInterfaceExtension.一信封文件路径(file).AsFilePath())));
            }
            //复制二信封文件
            foreach (G7节点 file in DataModel<DModel>.Current.二信封投标文件.Where(p => p.IsVisible && File.Exists(p.OutputFilePath())))
            {
                GIssuance.File.FileCopy(file.OutputFilePath(), WorkDir(Path.Combine("标书", DataInterfaceExtension.二信封文件路径(file).AsFilePath())));
            }
            pTask.Percent = 20;
            //复制清单文件
            if (DataModel<DModel>.Current.招标信息.是否有清单)
            {
                pTask.WorkName = "复制清单文件";
                foreach (清单文件 file in DataModel<DModel>.Current.投标清单.Where(p => p.IsVisible && File.Exists(p.OutputFilePath())))
                {
                    // Each list item contributes two files: its output and its enclosure, placed
                    // at the second-envelope list paths.
                    GIssuance.File.FileCopy(file.OutputFilePath(), WorkDir(Path.Combine("标书", DataInterfaceExtension.二信封清单路径(file).AsFilePath())));
                    GIssuance.File.FileCopy(file.EnclosurePath(), WorkDir(Path.Combine("标书", DataInterfaceExtension.二信封清单附件路径(file).AsFilePath())));
                }
                pTask.Percent = 25;
            }
            //生成文件结构数据文件
            DataInterfaceModel xdm = new DataInterfaceModel();
            pTask.WorkName = "生成数据文件";
            // Each template is compiled against the same DataInterfaceModel and validated against
            // its matching XSD. Project.xml lands at the top of 标书, while each envelope XML goes
            // inside its stage folder.
            GIssuance.Xml.RunCompileAndValidate(WorkDir("标书生成\\模板\\一信封.xml"), WorkDir("标书\\Stage1\\投标项目\\投标文件.xml"), WorkDir("标书生成\\一信封.xsd"), xdm, typeof(DataInterfaceExtension));
            GIssuance.Xml.RunCompileAndValidate(WorkDir("标书生成\\模板\\二信封.xml"), WorkDir("标书\\Stage2\\投标项目\\投标文件.xml"), WorkDir("标书生成\\二信封.xsd"), xdm, typeof(DataInterfaceExtension));
            GIssuance.Xml.RunCompileAndValidate(WorkDir("标书生成\\模板\\Project.xml"), WorkDir("标书\\Project.xml"), WorkDir("标书生成\\Project.xsd"), xdm, typeof(DataInterfaceExtension));
            pTask.Percent = 30;
            //扫描所有节点
            var list = ScanAndCalcFilesInFolder(WorkDir("标书"), SearchOption.AllDirectories);
            pTask.WorkName = "生成标书";
            GIssuance.Zip.ZipFolder(WorkDir("标书\\Stage1"), WorkDir("标书\\Stage1.zip"));
            // Once a stage is zipped its folder is removed, so later top-level scans see only the
            // zip.
            GFileHelper.DirectoryDelete(WorkDir("标书\\Stage1\\"), 5);
            GIssuance.Zip.ZipFolder(WorkDir("标书\\Stage2"), WorkDir("标书\\Stage2.zip"));
            GFileHelper.DirectoryDelete(WorkDir("标书\\Stage2\\"), 5);
            pTask.Percent = 40;
            //创建shn
            pTask.WorkName = "生成标书";
            // Signing happens after zipping; any files Sign writes next to the zips are picked up
            // by the next top-level scan.
            GIssuance.SecurityService<ISecurityAutoXml>().Sign(WorkDir("标书\\Stage1.zip"));
            GIssuance.SecurityService<ISecurityAutoXml>().Sign(WorkDir("标书\\Stage2.zip"));
            ScanAndRunCompileToCreateStructure(xdm, list);
            // Path.ChangeExtension keeps the caller's folder and base name, so both output files
            // sit side by side. For example, with D:\a\bid.x, both files are written to D:\a with
            // base name bid and the two region-specific extensions.
            GIssuance.Zip.BuildBidFile(WorkDir("标书"), Path.ChangeExtension(filename, ServiceManager.Region.扩展名.未加密投标文件), BidSort.二信封未加密投标文件);
            pTask.Percent = 70;

            //创建admin 加密标书
            pTask.WorkName = "加密标书";
            // SignAndEncrypt produces the .enc file from the zip, after which the zip is deleted
            // so it does not appear in the encrypted package's structure.
            GIssuance.SecurityService<ISecurityAutoXml>().SignAndEncrypt(WorkDir("标书\\Stage1.zip"), WorkDir("标书\\Stage1.enc"));
            GFileHelper.FileDelete(WorkDir("标书\\Stage1.zip"), 5);
            GIssuance.SecurityService<ISecurityAutoXml>().SignAndEncrypt(WorkDir("标书\\Stage2.zip"), WorkDir("标书\\Stage2.enc"));
            GFileHelper.FileDelete(WorkDir("标书\\Stage2.zip"), 5);
            GFileHelper.FileDelete(WorkDir("标书\\structure.xml"), 5);
            ScanAndRunCompileToCreateStructure(xdm, list);
            GIssuance.Zip.BuildBidFile(WorkDir("标书"), Path.ChangeExtension(filename, ServiceManager.Region.扩展名.投标文件), BidSort.二信封加密投标文件);
            pTask.Percent = 95;
        }

        /// <summary>
        /// Mirrors the two-stage flow but builds only Stage1. Both envelope lists are copied using
        /// the 一信封文件路径 layout, and the list files use the 一信封 list paths.
        /// </summary>
        private static void IssuanceBidForOneStage(ProgressBarTasker pTask, string filename)
        {
            //复制一信封文件
            pTask.WorkName = "复制文件";
            GIssuance.File.FolderDelete(WorkDir("标书"));
            foreach (G7节点 file in DataModel<DModel>.Current.一信封投标文件.Where(p => p.IsVisible && File.Exists(p.OutputFilePath())))
            {
                GIssuance.File.FileCopy(file.OutputFilePath(), WorkDir(Path.Combine("标书", DataInterfaceExtension.一信封文件路径(file).AsFilePath())));
            }
            //复制二信封文件
            foreach (G7节点 file in DataModel<DModel>.Current.二信封投标文件.Where(p => p.IsVisible && File.Exists(p.OutputFilePath())))
            {
                GIssuance.File.FileCopy(file.OutputFilePath(), WorkDir(Path.Combine("标书", DataInterfaceExtension.一信封文件路径(file).AsFilePath())));
            }
            pTask.Percent = 20;
            //复制清单文件
            if (DataModel<DModel>.Current.招标信息.是否有清单)
            {
                pTask.WorkName = "复制清单文件";
                foreach (清单文件 file in DataModel<DModel>.Current.投标清单.Where(p => p.IsVisible && File.Exists(p.OutputFilePath())))
                {
                    GIssuance.File.FileCopy(file.OutputFilePath(), WorkDir(Path.Combine("标书", DataInterfaceExtension.一信封清单路径(file).AsFilePath())));
                    GIssuance.File.FileCopy(file.EnclosurePath(), WorkDir(Path.Combine("标书", DataInterfaceExtension.一信封清单附件路径(file).AsFilePath())));
                }
                pTask.Percent = 25;
            }
            //生成文件结构数据文件
            DataInterfaceModel xdm = new DataInterfaceModel();
            pTask.WorkName = "生成数据文件";
            // Only the 单信封 template and Project.xml are compiled here; there is no Stage2 XML.
            GIssuance.Xml.RunCompileAndValidate(WorkDir("标书生成\\模板\\单信封.xml"), WorkDir("标书\\Stage1\\投标项目\\投标文件.xml"), WorkDir("标书生成\\单信封.xsd"), xdm, typeof(DataInterfaceExtension));
            GIssuance.Xml.RunCompileAndValidate(WorkDir("标书生成\\模板\\Project.xml"), WorkDir("标书\\Project.xml"), WorkDir("标书生成\\Project.xsd"), xdm, typeof(DataInterfaceExtension));
            pTask.Percent = 30;
            //扫描所有节点
            var list = ScanAndCalcFilesInFolder(WorkDir("标书"), SearchOption.AllDirectories);
            pTask.WorkName = "生成标书";
            GIssuance.Zip.ZipFolder(WorkDir("标书\\Stage1"), WorkDir("标书\\Stage1.zip"));
            GFileHelper.DirectoryDelete(WorkDir("标书\\Stage1\\"), 5);
            pTask.Percent = 40;
            //创建shn
            pTask.WorkName = "生成标书";
            GIssuance.SecurityService<ISecurityAutoXml>().Sign(WorkDir("标书\\Stage1.zip"));
            ScanAndRunCompileToCreateStructure(xdm, list);
            GIssuance.Zip.BuildBidFile(WorkDir("标书"), Path.ChangeExtension(filename, ServiceManager.Region.扩展名.未加密投标文件), BidSort.二信封未加密投标文件);
            pTask.Percent = 70;
            //创建admin 加密标书
            pTask.WorkName = "加密标书";
            GIssuance.SecurityService<ISecurityAutoXml>().SignAndEncrypt(WorkDir("标书\\Stage1.zip"), WorkDir("标书\\Stage1.enc"));
            GFileHelper.FileDelete(WorkDir("标书\\Stage1.zip"), 5);
            GFileHelper.FileDelete(WorkDir("标书\\structure.xml"), 5);
            ScanAndRunCompileToCreateStructure(xdm, list);
            GIssuance.Zip.BuildBidFile(WorkDir("标书"), Path.ChangeExtension(filename, ServiceManager.Region.扩展名.投标文件), BidSort.二信封加密投标文件);
            pTask.Percent = 95;
        }

        /// <summary>
        /// Combines the pre-zip snapshot with the files now at the top of 标书 and writes
        /// structure.xml from the result.
        /// </summary>
        private static void ScanAndRunCompileToCreateStructure(DataInterfaceModel xdm, System.Collections.Generic.List<MFile> list)
        {
            var lastdirfiles = ScanAndCalcFilesInFolder(WorkDir("标书"), SearchOption.TopDirectoryOnly);
            // Top-level files already in the snapshot are dropped to avoid duplicates. For
            // example, \Project.xml was present before zipping and would otherwise be listed
            // twice.
            lastdirfiles.Remove(p => list.Contains(o => o.文件路径 == p.文件路径));
            // A fresh list is built from the snapshot, so AddRange does not grow the caller's
            // list. The second call therefore starts from the same snapshot rather than from the
            // first call's additions.
            xdm.文件组成列表 = new System.Collections.Generic.List<MFile>(list);
            xdm.文件组成列表.AddRange(lastdirfiles);
            GIssuance.Xml.RunCompileAndValidate(WorkDir("标书生成\\模板\\Structure.xml"), WorkDir("标书\\structure.xml"), WorkDir("标书生成\\Structure.xsd"), xdm, typeof(DataInterfaceExtension));
        }

        /// <summary>
        /// 扫描目录下文件，返回文件列表
        /// </summary>
        private static System.Collections.Generic.List<MFile> ScanAndCalcFilesInFolder(string path, SearchOption option)
        {
            var list = new System.Collections.Generic.List<MFile>();
            foreach (var item in Directory.GetFiles(path, "*.*", option))
            {
                // Paths are stored relative to the scanned root with a leading separator. For
                // example, root C:\w\标书 and file C:\w\标书\Project.xml give \Project.xml.
                var temppath = item.Replace(path, "");
                // A relative path already in the list is skipped, so each path appears at most
                // once.
                if (list.Contains(p => p.文件路径 == temppath))
                {
                    continue;
                }
                // Files named 投标文件.xml are marked with 标识 "7"; all other files leave 标识 unset.
                // Every entry carries the file's MD5.
                if ("投标文件.xml" != Path.GetFileName(item)) list.Add(new MFile()
                {
                    名称 = Path.GetFileName(item),
                    文件路径 = temppath,
                    MD5 = SecurityHelper.MD5FileHash(item)
                });
                else list.Add(new MFile() { 标识 = "7", 名称 = Path.GetFileName(item), 文件路径 = temppath, MD5 = SecurityHelper.MD5FileHash(item) });
            }
            return list;
        }

        /// <summary>
        /// 获取当前工作目录
        /// </summary>
        /// <param name="value">添加目录</param>
        /// <returns></returns>
        private static string WorkDir(string value)
        {
            // Every work path is resolved under the current solution's WorkDir, so changing
            // solution changes where all these files go.
            return Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, value);
        }

        private static string TempUnZipPath = "";
        /// <summary>
        /// 获取临时解压目录
        /// </summary>
        /// <param name="value">添加目录</param>
        /// <returns></returns>
        private static string UnZipDir(string value)
        {
            if (string.IsNullOrEmpty(TempUnZipPath))
                TempUnZipPath = Path.Combine(Path.GetTempPath(), "GEB7UNZIP", Guid.NewGuid().ToString());
            return Path.Combine(TempUnZipPath, value);
        }
    }
}
