/*
 * Page model for an HTML chapter node. On construction it loads the node's template, together with
 * its page model, into one shared HtmlBrowser and publishes that browser as Document. If the node
 * has no template, Document is null. PreviewCommand renders the same template and page model to a
 * PDF in the temp folder and opens it with the system's handler. SelectQYKCommand passes the
 * node's SelectFunc to GCache.QYK. Browser is static, so every instance shares one control, and
 * the page opened last decides what it shows. SumErrorCount reports no errors.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Controls;
using DALMELIO.Framework;
using DALMELIO.Framework.GControls;
using Microsoft.Win32;
using DALMELIO.ComnBidderV5.Report;
namespace DALMELIO.ComnBidderV5
{
    public class PM_章节文件_HTML : G7_章节文件
    {
        #region 属性

        private HTML节点 _node;
        /// <summary>
        /// 节点
        /// </summary>
        public HTML节点 Node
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
        
        private RelayCommand _selectQYKCommand;
        /// <summary>
        /// 挑选资料命令
        /// </summary>
        public RelayCommand SelectQYKCommand
        {
            get { return _selectQYKCommand; }
            set
            {
                if (Equals(_selectQYKCommand, value))
                    return;

                _selectQYKCommand = value;
                RaisePropertyChanged("SelectQYKCommand");
            }
        }
        #endregion
        
        public PM_章节文件_HTML(HTML节点 node)
        {
            try
            {
                PreviewCommand = new RelayCommand(PreviewHanlder);
                SelectQYKCommand = new RelayCommand(SelectQYKCommandHandler);
                Node = node;

                // OpenDocument dereferences Node, so a null node throws here and is reported by
                // the catch. In that case Document and IsToolsVisible keep their defaults.
                OpenDocument();
                // The tool area shows in debug-only mode, or when the node has a selection
                // function or a message.
                IsToolsVisible = base.仅调试模式可见 || !string.IsNullOrEmpty(Node.SelectFunc) || !string.IsNullOrEmpty(Node.Message);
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
            // Clearing Document stops the shared browser from appearing with content loaded by
            // another page.
            if (!Node.HasTemplateFile)
            {
                Document = null;
                return;
            }
            // Loads the template before the browser is assigned, so the binding picks up a control
            // that already holds this node's content.
            Browser.LoadFile(Node.TemplateFilePath(), Node.PageModel);
            Document = Browser;
        }


        /// <summary>
        /// 预览操作
        /// </summary>
        private void PreviewHanlder(object sender)
        {
            try
            {
                if (Node == null) throw new Exception("未选中任何节点！");
                
                // A fresh GUID for each preview keeps repeated previews from overwriting a file
                // that may still be open in a viewer.
                var file = Path.Combine(Path.GetTempPath(), string.Format("{0}.pdf", Guid.NewGuid()));
                HtmlHelper.SaveHtmlToPDF(Node.TemplateFilePath(),Node.PageModel,file);
                
                // Opens the PDF with whatever application the system associates with the file
                // type.
                Process.Start(file);
            }
            catch (Exception ex)
            {
                ServiceManager.LogAndShow("预览失败", ex);
            }
        }

        private void SelectQYKCommandHandler(object sender)
        {
            try
            {
                if (Node == null) throw new Exception("选择需挑选资料章节再点击挑选资料按钮！");
                // SelectFunc is passed on as it stands, with no empty check at this point.
                GCache.QYK.Execute(Node.SelectFunc);
            }
            catch (Exception ex)
            {
                ServiceManager.LogAndShow(ex);
            }
        }

        /// <summary>
        /// 浏览器
        /// </summary>
        private static readonly HtmlBrowser Browser = new HtmlBrowser();

        public override int SumErrorCount()
        {
            // This page adds nothing to the error count.
            return 0;
        }
    }
}
