/*
 * Code-behind for a user control whose only work is loading its XAML layout on construction.
 */
using System.Windows.Controls;

namespace DALMELIO.ComnBidderV5
{
    /// <summary>
    /// 投标单位信息_无联合体.xaml 的交互逻辑
    /// </summary>
    public partial class 投标单位信息_无联合体 : UserControl
    {
        public 投标单位信息_无联合体()
        {
            InitializeComponent();
        }
    }
}
