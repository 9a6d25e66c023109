/*
 * Dialog window whose Closing handler copies Result into DialogResult, so ShowDialog returns true
 * only after OK; quit or any other close gives false.
 */
using System.Windows;

namespace DALMELIO.ComnBidderV5
{
    /// <summary>
    /// 多标段选择界面
    /// </summary>
    public partial class 多标段选择 : Window
    {
        bool Result = false;
        public 多标段选择()
        {
            InitializeComponent();

        }
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.Result = true;
            this.Close();
        }
        private void btnQuit_Click(object sender, RoutedEventArgs e)
        {
            this.Result = false;
            this.Close();
        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.DialogResult = Result;
        }

    }
}
