using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Xml.Linq;

namespace DALMELIO.ComnBidderV5.Report
{
    /// <summary>
    /// A paragraph read from a Text element. Its text is evaluated against the data of the block it
    /// stands in; FontSize, Bold and Align set how it looks.
    /// </summary>
    class TextSimple : ITextItem
    {
        public IReport Report { get; set; }
        public TextSimple(XElement reportItem, IReport report)
        {
            this.Report = report;
            _XMLConfig = reportItem;
            Text = reportItem.Value;
            if (reportItem.Attribute("Visible") != null)
            {
                Visible = reportItem.Attribute("Visible").Value;
            }
            FontSize = reportItem.Attribute("FontSize") != null ? (float)reportItem.Attribute("FontSize").Value.ToSafeDouble() : 10.5f;
            Bold = reportItem.Attribute("Bold") != null && reportItem.Attribute("Bold").Value.ToSafeBoolean(false);
            Align = reportItem.Attribute("Align") != null ? reportItem.Attribute("Align").Value : "Left";
        }
        public string Outline { set; get; }
        public PdfOutline ParentOutline { get; set; }

        public string Text { get; set; }
        public float FontSize { get; set; }
        public bool Bold { get; set; }
        public string Align { get; set; }
        public string TagName { get; set; }
        public string DataSourceStr { get; set; }
        public IDataSource ParentDataSource { get; set; }

        private string _name = "Text";
        public string Name
        {
            set { _name = value; }
            get { return _name; }
        }

        public string Visible { get; set; }

        private XElement _XMLConfig;
        public XElement XMLConfig
        {
            get { return _XMLConfig; }
            set { _XMLConfig = value; }
        }

        public void GetPDFElement(Document document)
        {
            if (!string.IsNullOrEmpty(Visible) && ParentDataSource != null && !ParentDataSource.GetValue(Visible).ToSafeBoolean(false))
            {
                return;
            }
            var text = ParentDataSource == null ? Text : ParentDataSource.GetValue(Text);
            var paragraph = new Paragraph(text, new Font(Report.BaseFont, FontSize, Bold ? Font.BOLD : Font.NORMAL));
            paragraph.Alignment = TableData.ToAlignment(Align);
            paragraph.SpacingAfter = FontSize / 2;
            document.Add(paragraph);
        }
    }
}
