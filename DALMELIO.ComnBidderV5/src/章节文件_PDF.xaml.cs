/*
 * Code-behind for a user control whose constructor only initializes its XAML.
 */
using System.Windows.Controls;

namespace DALMELIO.ComnBidderV5
{
    /// <summary>
    /// 章节文件_PDF.xaml 的交互逻辑
    /// </summary>
    public partial class 章节文件_PDF : UserControl
    {
        public 章节文件_PDF()
        {
            InitializeComponent();
        }
    }
}
