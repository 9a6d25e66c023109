/*
 * Code-behind for a tender information user control that only loads its XAML.
 */
using System.Windows.Controls;

namespace DALMELIO.ComnBidderV5
{
    /// <summary>
    /// 招标信息.xaml 的交互逻辑
    /// </summary>
    public partial class 招标信息 : UserControl
    {
        public 招标信息()
        {
            InitializeComponent();
        }
    }
}
