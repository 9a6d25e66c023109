/*
 * Hosts a PDF ActiveX control in a borderless, maximized form and finds a signature add-in among
 * the control's COM add-ins, keeping it in m_Sig. The constructor hides or shows toolbars and
 * tools. OpenFile records the path and switches the signing tools on or off. Adding, deleting or
 * changing a signature saves the active document through Save, which saves only when the add-in
 * reports an open document. CloseFile saves and then closes the document, and GetSealCount counts
 * signatures, opening the given file for the count if no document is open.
 */
#region

using System;
using System.Windows.Forms;
using DALMELIO.Framework;

#endregion

namespace DALMELIO.Signature.EvtaLin
{
    /// <summary>
    ///  密签器
    /// </summary>
    public partial class SignBrowser : Form
    {
        /// <summary>
        /// Path last passed to OpenFile; CloseFile resets it to empty only after a successful save
        /// and close.
        /// </summary>
        public string _CurrentFile = string.Empty;
        /// <summary>
        /// Late-bound add-in object, so each member call on it is resolved at run time and fails
        /// only when reached.
        /// </summary>
        public dynamic m_Sig;
        public object m_Fun;

        public SignBrowser()
        {
            InitializeComponent();
            try
            {
                // i holds the add-in count, taken once; the scan stops at the first add-in whose
                // ProgId matches.
                for (int i = axPDF2018.COMAddins.Count, j = 0; j < i; j++)
                {
                    if (("KingGrid.iWebPDF2015" == axPDF2018.COMAddins[j].ProgId))
                    {
                        this.m_Sig = axPDF2018.COMAddins[j].Object;
                        break;
                    }
                }
                // Still null means no add-in matched; the exception thrown here is caught just
                // below and rewrapped.
                if ((this.m_Sig == null))
                {
                    throw new Exception("将无法使用！请确保已成功安装驱动程序");
                }
            }
            catch (Exception e)
                {
                    // Every load failure, including a missing add-in, becomes one exception whose
                    // message is prefixed, so a constructed form always has m_Sig set.
                    throw new Exception("广联达移动CA签章组件加载失败：" + e.Message);
                }
            m_Sig.SignatureMode = 0;
            m_Sig.SetSignatureParam("ScanSigType", "10", "");
            int toolBarCount = axPDF2018.CommandBars.Count;
            // In the first toolbar named DigitalSignature, hides one seal button and shows
            // another, then stops.
            for (int i= 0; i < toolBarCount; i++)
            {
                if ("DigitalSignature" == axPDF2018.CommandBars[i].Name)
                {
                    int count = axPDF2018.CommandBars[i].Controls.Count;
                    for (int j= 0; j < count; j++)
                    {
                        if ("KG_ADD_Pre_Seal" == axPDF2018.CommandBars[i].Controls[j].Name)
                        {
                            axPDF2018.CommandBars[i].Controls[j].Visible = false;
                        }

                        if ("KG_ADD_Phone_Seal" == axPDF2018.CommandBars[i].Controls[j].Name)
                        {
                            axPDF2018.CommandBars[i].Controls[j].Visible = true;
                        }
                    }
                    break;
                }
            }
            m_Sig.ShowMenus = false;
            // Mode 2 applies to a semicolon-separated list of tool names; OpenFile repeats this
            // call when signing is on.
            m_Sig.EnableTools("打开文档;保存文档;全部保存;文本工具;电子签章;手写签名;UKey签章", 2);
            m_Sig.ShowPostil = false;


            axPDF2018.Options.TabBarVisible = false;
            int itemCount = axPDF2018.CommandBars.Count;
            // Hides only the first toolbar named Annots.
            for (var j = 0; j < itemCount; j++)
            {
                string name = axPDF2018.CommandBars[j].Name;
                if ("Annots" == name)
                {
                    axPDF2018.CommandBars[j].Visible = false;
                    break;                    
                }
            }
            m_Sig.ShowMarks = true;

            // Each signature change saves at once, so the file on disk follows what is shown.
            axPDF2018.OnAddSignature += AxSPApplication1_OnAddSignature;
            axPDF2018.OnDelSignature += AxSPApplication1_OnDelSignature;
            axPDF2018.OnModSignature += AxPDFReader1_OnModSignature;
        }

        private void AxSPApplication1_OnAddSignature(object sender,
            AxiStylePDF._ISPApplicationEvents_OnAddSignatureEvent e)
        {
            try
            {
                Save();
            }
            catch (Exception ex)
            {
                // Save errors are shown in a message box instead of passing back into the
                // control's event.
                MessageBox.Show(ex.Message);
            }
        }

        private void AxSPApplication1_OnDelSignature(object sender,
            AxiStylePDF._ISPApplicationEvents_OnDelSignatureEvent e)
        {
            try
            {
                Save();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void AxPDFReader1_OnModSignature(object sender,
            AxiStylePDF._ISPApplicationEvents_OnModSignatureEvent e)
        {
            try
            {
                Save();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        public void OpenFile(String filePath, bool sign, bool bookmark)
        {
            _CurrentFile = filePath;
            // Tool and signature visibility is set before the document opens.
            if (sign)
            {
                m_Sig.ShowTools = true;
                m_Sig.ShowSigns = true;
                m_Sig.EnableTools("打开文档;保存文档;全部保存;文本工具;电子签章;手写签名;UKey签章", 2);
            }
            else
            {
                m_Sig.ShowTools = false;
                m_Sig.ShowSigns = false;
            }

            this.axPDF2018.Documents.Open(filePath, Type.Missing, Type.Missing, Type.Missing);
            // Applied after opening, this overrides the mark setting from the constructor.
            m_Sig.ShowMarks = bookmark;
        }

        public void CloseFile()
        {
            try
            {
                // A failure here is logged and swallowed, and _CurrentFile then keeps the old
                // path.
                Save();
                m_Sig.WebClose();
                _CurrentFile = string.Empty;
            }
            catch (Exception e)
            {
                ServiceManager.LoggerFacade.Error(e);
            }
        }

        public void Save()
        {
            // When isOpen is not 1, Save does nothing.
            if (m_Sig.isOpen == 1) this.axPDF2018.Documents.ActiveDocument.Save(Type.Missing);
        }

        public void Print()
        {
        }

        public int GetSealCount(string file)
        {
            try
            {
                int num = 0;
                // With a document already open, its signatures are counted and the file argument
                // is ignored.
                if (m_Sig.isOpen == 1)
                {
                    num = m_Sig.SignatureCount();
                }
                else
                {
                    // Otherwise the file is opened, counted and closed. For example, with nothing
                    // open and a file holding 3 signatures, the method returns 3.
                    m_Sig.WebOpenLocalFile(file);
                    num = m_Sig.SignatureCount();
                    m_Sig.WebClose();
                }
                return num;
            }
            catch
            {
                // Any error returns 0, so 0 can mean no signatures or a failure.
                return 0;
            }
        }

        public void Quit()
        {
        }
    }
}
