/*
 * Shows version details in a window as a list of one-line rows bound to list_DetailedVersion, and
 * closes on the cancel button.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace DALMELIO.ComnBidderV5
{
    /// <summary>
    /// frmDetailedVersion.xaml 的交互逻辑
    /// </summary>
    public partial class frmDetailedVersion : Window
    {
        private List<DetailedVersion> results = new List<DetailedVersion>();
        /// <summary>
        /// The version row always comes first. 专业名称 adds a row only when it is non-empty, and 其他信息
        /// adds a label row followed by its text. results is a plain List assigned once, so later
        /// changes to it would not reach the list control.
        /// </summary>
        public frmDetailedVersion(string 版本号, string 专业名称,string 其他信息)
        {
            InitializeComponent();
            results.Add(new DetailedVersion("版本号：" + 版本号));
            if (!string.IsNullOrEmpty(专业名称)) results.Add(new DetailedVersion("专业名称：" + 专业名称));
            if (!string.IsNullOrEmpty(其他信息))
            {
                results.Add(new DetailedVersion("其他信息："));
                results.Add(new DetailedVersion(其他信息));
            }
            
            list_DetailedVersion.ItemsSource = results;
        }
        /// <summary>
        /// Any exception thrown by Close is swallowed.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception)
            {
            }
        }
    }
    public class DetailedVersion
    {
        public string Title { get; set; }
        public DetailedVersion(string msg)
        {
            this.Title = msg;
        }
    }
}
