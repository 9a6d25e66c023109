/*
 * Code-behind for a user control that does nothing beyond loading its XAML layout.
 */
using DALMELIO.Framework;
using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.ComnBidderV5
{
    public partial class 开标一览表:UserControl
    {
        public 开标一览表()
        {
            InitializeComponent();
        }
    }
}
