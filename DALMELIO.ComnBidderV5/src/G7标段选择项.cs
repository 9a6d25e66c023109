/*
 * Represents one selectable row, deriving from NotifyDataRow, with a checked state and identifying
 * strings; each setter ignores an equal value and otherwise notifies by property name.
 */
using System;
using DALMELIO.Framework;

namespace DALMELIO.ComnBidderV5
{
	public class G7标段选择项 : NotifyDataRow
    {
		/// <summary>
		/// Rows start unchecked.
		/// </summary>
		bool _选择状态 = false;

		public bool 选择状态
		{
			get
			{
				return _选择状态;
			}
			set
			{
				if (_选择状态 == value) return;
				_选择状态 = value;
				RaisePropertyChanged("选择状态");
			}
		}

		public string 标段标识码
		{
			get { return _标段标识码; }
			set
			{
				// Ordinal comparison, so values differing only in letter case count as a change
				// and notify.
				if (string.Equals(_标段标识码, value, StringComparison.Ordinal)) return;
				_标段标识码 = value;
				RaisePropertyChanged("标段标识码");
			}
		}
		string _标段标识码;

		public string 标段编号
		{
			get { return _标段编号; }
			set
			{
				if (string.Equals(_标段编号, value, StringComparison.Ordinal)) return;
				_标段编号 = value;
				RaisePropertyChanged("标段编号");
			}
		}
		string _标段编号;

		public string 标段名称
		{
			get { return _标段名称; }
			set
			{
				if (string.Equals(_标段名称, value, StringComparison.Ordinal)) return;
				_标段名称 = value;
				RaisePropertyChanged("标段名称");
			}
		}
		string _标段名称;

		public string 组别编号
		{
			get { return _组别编号; }
			set
			{
				if (string.Equals(_组别编号, value, StringComparison.Ordinal)) return;
				_组别编号 = value;
				RaisePropertyChanged("组别编号");
			}
		}
		string _组别编号;

	}
}
