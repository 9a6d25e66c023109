/*
 * Describes one consortium member as a G7TableRow: credit code, role, unit name, share and quoted
 * price, all kept as strings, with notification raised only when a setter receives a value that
 * differs ordinally.
 */
using System;
using DALMELIO.Framework;

namespace DALMELIO.ComnBidderV5
{
	public class G7联合体成员 : G7TableRow
	{
		public string 统一社会信用代码
		{
			get { return _统一社会信用代码; }
			set
			{
				if (string.Equals(_统一社会信用代码, value, StringComparison.Ordinal)) return;
				_统一社会信用代码 = value;
				RaisePropertyChanged("统一社会信用代码");
			}
		}
		string _统一社会信用代码;

		public string 角色
		{
			get { return _角色; }
			set
			{
				if (string.Equals(_角色, value, StringComparison.Ordinal)) return;
				_角色 = value;
				RaisePropertyChanged("角色");
			}
		}
		string _角色;

		/// <summary>
		/// Only 单位名称 carries validation attributes here.
		/// </summary>
		[MaxLength(200)]
		[Required(ErrorMsg = "不能为空，请读取")]
		public string 单位名称
		{
			get { return _单位名称; }
			set
			{
				if (string.Equals(_单位名称, value, StringComparison.Ordinal)) return;
				_单位名称 = value;
				RaisePropertyChanged("单位名称");
			}
		}
		string _单位名称;

		/// <summary>
		/// Share and price are stored as text with no numeric parsing or range check.
		/// </summary>
		public string 分工比例
		{
			get { return _分工比例; }
			set
			{
				if (string.Equals(_分工比例, value, StringComparison.Ordinal)) return;
				_分工比例 = value;
				RaisePropertyChanged("分工比例");
			}
		}
		string _分工比例;

		public string 单体报价
		{
			get { return _单体报价; }
			set
			{
				if (string.Equals(_单体报价, value, StringComparison.Ordinal)) return;
				_单体报价 = value;
				RaisePropertyChanged("单体报价");
			}
		}
		string _单体报价;
	}
}
