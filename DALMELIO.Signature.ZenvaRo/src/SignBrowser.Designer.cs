namespace DALMELIO.Signature.ZenvaRo
{
    partial class SignBrowser
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SignBrowser));
            this.axPDF2018 = new AxiStylePDF.AxSPApplication();
            ((System.ComponentModel.ISupportInitialize)(this.axPDF2018)).BeginInit();
            this.SuspendLayout();
            // 
            // axPDF2018
            // 
            this.axPDF2018.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axPDF2018.Enabled = true;
            this.axPDF2018.Location = new System.Drawing.Point(0, 0);
            this.axPDF2018.Name = "axPDF2018";
            this.axPDF2018.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axPDF2018.OcxState")));
            this.axPDF2018.Size = new System.Drawing.Size(806, 446);
            this.axPDF2018.TabIndex = 0;
            // 
            // SignBrowser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(806, 446);
            this.Controls.Add(this.axPDF2018);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SignBrowser";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "SignBrowser";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.SignBrowser_Load);
            ((System.ComponentModel.ISupportInitialize)(this.axPDF2018)).EndInit();
            this.ResumeLayout(false);
        }

        private AxiStylePDF.AxSPApplication axPDF2018;
    }
}
