using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AxiStylePDF;
using DALMELIO.Framework;

namespace DALMELIO.Signature.EvtaLin
{
    partial class SignBrowser
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private IContainer components = null;

        private AxSPApplication axPDF2018;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SignBrowser));
            axPDF2018=new AxSPApplication();
            ((System.ComponentModel.ISupportInitialize)(axPDF2018)).BeginInit();
            this.SuspendLayout();
            // 
            // axPDF2018
            // 
            axPDF2018.Dock = System.Windows.Forms.DockStyle.Fill;
            axPDF2018.Enabled = true;
            axPDF2018.Location = new System.Drawing.Point(0, 0);
            axPDF2018.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            axPDF2018.Name = "axPDF2018";
            axPDF2018.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axPDF2018.OcxState")));
            axPDF2018.Size = new System.Drawing.Size(1365, 891);
            axPDF2018.TabIndex = 0;
            
            // 
            // SignBrowser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1365, 891);
            this.Controls.Add(axPDF2018);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "SignBrowser";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Form1";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            ((System.ComponentModel.ISupportInitialize)(axPDF2018)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
