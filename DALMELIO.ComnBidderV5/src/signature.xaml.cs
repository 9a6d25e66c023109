/*
 * Code-behind for a view that opens its SignaturePageModel's document when loaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Framework;

namespace DALMELIO.ComnBidderV5
{
	/// <summary>
	/// signature.xaml 的交互逻辑
	/// </summary>
	public partial class SignaturePage : UserControl
	{
		SignaturePageModel pagemodel = null;
		public SignaturePage()
		{
			InitializeComponent();
		}
		/// <summary>
		/// A DataContext of another type opens nothing; open errors are logged and shown instead of
		/// propagating.
		/// </summary>
		private void Page_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				pagemodel = this.DataContext as SignaturePageModel;
				if (pagemodel != null)
					pagemodel.OpenFile();
			}
			catch (Exception ex)
			{
				ServiceManager.LogAndShow(ex, "");
			}

		}
		private void Page_Unloaded(object sender, RoutedEventArgs e)
		{
		}
	}
}
