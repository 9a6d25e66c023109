/*
 * Hosts a PDF ActiveX control in a borderless, maximized form and drives it through late-bound
 * add-in objects. The constructor builds the control, then InitArgs picks three add-ins by ProgId
 * and hides most of the viewer UI. OpenFile shows or hides the signing tools before opening a
 * file. Save, GetSealCount and CloseFile all use m_Fun and its isOpen flag, and Save runs after
 * each signature is added or deleted.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using static DALMELIO.Framework.ServiceManager;
using Win32Helper = DALMELIO.Framework.WinAPIHelper;

namespace DALMELIO.Signature.ZenvaRo
{
    public partial class SignBrowser : Form
    {
        private bool Fsign = false;
        /// <summary>
        /// These stay null until InitArgs finds an add-in with the matching ProgId, and every later
        /// call on m_Fun needs it set.
        /// </summary>
        public dynamic m_Hand;
        public dynamic m_Sig;
        public dynamic m_Fun;

        [DllImport("msvcr120.dll", EntryPoint = "_fpreset", CallingConvention = CallingConvention.Cdecl)]
        public static extern int _fpreset();

        /// <summary>
        /// Holds the path last given to OpenFile and is emptied by CloseFile.
        /// </summary>
        public string _CurrentFile = string.Empty;

        public SignBrowser()
        {
            try
            {
                InitializeComponent();
                // InitArgs reads the control's COMAddins, so it must run after InitializeComponent
                // has created the control.
                InitArgs();
                axPDF2018.OnAddSignature += axSPApplication1_OnAddSignature;
                axPDF2018.OnDelSignature += axSPApplication1_OnDelSignature;
                Load += SignBrowser_Load;
                // Reinitializes the C runtime floating-point state once the ActiveX control has
                // been created.
                _fpreset();
            }
            catch (Exception e)
            {
                // Any setup failure comes out as this one exception, including a missing add-in,
                // where m_Fun is still null when it is first used.
                throw new Exception("签章控件加载失败！请重新安装签章驱动程序!");
            }
        }

        void SignBrowser_Load(object sender, EventArgs e)
        {
            try
            {
                // Moves the window to the screen's top-left corner at its current size, with no
                // repaint.
                Win32Helper.MoveWindow(Handle, 0, 0, Width, Height, false);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        public void InitArgs()
        {
            // Every add-in is checked, so if two share a ProgId the later one is kept.
            for (int i = 0; i < axPDF2018.COMAddins.Count; i++)
            {
                if ("KingGrid.iWebPDF2015" == axPDF2018.COMAddins[i].ProgId)
                {
                    m_Sig = axPDF2018.COMAddins[i].Object;
                }
                else if ("KingGrid.Handwritting" == axPDF2018.COMAddins[i].ProgId)
                {
                    m_Hand = axPDF2018.COMAddins[i].Object;
                }
                else if ("KingGrid.iWebPDFFun" == axPDF2018.COMAddins[i].ProgId)
                {
                    m_Fun = axPDF2018.COMAddins[i].Object;
                }
            }
            m_Fun.ShowTools = false;
            m_Fun.ShowMenus = false;
            m_Fun.ShowState = false;
            m_Fun.ShowMarks = true;
            m_Fun.ShowTabBarVisible = false;

            //关闭文档浏览页面
            m_Fun.ShowDigitalSignature = 0;
            m_Fun.StartPageVisible = false;
            m_Fun.ShowTabCommandBar(2, false);
            m_Fun.ShowTabCommandBar(3, false);

            m_Fun.EnableTools("打开文档;保存文档;另存为;全部保存;打印文档;附注;打字机工具;高亮文本工具;删除线文本工具;下划线文本工具;箭头工具;线条工具;矩形工具;椭圆形工具;插入图片戳记;插入戳记模型;OFD签章;OFD批量验证;全文批阅;批阅选项;签章参数;手写签名;扫码签章", 2);
        }

        public void OpenFile(string filePath, bool sign)
        {
            this._CurrentFile = filePath;
            // With sign set, the tool and signature panels are shown and the tool list is applied
            // again; without it, both are hidden before the document opens.
            if (sign)
            {
                m_Fun.ShowTools = true;
                m_Fun.ShowSigns = true;
                m_Fun.EnableTools("打开文档;保存文档;另存为;全部保存;打印文档;附注;打字机工具;高亮文本工具;删除线文本工具;下划线文本工具;箭头工具;线条工具;矩形工具;椭圆形工具;插入图片戳记;插入戳记模型;OFD签章;OFD批量验证;全文批阅;批阅选项;签章参数;手写签名;扫码签章", 2);
            }
            else
            {
                m_Fun.ShowTools = false;
                m_Fun.ShowSigns = false;
            }
            // Type.Missing leaves the optional COM parameters at their defaults.
            axPDF2018.Documents.Open(filePath, System.Type.Missing, System.Type.Missing, System.Type.Missing);
        }

        public void Save()
        {
            // When no document is open, nothing is saved.
            if (m_Fun.isOpen == 1)
                axPDF2018.Documents.ActiveDocument.Save(Type.Missing);
        }

        private void SetView(bool sign)
        {
        }

        public int GetSealCount(string file)
        {
            try
            {
                int Count = 0;
                // When a document is open, the file argument is ignored and its signatures are
                // counted; otherwise the file is opened briefly just to count them. Any exception
                // returns 0.
                if (m_Fun.isOpen == 1)
                {
                    Count = m_Fun.SignatureCount();
                }
                else
                {
                    m_Fun.WebOpenLocalFile(file);
                    Count = m_Fun.SignatureCount();
                    m_Fun.WebClose();
                }
                return Count;
            }
            catch
            {
                return 0;
            }

        }

        public void CloseFile()
        {
            try
            {
                // Saving first writes pending signature changes before closing; errors are logged,
                // not thrown.
                this.Save();

                m_Fun.WebClose();
                _CurrentFile = string.Empty;
            }
            catch (Exception ex)
            {
                LoggerFacade.Error(ex);
            }
        }

        private void axSPApplication1_OnDelSignature(object sender, AxiStylePDF._ISPApplicationEvents_OnDelSignatureEvent e)
        {
            // Each signature deletion is saved at once.
            this.Save();
        }

        private void axSPApplication1_OnAddSignature(object sender, AxiStylePDF._ISPApplicationEvents_OnAddSignatureEvent e)
        {
            // Each added signature is saved at once.
            this.Save();
        }

        public void Print()
        {
        }

        public void Quit()
        {
        }
    }
}
