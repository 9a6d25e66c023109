/*
 * Shows a borderless, centered dialog that displays a QR code. A caller passes a string to
 * SetQRCode, which encodes it into a bitmap and puts that bitmap in the picture box. Clicking the
 * close image closes the form, and the constructor lays out every label and image.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ThoughtWorks.QRCode.Codec;

namespace DALMELIO.Security.MobileESign
{
    public class QRLogin : Form
    {
        public QRLogin()
        {
            InitializeComponent();
        }

        public Label label2;

        public Label label1;

        public Label lb_ShowInfo;

        public Label label4;

        private PictureBox pbLogo;

        public Label label3;

        private PictureBox pBtn_Close;

        private PictureBox pb_QRCode;

        private IContainer components = null;

        private void pBtn_Close_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Encodes the text as UTF-8 bytes and draws each module 8 pixels wide. Version 0 lets the
        /// encoder choose the smallest QR version that fits.
        /// </summary>
        public Bitmap CodeImage(string str)
        {
            QRCodeEncoder qRCodeEncoder = new QRCodeEncoder();
            qRCodeEncoder.QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.BYTE;
            qRCodeEncoder.QRCodeScale = 8;
            qRCodeEncoder.QRCodeVersion = 0;
            Bitmap result = qRCodeEncoder.Encode(str, Encoding.UTF8);
            return result;
        }

        public void SetQRCode(string qrCode)
        {
            // The picture box stretches the image into its fixed 174x165 area.
            Bitmap bitmap = CodeImage(qrCode);
            this.pb_QRCode.Image = bitmap;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(QRLogin));
            this.label2 = new Label();
            this.label1 = new Label();
            this.lb_ShowInfo = new Label();
            this.label4 = new Label();
            this.pbLogo = new PictureBox();
            this.label3 = new Label();
            this.pBtn_Close = new PictureBox();
            this.pb_QRCode = new PictureBox();
            ((ISupportInitialize)this.pbLogo).BeginInit();
            ((ISupportInitialize)this.pBtn_Close).BeginInit();
            ((ISupportInitialize)this.pb_QRCode).BeginInit();
            base.SuspendLayout();
            this.label2.AutoSize = true;
            this.label2.Font = new Font("宋体", 10f);
            this.label2.ForeColor = Color.Black;
            this.label2.Location = new Point(186, 283);
            this.label2.Name = "label2";
            this.label2.Size = new Size(63, 14);
            this.label2.TabIndex = 28;
            this.label2.Text = "扫码查询";
            this.label1.AutoSize = true;
            this.label1.Font = new Font("宋体", 12f);
            this.label1.ForeColor = Color.Black;
            this.label1.Location = new Point(101, 280);
            this.label1.Name = "label1";
            this.label1.Size = new Size(80, 16);
            this.label1.TabIndex = 27;
            this.label1.Text = "支付宝App";
            this.lb_ShowInfo.AutoSize = true;
            this.lb_ShowInfo.Font = new Font("宋体", 10f);
            this.lb_ShowInfo.ForeColor = Color.Black;
            this.lb_ShowInfo.Location = new Point(58, 283);
            this.lb_ShowInfo.Name = "lb_ShowInfo";
            this.lb_ShowInfo.Size = new Size(35, 14);
            this.lb_ShowInfo.TabIndex = 26;
            this.lb_ShowInfo.Text = "打开";
            this.label4.AutoSize = true;
            this.label4.Font = new Font("宋体", 15f);
            this.label4.ForeColor = Color.Black;
            this.label4.Location = new Point(110, 61);
            this.label4.Name = "label4";
            this.label4.Size = new Size(89, 20);
            this.label4.TabIndex = 25;
            this.label4.Text = "单位查询";
            this.pbLogo.Image = (Image)resources.GetObject("pbLogo.Image");
            this.pbLogo.Location = new Point(9, 14);
            this.pbLogo.Name = "pbLogo";
            this.pbLogo.Size = new Size(22, 22);
            this.pbLogo.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pbLogo.TabIndex = 24;
            this.pbLogo.TabStop = false;
            this.label3.AutoSize = true;
            this.label3.Font = new Font("宋体", 10f);
            this.label3.ForeColor = Color.Black;
            this.label3.Location = new Point(37, 17);
            this.label3.Name = "label3";
            this.label3.Size = new Size(42, 14);
            this.label3.TabIndex = 23;
            this.label3.Text = "e签宝";
            this.pBtn_Close.BackgroundImage = (Image)resources.GetObject("pBtn_Close.BackgroundImage");
            this.pBtn_Close.Location = new Point(290, 10);
            this.pBtn_Close.Name = "pBtn_Close";
            this.pBtn_Close.Size = new Size(21, 22);
            this.pBtn_Close.TabIndex = 22;
            this.pBtn_Close.TabStop = false;
            this.pBtn_Close.Click += new EventHandler(this.pBtn_Close_Click);
            this.pb_QRCode.Location = new Point(67, 94);
            this.pb_QRCode.Name = "pb_QRCode";
            this.pb_QRCode.Size = new Size(174, 165);
            this.pb_QRCode.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pb_QRCode.TabIndex = 21;
            this.pb_QRCode.TabStop = false;
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(321, 342);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.lb_ShowInfo);
            base.Controls.Add(this.label4);
            base.Controls.Add(this.pbLogo);
            base.Controls.Add(this.label3);
            base.Controls.Add(this.pBtn_Close);
            base.Controls.Add(this.pb_QRCode);
            this.FormBorderStyle = FormBorderStyle.None;
            base.Name = "QRLogin";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "QRLogin";
            ((ISupportInitialize)this.pbLogo).EndInit();
            ((ISupportInitialize)this.pBtn_Close).EndInit();
            ((ISupportInitialize)this.pb_QRCode).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
