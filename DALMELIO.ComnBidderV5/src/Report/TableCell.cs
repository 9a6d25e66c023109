using System.Xml.Linq;

namespace DALMELIO.ComnBidderV5.Report
{
    /// <summary>
    /// Template cell read from a Cell element: the element's text, Colspan and Align.
    /// </summary>
    internal class TableCell : ITableCell
    {
        public TableCell(XElement cell)
        {
            Text = cell.Value;
            Colspan = cell.Attribute("Colspan") != null ? cell.Attribute("Colspan").Value.ToSafeInt(1) : 1;
            Align = cell.Attribute("Align") != null ? cell.Attribute("Align").Value : "Left";
        }

        public string Text { get; set; }
        public int Colspan { get; set; }
        public string Align { get; set; }
    }
}
