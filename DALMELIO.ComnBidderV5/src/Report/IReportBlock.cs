/*
 * A report item that owns child items and can mark itself for repeated output.
 */
using System.Collections.Generic;

namespace DALMELIO.ComnBidderV5.Report
{
    public interface IReportBlock : IReportItem
    {
        /// <summary>
        /// ReportItems
        /// </summary>
        List<IReportItem> ReportItems { get; set; }

        /// <summary>
        /// 是否循环输出
        /// </summary>
        bool Recursive { get; set; }
    }
}
