// Stand-in for the host platform (DALMELIO.Framework): the host's WPF controls and views. WPF does not exist under
// Mono, so nothing here is loaded there; the bidding module's views compile against them.
using System.Windows.Controls;

namespace DALMELIO.Framework
{
    /// <summary>The host's data grid.</summary>
    public class GDataGrid : DataGrid
    {
    }

    /// <summary>A text block that shows its whole text as a tooltip.</summary>
    public class AutoTipTextBlock : TextBlock
    {
        public AutoTipTextBlock()
        {
            ToolTip = new ToolTip();
            ((ToolTip)ToolTip).SetBinding(ContentControl.ContentProperty, new System.Windows.Data.Binding("Text") { Source = this });
        }
    }
}
