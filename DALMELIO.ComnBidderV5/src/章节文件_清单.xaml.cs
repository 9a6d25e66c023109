/*
 * Code-behind for a user control; construction just loads the XAML layout.
 */
using System.Windows.Controls;

namespace DALMELIO.ComnBidderV5
{
    /// <summary>
    /// 章节文件_清单.xaml 的交互逻辑
    /// </summary>
    public partial class 章节文件_清单 : UserControl
    {
        public 章节文件_清单()
        {
            InitializeComponent();
        }
    }
}
