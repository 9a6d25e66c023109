/*
 * Shows the data model's bid-price list, enables the page only when that list has rows, and counts
 * each row's errors on its 报价内容 property.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using DALMELIO.Framework;

namespace DALMELIO.ComnBidderV5
{
	public class PM_投标报价信息 : G7PanelPageModel
    {

        public override bool IsEnabled => 投标报价列表.Count > 0;

        public ObservableCollection<G7投标报价> 投标报价列表 => DataModel<DModel>.Current.投标报价列表;

        public override int SumErrorCount()
        {
            var sum = 0;
            foreach (var item in 投标报价列表)
            {
                sum += item.SumValidateErrors(new List<string> { "报价内容" });
            }
            return sum;
        }
    }
}
