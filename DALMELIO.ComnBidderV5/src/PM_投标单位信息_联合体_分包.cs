/*
 * Page model for the bidder-unit section that reads and writes the shared
 * DataModel<DModel>.Current on every access and holds no data of its own. Yes/no choices are
 * exposed as the strings "是" and "否". Changing the consortium choice re-raises the visibility
 * properties derived from it. ReadBidderCommand fills the bidder name from the CA lock.
 * SumErrorCount first clears choices the tender does not accept, then validates only the name
 * field that matches the consortium choice.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Framework;
using System.Windows;
using System.Windows.Input;

namespace DALMELIO.ComnBidderV5
{
    /// <summary>
    /// 表示文件“完成——>投标单位信息——>联合体分包投标”
    /// </summary>
    public class PM_投标单位信息_联合体_分包 : G7PanelPageModel
    {
        /// <summary>
        /// 获取投标单位信息
        /// </summary>
        public G7投标单位信息 投标单位信息
        {
            get { return DataModel<DModel>.Current.投标单位信息; }
        }

        /// <summary>
        /// 获取投标信息
        /// </summary>
        public G7投标信息 投标信息
        {
            get { return DataModel<DModel>.Current.投标信息; }
        }

        /// <summary>
        /// 显示是不是联合体投标
        /// </summary>
        public Visibility 显示联合体选项
        {
            get
            {
                // The option is hidden when 招标信息 does not accept the mode; SumErrorCount then also
                // forces the matching choice back to "否".
                return DataModel<DModel>.Current.招标信息.是否接受联合体 ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 获取或设置
        /// 这个属性 组件会自动设置为“是”或“否”
        /// </summary>
        [Required]
        public string 是否联合体投标
        {
            get { return this.投标单位信息.是否联合体投标 ? "是" : "否"; }
            set
            {
                // Only the exact string "是" stores true; "否", null or any other text stores false.
                // There is no equality check, so the notifications fire on every set.
                this.投标单位信息.是否联合体投标 = value == "是";
                // Both visibility properties are computed from 是否联合体投标, so they must be re-raised
                // here for the view to swap panels.
                this.RaisePropertyChanged("显示非联合体投标内容");
                this.RaisePropertyChanged("显示联合体投标内容");
                this.RaisePropertyChanged("是否联合体投标");
            }
        }

        /// <summary>
        /// 显示是不是分包投标
        /// </summary>
        public Visibility 显示分包选项
        {
            get
            {
                return DataModel<DModel>.Current.招标信息.是否接受分包 ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 获取或设置
        /// 这个属性 组件会自动设置为“是”或“否”
        /// </summary>
        [Required]
        public string 是否分包投标
        {
            get { return 投标信息.是否分包投标 ? "是" : "否"; }
            set
            {
                投标信息.是否分包投标 = value == "是";
                this.RaisePropertyChanged("是否分包投标");
            }
        }



        /// <summary>
        /// 获取是否显示非联合体投标
        /// </summary>
        public Visibility 显示非联合体投标内容
        {
            get { return 是否联合体投标 == "否" ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// 获取或设置投标单位名称
        /// </summary>
        [MaxLength(200)]
        [Required(ErrorMsg = "不能为空，请读取")]
        public string 投标单位名称
        {
            get { return this.投标单位信息.投标单位名称; }
            set
            {
                if (string.Equals(this.投标单位名称, value, StringComparison.Ordinal)) return;
                this.投标单位信息.投标单位名称 = value;
                this.RaisePropertyChanged("投标单位名称");
            }
        }

        /// <summary>
        /// 获取是否显示联合体投标内容
        /// </summary>
        public Visibility 显示联合体投标内容
        {
            get { return 是否联合体投标 == "是" ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// 联合体名称
        /// </summary>
        [Required]
        [MaxLength(2000)]
        public string 联合体名称
        {
            get { return this.投标单位信息.联合体名称; }
            set
            {
                if (string.Equals(this.联合体名称, value, StringComparison.Ordinal)) return;
                this.投标单位信息.联合体名称 = value;
                this.RaisePropertyChanged("联合体名称");
            }
        }

        /// <summary>
        /// 获取读取投标单位名称命令
        /// </summary>
        public ICommand ReadBidderCommand
        {
            get
            {
                // A new RelayCommand is built on each get; its CanExecute always returns true.
                return new RelayCommand(sender =>
                {
                    try
                    {
                        //读取CA锁内的企业名称
                        var caafme = DALMELIO.Framework.GIssuance.Security.CA锁内企业名称;
                        // A missing lock name is turned into an exception so it reaches the same
                        // catch as any read failure, which logs it and shows it to the user.
                        if (string.IsNullOrEmpty(caafme)) throw new Exception("请插入正确的锁，重新获取信息！");

                        //获取结果
                        this.投标单位名称 = caafme;

                    }
                    catch (Exception ex)
                    {
                        ServiceManager.LogAndShow(ex);
                    }

                }, () => true);
            }
        }

        /// <summary>
        /// 重新设置错误数量为0然后 加入自己
        /// </summary>
        public override int SumErrorCount()
        {
            //首先重新设置一下
            if (!DataModel<DModel>.Current.招标信息.是否接受联合体) 是否联合体投标 = "否";
            // These resets go through the setters, so they change the shared data model and raise
            // PropertyChanged, not just the count.
            if (!DataModel<DModel>.Current.招标信息.是否接受分包) 是否分包投标 = "否";

            int value = 0;
            // Example: consortium not accepted but previously chosen, so it is reset to "否" and
            // only 投标单位名称 is checked; with consortium "是", only 联合体名称 is checked.
            if (是否联合体投标 == "是")
            {
                value += this.SumValidateErrors(new List<string>() { "联合体名称" });
            }
            else
            {
                value += this.SumValidateErrors(new List<string>() { "投标单位名称" });
            }

            return value;
        }
    }
}
