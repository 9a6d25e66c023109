/*
 * Renders a DataTable element as one iTextSharp PdfPTable. GetPDFElement adds an optional bold
 * header row and an optional page-number footer row. It then walks each template Row through
 * AddRows, which prints a row once against the data in scope. When the row names a DataSource,
 * AddRows instead queries a list through DBConnHelper and prints the row once per item, descending
 * into child rows and, for recursive rows, into the item itself. Page numbers rely on one
 * TableHeaderFooterEvent, registered in Report.PageEvents and shared with PageNumberCell, which
 * places that event's templates in the footer of each page.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace DALMELIO.ComnBidderV5.Report
{
    /// <summary>
    /// A table read from a DataTable element: Widths ("1;3;2"), a Header row repeated on every page,
    /// Row elements filled once per item of their DataSource, read under the data of the block the
    /// table stands in (nested rows read the item's children),
    /// and with PageNumber="true" a footer showing the table's page number and page count.
    /// </summary>
    public class TableData : ReportItem, ITableData
    {
        public TableData(XElement reportItem, IReport report) : base(reportItem, report, "DataTable")
        {
            Connection = report.Connection;
            var xmlns = reportItem.Name.Namespace;
            PageNumber = Attribute(reportItem, "PageNumber", "false").ToSafeBoolean(false);
            // The Widths attribute must be present, because .Value is read without a null check.
            // The length of the parsed array becomes the column count.
            Widths = StringArray.GetWidths(reportItem.Attribute("Widths").Value);
            if (reportItem.Element(xmlns + "Header") != null)
            {
                Header = new TableRow(reportItem.Element(xmlns + "Header"));
            }
            // Only direct Row children are read here; deeper rows are reached later through each
            // row's Rows.
            Rows = reportItem.Elements(xmlns + "Row").Select(r => (ITableRow)new TableRow(r)).ToList();
        }

        public string Connection { get; set; }
        public int[] Widths { get; set; }
        public ITableRow Header { get; set; }
        public List<ITableRow> Rows { get; set; }
        public bool PageNumber { get; set; }
        /// <summary>
        /// 表格总页数
        /// </summary>
        public int TotalTablePageNumber { get; set; }
        /// <summary>
        /// 表格当前页码
        /// </summary>
        public int CurrentTablePageNumber { get; set; }

        /// <summary>
        /// The event is created once per TableData and kept, so rendering the table again does not
        /// register a second event in Report.PageEvents.
        /// </summary>
        TableHeaderFooterEvent _pageEvent;
        /// <summary>
        /// This running index is shared by all rows that set ContinueIndex, including recursive
        /// levels.
        /// </summary>
        int _index;

        public override void GetPDFElement(Document document)
        {
            // Hidden needs both a Visible expression and block data, so a table outside any data
            // block is always drawn.
            if (Hidden) return;
            // A WidthPercentage of 100 stretches the table across the full width between the page
            // margins.
            var table = new PdfPTable(Widths.Length) { WidthPercentage = 100 };
            table.SetWidths(Widths);
            if (Header != null)
            {
                AddCells(table, Header, null, Font.BOLD);
                // Setting HeaderRows to 1 makes iTextSharp repeat this row at the top of each page
                // the table breaks onto.
                table.HeaderRows = 1;
            }
            if (PageNumber)
            {
                if (_pageEvent == null)
                {
                    // Counts the pages started after the table's first one; the number shown on a
                    // page is filled in when the next page starts.
                    CurrentTablePageNumber = 1;
                    _pageEvent = new TableHeaderFooterEvent(this, Report.PageEvents);
                    Report.PageEvents.Events.Add(_pageEvent);
                }
                // The page-number cell is added right after the header and is counted as a header
                // row. In iTextSharp, FooterRows are the last of the HeaderRows, so this row is
                // drawn at the bottom of every page instead of the top. For example, with a
                // header, HeaderRows = 2 and FooterRows = 1: row 0 repeats on top and row 1 at the
                // bottom.
                table.AddCell(new PdfPCell(new Phrase(" ")) { Colspan = Widths.Length, Border = 0, FixedHeight = 20f, CellEvent = new PageNumberCell(_pageEvent, Report.BaseFont) });
                table.HeaderRows += 1;
                table.FooterRows = 1;
            }
            // Resetting here makes ContinueIndex numbering start from 0 on each render.
            _index = 0;
            foreach (var row in Rows)
            {
                AddRows(table, row, ParentDataSource);
            }
            document.Add(table);
        }

        void AddRows(PdfPTable table, ITableRow row, IDataSource data)
        {
            // A row without a DataSource is printed once against the data already in scope. Its
            // Visible expression is only checked when that data exists, so without data the row is
            // always printed.
            if (string.IsNullOrEmpty(row.DataSource))
            {
                if (string.IsNullOrEmpty(row.Visible) || data == null || data.GetValue(row.Visible).ToSafeBoolean(false))
                {
                    AddCells(table, row, data, Font.NORMAL);
                    row.Rows.ForEach(r => AddRows(table, r, data));
                }
                return;
            }
            // The enclosing data is passed along with the row's DataSource to build the list. A
            // null list prints nothing for this row and its children.
            var list = new DBConnHelper(Connection, Report.Parameters, Report.ConnType).CreateListDataSource(row.DataSource, data);
            if (list == null) return;
            for (int n = 0; n < list.Count; n++)
            {
                var item = list[n];
                // With ContinueIndex, numbering runs on across lists and recursion; otherwise each
                // list counts from 0. For example, two lists of 3 items give 0..5 or 0,1,2,0,1,2.
                // An item hidden by Visible still uses up its index, because the index is assigned
                // before the check.
                item.Index = row.ContinueIndex ? _index++ : n;
                item.PIndexFilter = row.PIndexFilter;
                if (!string.IsNullOrEmpty(row.Visible) && !item.GetValue(row.Visible).ToSafeBoolean(false)) continue;
                AddCells(table, row, item, Font.NORMAL);
                row.Rows.ForEach(r => AddRows(table, r, item));
                // A recursive row prints again with the item as its data, so each nested level
                // appears directly under its parent item. CanRecursive decides where the nesting
                // stops.
                if (row.Recursive && item.CanRecursive(row.DataSource))
                {
                    AddRows(table, row, item);
                }
            }
        }

        void AddCells(PdfPTable table, ITableRow row, IDataSource data, int style)
        {
            foreach (var cell in row.RowCells)
            {
                // Without data the template text is printed as written; with data it is evaluated
                // as an expression against that data.
                var text = data == null ? cell.Text : data.GetValue(cell.Text);
                // Each cell gets its own 9-point font built from the report's BaseFont, in the
                // style passed in.
                table.AddCell(new PdfPCell(new Phrase(text, new Font(Report.BaseFont, 9f, style)))
                {
                    Colspan = cell.Colspan,
                    HorizontalAlignment = ToAlignment(cell.Align),
                    Padding = 4f,
                });
            }
        }

        public static int ToAlignment(string align)
        {
            // Any value other than exactly "Center" or "Right", including null or a different
            // case, falls back to left alignment.
            return align == "Center" ? Element.ALIGN_CENTER : align == "Right" ? Element.ALIGN_RIGHT : Element.ALIGN_LEFT;
        }

        /// <summary>
        /// Draws "第 n 页 共 m 页" in the footer row of every page the table is on, from the page event's
        /// templates.
        /// </summary>
        class PageNumberCell : IPdfPCellEvent
        {
            readonly TableHeaderFooterEvent _event;
            readonly BaseFont _font;

            public PageNumberCell(TableHeaderFooterEvent pageEvent, BaseFont font)
            {
                _event = pageEvent;
                _font = font;
            }

            public void CellLayout(PdfPCell cell, Rectangle position, PdfContentByte[] canvases)
            {
                // The text canvas is drawn above the cell's background and line canvases, so the
                // numbers sit on top of them.
                var cb = canvases[PdfPTable.TEXTCANVAS];
                // The layout starts 50 points left of the cell centre and 6 points above the cell
                // bottom. The fixed labels go at x, x+24 and x+70, and the two number templates at
                // x+12 and x+56 fill the gaps between them.
                float x = (position.Left + position.Right) / 2 - 50, y = position.Bottom + 6;
                cb.BeginText();
                cb.SetFontAndSize(_font, 8);
                cb.ShowTextAligned(Element.ALIGN_LEFT, "第", x, y, 0);
                cb.ShowTextAligned(Element.ALIGN_LEFT, "页  共", x + 24, y, 0);
                cb.ShowTextAligned(Element.ALIGN_LEFT, "页", x + 70, y, 0);
                cb.EndText();
                // TableHeaderFooterEvent writes into these templates. Placing them now lets
                // numbers that are not yet known when this page is laid out appear once the event
                // fills them.
                cb.AddTemplate(_event.CurrentPageTemplate, x + 12, y);
                cb.AddTemplate(_event.template, x + 56, y);
            }
        }
    }
}
