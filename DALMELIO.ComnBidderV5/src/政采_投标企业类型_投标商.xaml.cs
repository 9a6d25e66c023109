/*
 * Code-behind for a user control with no logic beyond initializing its XAML layout.
 */
using System.Windows.Controls;

namespace DALMELIO.ComnBidderV5
{
    /// <summary>
    /// 政采_投标企业类型_投标商.xaml 的交互逻辑
    /// </summary>
    public partial class 政采_投标企业类型_投标商 : UserControl
    {
        public 政采_投标企业类型_投标商()
        {
            InitializeComponent();
        }
    }
}
