/*
 * Dialog window in which the user picks a main document and an enclosure file; the chosen paths
 * are left in FilePath and EnclosurePath for the caller. Each selection handler enables btnSave
 * only once both paths are set. OK and Cancel record a flag and close, and the Closing handler
 * turns that flag into DialogResult, so closing by any route reports true only after OK. The title
 * panel also serves as a drag handle.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using DALMELIO.Framework;

namespace DALMELIO.ComnBidderV5
{
    /// <summary>
    /// 选择投递文件界面
    /// </summary>
    public partial class frmSelectBQ : Window
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="Extensions">文档允许类型</param>
        public frmSelectBQ(string Extensions, string EnclosureExtensions)
        {
            InitializeComponent();
            this.FileExtensions = Extensions;
            this.EnclosureExtensions = EnclosureExtensions;
            // The enclosure prompt depends on 清单类型: "2" asks for an xml attachment, and any other
            // value asks for an excel one.
            if (DataModel<DModel>.Current.招标信息.清单类型 == "2")
            {
                this.tb_EXTPath.Text = "请选择清单xml附件！";
            }
            else
            {
                this.tb_EXTPath.Text = "请选择清单excel附件！";
            }
        }

        //文档地址
        public string FilePath { get; set; }
        //文档允许类型字符串
        private string FileExtensions { get; set; }

        //文档地址
        public string EnclosurePath { get; set; }

        //文档允许类型字符串
        private string EnclosureExtensions { get; set; }

        //dialogresult返回结果；为了防止关闭的时候点x确定的问题，关闭前把点击的按钮的值保存给result，关闭的时候给dialogresult
        private bool Result = false;

        /// <summary>
        /// 关闭前保存选择的值给返回的
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Assigning DialogResult sets what ShowDialog returns to the caller; WPF throws on
            // this assignment if the window was opened with Show instead.
            this.DialogResult = this.Result;
        }

        /// <summary>
        /// 确定
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                //设置弹出值并返回
                this.Result = true;
                // Result must be set before Close, because Close raises Closing, which copies
                // Result into DialogResult.
                this.Close();
            }
            catch (Exception ex)
            {
                ServiceManager.LogAndShow(ex);
            }
        }

        /// <summary>
        /// 取消
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Result = false;
            this.Close();
        }

        /// <summary>
        /// 选择PDF组件
        /// </summary>
        private void btnSelectPDF_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog opf = new OpenFileDialog();
                // FileExtensions goes into the filter verbatim as both label and match pattern, so
                // the caller must pass a wildcard pattern; frmSelectFJBQ instead prepends "*".
                opf.Filter = string.Format("文件({0})|{1}", this.FileExtensions, this.FileExtensions);
                // Cancelling the dialog returns early and leaves earlier selections intact.
                if (opf.ShowDialog() != true) return;

                //获得文件
                this.FilePath = opf.FileName;
                // Only the display is shortened by CutFileNameTo(30); FilePath keeps the full
                // path.
                this.tb_PDFPath.Text = this.FilePath.CutFileNameTo(30);

                //设置可否提交
                this.btnSave.IsEnabled = !string.IsNullOrEmpty(this.FilePath) && !string.IsNullOrEmpty(this.EnclosurePath);

            }
            catch (Exception ex)
            {
                ServiceManager.LogAndShow(ex);
            }
        }

        /// <summary>
        /// 选择投递附件
        /// </summary>
        private void btnSelectEnclosure_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog opf = new OpenFileDialog();
                opf.Filter = string.Format("文件({0})|{1}", this.EnclosureExtensions, this.EnclosureExtensions);
                if (opf.ShowDialog() != true) return;

                //设置投递路径
                this.EnclosurePath = opf.FileName;
                this.tb_EXTPath.Text = this.EnclosurePath.CutFileNameTo(30);

                //设置可否提交
                this.btnSave.IsEnabled = !string.IsNullOrEmpty(this.FilePath) && !string.IsNullOrEmpty(this.EnclosurePath);

            }
            catch (Exception ex)
            {
                ServiceManager.LogAndShow(ex);
            }

        }

        /// <summary>
        /// 窗体移动
        /// </summary>
        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            //如果鼠标左键按下，获取其位置，如果是顶部，说明移动窗体
            Point p = e.GetPosition(this.pnl_Title);
            // DragMove throws unless the left button is down, hence this check.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {

                // The position is relative to pnl_Title, so only clicks inside its bounds count;
                // e.g. with a 400×30 title, (120,10) starts a drag and (120,45) does not.
                if (p.X >= 0 && p.X < this.pnl_Title.ActualWidth && p.Y >= 0 && p.Y < this.pnl_Title.ActualHeight)
                {
                    this.DragMove();
                }
            }

        }

    }
}
