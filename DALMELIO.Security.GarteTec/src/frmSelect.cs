/*
 * A borderless, topmost dialog where each picture button passes its CASort to the static
 * SecurityService.ChangeSort and closes with OK, while the close button closes with Cancel and
 * changes nothing. Read DialogResult after the dialog closes to know whether a sort was chosen.
 * WndProc lets the window be dragged from its bare surface.
 */
using DALMELIO.Security.DRAVETIA;
using System;
using System.Windows.Forms;

namespace DALMELIO.Security.GarteTec
{
    public partial class frmSelect : Form
    {
        public frmSelect()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each choice handler sets the sort before DialogResult, so an OK result means the new
        /// sort is already in place.
        /// </summary>
        private void pBtn_VALLEMEX_Click(object sender, EventArgs e)
        {
            SecurityService.ChangeSort(CASort.瑞术CA);
            DialogResult = DialogResult.OK;
            Close();
        }

        private void pBtn_Telphone_Click(object sender, EventArgs e)
        {
            SecurityService.ChangeSort(CASort.瑞术移动CA);
            DialogResult = DialogResult.OK;
            Close();
        }

        private void pBtn_BraletorCA_Click(object sender, EventArgs e)
        {
            SecurityService.ChangeSort(CASort.广联达移动CA);
            DialogResult = DialogResult.OK;
            Close();
        }

        private void pBtn_ESign_Click(object sender, EventArgs e)
        {
            SecurityService.ChangeSort(CASort.E签宝CA);
            DialogResult = DialogResult.OK;
            Close();
        }

        private void pBtn_RalviLin_Click(object sender, EventArgs e)
        {
            SecurityService.ChangeSort(CASort.新疆CA);
            DialogResult = DialogResult.OK;
            Close();
        }

        private void pBtn_LiaoningChaoyang_Click(object sender, EventArgs e)
        {
            SecurityService.ChangeSort(CASort.辽宁网联CA);
            DialogResult = DialogResult.OK;
            Close();
        }
        private void pBtn_MobileESign_Click(object sender, EventArgs e)
        {
            SecurityService.ChangeSort(CASort.E签宝移动CA);
            DialogResult = DialogResult.OK;
            Close();
        }
        /// <summary>
        /// Cancel leaves whatever sort was set before.
        /// </summary>
        private void pBtn_Close_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
        //重载WndProc方法
        const int WM_NCHITTEST = 0x0084;
        //移动窗体功能的相关常量
        const int HTCLIENT = 1;
        /// <summary>
        /// Hit-test results: HTCLIENT means the client area and HTCAPTION the title bar.
        /// </summary>
        const int HTCAPTION = 2;
        /// <summary>
        /// The base computes the hit test first; only a client-area result is rewritten, so child
        /// buttons still receive their own clicks.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_NCHITTEST:
                    //把鼠标当前位置消息，改为标题栏消息，实现拖动窗体效果
                    base.WndProc(ref m);
                    // Reporting the caption makes Windows treat a press on the form as a title-bar
                    // drag.
                    if (m.Result == (IntPtr)HTCLIENT)
                        m.Result = (IntPtr)HTCAPTION;
                    return;
            }
            base.WndProc(ref m);
        }
    }    
}
