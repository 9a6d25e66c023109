/*
 * Exposes the shared data model's first- and second-envelope bid-opening lists to the page and
 * adds up the validation errors of their rows.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using DALMELIO.Framework;

namespace DALMELIO.ComnBidderV5
{
    public class PM_开标一览表 : G7PanelPageModel
    {

        /// <summary>
        /// The page is enabled when either list has a row; for example, 0 and 2 rows give 2 &gt; 0,
        /// so it is enabled.
        /// </summary>
        public override bool IsEnabled => 一信封开标一览表.Count + 二信封开标一览表.Count > 0;

        public ObservableCollection<G7开标信息> 一信封开标一览表 => DataModel<DModel>.Current.一信封开标信息列表;

        public ObservableCollection<G7开标信息> 二信封开标一览表 => DataModel<DModel>.Current.二信封开标信息列表;

        public override int SumErrorCount()
        {
            var sum = 0;
            foreach (var item in 一信封开标一览表)
            {
                // Each row is asked only for errors on the property named in the list, 信息内容.
                sum += item.SumValidateErrors(new List<string> { "信息内容" });
            }
            foreach (var item in 二信封开标一览表)
            {
                sum += item.SumValidateErrors(new List<string> { "信息内容" });
            }
            return sum;
        }
    }
}
