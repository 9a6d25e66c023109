/*
 * Table contracts: a data-bound table with a connection string, and row descriptions that can nest
 * further rows, bind to a data source, and control repetition, visibility and index continuation.
 */
using iTextSharp.text.pdf;
using System.Collections.Generic;

namespace DALMELIO.ComnBidderV5.Report
{
    public interface ITableData : ITable, IReportItem
    {
        /// <summary>
        /// 数据库连接
        /// </summary>
        string Connection { get; set; }
    }

    public interface ITableRow
    {
        bool Recursive { get; set; }

        List<ITableCell> RowCells { get; set; }

        string DataSource { get; set; }

        List<ITableRow> Rows { get; set; }

        string Visible { get; set; }
        bool ContinueIndex { get; set; }
        /// <summary>
        /// Not filled from XML by TableRow, so it stays 0 unless set elsewhere.
        /// </summary>
        int RowDataMaxIndex { get; set; }
        string PIndexFilter { get; set; }
    }

}
