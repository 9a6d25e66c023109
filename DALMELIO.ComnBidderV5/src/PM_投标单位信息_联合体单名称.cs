/*
 * Binds the current data model's bidder information to a panel page and switches between entering
 * a single bidder name and a 联合体名称. 是否联合体投标 maps the stored boolean to the strings "是" and "否".
 * When it is set, it raises notifications so the two Visibility properties that depend on it are
 * re-read. ReadBidderCommand fills 投标单位名称 from Security.CA锁内企业名称. SumErrorCount first forces a
 * non-joint bid when the tender does not accept joint bids, and then validates only the name field
 * for the chosen mode.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using DALMELIO.Framework;
using static DALMELIO.Framework.GIssuance;

namespace DALMELIO.ComnBidderV5
{
    public class PM_投标单位信息_联合体单名称 : G7PanelPageModel
    {
        #region 属性

        public G7投标单位信息 投标单位信息
        {
            // Reads DataModel<DModel>.Current on every access and caches nothing here, so the
            // setters below write into whatever data model is current at that moment.
            get { return DataModel<DModel>.Current.投标单位信息; }
        }

        /// <summary>
        /// 是否显示联合体选项
        /// </summary>
        public Visibility 显示联合体选项
        {
            get
            {
                return DataModel<DModel>.Current.招标信息.是否接受联合体 ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        
        /// <summary>
        /// 是否联合体投标
        /// </summary>
        [Required]
        public string 是否联合体投标
        {
            get { return 投标单位信息.是否联合体投标 ? "是" : "否"; }
            set
            {
                // Any value other than exactly "是", including null, stores false.
                投标单位信息.是否联合体投标 = value == "是";

                // Both Visibility properties are derived from this value, so each needs its own
                // notification for bound controls to refresh.
                RaisePropertyChanged("显示非联合体投标内容");
                RaisePropertyChanged("显示联合体投标内容");
                RaisePropertyChanged("是否联合体投标");
            }
        }

        public Visibility 显示非联合体投标内容
        {
            get
            {
                return 是否联合体投标 == "否" ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 投标单位名称
        /// </summary>
        [MaxLength(200)]
        [Required(ErrorMsg = "不能为空，请读取")]
        public string 投标单位名称
        {
            get { return 投标单位信息.投标单位名称; }
            set
            {
                // An ordinal comparison skips the write and the notification when the text is
                // unchanged.
                if (string.Equals(投标单位名称, value, StringComparison.Ordinal)) return;
                投标单位信息.投标单位名称 = value;
                RaisePropertyChanged("投标单位名称");
            }
        }

        public Visibility 显示联合体投标内容
        {
            get
            {
                return 是否联合体投标 == "是" ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        [Required]
        [MaxLength(2000)]
        public string 联合体名称
        {
            get { return 投标单位信息.联合体名称; }
            set
            {
                if (string.Equals(联合体名称, value, StringComparison.Ordinal)) return;
                投标单位信息.联合体名称 = value;
                RaisePropertyChanged("联合体名称");
            }
        }
        
        /// <summary>
        /// 读取投标单位
        /// </summary>
        public ICommand ReadBidderCommand
        {
            get
            {
                return new RelayCommand(sender =>
                {
                    try
                    {
                        var ent = Security.CA锁内企业名称;
                        // An empty name is turned into an exception, so the catch below shows the
                        // message and the field keeps its old value.
                        if (string.IsNullOrEmpty(ent)) throw new Exception("请插入正确的锁，重新获取信息！");
                        投标单位名称 = ent;
                    }
                    catch(Exception ex)
                    {
                        ServiceManager.LogAndShow(ex);
                    }
                }, ()=>
                {
                    // The command can always execute.
                    return true;
                });
            }
        }
        #endregion

        #region 重载方法

        public override int SumErrorCount()
        {
            // This goes through the setter, so the notifications fire and a stale "是" can't lead
            // to 联合体名称 being validated when joint bids are not accepted.
            if (!DataModel<DModel>.Current.招标信息.是否接受联合体) 是否联合体投标 = "否";
            var count = 0;
            // Only the field shown for the current mode is counted, and the hidden one is never
            // checked.
            if (是否联合体投标 == "是")
            {
                count += SumValidateErrors(new List<string>
                {
                    "联合体名称"
                });
            }
            else
            {
                count += SumValidateErrors(new List<string>
                {
                    "投标单位名称"
                });
            }

            return count;
        }
        #endregion
    }
}
