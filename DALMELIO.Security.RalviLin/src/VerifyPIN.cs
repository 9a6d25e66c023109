/*
 * Modal PIN prompt for the USB key: OK and Cancel set the dialog result and are also triggered by
 * Enter and Esc, and the caller reads PIN after ShowDialog returns. Call SetTitle before showing
 * the dialog; without it the title label has no text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DALMELIO.Security.RalviLin
{
    /// <summary>
    /// 输入USB Key的PIN码
    /// </summary>
    public class VerifyPIN : Form
    {
        private Label lblTitle;
        private TextBox txtPIN;
        private Button btnOK;
        private Button btnCancel;

        public VerifyPIN()
        {
            InitializeComponent();
        }

        /// <summary>
        /// PIN码
        /// </summary>
        public string PIN
        {
            get { return this.txtPIN.Text; }
        }

        /// <summary>
        /// 设置标题：加密或解密
        /// </summary>
        public void SetTitle(bool encrypt)
        {
            this.lblTitle.Text = encrypt ? "加密：请输入USB Key的PIN码" : "解密：请输入USB Key的PIN码";
        }

        private void InitializeComponent()
        {
            this.lblTitle = new Label();
            this.txtPIN = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.lblTitle.AutoSize = true;
            this.lblTitle.Location = new Point(20, 20);
            this.lblTitle.Name = "lblTitle";
            this.txtPIN.Location = new Point(20, 50);
            this.txtPIN.Name = "txtPIN";
            this.txtPIN.PasswordChar = '*';
            this.txtPIN.Size = new Size(260, 21);
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(124, 90);
            this.btnOK.Name = "btnOK";
            this.btnOK.Text = "确定";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(205, 90);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = "取消";
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(300, 130);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.txtPIN);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "VerifyPIN";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "PIN码";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
