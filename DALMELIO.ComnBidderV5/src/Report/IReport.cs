using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Collections.Generic;

namespace DALMELIO.ComnBidderV5.Report
{
    /// <summary>
    /// A report read from its template: page setup, the items it prints and the data it reads.
    /// </summary>
    public interface IReport
    {
        string Name { get; set; }
        string Title { get; set; }
        string Description { get; set; }
        /// <summary>
        /// 数据库连接
        /// </summary>
        string Connection { get; set; }
        float MarginTop { get; set; }
        float MarginBottom { get; set; }
        float MarginLeft { get; set; }
        float MarginRight { get; set; }
        Rectangle PageSize { get; set; }
        /// <summary>
        /// Portrait or Landscape
        /// </summary>
        string Orientation { get; set; }
        /// <summary>
        /// 页眉页脚事件名称
        /// </summary>
        string PageEvent { get; set; }
        PageEventsManger PageEvents { get; set; }
        List<IReportItem> ReportItems { get; set; }
        BaseFont BaseFont { get; set; }
        List<IParameter> Parameters { get; set; }
        //SQLITE or XML
        string ConnType { get; set; }
    }
}
