/*
 * View model for choosing exactly one 标段 from a list. A listener registered on 标段信息列表 recounts the
 * items whose 选择状态 is set and updates ErrorMsg and 是否已经选择 together.
 */
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.Framework;

namespace DALMELIO.ComnBidderV5
{
    public class PM_多标段选择 : WpfPageModel
    {
        public ObservableCollection<G7标段选择项> 标段信息列表
        {
            get => this._标段信息列表;
            private set
            {
                if (object.Equals(this._标段信息列表, value))
                {
                    return;
                }
                this._标段信息列表 = value;
                this.RaisePropertyChanged("标段信息列表");
            }
        }

        private ObservableCollection<G7标段选择项> _标段信息列表;

        public PM_多标段选择(ObservableCollection<G7标段选择项> list)
        {
            this.标段信息列表 = list;
			GNotifyManager.RegistListener(() => this.标段信息列表, () =>
			{
				this.ErrorMsg = "";

				// Exactly one selected item clears the message and sets 是否已经选择; zero, or two or
				// more, restore the message and clear it.
				var count = this.标段信息列表.Count(p => p.选择状态);
				if (count != 1)
					this.ErrorMsg = "请选择一个标段（包），并且只能选择一个！";

				this.是否已经选择 = (count == 1);
			}, false);
        }

        public string ErrorMsg
        {
            get => this._ErrorMsg;
            set
            {
                if (string.Equals(this._ErrorMsg, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                this._ErrorMsg = value;
                this.RaisePropertyChanged("ErrorMsg");
            }
        }
        /// <summary>
        /// Starts with the message, and 是否已经选择 starts false: the same values the listener produces
        /// when nothing is selected.
        /// </summary>
        private string _ErrorMsg = "请选择一个标段（包），并且只能选择一个！";

        public bool 是否已经选择
        {
            get => this._是否已经选择;
            set
            {
                if (this._是否已经选择 == value)
                {
                    return;
                }
                this._是否已经选择 = value;
                this.RaisePropertyChanged("是否已经选择");
            }
        }
        private bool _是否已经选择 = false;

        /// <summary>
        /// Always 0; the selection rule is reported through ErrorMsg and 是否已经选择 instead.
        /// </summary>
        public override int SumErrorCount()
        {
            return 0;
        }
    }
}
