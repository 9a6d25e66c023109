/*
 * Holds bidder-level options as a NotifyModel: one flag and three string codes, each setter
 * returning early on an equal value (ordinal for strings) and otherwise raising a change
 * notification named after the property.
 */
using System;
using DALMELIO.Framework;

//投标单位填报的除了各类页面中的那些个数据以外的全部数据
//对应清单变量区
//系统将自动生成企业基本信息表、联合体成员、代表人身份证明授权等页面，如果要修改投标单位信息应该通过本模型来修改
namespace DALMELIO.ComnBidderV5
{
	public class G7投标信息:NotifyModel
	{
		public bool 是否分包投标
		{
			get
			{
				return _是否分包投标;
			}
			set
			{
				if (_是否分包投标 == value) return;
				_是否分包投标 = value;
				RaisePropertyChanged("是否分包投标");
			}
		}
		bool _是否分包投标;

		public string 企业类型
		{
			get { return _企业类型; }
			set
			{
				if (string.Equals(_企业类型, value, StringComparison.Ordinal)) return;
				_企业类型 = value;
				RaisePropertyChanged("企业类型");
			}
		}
		/// <summary>
		/// The string codes start at "1" rather than null, so a new instance already carries a
		/// value.
		/// </summary>
		string _企业类型="1";

		public string 分包比例类型
		{
			get { return _分包比例类型; }
			set
			{
				if (string.Equals(_分包比例类型, value, StringComparison.Ordinal)) return;
				_分包比例类型 = value;
				RaisePropertyChanged("分包比例类型");
			}
		}
		string _分包比例类型="1";
		
		public string 联合体小微比例类型
		{
			get { return _联合体小微比例类型; }
			set
			{
				if (string.Equals(_联合体小微比例类型, value, StringComparison.Ordinal)) return;
				_联合体小微比例类型 = value;
				RaisePropertyChanged("联合体小微比例类型");
			}
		}
		string _联合体小微比例类型="1";

	}
}
