/*
 * A report item that starts a new PDF page wherever it appears among a report's or block's items;
 * it stores its XML element and the shared item properties, but reads none of them when rendering.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Xml.Linq;

namespace DALMELIO.ComnBidderV5.Report
{
    class PageBreak : IReportItem
    {
        public IReport Report { get; set; }
        public PageBreak(XElement reportItem, IReport report)
        {
            this.Report = report;
            _XMLConfig = reportItem;
        }
        public string Outline { set; get; }
        public PdfOutline ParentOutline { get; set; }

        public string Text { get; set; }
        public string TagName { get; set; }
        public string DataSourceStr { get; set; }
        public IDataSource ParentDataSource { get; set; }

        private string _name = "Default Page break Item Name";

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
            // In iTextSharp, NewPage adds no page while the current page is still empty, so
            // consecutive breaks do not produce blank pages.
            document.NewPage();
        }
    }
}
