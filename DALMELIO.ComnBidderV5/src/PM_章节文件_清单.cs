/*
 * Page model for a 清单 chapter node. It shows the node's file in a shared PdfBrowser and has one
 * import command whose flow depends on the region name. Outside 福建, the user picks a PDF and an
 * optional attachment in frmSelectBQ. The PDF is validated and copied into the node's item folder,
 * and the attachment is recorded on the node. In 福建, the user picks an archive in frmSelectFJBQ.
 * Its single XML is converted to SQLite, checked against Schema.xsd and rendered to PDF, and both
 * the PDF and the XML are copied to the node. Both flows close the browser first, run on a
 * background progress task and reopen the document in a finally block.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using DALMELIO.Framework;
using DALMELIO.Framework.GControls;
using DALMELIO.Framework.GControls.UControl.Winform;
using Microsoft.Win32;
using DALMELIO.ComnBidderV5.Report;
namespace DALMELIO.ComnBidderV5
{
    public class PM_章节文件_清单 : G7_章节文件
    {
        #region 属性

        private 清单节点 _node;
        /// <summary>
        /// 节点
        /// </summary>
        public 清单节点 Node
        {
            get { return _node; }
            set
            {
                if (Equals(_node, value))
                    return;

                _node = value;
                RaisePropertyChanged("Node");
            }
        }

        private UserControl _document;
        /// <summary>
        /// 文档浏览器
        /// </summary>
        public UserControl Document
        {
            get { return _document; }
            set
            {
                if (Equals(_document, value))
                    return;

                _document = value;
                RaisePropertyChanged("Document");
            }
        }

        private bool _isToolsVisible;
        /// <summary>
        /// 显示工具集声明值
        /// </summary>
        public bool IsToolsVisible
        {
            get { return _isToolsVisible; }
            set
            {
                if (_isToolsVisible == value)
                    return;

                _isToolsVisible = value;
                RaisePropertyChanged("IsToolsVisible");
            }
        }

        private RelayCommand _importCommand;
        /// <summary>
        /// 导入命令
        /// </summary>
        public RelayCommand ImportCommand
        {
            get { return _importCommand; }
            set
            {
                if (Equals(_importCommand, value))
                    return;

                _importCommand = value;
                RaisePropertyChanged("ImportCommand");
            }
        }
        #endregion

        public PM_章节文件_清单(清单节点 node)
        {
            try
            {
                // A null node throws before any command is wired, so the page has no import
                // command.
                if (node == null) throw new Exception("清单节点不能为空！");

                ImportCommand = new RelayCommand(ImportHandler);
                Node = node;

                OpenDocument();
                // The expression equals Import || 附件源路径 not empty || 导入时间 not empty. Tools show
                // when import is allowed or an earlier import left its attachment text or time.
                IsToolsVisible = !(!Node.Import && string.IsNullOrEmpty(Node.附件源路径)) || !string.IsNullOrEmpty(Node.导入时间);
            }
            catch (Exception ex)
            {
                ServiceManager.LogAndShow(ex);
            }
        }

        /// <summary>
        /// 打开文档
        /// </summary>
        private void OpenDocument()
        {
            // Clearing Document keeps the shared browser from showing another node's file.
            if (!Node.HasFile)
            {
                Document = null;
                return;
            }
            Browser.LoadFile(Node.FilePath(), showTool: false);
            Document = Browser;
        }
        
        /// <summary>
        /// 关闭文档
        /// </summary>
        private void CloseDocument()
        {
            Browser.Close();
        }

        /// <summary>
        /// 导入命令
        /// </summary>
        private void ImportHandler(object sender)
        {
            try
            {
                var name = ServiceManager.Region.地区.名称;
                // An exact string match on the region name chooses the flow.
                if (name != "福建")
                {
                    #region 其它地方
                    
                    var frm = new frmSelectBQ(Node.Extensions, Node.EnclosureExtensions);
                    // When the dialog returns false, nothing has been closed yet, so the current
                    // document stays visible.
                    if (!GMessageHelper.ShowDialogWithBg(frm)) return;
                    var sourcepath = frm.FilePath;
                    var enclosurepath = frm.EnclosurePath;

                    CloseDocument();
                    new ProgressBarTasker("文件导入中，请稍侯...",20).StartAsync(() =>
                    {
                        try
                        {
                            //导入文件
                            if (!PDFHelper.IsPDF(sourcepath))
                                throw new Exception("不是有效的PDF文件或者不支持的编码格式！");

                            if (Node.CheckSignature && GSignature.GetSealCount(sourcepath) > 0)
                                throw new Exception("文件中检测到签章！");

                            GFileHelper.CheckImageSizeInPdf(sourcepath);

                            //源文件以及目标文件
                            var dest = Node.HasFile ? Node.FilePath() : Path.Combine(Node.BQItemFileDir(), string.Format("{0}{1}", Node.NodeFileNameWithoutExtension(), Path.GetExtension(sourcepath)));

                            //文件同步拷贝
                            GFileHelper.FileCopy(sourcepath, dest, tryCount: 5);

                            //更新模型
                            Node.文件 = Path.GetFileName(dest);
                            
                            //导入附件
                            if (!string.IsNullOrEmpty(enclosurepath) && File.Exists(enclosurepath))
                            {
                                var encdest = Node.HasEnclosureFile ? Node.EnclosureFilePath() : Path.Combine(Node.BQItemFileDir(), string.Format("{0}{1}", Node.NodeFileNameWithoutExtension(), Path.GetExtension(frm.EnclosurePath)));
                                GFileHelper.FileCopy(enclosurepath, encdest, 5);

                                //显示附件
                                Node.附件文件 = Path.GetFileName(encdest);
                                // The display text is built from the path as returned by
                                // CutFileNameTo(50).
                                Node.附件源路径 = string.Format("附件：{0}", enclosurepath.CutFileNameTo(50));
                                // The time is shown with local time in the yyyy年MM月dd日 format,
                                // followed by two spaces and HH:mm:ss.
                                Node.导入时间 = string.Format("更新时间：{0}", DateTime.Now.ToString("yyyy年MM月dd日  HH:mm:ss"));
                            }

                            // The change notice fires even when no attachment was imported.
                            GCache.RaiseFileChanged();
                        }
                        catch (Exception ex)
                        {
                            // Errors inside the task are handled here. The outer catch only sees
                            // failures that happen before the task starts.
                            ServiceManager.LogAndShow(ex);
                        }
                        finally
                        {
                            // The document is reopened on the UI thread in finally, so the view
                            // returns after a failure too.
                            DispatcherHelper.Invoke(() => this.OpenDocument());
                        }
                    }, true);
                    #endregion
                }
                else
                {
                    #region 福建

                    var frm = new frmSelectFJBQ();
                    if (!GMessageHelper.ShowDialogWithBg(frm)) return;
                    var enclosurepath = frm.EnclosurePath;
                    
                    CloseDocument();
                    new ProgressBarTasker("生成清单中，请稍侯...", 20).StartAsync(() =>
                    {
                        try
                        {
                            //导入附件
                            if (!string.IsNullOrEmpty(enclosurepath) && File.Exists(enclosurepath))
                            {
                                //解压清单文件
                                var clp = Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, "施工清单","工程量清单");
                                // The folder is cleared first, so XML left from an earlier import
                                // can't raise the file count checked below.
                                GFileHelper.DirectoryDelete(clp, 5);
                                ZipHelper.UnZipFile(enclosurepath,clp);

                                //获取所有的xml
                                var filenames = Directory.GetFiles(clp,"*.xml");
                                // Exactly one XML must sit at the top level of the unpacked
                                // folder; zero, or two and more, throw.
                                if (filenames == null || filenames.Length != 1)
                                {
                                    throw new Exception("清单文件结构不正确，请检查清单后重新导入！");
                                }
                                var filename = filenames[0];
                                
                                //拷贝临时文件
                                var dest = Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, "施工清单") + @"\工程量清单.pdf";
                                var newFilterFileName = Path.ChangeExtension(dest, ".xml");
                                File.Copy(filename, newFilterFileName, true);

                                //拷贝临时压缩包
                                File.Copy(enclosurepath,Path.ChangeExtension(dest, ".zip"),true);

                                var newDBFile = Path.ChangeExtension(dest, ".sqlite");
                                //清单检测
                                var converted = SQLiteHelper.ConverXml2DB(newFilterFileName, newDBFile);
                                if (!converted)
                                {
                                    throw new Exception("转换为SQLite数据失败，请检查清单后重新导入！");
                                }

                                //验证XSD
                                var xsdPath = Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, "施工清单") +
                                              @"\Schema.xsd";
                                try
                                {
                                    // The validation detail goes to the log, and the user sees
                                    // only the short GMatchException message.
                                    XmlSchemaHelper.CheckXmlValidate(newFilterFileName, xsdPath);
                                }
                                catch (Exception ex)
                                {
                                    ServiceManager.LogError("XSD校验", ex);
                                    throw new GMatchException("工程量清单xml接口不符合XSD校验！");
                                }

                                // The PDF rendering is dispatched to the UI thread, and the
                                // background task waits at this step.
                                DispatcherHelper.Invoke(() =>
                                {
                                    ConvertToPDF.Run(newDBFile, dest,"1");
                                });
                                
                                //源文件以及目标文件
                                var dest1 = Node.HasFile
                                    ? Node.FilePath()
                                    : Path.Combine(Node.BQItemFileDir(),
                                        string.Format("{0}{1}", Node.NodeFileNameWithoutExtension(),
                                            Path.GetExtension(dest)));

                                //文件同步拷贝
                                GFileHelper.FileCopy(dest, dest1, tryCount: 5);

                                //更新模型
                                Node.文件 = Path.GetFileName(dest1);

                                //临时xml文件路径
                                var newXmlPath = Path.ChangeExtension(dest, ".xml");

                                // Unlike the other flow, the XML target is always rebuilt from the
                                // node file name and never reuses an existing attachment path.
                                var encdest = Path.Combine(Node.BQItemFileDir(),string.Format("{0}{1}", Node.NodeFileNameWithoutExtension(),
                                        Path.GetExtension(newXmlPath)));
                                GFileHelper.FileCopy(newXmlPath, encdest, 5);

                                //显示附件
                                Node.附件文件 = Path.GetFileName(encdest);
                                Node.附件源路径 = string.Format("附件：{0}", enclosurepath.CutFileNameTo(50));
                                Node.导入时间 = string.Format("更新时间：{0}", DateTime.Now.ToString("yyyy年MM月dd日  HH:mm:ss"));
                            }
                            
                            GCache.RaiseFileChanged();
                        }
                        catch (Exception ex)
                        {
                            ServiceManager.LogAndShow(ex);
                        }
                        finally
                        {
                            // The document is reopened on the UI thread after success or failure.
                            DispatcherHelper.Invoke(() => this.OpenDocument());
                        }
                    }, true);
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Covers only the region lookup, the dialog and CloseDocument, because errors in
                // the background work are caught inside the tasks.
                ServiceManager.LogAndShow("导入失败", ex);
            }
        }

        /// <summary>
        /// 浏览器
        /// </summary>
        private static readonly PdfBrowser Browser = new PdfBrowser();

        public override int SumErrorCount()
        {
            // This page adds nothing to the error count.
            return 0;
        }
    }
}
