/*
 * Page model for the enterprise-type section that keeps three visibility flags in private fields.
 * ListenDataChanged recomputes them from DataModel<DModel>.Current, and the constructor calls it
 * once with null. 企业类型 shows only for a non-consortium bid, 联合体小微比例类型 only for a consortium bid,
 * and 分包比例类型 only for a subcontracted bid. The three text values read and write 投标信息 directly.
 */
using System;
using System.Windows;
using DALMELIO.Framework;

namespace DALMELIO.ComnBidderV5
{
    /// <summary>
    /// 表示文件“投标企业类型——>分包联合信息”
    /// </summary>
    public class PM_政采_投标企业类型 : G7PanelPageModel
    {

        /// <summary>
        /// 获取企业信息
        /// </summary>
        public G7投标信息 投标信息
        {
            get { return DataModel<DModel>.Current.投标信息; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public PM_政采_投标企业类型()
        {
            // Without this first call the three fields keep the default Visibility value, Visible,
            // so every section would show regardless of the data.
            this.ListenDataChanged(null);
        }

        /// <summary>
        /// 不是联合体的时候显示企业类型
        /// 联合体的时候不显示企业类型
        /// </summary>
        public Visibility 显示企业类型设置
        {
            get { return this._显示企业类型选项; }
            set
            {
                // Equal values return early, so a recompute that changes nothing raises no
                // PropertyChanged; the other two visibility setters behave the same way.
                if (this._显示企业类型选项 == value) return;
                this._显示企业类型选项 = value;
                base.RaisePropertyChanged("显示企业类型设置");
            }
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
                // Ordinal comparison against the stored value skips redundant writes and
                // notifications.
                if (string.Equals(this.企业类型, value, StringComparison.Ordinal)) return;
                this.投标信息.企业类型 = value;
                base.RaisePropertyChanged("企业类型");
            }
        }

        /// <summary>
        /// 如果是联合体，那么需要设置下面的内容
        /// </summary>
        public Visibility 显示联合体小微比例类型设置
        {
            get { return this._显示联合体小微比例类型设置; }
            set
            {
                if (this._显示联合体小微比例类型设置 == value) return;
                this._显示联合体小微比例类型设置 = value;
                base.RaisePropertyChanged("显示联合体小微比例类型设置");
            }
        }

        /// <summary>
        /// 联合体小微比例类型
        /// </summary>
        [Required]
        public string 联合体小微比例类型
        {
            get { return 投标信息.联合体小微比例类型; }
            set
            {
                if (string.Equals(this.联合体小微比例类型, value, StringComparison.Ordinal)) return;
                this.投标信息.联合体小微比例类型 = value;
                base.RaisePropertyChanged("联合体小微比例类型");
            }
        }

        /// <summary>
        /// 分包投标时显示分包比例类型设置
        /// </summary>
        public Visibility 显示分包比例类型设置
        {
            get { return this._显示分包比例类型设置; }
            set
            {
                if (this._显示分包比例类型设置 == value) return;
                this._显示分包比例类型设置 = value;
                base.RaisePropertyChanged("显示分包比例类型设置");
            }
        }

        /// <summary>
        /// 获取或设置
        /// </summary>
        [Required]
        public string 分包比例类型
        {
            get { return 投标信息.分包比例类型; }
            set
            {
                if (string.Equals(this.分包比例类型, value, StringComparison.Ordinal)) return;
                this.投标信息.分包比例类型 = value;
                this.RaisePropertyChanged("分包比例类型");
            }
        }

        /// <summary>
        /// 数据变化时更新显示状态
        /// </summary>
        public override void ListenDataChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The argument is ignored; every call re-reads all three flags. The first two lines
            // are complementary: for a consortium bid 企业类型 collapses and 联合体小微比例类型 shows, and the
            // reverse otherwise.
            this.显示企业类型设置 = DataModel<DModel>.Current.投标单位信息.是否联合体投标 ? Visibility.Collapsed : Visibility.Visible;
            this.显示联合体小微比例类型设置 = DataModel<DModel>.Current.投标单位信息.是否联合体投标 ? Visibility.Visible : Visibility.Collapsed;
            // Subcontracting is independent of the consortium choice, so 联合体小微比例类型 and 分包比例类型 can
            // show together.
            this.显示分包比例类型设置 = DataModel<DModel>.Current.投标信息.是否分包投标 ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// 验证
        /// </summary>
        public override int SumErrorCount()
        {
            int value = 0;
            return value;
        }

        #region MyRegion

        /// <summary>
        ///  _显示企业类型选项
        /// </summary>
        private Visibility _显示企业类型选项;

        /// <summary>
        ///  _显示联合体小微比例类型设置
        /// </summary>
        private Visibility _显示联合体小微比例类型设置;

        /// <summary>
        ///  _显示分包比例类型设置
        /// </summary>
        private Visibility _显示分包比例类型设置;

        #endregion
    }
}
