/*
 * Page model for a PDF chapter node. It shows the user's imported file in a shared PdfBrowser and
 * offers commands to import a file, export the tender's template and open that template. An import
 * picks a file, releases the browser and then does the work on a background progress task. Word
 * files are converted to PDF through the temp folder, and the original is kept beside the result.
 * PDFs are checked for validity, seals and image size. Images are written into a PDF. When the
 * task ends, whether it succeeded or not, a callback on the UI thread records the file name on
 * success and reopens the document.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Framework;
using DALMELIO.Framework.GControls;
using Microsoft.Win32;
using DALMELIO.ComnBidderV5.Report;

namespace DALMELIO.ComnBidderV5
{
    public class PM_章节文件_PDF : G7_章节文件
    {
        #region 属性

        private PDF节点 _node;
        /// <summary>
        /// 节点
        /// </summary>
        public PDF节点 Node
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
            get { return _document;}
            set
            {
                if(Equals(_document, value))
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

        private RelayCommand _exportCommand;
        /// <summary>
        /// 导出命令
        /// </summary>
        public RelayCommand ExportCommand
        {
            get { return _exportCommand; }
            set
            {
                if (Equals(_exportCommand, value))
                    return;

                _exportCommand = value;
                RaisePropertyChanged("ExportCommand");
            }
        }

        private RelayCommand _previewCommand;
        /// <summary>
        /// 预览命令
        /// </summary>
        public RelayCommand PreviewCommand
        {
            get { return _previewCommand; }
            set
            {
                if (Equals(_previewCommand, value))
                    return;

                _previewCommand = value;
                RaisePropertyChanged("PreviewCommand");
            }
        }

        private RelayCommand _exportUserFileCommand;
        /// <summary>
        /// 导出公开的文件
        /// </summary>
        public RelayCommand ExportUserFileCommand
        {
            get { return _exportUserFileCommand; }
            set
            {
                if (Equals(_exportUserFileCommand, value))
                    return;

                _exportUserFileCommand = value;
                RaisePropertyChanged("ExportUserFileCommand");
            }
        }
        #endregion
        
        public PM_章节文件_PDF(PDF节点 node)
        {
            try
            {
                ImportCommand = new RelayCommand(ImportHandler);
                ExportCommand = new RelayCommand(ExportHandler);
                PreviewCommand = new RelayCommand(PreviewHanlder);
                // Node is set after the commands are created, and OpenDocument below dereferences
                // it; a null node throws into the catch.
                Node = node;

                OpenDocument();
                // The tool area shows when the node allows import, export or preview, or when it
                // has a message.
                IsToolsVisible = Node.Import || Node.Export || Node.Preview || !string.IsNullOrEmpty(Node.Message);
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
            // With no user file, Document is cleared so the shared browser doesn't show another
            // node's PDF.
            if (!Node.HasUserFile)
            {
                Document = null;
                return;
            }

            // Only the user's imported file is displayed here; the template is reached through the
            // export and preview commands.
            Browser.LoadFile(Node.UserFilePath(), showTool:false);
            Document = Browser;
        }
        
        /// <summary>
        /// 关闭文档
        /// </summary>
        private void CloseDocument()
        {
            // Called before an import replaces the destination file; OpenDocument reloads it once
            // the import finishes.
            Browser.Close();
        }


        /// <summary>
        /// 导入命令
        /// </summary>
        private void ImportHandler(object sender)
        {
            try
            {
                if (Node == null) throw new Exception("未选中任何节点！");

                // An existing user file is overwritten in place. Otherwise the target is the node
                // file name with .pdf in the user file folder; a node file name "A" gives A.pdf.
                var dest = Node.HasUserFile ? Node.UserFilePath() : Path.Combine(Node.UserFileDir(), string.Format("{0}.pdf", Node.NodeFileNameWithoutExtension()));

                // The destination folder is created before the dialog opens, so it exists even
                // when the user cancels.
                GFileHelper.DirectoryCreate(Path.GetDirectoryName(dest), 5);

                var op = new OpenFileDialog();
                // Node.Extensions is used as both the description and the pattern; "*.pdf" gives
                // the filter "文件(*.pdf)|*.pdf".
                op.Filter = string.Format("文件({0})|{0}", Node.Extensions);

                // ShowDialog returns a nullable bool, so both cancel and a closed dialog end the
                // import here.
                if (op.ShowDialog() != true) return;
                
                // The browser is closed only after a file has been chosen, so cancelling leaves
                // the current document on screen.
                CloseDocument();
                var source = op.FileName;
                ConvertAndImportFile(source, dest, Node.CheckSignature, (succeed, extensionOfSource) =>
                {
                    if (succeed)
                    {
                        // Node.用户文件 changes only on success, but the document is reopened either
                        // way so the view comes back after a failure.
                        Node.用户文件 = Path.GetFileName(dest);
                    }

                    OpenDocument();
                });
            }
            catch (Exception ex)
            {
                ServiceManager.LogAndShow("导入失败", ex);
            }
        }

        /// <summary>
        /// 将文件转换为Pdf文件，并将生成的Pdf文件保存到指定位置
        /// </summary>
        /// <param name="source">源文件路径</param>
        /// <param name="dest">保存的路径</param>
        /// <param name="checksign">需要检查签章</param>
        /// <param name="follows">操作结束后执行一部分操作，该操作由调用者完成</param>
        private void ConvertAndImportFile(string source, string dest, bool checksign = true, Action<bool, string> follows = null)
        {
            // StartAsync runs the work in the background, so this method returns before the import
            // ends; callers learn the outcome only through follows.
            var pbar = new ProgressBarTasker("导入文件", 30);
            pbar.StartAsync(() =>
            {
                try
                {
                    // result stays false unless every step for the detected file type completes,
                    // and finally hands it to follows.
                    var result = false;
                    try
                    {
                        //Word文件
                        if (GFileHelper.IsDocName(source) || GFileHelper.IsDocxName(source))
                        {
                            pbar.WorkName = "检查文件";
                            if (GFileHelper.IsDocName(source) && !WordHelper.IsDoc(source))
                                throw new Exception("文件被其他软件占用或者不是有效的doc格式！");
                            if (GFileHelper.IsDocxName(source) && !WordHelper.IsDocx(source))
                                throw new Exception("文件被其他软件占用或者不是有效的docx格式！");

                            pbar.WorkName = "转换文件";
                            // The PDF built from the Word file is checked for image size after
                            // conversion, because images inside the document are only visible
                            // then. It is built in the temp folder, so a rejected conversion
                            // leaves the PDF imported before.
                            var converted = Path.Combine(Path.GetTempPath(), Path.GetFileName(dest));
                            WordHelper.WordSaveToPDF(source, converted, true);

                            pbar.WorkName = "检查文件";
                            GFileHelper.CheckImageSizeInPdf(converted);

                            pbar.WorkName = "导入文件";
                            // The PDF is copied first, then the Word source is copied beside it
                            // under the source's extension; dest X.pdf and source a.docx give
                            // X.docx.
                            GFileHelper.FileCopy(converted, dest, tryCount: 5);
                            GFileHelper.FileCopy(source, Path.ChangeExtension(dest, Path.GetExtension(source)), tryCount: 5);
                        }
                        //PDF文件
                        else if (GFileHelper.IsPDFName(source))
                        {
                            pbar.WorkName = "检查文件";
                            if (!PDFHelper.IsPDF(source))
                                throw new Exception("不是有效的PDF文件或者不支持的编码格式！");

                            // Seals are rejected only when checksign is true; ImportHandler passes
                            // Node.CheckSignature.
                            if (checksign && GSignature.GetSealCount(source) > 0)
                                throw new Exception("文件中检测到签章！");

                            // The image check runs before the copy, so a rejected PDF never
                            // reaches dest.
                            GFileHelper.CheckImageSizeInPdf(source);

                            pbar.WorkName = "导入文件";
                            GFileHelper.FileCopy(source, dest, tryCount: 5);
                        }
                        //图片文件
                        else if (GFileHelper.IsImageName(source))
                        {
                            pbar.WorkName = "检查文件";
                            // MaxImageSize is multiplied by 1024 for the byte comparison and
                            // divided by 1024 for the message, so it is held in kilobytes: 2048
                            // allows 2,097,152 bytes and the message shows 2.
                            if (new FileInfo(source).Length > GFileHelper.MaxImageSize * 1024)
                                throw new Exception(string.Format("图片大小超过{0}M，请压缩后再导入！", GFileHelper.MaxImageSize / 1024d));

                            try
                            {
                                pbar.WorkName = "导入文件";
                                // Any failure while building the PDF or copying the original image
                                // is rewrapped with a message saying the image is damaged or
                                // unrecognised, and the original is kept as the inner exception.
                                PDFHelperOfIText7.InsertImgToPdf(source, dest);
                                GFileHelper.FileCopy(source, Path.ChangeExtension(dest,Path.GetExtension(source)), tryCount: 5);
                            }
                            catch (Exception ex)
                            {
                                throw new Exception("图片已损坏或者格式无法识别！", ex);
                            }
                        }
                        else
                        {
                            // Unsupported types throw, and result stays false.
                            throw new Exception(string.Format("不支持的文件类型[{0}]", Path.GetExtension(source)));
                        }

                        // Listeners are told about the change only after a successful import.
                        GCache.RaiseFileChanged();
                        result = true;
                    }
                    finally
                    {
                        // follows touches Node and the browser, so it is invoked on the UI thread.
                        // It runs before the exception reaches the catch below, which means the
                        // document reopens before the error is shown.
                        if (follows != null)
                            Application.Current.Dispatcher.Invoke(new Action(() => follows(result, Path.GetExtension(source))));
                    }
                }
                catch (Exception ex)
                {
                    // Catches both import failures and exceptions thrown by follows, and they are
                    // logged on the background task.
                    ServiceManager.LogAndShow("导入失败", ex);
                }
            }, true);
        }

        /// <summary>
        /// 导出文件模板
        /// </summary>
        private void ExportHandler(object sender)
        {
            try
            {
                if (Node == null) throw new Exception("未选中任何节点！");

                // Export needs a template file; without one it throws into the catch.
                if(!Node.HasTemplateFile) throw new Exception(string.Format("没有找到模板文件！"));

                var saveFileDialog = new SaveFileDialog();
                saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                saveFileDialog.Filter = "招标提供的模板文件(*.*)|*.*";
                // The suggested name is the template's own file name, and the dialog starts on the
                // desktop.
                saveFileDialog.FileName = Path.GetFileName(Node.模板文件);

                if (saveFileDialog.ShowDialog() != true) return;

                GFileHelper.FileCopy(Node.TemplateFilePath(), saveFileDialog.FileName, tryCount: 5);

                GMessageHelper.Success("导出成功！");
            }
            catch (Exception ex)
            {
                ServiceManager.LogAndShow("导出失败", ex);
            }
        }

        /// <summary>
        /// 预览操作
        /// </summary>
        private void PreviewHanlder(object sender)
        {
            try
            {
                if (Node == null) throw new Exception("未选中任何节点！");
                if (!Node.HasTemplateFile) throw new Exception(string.Format("没有找到模板文件！"));

                // Opens the template file, not the user's import, with the system's associated
                // application.
                Process.Start(Node.TemplateFilePath());
            }
            catch (Exception ex)
            {
                ServiceManager.LogAndShow("预览失败", ex);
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
