using iTextSharp.text;
using System.IO;
using System.Xml.Linq;

namespace DALMELIO.ComnBidderV5.Report
{
    /// <summary>
    /// An image read from an Image element: Path (evaluated against the block's data), scaled to
    /// Width and Height when they are given.
    /// </summary>
    class ReportImage : ReportItem
    {
        public ReportImage(XElement reportItem, IReport report) : base(reportItem, report, "Image")
        {
            Path = Attribute(reportItem, "Path", "");
            Width = (float)Attribute(reportItem, "Width", "0").ToSafeDouble();
            Height = (float)Attribute(reportItem, "Height", "0").ToSafeDouble();
        }

        public string Path { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }

        public override void GetPDFElement(Document document)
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
