/*
 * Dialog window for picking a single .zip enclosure, which is left in EnclosurePath for the
 * caller. Picking a file enables btnSave. OK and Cancel set a flag and close, and the Closing
 * handler turns that flag into DialogResult. The title panel doubles as a drag handle, as in
 * frmSelectBQ.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using DALMELIO.Framework;

namespace DALMELIO.ComnBidderV5
{
    /// <summary>
    /// 选择投递的附件界面
    /// </summary>
    public partial class frmSelectFJBQ : Window
    {
        public frmSelectFJBQ()
        {
            InitializeComponent();
            // Fixed to ".zip"; the file filter below prefixes it with "*" to form the pattern
            // "*.zip".
            EnclosureExtensions = ".zip";
            this.tb_EXTPath.Text = "请选择清单！";
        }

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
            // Result is set true only in btnOK_Click, so every other way of closing yields
            // DialogResult false.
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
                // Result is set first because Close raises Closing, which reads it.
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
        /// 选择投递附件
        /// </summary>
        private void btnSelectEnclosure_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog opf = new OpenFileDialog();
                opf.Filter = string.Format("文件({0})|*{1}", this.EnclosureExtensions, this.EnclosureExtensions);
                // Cancelling returns early, keeping any previous path and button state.
                if (opf.ShowDialog() != true) return;

                //设置投递路径
                this.EnclosurePath = opf.FileName;
                this.tb_EXTPath.Text = this.EnclosurePath.CutFileNameTo(30);

                //设置可否提交
                this.btnSave.IsEnabled = !string.IsNullOrEmpty(this.EnclosurePath);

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
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {

                // Only clicks inside pnl_Title's bounds, measured relative to it, start DragMove;
                // DragMove itself requires the left button down, which the outer check ensures.
                if (p.X >= 0 && p.X < this.pnl_Title.ActualWidth && p.Y >= 0 && p.Y < this.pnl_Title.ActualHeight)
                {
                    this.DragMove();
                }
            }

        }


    }
}
