/*
 * Edits the bidder section of the current data model. The page switches between a single bidder
 * name and a list of consortium members, depending on the 是否联合体投标 choice. The constructor seeds
 * the member list, and the commands add and delete members or read the enterprise name from the CA
 * lock. SumErrorCount changes state before it counts. It forces a non-consortium bid when the
 * tender refuses consortia and regenerates the consortium name from the member list unless that
 * name was edited by hand, which OnPropertyChanged detects. Only then does it count errors for the
 * active mode.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DALMELIO.Framework;
using static DALMELIO.Framework.GIssuance;

namespace DALMELIO.ComnBidderV5
{
	public class PM_投标单位信息 : G7PanelPageModel
	{
		public PM_投标单位信息()
		{
			// A null list gives null <= 0, which is false, so only an existing empty list is
			// seeded; the two seeded rows are marked non-deletable.
			if (DataModel<DModel>.Current.投标单位信息.联合体列表?.Count <= 0)
			{
				DataModel<DModel>.Current.投标单位信息.联合体列表 = new ObservableCollection<G7联合体成员>()
				{
					new G7联合体成员(){角色 = "牵头人",RowDelete=false},
					new G7联合体成员(){角色 = "成员",RowDelete=false}
				};
			}
		}

		public G7投标单位信息 投标单位信息 => DataModel<DModel>.Current.投标单位信息;

		public Visibility 显示联合体选项 => DataModel<DModel>.Current.招标信息.是否接受联合体 ? Visibility.Visible : Visibility.Collapsed;

		[Required]
		public string 是否联合体投标
		{
			get { return 投标单位信息.是否联合体投标 ? "是" : "否"; }
			set
			{
				// Any value other than "是" stores false, so the model keeps a bool while the UI
				// binds to a "是"/"否" string.
				投标单位信息.是否联合体投标 = value == "是" ? true : false;
				// Both visibility properties derive from this choice, so they are re-announced
				// along with it.
				RaisePropertyChanged("显示非联合体投标内容");
				RaisePropertyChanged("显示联合体投标内容");
				RaisePropertyChanged("是否联合体投标");
			}
		}

		public Visibility 显示非联合体投标内容 => 是否联合体投标 == "否" ? Visibility.Visible : Visibility.Collapsed;

		[MaxLength(200)]
		[Required(ErrorMsg = "不能为空，请读取")]
		public string 投标单位名称
		{
			get { return 投标单位信息.投标单位名称; }
			set
			{
				if (string.Equals(投标单位名称, value, StringComparison.Ordinal)) return;
				投标单位信息.投标单位名称 = value;
				RaisePropertyChanged("投标单位名称");
			}
		}

		public Visibility 显示联合体投标内容 => 是否联合体投标 == "是" ? Visibility.Visible : Visibility.Collapsed;

		public ObservableCollection<G7联合体成员> 联合体列表
		{
			get { return 投标单位信息.联合体列表; }
			set
			{
				// Equals on two collections compares references, so assigning the same list
				// instance does nothing.
				if (Equals(联合体列表, value)) return;
				投标单位信息.联合体列表 = value;
				RaisePropertyChanged("模板生成联合体名称");
				RaisePropertyChanged("AddCommand");
				RaisePropertyChanged("DelCommand");
				RaisePropertyChanged("联合体列表");
			}
		}

		[Required]
		[MaxLength(2000)]
		public string 联合体名称
		{
			get { return 投标单位信息.联合体名称; }
			set
			{
				if (string.Equals(联合体名称, value, StringComparison.Ordinal)) return;
				投标单位信息.联合体名称 = value;
				RaisePropertyChanged("联合体名称");
			}
		}

		/// <summary>
		/// 根据模板生成联合体名称
		/// </summary>
		private string 模板生成联合体名称 => string.Join("；", 联合体列表.Where(p => !string.IsNullOrEmpty(p.单位名称)).Select(p => $"{p.角色}：{p.单位名称}"));

		#region 界面相关
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _ErrorMsg;
		public string ErrorMsg
		{
			get { return _ErrorMsg; }
			set
			{
				if (string.Equals(_ErrorMsg, value, StringComparison.Ordinal)) return;
				_ErrorMsg = value;
				RaisePropertyChanged("ErrorMsg");
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private G7联合体成员 _SelectedItem;
		public G7联合体成员 SelectedItem
		{
			get { return _SelectedItem; }
			set
			{
				if (Equals(_SelectedItem, value)) return;
				_SelectedItem = value;
				RaisePropertyChanged("DelCommand");
				RaisePropertyChanged("SelectedItem");
			}
		}

		public ICommand AddCommand
		{
			get
			{
				// A new RelayCommand is built on every read of the property, so raising AddCommand
				// changed hands the view a fresh instance.
				return new RelayCommand((sender) =>
				{
					try
					{
						联合体列表.Add(new G7联合体成员() { 角色 = "成员", 单位名称 = "" });
						联合体列表.UpdateRowNum("");
					}
					catch (Exception ex)
					{
						ServiceManager.LogAndShow("添加失败", ex);
					}
				}
				, () => { return true; });
			}
		}
		public ICommand DelCommand
		{
			get
			{
				return new RelayCommand((sender) =>
				{
					try
					{
						if (SelectedItem == null)
						{
							GMessageHelper.ShowWarningInfo("请选择删除数据！");
							return;
						}
						// The two rows seeded by the constructor have RowDelete false, so the
						// leader and the first member can never be removed here.
						if (SelectedItem.RowDelete == false)
						{
							GMessageHelper.ShowWarningInfo("此项数据不允许删除！");
							return;
						}
						if (GMessageHelper.Question("确定删除吗？"))
						{
							联合体列表.Remove(SelectedItem);
							联合体列表.UpdateRowNum("");
							// Clearing the selection also raises DelCommand changed through the
							// SelectedItem setter.
							SelectedItem = null;
						}
					}
					catch (Exception ex)
					{
						ServiceManager.LogAndShow(ex, "");
					}
				}
				, () => { return SelectedItem != null && SelectedItem.RowDelete; });
			}
		}
		public ICommand ReadBidderCommand
		{
			get
			{
				return new RelayCommand((sender) =>
				{
					try
					{
						var EnterpriseName = Security.CA锁内企业名称;
						if (string.IsNullOrEmpty(EnterpriseName)) throw new Exception("请插入正确的锁，重新获取信息！");
						// A row passed as the command parameter receives the name; with no
						// parameter the single-bidder name is set through its setter.
						if (sender != null) (sender as G7联合体成员).单位名称 = EnterpriseName;
						else 投标单位名称 = EnterpriseName;
					}
					catch (Exception ex)
					{
						DALMELIO.Framework.ServiceManager.LogAndShow(ex, "");
					}
				}
				, () =>
				{
					return true;
				});
			}
		}

		protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			try
			{
				base.OnPropertyChanged(sender, e);
				// The template joins non-empty rows as 角色：单位名称 with "；". For example, rows A and B
				// give "牵头人：A；成员：B". Any other typed name sets the flag, and nothing in this class
				// clears it.
				if (e.PropertyName == "联合体名称" && 联合体名称 != 模板生成联合体名称)
				{
					投标单位信息.是否手动修改过联合体名称 = true;
				}
			}
			catch (Exception ex)
			{
				ServiceManager.LogError(ex);
			}
		}
		#endregion

		public override int SumErrorCount()
		{
			// The choice goes through the setter so the visibility notifications fire as well.
			if (DataModel<DModel>.Current.招标信息.是否接受联合体 == false) 是否联合体投标 = "否";

			if (投标单位信息.是否手动修改过联合体名称 == false)
			{
				// While the flag is false, the name is rebuilt from the current rows before it is
				// validated.
				联合体名称 = 模板生成联合体名称;
			}

			var sum = 0;
			if (是否联合体投标 == "是")
			{
				foreach (var item in 联合体列表)
				{
					sum += item.SumValidateErrors(new List<string> { "单位名称" });
				}
				sum += SumValidateErrors(new List<string> { "联合体名称" });
				ErrorMsg = "";
				// The query groups rows by name and skips empty names. Rows A, A, "" give one
				// group A with count 2, so the query matches, while two blank rows never do.
				var query = from p in 联合体列表
							group p by p.单位名称 into g
							where g.Count() > 1 & !string.IsNullOrEmpty(g.Key)
							select g;
				if (query.Count() > 0) ErrorMsg = "单位名称不能重复，请修改";
				if (!string.IsNullOrEmpty(ErrorMsg))
				{
					// However many names repeat, duplicates add exactly one to the error count.
					sum++;
				}
			}
			else
			{
				// Outside a consortium bid, only the single bidder name is validated, and member
				// rows are ignored.
				sum += SumValidateErrors(new List<string> { "投标单位名称" });
			}

			return sum;
		}
	}

}
