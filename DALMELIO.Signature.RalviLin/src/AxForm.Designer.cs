using System;

namespace DALMELIO.Signature.RalviLin
{
    public class AxForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        AxControl m_axCtrl;
        
        public AxForm(string strProgId)
        {
            InitializeComponent(strProgId);
        }

        public AxControl AxControl
        {
            get
            {
                return m_axCtrl;
            }
        }  

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                if (components != null)
                    components.Dispose();
            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent(string strProgId)
        {     
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AxForm));     
            Type objType = Type.GetTypeFromProgID(strProgId, true);
            
            m_axCtrl = new AxControl(objType.GUID.ToString());
            ((System.ComponentModel.ISupportInitialize)m_axCtrl).BeginInit();
            this.SuspendLayout();
            // 
            // axCtrl
            // 
            m_axCtrl.Enabled = true;
            m_axCtrl.Name = "axCtrl";
            m_axCtrl.TabIndex = 0;
            this.Controls.Add(m_axCtrl);            
            // 
            // AxForm
            // 
            this.Name = "AxForm";

            ((System.ComponentModel.ISupportInitialize)m_axCtrl).EndInit();
            this.Resize += new EventHandler(AxForm_Resize);
            this.ResumeLayout(false);

            OnResize();
        }

        private void OnResize()
        {
            m_axCtrl.Width = this.Width;
            m_axCtrl.Height = this.Height;
        }

        private void AxForm_Resize(object sender, EventArgs e)
        {
            this.OnResize();
        }
        #endregion
    }
}
