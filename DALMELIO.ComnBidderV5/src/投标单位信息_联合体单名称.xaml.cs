/*
 * Code-behind for a user control that just initializes its XAML layout when it is constructed.
 */
using System.Windows.Controls;

namespace DALMELIO.ComnBidderV5
{
    /// <summary>
    /// 投标单位信息_联合体单名称.xaml 的交互逻辑
    /// </summary>
    public partial class 投标单位信息_联合体单名称 : UserControl
    {
        public 投标单位信息_联合体单名称()
        {
            InitializeComponent();
        }
    }
}
