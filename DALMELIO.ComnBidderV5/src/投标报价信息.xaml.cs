/*
 * Code-behind for a bid pricing user control; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace DALMELIO.ComnBidderV5
{
    /// <summary>
    /// 投标报价信息.xaml 的交互逻辑
    /// </summary>
    public partial class 投标报价信息 : UserControl
    {
        public 投标报价信息()
        {
            InitializeComponent();
        }
    }
}
