/*
 * Provides a sign page model that exposes the project number and name from the current tender
 * info. It reports zero errors and builds its sign mark from those two values plus a serialized
 * KVDB entry.
 */
using DALMELIO.ComnBidderV5;
using DALMELIO.Framework;
using static DALMELIO.Framework.DataModel<DALMELIO.ComnBidderV5.DModel>;

namespace DALMELIO.在线编标版政采.投标
{
    public class TestPageModel : HtmlSignPageModel
    {
        public string 项目编号 => Current.招标信息.项目编号;

        public string 项目名称 => Current.招标信息.项目名称;

        /// <summary>
        /// 获取总值
        /// </summary>
        /// <returns>总值</returns>
        public override int SumErrorCount()
        {
            var dic = KVDB;
            return 0;
        }

        /// <summary>
        /// 根据书签计算错误个数
        /// </summary>
        /// <param name="bookmark">书签</param>
        /// <returns>错误个数</returns>
        public override int SumErrorCount(string bookmark)
        {
            return 0;
        }

        /// <summary>
        /// 返回签章标记字符串,由项目编号、项目名称和投标人邮政编码组成
        /// </summary>
        /// <returns>签章标记</returns>
        public override string CalcSignMark()
        {
            // The three parts are joined with underscores. For example, number "A1" and name "X"
            // give "A1_X_" followed by the JSON of the lookup result.
            return $"{项目编号}_{项目名称}_{JsonHelper.SerializeObject(KVDB.TryGetValue("TEST", "投标人邮政编码"))}";
        }
    }
}
