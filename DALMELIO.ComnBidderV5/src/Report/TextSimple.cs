using iTextSharp.text;
using System.Xml.Linq;

namespace DALMELIO.ComnBidderV5.Report
{
    /// <summary>
    /// A paragraph read from a Text element. Its text is evaluated against the data of the block it
    /// stands in; FontSize, Bold and Align set how it looks.
    /// </summary>
    class TextSimple : ReportItem, ITextItem
    {
        public TextSimple(XElement reportItem, IReport report) : base(reportItem, report, "Text")
        {
            Text = reportItem.Value;
            FontSize = (float)Attribute(reportItem, "FontSize", "10.5").ToSafeDouble();
            Bold = Attribute(reportItem, "Bold", "false").ToSafeBoolean(false);
            Align = Attribute(reportItem, "Align", "Left");
        }

        public string Text { get; set; }
        public float FontSize { get; set; }
        public bool Bold { get; set; }
        public string Align { get; set; }

        public override void GetPDFElement(Document document)
        {
            if (Hidden) return;
            var text = ParentDataSource == null ? Text : ParentDataSource.GetValue(Text);
            var paragraph = new Paragraph(text, new Font(Report.BaseFont, FontSize, Bold ? Font.BOLD : Font.NORMAL));
            paragraph.Alignment = TableData.ToAlignment(Align);
            paragraph.SpacingAfter = FontSize / 2;
            document.Add(paragraph);
        }
    }
}
