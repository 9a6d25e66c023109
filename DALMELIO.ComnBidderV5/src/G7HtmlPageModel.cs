/*
 * Page model derived from HtmlPageModel whose two error-count overrides, with or without a
 * bookmark, both return zero, so it never reports validation errors.
 */
using DALMELIO.Framework;

namespace DALMELIO.ComnBidderV5
{
    /// <summary>
    /// 表示包含鼠标分析点的网页
    /// </summary>
    public class G7HtmlPageModel : HtmlPageModel
    {

        /// <summary>
        /// 计算总的错误数量
        /// </summary>
        public override int SumErrorCount()
        {
            return 0;
        }

        /// <summary>
        /// 计算总的错误数量
        /// </summary>
        public override int SumErrorCount(string bookmark)
        {
            return 0;
        }
    }
}
