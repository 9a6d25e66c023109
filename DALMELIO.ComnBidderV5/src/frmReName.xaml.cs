/*
 * Dialog that asks for a chapter name. It opens with the given text and keeps OK disabled and a
 * warning shown while the box is empty. OK stores NewName and sets Result. Window_Closing copies
 * Result into DialogResult, so any other way of closing reports false. The borderless window is
 * dragged by its title panel.
 */
using System;
using System.Windows;

namespace DALMELIO.ComnBidderV5
{
	/// <summary>
	/// FrmReName.xaml 的交互逻辑
	/// </summary>
	public partial class frmReName : Window

	{
		public string NewName { get; private set; }

		private bool Result = false;

		public frmReName(string text)
		{
			InitializeComponent();
			txt_NewName.Text = text;
			txt_NewName.Focus();
			// Placing the caret after the existing text lets typing append to it.
			txt_NewName.Select(text.Length, 0);
			btn_OK.IsEnabled = !string.IsNullOrEmpty(txt_NewName.Text);
			txt_Msg.Text = string.IsNullOrEmpty(txt_NewName.Text) ? "章节名称不可为空，请输入！" : "";
		}

		private void btn_OK_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// This check repeats the disabled-button rule, so an empty name is refused even if
				// OK is triggered anyway.
				if (string.IsNullOrEmpty(txt_NewName.Text))
				{
					txt_Msg.Text = "章节名称不可为空，请输入！";
					return;
				}

				NewName = txt_NewName.Text;
				Result = true;
				Close();
			}
			catch (Exception ex)
			{
				txt_Msg.Text = ex.Message;
				DALMELIO.Framework.ServiceManager.LogError(ex);
			}
		}

		private void btn_Cancel_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Cancel, the close button and OK all pass through here, so only OK yields true.
			this.DialogResult = Result;
		}

		private void txt_NewName_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
		{
			try
			{
				btn_OK.IsEnabled = !string.IsNullOrEmpty(txt_NewName.Text);
				txt_Msg.Text = string.IsNullOrEmpty(txt_NewName.Text) ? "章节名称不可为空，请输入！" : "";
			}
			catch (Exception ex)
			{
				txt_Msg.Text = ex.Message;
				DALMELIO.Framework.ServiceManager.LogError(ex);
			}
		}

		protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonDown(e);

			//拖动无边框窗体
			Point p = e.GetPosition(pnl_Title);
			if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
			{
				// Dragging starts only when the press falls inside the title panel's bounds; a
				// point at (-5, 10) relative to the panel is ignored.
				if (p.X >= 0 && p.X < pnl_Title.ActualWidth && p.Y >= 0 && p.Y < pnl_Title.ActualHeight)
				{
					this.DragMove();
				}
			}
		}
	}
}
