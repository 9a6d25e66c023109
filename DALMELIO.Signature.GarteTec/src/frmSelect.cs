/*
 * Borderless, topmost dialog offering seven picture tiles, one per CA option, plus a close tile.
 * Each option's click handler passes a fixed name to SignatureService.ChangeSignature. On success
 * it sets DialogResult.OK and closes; on an exception it logs, shows the message and stays open so
 * another option can be tried. The close tile returns Cancel without calling the service. WndProc
 * turns presses on empty client area into caption hits so the frameless window can still be
 * dragged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using DALMELIO.Framework;
using System.Security.Cryptography;

namespace DALMELIO.Signature.GarteTec
{
    public class frmSelect : Form
    {
        /// <summary>
        /// Win32 hit-test message and its client and caption results, used by WndProc.
        /// </summary>
        const int WM_NCHITTEST = 0x84;
        const int HTCLIENT = 0x01;
        const int HTCAPTION = 0x02;

        private PicButton pBtn_VALLEMEX;
        private PicButton pBtn_BraletorSW;
        private ImageList imgs_BraletorSW;
        private ImageList imgs_VALLEMEX;
        private ImageList imgs_Telphone;
        private PicButton pBtn_Telphone;
        private Label label1;
        private Panel panel1;
        private PicButton pic_close;
        private ImageList imgs_Close;
        /// <summary>
        /// panel2 to panel5 are one-pixel gray strips docked to the four edges, drawing the frame
        /// the borderless form lacks.
        /// </summary>
        private Panel panel2;
        private Panel panel3;
        private Panel panel4;
        private Panel panel5;
        private PicButton pBtn_ESign;
        private ImageList imags_Esign;
        private ImageList imags_RalviLin;
        private PicButton pBtn_RalviLin;
        private ImageList imags_MobileEsign;
        private PicButton pBtn_LiaoNingChaoyang;
        private ImageList imags_LiaoningChaoyang;
        private PicButton pBtn_MobileESign;
        /// <summary>
        /// Owns the ImageLists, so Dispose releases them together with the form.
        /// </summary>
        private IContainer components = null;

        public frmSelect()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// DialogResult and Close run only after ChangeSignature returns; if it throws, both are
        /// skipped and the dialog stays open.
        /// </summary>
        private void pBtn_VALLEMEX_Click(object sender, EventArgs e)
        {
            try
            {
                SignatureService.ChangeSignature("瑞术CA");
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                ServiceManager.LogError(ex);
                MessageBox.Show(ex.Message);
            }
        }

        private void pBtn_Telphone_Click(object sender, EventArgs e)
        {
            try
            {
                SignatureService.ChangeSignature("瑞术移动CA");
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                ServiceManager.LogError(ex);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Wired to the pBtn_BraletorSW tile in InitializeComponent, although the handler name
        /// differs.
        /// </summary>
        private void pBtn_BraletorCA_Click(object sender, EventArgs e)
        {
            try
            {
                SignatureService.ChangeSignature("广联达移动CA");
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                ServiceManager.LogError(ex);
                MessageBox.Show(ex.Message);
            }
        }

        private void pBtn_ESign_Click(object sender, EventArgs e)
        {
            try
            {
                SignatureService.ChangeSignature("E签宝CA");
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                ServiceManager.LogError(ex);
                MessageBox.Show(ex.Message);
            }
        }

        private void pBtn_RalviLin_Click(object sender, EventArgs e)
        {
            try
            {
                SignatureService.ChangeSignature("新疆CA");
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                ServiceManager.LogError(ex);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Wired to pBtn_LiaoNingChaoyang; the handler and the field are capitalised differently.
        /// </summary>
        private void pBtn_LiaoningChaoyang_Click(object sender, EventArgs e)
        {
            try
            {
                SignatureService.ChangeSignature("辽宁网联CA");
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                ServiceManager.LogError(ex);
                MessageBox.Show(ex.Message);
            }
        }

        private void pBtn_MobileESign_Click(object sender, EventArgs e)
        {
            try
            {
                SignatureService.ChangeSignature("E签宝移动CA");
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                ServiceManager.LogError(ex);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Cancel lets the caller tell a plain close apart from a successful choice.
        /// </summary>
        private void pBtn_Close_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Base processing computes the real hit result first, and only HTCLIENT is changed to
        /// HTCAPTION, so other results pass through. Child controls are separate windows with their
        /// own hit-testing, so the tiles keep receiving clicks.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_NCHITTEST:
                    base.WndProc(ref m);
                    if ((int)m.Result == HTCLIENT)
                        m.Result = (IntPtr)HTCAPTION;
                    // Returning here stops the second base call below from recomputing and
                    // overwriting the altered result.
                    return;
            }
            base.WndProc(ref m);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each tile gets its own ImageList, with keys set in varying order; PicButton looks images
        /// up by key, so the order does not matter. Some lists set three keys and others also set
        /// forbidden.png, which is read only when a tile is disabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSelect));
            this.imgs_BraletorSW = new System.Windows.Forms.ImageList(this.components);
            this.imgs_VALLEMEX = new System.Windows.Forms.ImageList(this.components);
            this.imgs_Telphone = new System.Windows.Forms.ImageList(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.imgs_Close = new System.Windows.Forms.ImageList(this.components);
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.imags_Esign = new System.Windows.Forms.ImageList(this.components);
            this.imags_RalviLin = new System.Windows.Forms.ImageList(this.components);
            this.imags_MobileEsign = new System.Windows.Forms.ImageList(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.pBtn_RalviLin = new DALMELIO.Signature.GarteTec.PicButton();
            this.pBtn_ESign = new DALMELIO.Signature.GarteTec.PicButton();
            this.pic_close = new DALMELIO.Signature.GarteTec.PicButton();
            this.pBtn_Telphone = new DALMELIO.Signature.GarteTec.PicButton();
            this.pBtn_BraletorSW = new DALMELIO.Signature.GarteTec.PicButton();
            this.pBtn_VALLEMEX = new DALMELIO.Signature.GarteTec.PicButton();
            this.pBtn_LiaoNingChaoyang = new DALMELIO.Signature.GarteTec.PicButton();
            this.imags_LiaoningChaoyang = new System.Windows.Forms.ImageList(this.components);
            this.pBtn_MobileESign = new DALMELIO.Signature.GarteTec.PicButton();
            this.SuspendLayout();
            // 
            // imgs_BraletorSW
            // 
            this.imgs_BraletorSW.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgs_BraletorSW.ImageStream")));
            this.imgs_BraletorSW.TransparentColor = System.Drawing.Color.Transparent;
            this.imgs_BraletorSW.Images.SetKeyName(0, "click.png");
            this.imgs_BraletorSW.Images.SetKeyName(1, "hover.png");
            this.imgs_BraletorSW.Images.SetKeyName(2, "default.png");
            // 
            // imgs_VALLEMEX
            // 
            this.imgs_VALLEMEX.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgs_VALLEMEX.ImageStream")));
            this.imgs_VALLEMEX.TransparentColor = System.Drawing.Color.Transparent;
            this.imgs_VALLEMEX.Images.SetKeyName(0, "click.png");
            this.imgs_VALLEMEX.Images.SetKeyName(1, "hover.png");
            this.imgs_VALLEMEX.Images.SetKeyName(2, "default.png");
            // 
            // imgs_Telphone
            // 
            this.imgs_Telphone.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgs_Telphone.ImageStream")));
            this.imgs_Telphone.TransparentColor = System.Drawing.Color.Transparent;
            this.imgs_Telphone.Images.SetKeyName(0, "click.png");
            this.imgs_Telphone.Images.SetKeyName(1, "hover.png");
            this.imgs_Telphone.Images.SetKeyName(2, "default.png");
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Font = new System.Drawing.Font("微软雅黑", 13F);
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Location = new System.Drawing.Point(1, 1);
            this.label1.Name = "label1";
            this.label1.Padding = new System.Windows.Forms.Padding(15);
            this.label1.Size = new System.Drawing.Size(173, 54);
            this.label1.TabIndex = 4;
            this.label1.Text = "请选择CA方式：";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // imgs_Close
            // 
            this.imgs_Close.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgs_Close.ImageStream")));
            this.imgs_Close.TransparentColor = System.Drawing.Color.Transparent;
            this.imgs_Close.Images.SetKeyName(0, "default.png");
            this.imgs_Close.Images.SetKeyName(1, "hover.png");
            this.imgs_Close.Images.SetKeyName(2, "click.png");
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Gray;
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.ForeColor = System.Drawing.Color.Black;
            this.panel2.Location = new System.Drawing.Point(1, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(855, 1);
            this.panel2.TabIndex = 7;
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.Gray;
            this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel3.ForeColor = System.Drawing.Color.Black;
            this.panel3.Location = new System.Drawing.Point(1, 506);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(855, 1);
            this.panel3.TabIndex = 8;
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.Gray;
            this.panel4.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel4.ForeColor = System.Drawing.Color.Black;
            this.panel4.Location = new System.Drawing.Point(0, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(1, 507);
            this.panel4.TabIndex = 9;
            // 
            // panel5
            // 
            this.panel5.BackColor = System.Drawing.Color.Gray;
            this.panel5.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel5.ForeColor = System.Drawing.Color.Black;
            this.panel5.Location = new System.Drawing.Point(856, 0);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(1, 507);
            this.panel5.TabIndex = 10;
            // 
            // imags_Esign
            // 
            this.imags_Esign.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imags_Esign.ImageStream")));
            this.imags_Esign.TransparentColor = System.Drawing.Color.Transparent;
            this.imags_Esign.Images.SetKeyName(0, "click.png");
            this.imags_Esign.Images.SetKeyName(1, "hover.png");
            this.imags_Esign.Images.SetKeyName(2, "default.png");
            this.imags_Esign.Images.SetKeyName(3, "forbidden.png");
            // 
            // imags_RalviLin
            // 
            this.imags_RalviLin.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imags_RalviLin.ImageStream")));
            this.imags_RalviLin.TransparentColor = System.Drawing.Color.Transparent;
            this.imags_RalviLin.Images.SetKeyName(0, "click.png");
            this.imags_RalviLin.Images.SetKeyName(1, "hover.png");
            this.imags_RalviLin.Images.SetKeyName(2, "default.png");
            this.imags_RalviLin.Images.SetKeyName(3, "forbidden.png");
            // 
            // imags_MobileEsign
            // 
            this.imags_MobileEsign.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imags_MobileEsign.ImageStream")));
            this.imags_MobileEsign.TransparentColor = System.Drawing.Color.Transparent;
            this.imags_MobileEsign.Images.SetKeyName(0, "click.png");
            this.imags_MobileEsign.Images.SetKeyName(1, "default.png");
            this.imags_MobileEsign.Images.SetKeyName(2, "hover.png");
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel1.BackgroundImage")));
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.ForeColor = System.Drawing.Color.Black;
            this.panel1.Location = new System.Drawing.Point(1, 55);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(855, 3);
            this.panel1.TabIndex = 5;
            // 
            // pBtn_RalviLin
            // 
            this.pBtn_RalviLin.BackColor = System.Drawing.Color.White;
            this.pBtn_RalviLin.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pBtn_RalviLin.BackgroundImage")));
            this.pBtn_RalviLin.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pBtn_RalviLin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pBtn_RalviLin.ImageList = this.imags_RalviLin;
            this.pBtn_RalviLin.Location = new System.Drawing.Point(230, 301);
            this.pBtn_RalviLin.Margin = new System.Windows.Forms.Padding(4);
            this.pBtn_RalviLin.Name = "pBtn_RalviLin";
            this.pBtn_RalviLin.Size = new System.Drawing.Size(192, 192);
            this.pBtn_RalviLin.TabIndex = 12;
            this.pBtn_RalviLin.Click += new System.EventHandler(this.pBtn_RalviLin_Click);
            // 
            // pBtn_ESign
            // 
            this.pBtn_ESign.BackColor = System.Drawing.Color.White;
            this.pBtn_ESign.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pBtn_ESign.BackgroundImage")));
            this.pBtn_ESign.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pBtn_ESign.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pBtn_ESign.ImageList = this.imags_Esign;
            this.pBtn_ESign.Location = new System.Drawing.Point(30, 301);
            this.pBtn_ESign.Margin = new System.Windows.Forms.Padding(4);
            this.pBtn_ESign.Name = "pBtn_ESign";
            this.pBtn_ESign.Size = new System.Drawing.Size(192, 192);
            this.pBtn_ESign.TabIndex = 11;
            this.pBtn_ESign.Click += new System.EventHandler(this.pBtn_ESign_Click);
            // 
            // pic_close
            // 
            this.pic_close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pic_close.BackColor = System.Drawing.Color.White;
            this.pic_close.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pic_close.BackgroundImage")));
            this.pic_close.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pic_close.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pic_close.ImageList = this.imgs_Close;
            this.pic_close.Location = new System.Drawing.Point(816, 16);
            this.pic_close.Margin = new System.Windows.Forms.Padding(4);
            this.pic_close.Name = "pic_close";
            this.pic_close.Size = new System.Drawing.Size(24, 24);
            this.pic_close.TabIndex = 6;
            this.pic_close.Click += new System.EventHandler(this.pBtn_Close_Click);
            // 
            // pBtn_Telphone
            // 
            this.pBtn_Telphone.BackColor = System.Drawing.Color.White;
            this.pBtn_Telphone.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pBtn_Telphone.BackgroundImage")));
            this.pBtn_Telphone.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pBtn_Telphone.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pBtn_Telphone.ImageList = this.imgs_Telphone;
            this.pBtn_Telphone.Location = new System.Drawing.Point(230, 101);
            this.pBtn_Telphone.Margin = new System.Windows.Forms.Padding(4);
            this.pBtn_Telphone.Name = "pBtn_Telphone";
            this.pBtn_Telphone.Size = new System.Drawing.Size(192, 192);
            this.pBtn_Telphone.TabIndex = 3;
            this.pBtn_Telphone.Click += new System.EventHandler(this.pBtn_Telphone_Click);
            // 
            // pBtn_BraletorSW
            // 
            this.pBtn_BraletorSW.BackColor = System.Drawing.Color.White;
            this.pBtn_BraletorSW.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pBtn_BraletorSW.BackgroundImage")));
            this.pBtn_BraletorSW.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pBtn_BraletorSW.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pBtn_BraletorSW.ImageList = this.imgs_BraletorSW;
            this.pBtn_BraletorSW.Location = new System.Drawing.Point(430, 101);
            this.pBtn_BraletorSW.Margin = new System.Windows.Forms.Padding(4);
            this.pBtn_BraletorSW.Name = "pBtn_BraletorSW";
            this.pBtn_BraletorSW.Size = new System.Drawing.Size(192, 192);
            this.pBtn_BraletorSW.TabIndex = 2;
            this.pBtn_BraletorSW.Click += new System.EventHandler(this.pBtn_BraletorCA_Click);
            // 
            // pBtn_VALLEMEX
            // 
            this.pBtn_VALLEMEX.BackColor = System.Drawing.Color.White;
            this.pBtn_VALLEMEX.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pBtn_VALLEMEX.BackgroundImage")));
            this.pBtn_VALLEMEX.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pBtn_VALLEMEX.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pBtn_VALLEMEX.ImageList = this.imgs_VALLEMEX;
            this.pBtn_VALLEMEX.Location = new System.Drawing.Point(30, 101);
            this.pBtn_VALLEMEX.Margin = new System.Windows.Forms.Padding(4);
            this.pBtn_VALLEMEX.Name = "pBtn_VALLEMEX";
            this.pBtn_VALLEMEX.Size = new System.Drawing.Size(192, 192);
            this.pBtn_VALLEMEX.TabIndex = 1;
            this.pBtn_VALLEMEX.Click += new System.EventHandler(this.pBtn_VALLEMEX_Click);
            // 
            // pBtn_LiaoNingChaoyang
            // 
            this.pBtn_LiaoNingChaoyang.BackColor = System.Drawing.Color.White;
            this.pBtn_LiaoNingChaoyang.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pBtn_LiaoNingChaoyang.BackgroundImage")));
            this.pBtn_LiaoNingChaoyang.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pBtn_LiaoNingChaoyang.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pBtn_LiaoNingChaoyang.ImageList = this.imags_LiaoningChaoyang;
            this.pBtn_LiaoNingChaoyang.Location = new System.Drawing.Point(430, 301);
            this.pBtn_LiaoNingChaoyang.Margin = new System.Windows.Forms.Padding(4);
            this.pBtn_LiaoNingChaoyang.Name = "pBtn_LiaoNingChaoyang";
            this.pBtn_LiaoNingChaoyang.Size = new System.Drawing.Size(192, 192);
            this.pBtn_LiaoNingChaoyang.TabIndex = 13;
            this.pBtn_LiaoNingChaoyang.Click += new System.EventHandler(this.pBtn_LiaoningChaoyang_Click);
            // 
            // imags_LiaoningChaoyang
            // 
            this.imags_LiaoningChaoyang.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imags_LiaoningChaoyang.ImageStream")));
            this.imags_LiaoningChaoyang.TransparentColor = System.Drawing.Color.Transparent;
            this.imags_LiaoningChaoyang.Images.SetKeyName(0, "click.png");
            this.imags_LiaoningChaoyang.Images.SetKeyName(1, "hover.png");
            this.imags_LiaoningChaoyang.Images.SetKeyName(2, "default.png");
            this.imags_LiaoningChaoyang.Images.SetKeyName(3, "forbidden.png");
            // 
            // pBtn_MobileESign
            // 
            this.pBtn_MobileESign.BackColor = System.Drawing.Color.White;
            this.pBtn_MobileESign.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pBtn_MobileESign.BackgroundImage")));
            this.pBtn_MobileESign.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pBtn_MobileESign.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pBtn_MobileESign.ImageList = this.imags_MobileEsign;
            this.pBtn_MobileESign.Location = new System.Drawing.Point(621, 101);
            this.pBtn_MobileESign.Margin = new System.Windows.Forms.Padding(4);
            this.pBtn_MobileESign.Name = "pBtn_MobileESign";
            this.pBtn_MobileESign.Size = new System.Drawing.Size(192, 192);
            this.pBtn_MobileESign.TabIndex = 14;
            this.pBtn_MobileESign.Click += new System.EventHandler(this.pBtn_MobileESign_Click);
            // 
            // frmSelect
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(857, 507);
            this.Controls.Add(this.pBtn_MobileESign);
            this.Controls.Add(this.pBtn_LiaoNingChaoyang);
            this.Controls.Add(this.pBtn_RalviLin);
            this.Controls.Add(this.pBtn_ESign);
            this.Controls.Add(this.pic_close);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pBtn_Telphone);
            this.Controls.Add(this.pBtn_BraletorSW);
            this.Controls.Add(this.pBtn_VALLEMEX);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.panel5);
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmSelect";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "frmSelect";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
