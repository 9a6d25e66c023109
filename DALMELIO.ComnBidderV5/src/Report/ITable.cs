using System.Collections.Generic;

namespace DALMELIO.ComnBidderV5.Report
{
    /// <summary>
    /// Table shape read from a DataTable element: column widths, the header row repeated on every
    /// page and the template rows.
    /// </summary>
    public interface ITable
    {
        int[] Widths { get; set; }

        ITableRow Header { get; set; }

        List<ITableRow> Rows { get; set; }
    }

    /// <summary>
    /// Template cell: its text is an expression evaluated against the row's data.
    /// </summary>
    public interface ITableCell
    {
        string Text { get; set; }

        int Colspan { get; set; }

        /// <summary>
        /// Left, Center or Right
        /// </summary>
        string Align { get; set; }
    }
}
