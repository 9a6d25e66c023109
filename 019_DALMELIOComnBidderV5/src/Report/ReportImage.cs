using iTextSharp.text;
using iTextSharp.text.pdf;
using System.IO;
using System.Xml.Linq;

namespace DALMELIO.ComnBidderV5.Report
{
    /// <summary>
    /// An image read from an Image element: Path (evaluated against the block's data), scaled to
    /// Width and Height when they are given.
    /// </summary>
    class ReportImage : IReportItem
    {
        public IReport Report { get; set; }
        public ReportImage(XElement reportItem, IReport report)
        {
            this.Report = report;
            _XMLConfig = reportItem;
            Path = reportItem.Attribute("Path") != null ? reportItem.Attribute("Path").Value : "";
            Width = reportItem.Attribute("Width") != null ? (float)reportItem.Attribute("Width").Value.ToSafeDouble() : 0f;
            Height = reportItem.Attribute("Height") != null ? (float)reportItem.Attribute("Height").Value.ToSafeDouble() : 0f;
        }
        public string Outline { set; get; }
        public PdfOutline ParentOutline { get; set; }
        public string Path { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public string TagName { get; set; }
        public string DataSourceStr { get; set; }
        public IDataSource ParentDataSource { get; set; }

        private string _name = "Image";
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
            var path = ParentDataSource == null ? Path : ParentDataSource.GetValue(Path);
            if (!File.Exists(path)) return;
            var image = Image.GetInstance(path);
            if (Width > 0 && Height > 0)
            {
                image.ScaleToFit(Width, Height);
            }
            document.Add(image);
        }
    }
}
