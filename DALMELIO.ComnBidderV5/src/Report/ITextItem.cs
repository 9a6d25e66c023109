/*
 * Report item whose content is a single text string.
 */
namespace DALMELIO.ComnBidderV5.Report
{
    public interface ITextItem : IReportItem
    {
        /// <summary>
        /// 文本内容
        /// </summary>
        string Text { get; set; }
    }
}
