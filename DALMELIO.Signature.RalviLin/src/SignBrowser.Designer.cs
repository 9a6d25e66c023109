namespace DALMELIO.Signature.RalviLin
{
    partial class SignBrowser
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SignBrowser));
            this.axCPdfViewClass1 = new AxeSealsPdfLib.AxCPdfViewClass();
            ((System.ComponentModel.ISupportInitialize)(this.axCPdfViewClass1)).BeginInit();
            this.SuspendLayout();
            // 
            // axCPdfViewClass1
            // 
            this.axCPdfViewClass1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axCPdfViewClass1.Enabled = true;
            this.axCPdfViewClass1.Location = new System.Drawing.Point(0, 0);
            this.axCPdfViewClass1.Name = "axCPdfViewClass1";
            this.axCPdfViewClass1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axCPdfViewClass1.OcxState")));
            this.axCPdfViewClass1.Size = new System.Drawing.Size(284, 261);
            this.axCPdfViewClass1.TabIndex = 0;
            // 
            // SignBrowser
            // 
            this.ClientSize = new System.Drawing.Size(284, 261);
            this.Controls.Add(this.axCPdfViewClass1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SignBrowser";
            this.Load += new System.EventHandler(this.SignBrowser_Load);
            ((System.ComponentModel.ISupportInitialize)(this.axCPdfViewClass1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private AxeSealsPdfLib.AxCPdfViewClass axCPdfViewClass1;
    }
}
