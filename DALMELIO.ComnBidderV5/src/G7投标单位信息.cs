/*
 * Holds the bidding unit's name, the consortium flag, the consortium name and its member list as a
 * NotifyModel whose setters skip equal values and then raise a change notification by property
 * name.
 */
using System;
using DALMELIO.Framework;
using System.Collections.ObjectModel;

namespace DALMELIO.ComnBidderV5
{
	public class G7投标单位信息:NotifyModel
	{
		//为了便于访问，全部解析出来，而不仅仅放在标题行
		//不存储标题行部分，以后根据此部分自动生成标题

		public bool 是否联合体投标
		{
			get
			{
				return _是否联合体投标;
			}
			set
			{
				if (_是否联合体投标 == value) return;
				_是否联合体投标 = value;
				RaisePropertyChanged("是否联合体投标");
			}
		}
		bool _是否联合体投标;

		/// <summary>
		/// Required and MaxLength(200) are attribute metadata; this setter does not enforce them
		/// itself.
		/// </summary>
		[Required(ErrorMsg = "不能为空，请读取")]
		[MaxLength(200)]
		public string 投标单位名称
		{
			get { return _投标单位名称; }
			set
			{
				if (string.Equals(_投标单位名称, value, StringComparison.Ordinal)) return;
				_投标单位名称 = value;
				RaisePropertyChanged("投标单位名称");
			}
		}
		string _投标单位名称;

		public string 联合体名称
		{
			get { return _联合体名称; }
			set
			{
				if (string.Equals(_联合体名称, value, StringComparison.Ordinal)) return;
				_联合体名称 = value;
				RaisePropertyChanged("联合体名称");
			}
		}
		string _联合体名称;

		public ObservableCollection<G7联合体成员> 联合体列表
		{
			get
			{
				return _联合体列表;
			}
			set
			{
				// ObservableCollection keeps reference equality, so assigning a different
				// collection with the same members still notifies.
				if (object.Equals(_联合体列表, value)) return;
				_联合体列表 = value;
				RaisePropertyChanged("联合体列表");
			}
		}
		/// <summary>
		/// Starts null; nothing here creates the collection.
		/// </summary>
		ObservableCollection<G7联合体成员> _联合体列表;
			
		public bool 是否手动修改过联合体名称
		{
			get
			{
				return _是否手动修改过联合体名称;
			}
			set
			{
				if (_是否手动修改过联合体名称 == value) return;
				_是否手动修改过联合体名称 = value;
				RaisePropertyChanged("是否手动修改过联合体名称");
			}
		}
		bool _是否手动修改过联合体名称;

	}
}
