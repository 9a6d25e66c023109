// Stand-in for the iWebPDF seal control (AxiStylePDF.AxSPApplication, iStylePDF, DigitalSignatureAddinLib and the
// add-ins KingGrid.iWebPDF2015 / KingGrid.iWebPDFFun; not served), with the members 004, 012 and 020 call. It opens a
// PDF, shows its tools as buttons, places a seal when a seal tool or ShowSignDlg is used (SealedPdf), raises
// OnAddSignature, saves, and counts seals from the file alone. It renders no pages. HasHardKey answers as the run's
// setting says: environment variable IWEBPDF_HARDKEY=1 means a USB key is plugged in. Mono has no COM: when this
// control's initialization ends, the COM runtime stand-in activates the form's ActiveX wrappers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using iStylePDF;

namespace AxiStylePDF
{
    public class _ISPApplicationEvents_OnToolsClickEvent : EventArgs
    {
        public int nIndex;
        public _ISPApplicationEvents_OnToolsClickEvent(int nIndex) { this.nIndex = nIndex; }
    }

    public class _ISPApplicationEvents_OnAddSignatureEvent : EventArgs { }
    public class _ISPApplicationEvents_OnDelSignatureEvent : EventArgs { }
    public class _ISPApplicationEvents_OnModSignatureEvent : EventArgs { }

    public class AxSPApplication : UserControl, ISupportInitialize
    {
        /// <summary>Built-in tools that place a seal; they show with ShowTools and ShowSigns, as do the seal controls of the command bars.</summary>
        static readonly string[] SealTools = { "电子签章", "UKey签章", "扫码签章" };

        readonly FlowLayoutPanel toolbar = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 34 };
        readonly Label status = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
        internal SealedPdf Document;

        public AxSPApplication()
        {
            Addin = new DigitalSignatureAddinLib.SPDigitalSignature(this);
            COMAddins = new SPCOMAddins(Addin);
            Documents = new SPDocuments(this);
            Controls.Add(status);
            Controls.Add(toolbar);
            Refresh();
        }

        internal DigitalSignatureAddinLib.SPDigitalSignature Addin { get; }
        public AxHost.State OcxState { get; set; }
        public SPCOMAddins COMAddins { get; }
        public SPOptions Options { get; } = new SPOptions();
        public SPCommandBars CommandBars { get; } = new SPCommandBars();
        public SPDocuments Documents { get; }

        public event EventHandler<_ISPApplicationEvents_OnToolsClickEvent> OnToolsClick;
        public event EventHandler<_ISPApplicationEvents_OnAddSignatureEvent> OnAddSignature;
        public event EventHandler<_ISPApplicationEvents_OnDelSignatureEvent> OnDelSignature;
        public event EventHandler<_ISPApplicationEvents_OnModSignatureEvent> OnModSignature;

        void ISupportInitialize.BeginInit() { }

        void ISupportInitialize.EndInit()
        {
            if (Parent != null) ComRuntime.ActiveX.ActivateAll(TopLevelControl ?? Parent);
        }

        /// <summary>Places a seal on the open document and tells the listeners.</summary>
        internal void AddSeal()
        {
            if (Document == null) return;
            Document.AddSeal("电子签章");
            Refresh();
            OnAddSignature?.Invoke(this, new _ISPApplicationEvents_OnAddSignatureEvent());
        }

        public override void Refresh()
        {
            toolbar.Controls.Clear();
            bool signs = Addin.ShowTools && Addin.ShowSigns;
            var tools = SealTools.Where(t => signs && Addin.Enabled(t)).Select(t => Tool(t, AddSeal));
            var bars = CommandBars.Bars.Where(b => signs && b.Visible).SelectMany(b => b.Controls.Items).Where(c => c.Visible && c.Seal).Select(c => Tool(c.Caption, AddSeal));
            var user = Addin.UserTools.Where(t => t.Enabled && Addin.Enabled(t.Caption))
                .Select(t => Tool(t.Caption, () => OnToolsClick?.Invoke(this, new _ISPApplicationEvents_OnToolsClickEvent(t.Id))));
            toolbar.Controls.AddRange(tools.Concat(bars).Concat(user).ToArray());
            status.Text = Document == null ? "未打开文档" : string.Format("{0}  共{1}页  签章{2}个", Document.Path, Document.Pages, SealedPdf.CountSeals(Document.Data));
            base.Refresh();
        }

        Button Tool(string caption, Action click)
        {
            var b = new Button { Text = caption, AutoSize = true, Enabled = Document != null };
            b.Click += (s, e) => click();
            return b;
        }
    }

    public class SPCOMAddin
    {
        public string ProgId { get; internal set; }
        public object Object { get; internal set; }
    }

    /// <summary>The add-ins; the signature add-in answers under both of its ProgIds.</summary>
    public class SPCOMAddins
    {
        readonly List<SPCOMAddin> items;

        internal SPCOMAddins(object signature)
        {
            items = new List<SPCOMAddin>
            {
                new SPCOMAddin { ProgId = "KingGrid.iWebPDF2015", Object = signature },
                new SPCOMAddin { ProgId = "KingGrid.iWebPDFFun", Object = signature }
            };
        }

        public int Count => items.Count;
        public SPCOMAddin this[int index] => items[index];
        public SPCOMAddin this[string progId] => items.FirstOrDefault(a => a.ProgId == progId);
    }

    /// <summary>
    /// These options are only stored; nothing in this stub reads them, so the view never changes,
    /// while the real control applies them to its window.
    /// </summary>
    public class SPOptions
    {
        public bool TabBarVisible { get; set; } = true;
        public SPDocumentLayout DocumentsLayout { get; set; }
        public bool HistoryEnabled { get; set; } = true;
        public bool NavBarVisible { get; set; } = true;
    }

    public class SPCommandBarControl
    {
        public string Name { get; internal set; }
        internal string Caption;
        internal bool Seal;
        public bool Visible { get; set; }
    }

    public class SPCommandBarControls
    {
        internal readonly List<SPCommandBarControl> Items = new List<SPCommandBarControl>();
        public int Count => Items.Count;
        public SPCommandBarControl this[int index] => Items[index];
    }

    public class SPCommandBar
    {
        public string Name { get; internal set; }
        public bool Visible { get; set; } = true;
        public SPCommandBarControls Controls { get; } = new SPCommandBarControls();
    }

    public class SPCommandBars
    {
        internal readonly List<SPCommandBar> Bars = new List<SPCommandBar>();

        internal SPCommandBars()
        {
            var sign = new SPCommandBar { Name = "DigitalSignature" };
            sign.Controls.Items.Add(new SPCommandBarControl { Name = "KG_ADD_Pre_Seal", Caption = "预置签章", Seal = true, Visible = true });
            sign.Controls.Items.Add(new SPCommandBarControl { Name = "KG_ADD_Phone_Seal", Caption = "手机签章", Seal = true });
            Bars.Add(sign);
            Bars.Add(new SPCommandBar { Name = "Annots" });
        }

        public int Count => Bars.Count;
        public SPCommandBar this[int index] => Bars[index];
    }

    public class SPDocuments
    {
        readonly AxSPApplication app;
        internal SPDocuments(AxSPApplication app) { this.app = app; }

        public ISPDocument ActiveDocument => app.Document == null ? null : new SPDocument(app);

        public ISPDocument Open(string path, object password = null, object readOnly = null, object other = null)
        {
            app.Document = SealedPdf.Open(path);
            app.Refresh();
            return new SPDocument(app);
        }
    }
}

namespace iStylePDF
{
    public enum SPDocumentLayout
    {
        spDocumentLayout_Single,
        spDocumentLayout_Continuous
    }

    public interface ISPDocument
    {
        void Save(object options);
    }

    class SPDocument : ISPDocument
    {
        readonly AxiStylePDF.AxSPApplication app;
        public SPDocument(AxiStylePDF.AxSPApplication app) { this.app = app; }
        public void Save(object options) => app.Document.SaveTo(app.Document.Path);
    }
}

namespace DigitalSignatureAddinLib
{
    public interface ISPDigitalSignature
    {
        bool ShowMenus { get; set; }
        bool ShowSigns { get; set; }
        bool ShowPostil { get; set; }
        bool ShowMarks { get; set; }
        int CurPage { get; set; }
        int isOpen { get; }
        void AppendToolsEx(string id, string caption, string pngBase64);
        void EnableUserTools(string ids, bool enabled);
        void EnableTools(string names, int state);
        int WebOpenLocalFile(string path);
        int WebSaveLocalFile(string path);
        int WebClose();
        int SignatureCount();
        bool HasHardKey();
        void KGLogoutByiWebAuth();
        void ClearFieldByName();
        void SetFieldByName(string name, string value);
        void SetSignatureParam(string name, string value, string other);
        void ShowSignDlg(int mode);
    }

    /// <summary>The signature add-in (KingGrid.iWebPDF2015, also answering as KingGrid.iWebPDFFun).</summary>
    public class SPDigitalSignature : ISPDigitalSignature
    {
        internal class UserTool { public int Id; public string Caption; public bool Enabled; }

        readonly AxiStylePDF.AxSPApplication app;
        readonly HashSet<string> disabled = new HashSet<string>();
        readonly Dictionary<string, string> fields = new Dictionary<string, string>(), parameters = new Dictionary<string, string>();
        internal readonly List<UserTool> UserTools = new List<UserTool>();
        bool showTools = true, showSigns = true;

        internal SPDigitalSignature(AxiStylePDF.AxSPApplication app) { this.app = app; }

        internal bool Enabled(string name) => !disabled.Contains(name);

        public bool ShowTools { get => showTools; set { showTools = value; app.Refresh(); } }
        public bool ShowMenus { get; set; }
        /// <summary>Shows the seal tools (with ShowTools).</summary>
        public bool ShowSigns { get => showSigns; set { showSigns = value; app.Refresh(); } }
        /// <summary>
        /// Like ShowMenus above, these are only stored and change nothing on screen here, unlike
        /// ShowTools and ShowSigns, which rebuild the toolbar; the real add-in shows or hides its
        /// parts with them.
        /// </summary>
        public bool ShowPostil { get; set; }
        public bool ShowMarks { get; set; }
        public bool ShowState { get; set; }
        public bool ShowTabBarVisible { get; set; }
        public int ShowDigitalSignature { get; set; }
        public bool StartPageVisible { get; set; }
        public int SignatureMode { get; set; }

        public int CurPage
        {
            get => app.Document?.CurPage ?? 0;
            set { if (app.Document != null) app.Document.CurPage = value; }
        }

        public int isOpen => app.Document == null ? 0 : 1;

        public void AppendToolsEx(string id, string caption, string pngBase64)
        {
            UserTools.RemoveAll(t => t.Id == int.Parse(id));
            UserTools.Add(new UserTool { Id = int.Parse(id), Caption = caption });
            app.Refresh();
        }

        public void EnableUserTools(string ids, bool enabled)
        {
            foreach (var id in ids.Split(';'))
                foreach (var t in UserTools.Where(t => t.Id.ToString() == id)) t.Enabled = enabled;
            app.Refresh();
        }

        /// <summary>state 2 disables the named tools (names separated by ';'); any other state enables them.</summary>
        public void EnableTools(string names, int state)
        {
            foreach (var name in names.Split(';'))
                if (state == 2) disabled.Add(name); else disabled.Remove(name);
            app.Refresh();
        }

        /// <summary>
        /// The body is empty here, so no command bar is shown or hidden, while the real add-in
        /// toggles the tab command bar at that index.
        /// </summary>
        public void ShowTabCommandBar(int index, bool visible) { }

        public int WebOpenLocalFile(string path)
        {
            app.Document = SealedPdf.Open(path);
            app.Refresh();
            return 0;
        }

        /// <summary>0 when saved.</summary>
        public int WebSaveLocalFile(string path)
        {
            if (app.Document == null) return 1;
            app.Document.SaveTo(path);
            return 0;
        }

        /// <summary>Closes the document without saving; 0 when closed.</summary>
        public int WebClose()
        {
            app.Document = null;
            app.Refresh();
            return 0;
        }

        public int SignatureCount() => app.Document == null ? 0 : iStylePDF.SealedPdf.CountSeals(app.Document.Data);

        public bool HasHardKey() => Environment.GetEnvironmentVariable("IWEBPDF_HARDKEY") == "1";

        public void KGLogoutByiWebAuth() => fields.Clear();
        public void ClearFieldByName() => fields.Clear();
        public void SetFieldByName(string name, string value) => fields[name] = value;
        /// <summary>
        /// The third argument is dropped and the stored parameters are never read here, so they
        /// change no later seal, while the real add-in uses them when signing.
        /// </summary>
        public void SetSignatureParam(string name, string value, string other) => parameters[name] = value;

        /// <summary>The seal dialog: places the seal at once.</summary>
        public void ShowSignDlg(int mode) => app.AddSeal();
    }
}
