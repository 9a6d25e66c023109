/*
 * Builds a Report from an XML template. Each root attribute falls back to a default when it is
 * absent, and the root's children become the report items through ReportBlock. The connection,
 * connection type and parameters are stored unchanged so that items can read their data with them.
 */
using DALMELIO.Framework;
using System.Collections.Generic;
using System.Xml.Linq;

namespace DALMELIO.ComnBidderV5.Report
{
    /// <summary>
    /// Reads a report template: the root's attributes give the page (Name, Title, Description,
    /// PageSize, Orientation, Margin*, PageEvent) and its children the items, read as a block's.
    /// </summary>
    public class ReportPreProcessor : IReportPreProcessor
    {
        public IReport PreProcess(string templatePath, string conn, List<IParameter> parameters, string connType)
        {
            // XDocument.Load throws if the file is missing or is not well-formed XML, and nothing
            // here catches that.
            var root = XDocument.Load(templatePath).Root;
            // Missing attributes give A4, Portrait and 36-point margins, which is half an inch at
            // 72 points per inch.
            var report = new Report
            {
                Name = ReportItem.Attribute(root, "Name", ""),
                Title = ReportItem.Attribute(root, "Title", ""),
                Description = ReportItem.Attribute(root, "Description", ""),
                Connection = conn,
                ConnType = connType,
                Parameters = parameters,
                PageSize = iTextSharp.text.PageSize.GetRectangle(ReportItem.Attribute(root, "PageSize", "A4")),
                Orientation = ReportItem.Attribute(root, "Orientation", "Portrait"),
                PageEvent = ReportItem.Attribute(root, "PageEvent", ""),
                MarginTop = (float)ReportItem.Attribute(root, "MarginTop", "36").ToSafeDouble(),
                MarginBottom = (float)ReportItem.Attribute(root, "MarginBottom", "36").ToSafeDouble(),
                MarginLeft = (float)ReportItem.Attribute(root, "MarginLeft", "36").ToSafeDouble(),
                MarginRight = (float)ReportItem.Attribute(root, "MarginRight", "36").ToSafeDouble(),
                BaseFont = PdfChnFont.GetiTextPdfBaseFont(),
            };
            // Items are read only after the report exists, because each item keeps a reference to
            // it. For example, TableData copies report.Connection in its constructor and later
            // uses Report.BaseFont.
            report.ReportItems = new ReportBlock(root, report).ReportItems;
            return report;
        }
    }
}
