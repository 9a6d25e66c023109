/*
 * Code-behind for a bidder information user control; its constructor only loads the XAML.
 */
using DALMELIO.Framework;
using System.Windows.Controls;

namespace DALMELIO.ComnBidderV5
{
    /// <summary>
    /// 投标单位信息.xaml 的交互逻辑
    /// </summary>
    public partial class 投标单位信息 : UserControl
    {
        public 投标单位信息()
        {
            InitializeComponent();
        }
    }
}
