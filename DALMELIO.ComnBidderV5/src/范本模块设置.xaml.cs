/*
 * Code-behind for a template-module settings tree. It forwards the tree's selected G7节点 to the
 * PM_范本模块设置 data context and re-announces SelectedNode on load. A right-click moves focus to the
 * clicked item. Each handler logs and shows its exception instead of letting it propagate.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DALMELIO.Framework;

namespace DALMELIO.ComnBidderV5
{
    /// <summary>
    /// 范本模块设置 的交互逻辑
    /// </summary>
    public partial class 范本模块设置 : UserControl
    {
        public 范本模块设置()
        {
            InitializeComponent();
        }


        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                // The node is forwarded only when the new item is a G7节点 and the DataContext is
                // the expected page model. Other selections leave SelectedNode unchanged.
                var node = e.NewValue as G7节点;
                var pageModel = DataContext as PM_范本模块设置;
                if (pageModel != null && node != null)
                {
                    pageModel.SelectedNode = node;
                }
            }
            catch (Exception ex)
            {
                ServiceManager.LogAndShow("节点选择失败", ex);
            }
        }
        /// <summary>
        /// 解决右键弹出菜单变成选中的bug
        /// </summary>
        private void TreeViewItem_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Starts from the element actually hit, which may be a text block or border deep
                // inside the item template, and climbs to its containing TreeViewItem.
                var treeViewItem = VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;
                if (treeViewItem != null)
                {
                    treeViewItem.Focus();
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                ServiceManager.LogAndShow("操作失败", ex);
            }
        }

        /// <summary>
        /// 页面加载
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                var pageModel = DataContext as PM_范本模块设置;
                // Raising the change notification makes bindings re-read SelectedNode once the
                // view is loaded, even though the value itself is unchanged.
                if (pageModel != null) pageModel.RaisePropertyChanged("SelectedNode");
            }
            catch (Exception ex)
            {
                ServiceManager.LogAndShow("页面加载失败", ex);
            }
        }

        private DependencyObject VisualUpwardSearch<T>(DependencyObject source)
        {
            // The comparison is on the exact type, so a subclass of T is passed over. The method
            // returns null when no ancestor matches.
            while (source != null && source.GetType() != typeof(T))
            {
                source = VisualTreeHelper.GetParent(source);
            }
            return source;
        }
    }
}
