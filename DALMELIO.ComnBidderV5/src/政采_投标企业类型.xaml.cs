/*
 * Code-behind for a user control; its constructor loads the XAML layout and nothing else.
 */
using System.Windows.Controls;

namespace DALMELIO.ComnBidderV5
{
    /// <summary>
    /// 政采_投标企业类型.xaml 的交互逻辑
    /// </summary>
    public partial class 政采_投标企业类型 : UserControl
    {
        public 政采_投标企业类型()
        {
            InitializeComponent();
        }
    }
}
