using DALMELIO.Framework;


namespace DALMELIO.ComnBidderV5
{
    /// <summary>
    /// 这是G7对所有章节，除股比外的类的基类
    /// </summary>
    public abstract class G7_章节文件 : WpfPageModel
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        protected G7_章节文件()
        {
        }

    }
}
