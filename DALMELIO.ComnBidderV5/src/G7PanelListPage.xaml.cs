/*
 * A page model holds an observable collection of panels and raises change notification only when a
 * different collection is assigned. Its error total is the sum of each panel's own count, and the
 * page class only loads its XAML.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.ComnBidderV5
{
    public class G7PanelListPageModel : DALMELIO.Framework.WpfPageModel
    {
        private ObservableCollection<G7Panel> _PagePanels;
        public ObservableCollection<G7Panel> PagePanels
        {
            get { return _PagePanels; }
            set
            {
                if (!object.Equals(_PagePanels, value))
                {
                    _PagePanels = value;
                    RaisePropertyChanged("PagePanels");
                }
            }
        }


        /// <summary>
        /// PagePanels must be assigned before this is called, because a null collection throws in
        /// the foreach.
        /// </summary>
        public override int SumErrorCount()
        {
            int value1 = 0;

            foreach (var item in PagePanels)
                value1 += item.SumErrorCount();

            return value1;
        }
    }

    public partial class G7PanelListPage : DALMELIO.Framework.Page
    {
        public G7PanelListPage()
        {
            InitializeComponent();
        }
    }
}
