// Stand-in for the eSeals PDF seal control (AxeSealsPdfLib.AxCPdfViewClass, eSealsPdfLib; not served), for 003, which
// calls the control late-bound by name (load, save, hideMenu, showMenu, getSealNumsOfDocument, setUIProperties) on
// GetOcx(), as non-public instance members. It renders no pages: its window shows the document's name and seal count
// with a 盖章 (seal) button while the menus are shown, and a 保存 (save) button when the UI properties allow it. A
// seal is stamped into the PDF for real (SealedPdf, shared with the iWebPDF stand-in) and counted from the bytes.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using iStylePDF;
using Newtonsoft.Json;

namespace eSealsPdfLib
{
    public class CPdfViewClass
    {
        internal SealedPdf Document;
        internal bool MenuShown;
        internal Dictionary<string, bool> UI = new Dictionary<string, bool>();
        internal event Action Changed;

        internal void AddSeal()
        {
            if (Document == null) return;
            Document.AddSeal("电子签章");
            Changed?.Invoke();
        }

        void load(string path)
        {
            Document = SealedPdf.Open(path);
            Changed?.Invoke();
        }

        void save(string path) => Document?.SaveTo(path);

        void hideMenu()
        {
            MenuShown = false;
            Changed?.Invoke();
        }

        void showMenu()
        {
            MenuShown = true;
            Changed?.Invoke();
        }

        int getSealNumsOfDocument() => Document == null ? 0 : SealedPdf.CountSeals(Document.Data);

        void setUIProperties(string json)
        {
            UI = JsonConvert.DeserializeObject<Dictionary<string, bool>>(json);
            Changed?.Invoke();
        }
    }
}

namespace AxeSealsPdfLib
{
    public class AxCPdfViewClass : UserControl, ISupportInitialize
    {
        readonly eSealsPdfLib.CPdfViewClass control = new eSealsPdfLib.CPdfViewClass();
        readonly Button seal = new Button { Text = "盖章", AutoSize = true, Location = new Point(3, 3) };
        readonly Button save = new Button { Text = "保存", AutoSize = true, Location = new Point(90, 3) };
        readonly Label status = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };

        public AxCPdfViewClass()
        {
            seal.Click += (s, e) => control.AddSeal();
            save.Click += (s, e) => control.Document?.SaveTo(control.Document.Path);
            Controls.Add(seal);
            Controls.Add(save);
            Controls.Add(status);
            control.Changed += Show;
            Show();
        }

        public AxHost.State OcxState { get; set; }

        /// <summary>The control object, reached late-bound.</summary>
        public object GetOcx() => control;

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }

        new void Show()
        {
            bool open = control.Document != null;
            seal.Visible = open && control.MenuShown;
            save.Visible = open && (!control.UI.TryGetValue("enableToolBarSave", out var s) || s);
            status.Text = open ? string.Format("{0}  共{1}页  签章{2}个", control.Document.Path, control.Document.Pages, SealedPdf.CountSeals(control.Document.Data)) : "未打开文档";
        }
    }
}
