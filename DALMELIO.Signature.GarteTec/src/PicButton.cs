/*
 * Picture-only button: a UserControl that swaps its BackgroundImage between keyed images of an
 * ImageList as the pointer enters, leaves, presses and releases, and shows a separate image while
 * disabled. The mouse handlers do nothing when disabled, so the disabled image stays until
 * EnabledChanged restores the default one. InitializeComponent loads a built-in four-image list
 * and wires the handlers; assigning ImageList replaces that list, and lookups still go by the same
 * key names.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DALMELIO.Signature.GarteTec
{
    public class PicButton : UserControl
    {
        public ImageList imgs;
        private IContainer components = null;

        public PicButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shares its backing with the public imgs field, so either path swaps the list every
        /// handler reads.
        /// </summary>
        public ImageList ImageList
        {
            get { return imgs; }
            set { imgs = value; }
        }

        private void PicButton_MouseLeave(object sender, EventArgs e)
        {
            if (this.Enabled)
                this.BackgroundImage = imgs.Images["default.png"];
        }

        private void PicButton_MouseDown(object sender, MouseEventArgs e)
        {
            if (this.Enabled)
                this.BackgroundImage = imgs.Images["click.png"];
        }

        private void PicButton_MouseUp(object sender, MouseEventArgs e)
        {
            if (this.Enabled)
                this.BackgroundImage = imgs.Images["default.png"];
        }

        private void PicButton_EnabledChanged(object sender, EventArgs e)
        {
            if (this.Enabled)
                this.BackgroundImage = imgs.Images["default.png"];
            else
                this.BackgroundImage = imgs.Images["forbidden.png"];
        }


        private void PicButton_MouseEnter(object sender, EventArgs e)
        {
            if (this.Enabled)
                this.BackgroundImage = imgs.Images["hover.png"];
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PicButton));
            this.imgs = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // imgs
            // 
            this.imgs.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgs.ImageStream")));
            this.imgs.TransparentColor = System.Drawing.Color.Transparent;
            this.imgs.Images.SetKeyName(0, "default.png");
            this.imgs.Images.SetKeyName(1, "hover.png");
            this.imgs.Images.SetKeyName(2, "click.png");
            this.imgs.Images.SetKeyName(3, "forbidden.png");
            // 
            // PicButton
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.Name = "PicButton";
            this.Size = new System.Drawing.Size(88, 34);
            this.EnabledChanged += new System.EventHandler(this.PicButton_EnabledChanged);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PicButton_MouseDown);
            this.MouseEnter += new System.EventHandler(this.PicButton_MouseEnter);
            this.MouseLeave += new System.EventHandler(this.PicButton_MouseLeave);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PicButton_MouseUp);
            this.ResumeLayout(false);
        }
    }
}
