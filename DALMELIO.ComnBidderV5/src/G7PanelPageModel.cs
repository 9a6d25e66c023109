using DALMELIO.Framework;

namespace DALMELIO.ComnBidderV5
{
    /// <summary>
    /// 表示界面组合节点，该节点可以与其他节点合并，操作方式与拖拽操作类似
    /// </summary>
    public abstract class G7PanelPageModel : WpfPageModel
    {
        /// <summary>
        /// 是否可以编辑, 默认情况下返回true, 当不能编辑时,子类应该重写当前属性,除了只读之外无法对控件进行修改
        /// </summary>
        public virtual bool IsEnabled
        {
            // Callers subscribe to this value, so an override must stay readable at any time.
            get { return true; }
        }
    }
}
