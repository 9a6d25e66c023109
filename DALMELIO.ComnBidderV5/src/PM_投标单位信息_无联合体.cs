/*
 * Binds the bidder name stored in DataModel<DModel>.Current.投标单位信息 to the page. Reads and writes
 * go straight to that shared object, so the page keeps no copy of its own. ReadBidderCommand fills
 * the name from Security.CA锁内企业名称. SumErrorCount reports validation errors for this one property.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using DALMELIO.Framework;
using static DALMELIO.Framework.GIssuance;

namespace DALMELIO.ComnBidderV5
{
    public class PM_投标单位信息_无联合体 : G7PanelPageModel
    {
        public G7投标单位信息 投标单位信息
        {
            // This is read on every access, so the page always uses whatever object the current
            // data model holds at that moment.
            get { return DataModel<DModel>.Current.投标单位信息; }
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
                // The ordinal comparison skips both the write and the change notification when the
                // value is unchanged.
                if (string.Equals(投标单位名称, value, StringComparison.Ordinal)) return;
                投标单位信息.投标单位名称 = value;
                RaisePropertyChanged("投标单位名称");
            }
        }
        
        /// <summary>
        /// 读取投标单位
        /// </summary>
        public ICommand ReadBidderCommand
        {
            get
            {
                // A new command object is built each time the property is read, and its
                // can-execute check always returns true.
                return new RelayCommand(sender =>
                {
                    try
                    {
                        var ent = Security.CA锁内企业名称;
                        // An empty or null name is turned into an exception so that it takes the
                        // same catch path as any failure from the lock.
                        if (string.IsNullOrEmpty(ent)) throw new Exception("请插入正确的锁，重新获取信息！");
                        // Assigning through the property raises PropertyChanged, so the bound view
                        // refreshes.
                        投标单位名称 = ent;
                    }
                    catch(Exception ex)
                    {
                        ServiceManager.LogAndShow(ex);
                    }
                }, ()=>
                {
                    return true;
                });
            }
        }

        #region 重载方法

        public override int SumErrorCount()
        {
            var count = 0;
            // Only 投标单位名称 is checked, against its Required and MaxLength(200) attributes.
            count += SumValidateErrors(new List<string>
            {
                "投标单位名称"
            });

            return count;
        }
        #endregion
    }
}
