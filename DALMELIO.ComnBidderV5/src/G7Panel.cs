/*
 * Wraps a G7PanelPageModel for display. The constructor takes a header, copies the model's
 * IsEnabled and builds the view through ServiceManager.CreatePage. It then registers a getter for
 * the model's IsEnabled with GNotifyManager, along with a callback that copies that value into
 * this panel's IsEnabled. Error counting is passed straight to the wrapped model.
 */
using DALMELIO.Framework;
using System;
using System.Windows.Controls;

namespace DALMELIO.ComnBidderV5
{
    /// <summary>
    /// 
    ///  表示G7页面的一个组合， 包含Pagemodel和标题，具有选择和移动功能
    /// </summary>
    public class G7Panel : PageModelBase
    {
        private G7PanelPageModel _pagemodel;

        /// <summary>
        /// Header
        ///  获得节点标题
        /// </summary>
        public string Header
        {
            get { return this._header; }
            private set
            {
                // Ordinal comparison skips the assignment and PropertyChanged when the header is
                // unchanged; IsEnabled and Content follow the same rule.
                if (string.Equals(this._header, value, StringComparison.Ordinal)) return;
                this._header = value;
                base.RaisePropertyChanged("Header");
            }
        }

        /// <summary>
        /// 编辑属性
        ///     获得或者设置是否可编辑状态，这是一个可转发属性
        /// </summary>
        public bool IsEnabled
        {
            get { return this._isEnabled; }
            set
            {
                if (this._isEnabled == value) return;
                this._isEnabled = value;
                base.RaisePropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// 页面内容
        ///     获得或者设置界面显示内容
        /// </summary>
        public UserControl Content
        {
            get { return this._content; }
            private set
            {
                if (Object.Equals(this._content, value)) return;
                this._content = value;
                base.RaisePropertyChanged("Content");
            }
        }

        /// <summary>
        /// 构造函数
        ///     构造将标题以及表现页面指定，构建G7区域节点
        /// </summary>
        public G7Panel(string header, G7PanelPageModel pagemodel)
        {
            //设置值
            this.Header = header;
            _pagemodel = pagemodel;
            // pagemodel must not be null: its IsEnabled is read here, and both listener lambdas
            // below capture it.
            this.IsEnabled = pagemodel.IsEnabled;
            this.Content = ServiceManager.CreatePage(pagemodel);

            //监听是否修改条件，更新编辑状态
            GNotifyManager.RegistListener(() => pagemodel.IsEnabled, () => IsEnabled = pagemodel.IsEnabled);
        }


        /// <summary>
        /// 计算错误数量 
        /// </summary>
        public override int SumErrorCount()
        {
            // Delegates to the wrapped model, so the panel's count is whatever that model's
            // SumErrorCount returns.
            return _pagemodel.SumErrorCount();
        }


        private string _header;

        /// <summary>
        /// Starts true until the constructor copies the model's value.
        /// </summary>
        private bool _isEnabled = true;

        private UserControl _content;
    }
}
