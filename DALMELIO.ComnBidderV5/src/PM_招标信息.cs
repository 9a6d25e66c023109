/*
 * Binds four tender fields straight through to 招标信息 on the current data model. Each setter
 * compares ordinally and returns early on an equal value, so a change notification is raised only
 * for a real change; text that differs only in case still counts as a change. The page reports no
 * validation errors.
 */
using System;
using DALMELIO.Framework;

namespace DALMELIO.ComnBidderV5
{
    public class PM_招标信息 : G7PanelPageModel
    {

        public string 项目名称
        {
            get { return DataModel<DModel>.Current.招标信息.项目名称; }
            set
            {
                // Because the getter reads the model, the comparison is against the stored value
                // and not a cached copy.
                if (string.Equals(项目名称, value, StringComparison.Ordinal)) return;
                DataModel<DModel>.Current.招标信息.项目名称 = value;

                RaisePropertyChanged("项目名称");
            }
        }
        public string 项目编号
        {
            get { return DataModel<DModel>.Current.招标信息.项目编号; }
            set
            {
                if (string.Equals(项目编号, value, StringComparison.Ordinal)) return;
                DataModel<DModel>.Current.招标信息.项目编号 = value;

                RaisePropertyChanged("项目编号");
            }
        }
        public string 标段名称
        {
            get { return DataModel<DModel>.Current.招标信息.标段名称; }
            set
            {
                if (string.Equals(标段名称, value, StringComparison.Ordinal)) return;
                DataModel<DModel>.Current.招标信息.标段名称 = value;
                RaisePropertyChanged("标段名称");
            }
        }
        public string 标段编号
        {
            get { return DataModel<DModel>.Current.招标信息.标段编号; }
            set
            {
                if (string.Equals(标段编号, value, StringComparison.Ordinal)) return;
                DataModel<DModel>.Current.招标信息.标段编号 = value;

                RaisePropertyChanged("标段编号");
            }
        }

        public override int SumErrorCount()
        {
            // This page adds nothing to the error total, whatever the fields hold.
            return 0;
        }
    }
}
