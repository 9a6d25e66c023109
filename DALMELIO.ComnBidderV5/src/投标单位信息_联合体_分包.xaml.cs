/*
 * Code-behind for a user control; construction only loads its XAML, and all behaviour lives in
 * markup.
 */
using System.Windows.Controls;

namespace DALMELIO.ComnBidderV5
{
    /// <summary>
    /// 投标单位信息_联合体_分包.xaml 的交互逻辑
    /// </summary>
    public partial class 投标单位信息_联合体_分包 : UserControl
    {
        public 投标单位信息_联合体_分包()
        {
            InitializeComponent();
        }
    }
}
