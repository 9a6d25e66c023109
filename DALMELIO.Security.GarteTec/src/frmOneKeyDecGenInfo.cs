/*
 * Builds a fixed confirmation dialog in code, with a message and two buttons. Each button carries
 * a DialogResult, so clicking it closes a form opened with ShowDialog and returns that result.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DALMELIO.Security.GarteTec
{
    /// <summary>
    /// 招标文件采用一键解密：确认后按一键解密方式生成投标文件
    /// </summary>
    public class frmOneKeyDecGenInfo : Form
    {
        public frmOneKeyDecGenInfo()
        {
            var lbl_Info = new Label
            {
                Text = "本项目采用一键解密方式：投标文件将以招标代理设置的密码加密，开标时由招标代理一键解密。\r\n是否按一键解密方式生成投标文件？",
                Location = new Point(20, 20),
                Size = new Size(360, 60)
            };
            var btn_OK = new Button { Text = "确定", DialogResult = DialogResult.OK, Location = new Point(214, 95) };
            var btn_Cancel = new Button { Text = "取消", DialogResult = DialogResult.Cancel, Location = new Point(299, 95) };
            Controls.Add(lbl_Info);
            Controls.Add(btn_OK);
            Controls.Add(btn_Cancel);
            // Enter triggers OK, and Esc triggers Cancel.
            AcceptButton = btn_OK;
            CancelButton = btn_Cancel;
            ClientSize = new Size(400, 135);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "一键解密";
        }
    }
}
