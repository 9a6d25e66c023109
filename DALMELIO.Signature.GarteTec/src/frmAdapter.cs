/*
 * Borderless form filled by a docked panel whose native window handle and size are exposed to
 * callers, with a framework picture button anchored top-right that opens the CA selection through
 * SignatureService.ShowSelect.
 */
using DALMELIO.Framework;

namespace DALMELIO.Signature.GarteTec
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class frmAdapter : Form
    {
        private Panel pnl_Main;
        private DALMELIO.Framework.PicButton pBtn_Change;
        private IContainer components = null;

        /// <summary>
        /// Reading Handle creates the panel's window if it does not exist yet.
        /// </summary>
        public IntPtr SignHandle { get => this.pnl_Main.Handle; }
        public Size SignSize { get => this.pnl_Main.Size; }

        public frmAdapter()
        {
            this.InitializeComponent();
        }

        private void pBtn_Change_Click(object sender, EventArgs e)
        {
            SignatureService.ShowSelect();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAdapter));
            this.pnl_Main = new System.Windows.Forms.Panel();
            this.pBtn_Change = new DALMELIO.Framework.PicButton();
            this.SuspendLayout();
            // 
            // pnl_Main
            // 
            this.pnl_Main.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnl_Main.Location = new System.Drawing.Point(0, 0);
            this.pnl_Main.Name = "pnl_Main";
            this.pnl_Main.Size = new System.Drawing.Size(284, 262);
            this.pnl_Main.TabIndex = 0;
            this.pBtn_Change.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.pBtn_Change.BackColor = System.Drawing.Color.Transparent;
            this.pBtn_Change.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pBtn_Change.BackgroundImage")));
            this.pBtn_Change.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pBtn_Change.BtnText = "切换签章方式";
            this.pBtn_Change.Location = new System.Drawing.Point(170, 3);
            this.pBtn_Change.Name = "pBtn_Change";
            this.pBtn_Change.Size = new System.Drawing.Size(110, 34);
            this.pBtn_Change.TabIndex = 13;
            this.pBtn_Change.Click += new System.EventHandler(this.pBtn_Change_Click);
            // 
            // frmAdapter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Controls.Add(this.pBtn_Change);
            this.Controls.Add(this.pnl_Main);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmAdapter";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "frmAdapter";
            this.ResumeLayout(false);
        }
    }

}
