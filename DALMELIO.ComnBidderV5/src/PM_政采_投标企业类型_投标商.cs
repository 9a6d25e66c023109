/*
 * Page model for the bidder's enterprise type that stores 企业类型 in the shared 投标信息 and disables
 * itself for consortium bids.
 */
using System;
using DALMELIO.Framework;

namespace DALMELIO.ComnBidderV5
{
    /// <summary>
    /// 投标商拥有的资格类
    /// </summary>
    public class PM_政采_投标企业类型_投标商 : G7PanelPageModel
    {
        /// <summary>
        /// 如果是投标联合体，是不会出现这个属性的界面的
        /// </summary>
        public override bool IsEnabled
        {
            // Re-read on every access, so a G7Panel wrapping this model gets false whenever
            // 是否联合体投标 is true, and true otherwise.
            get { return !DataModel<DModel>.Current.投标单位信息.是否联合体投标; }
        }

        /// <summary>
        /// 获取企业信息
        /// </summary>
        public G7投标信息 投标信息
        {
            get { return DataModel<DModel>.Current.投标信息; }
        }

        /// <summary>
        /// 企业类型
        /// </summary>
        [Required]
        public string 企业类型
        {
            get { return 投标信息.企业类型; }
            set
            {
                // Unchanged values skip the write and PropertyChanged.
                if (string.Equals(this.企业类型, value, StringComparison.Ordinal)) return;
                this.投标信息.企业类型 = value;
                this.RaisePropertyChanged("企业类型");
            }
        }

        /// <summary>
        /// 验证
        /// </summary>
        public override int SumErrorCount()
        {
            int value = 0;

            return value;
        }
    }
}
