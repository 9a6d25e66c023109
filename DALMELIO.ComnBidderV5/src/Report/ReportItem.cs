using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Xml.Linq;

namespace DALMELIO.ComnBidderV5.Report
{
    /// <summary>
    /// What every printed item of a template carries: its report, its element and the Visible
    /// expression read from it, and the data and outline of the block it stands in.
    /// </summary>
    public abstract class ReportItem : IReportItem
    {
        protected ReportItem(XElement reportItem, IReport report, string name)
        {
            Report = report;
            XMLConfig = reportItem;
            Name = name;
            Visible = Attribute(reportItem, "Visible", null);
        }

        public IReport Report { get; set; }
        public string TagName { get; set; }
        public string Name { get; set; }
        public XElement XMLConfig { get; set; }
        public string DataSourceStr { get; set; }
        public IDataSource ParentDataSource { get; set; }
        public string Outline { get; set; }
        public PdfOutline ParentOutline { get; set; }
        public string Visible { get; set; }

        /// <summary>
        /// Visible is given and the block's data evaluates it to false.
        /// </summary>
        protected bool Hidden
        {
            get { return !string.IsNullOrEmpty(Visible) && ParentDataSource != null && !ParentDataSource.GetValue(Visible).ToSafeBoolean(false); }
        }

        public abstract void GetPDFElement(Document document);

        internal static string Attribute(XElement element, string name, string defaultValue)
        {
            return element.Attribute(name) != null ? element.Attribute(name).Value : defaultValue;
        }
    }
}
