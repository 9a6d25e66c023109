/*
 * A content node for a bill-of-quantities file and an Excel attachment, both stored by name under
 * the work directory's 工程量清单 folder. Flags serialized as XML attributes control import, mandatory
 * import and seal checking, and two pattern lists limit the file types for each slot.
 * SumErrorCount adds one error when a mandatory node lacks either file. CalcSignMark joins the
 * node name, the mark and the MD5 hash of each file present.
 */
using System;
using System.IO;
using System.Xml.Serialization;

using DALMELIO.Framework;

namespace DALMELIO.ComnBidderV5
{
	public class 清单节点 : G7节点
	{
		public override bool IsContent
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// 指清单XML或清单EXCEL
		/// </summary>
		public string 文件
		{
			get { return _文件; }
			set
			{
				if (string.Equals(_文件, value, StringComparison.Ordinal)) return;
				_文件 = value;
				// HasFile is derived from this name, so its notification is raised alongside.
				RaisePropertyChanged("HasFile");
				RaisePropertyChanged("文件");
			}
		}
		string _文件;

		/// <summary>
		/// 指清单EXCEL附件
		/// </summary>
		public string 附件文件
		{
			get { return _附件文件; }
			set
			{
				if (string.Equals(_附件文件, value, StringComparison.Ordinal)) return;
				_附件文件 = value;
				// HasEnclosureFile is derived from 附件文件 and is refreshed the same way.
				RaisePropertyChanged("HasEnclosureFile");
				RaisePropertyChanged("附件文件");
			}
		}
		string _附件文件;


		/// <summary>
		/// 附件源路径 and 导入时间 are plain stored strings; nothing in this class reads them.
		/// </summary>
		public string 附件源路径
		{
			get { return _附件源路径; }
			set
			{
				if (string.Equals(_附件源路径, value, StringComparison.Ordinal)) return;
				_附件源路径 = value;
				RaisePropertyChanged("附件源路径");
			}
		}
		string _附件源路径;

		public string 导入时间
		{
			get { return _导入时间; }
			set
			{
				if (string.Equals(_导入时间, value, StringComparison.Ordinal)) return;
				_导入时间 = value;
				RaisePropertyChanged("导入时间");
			}
		}
		string _导入时间;

		/// <summary>
		/// 本节点及下属节点是否进行导入。在导入和生成投标文件的时候，有些子节点可以按选择进行导入和生成
		/// 如果下属节点都没有选择，本节点和下属节点都不参与导入和生成计算
		/// </summary>
		[XmlAttribute]
		public bool Import
		{
			get { return _Import; }
			set
			{
				if (_Import == value) return;
				_Import = value;
				RaisePropertyChanged("Import");
			}
		}
		bool _Import = true;

		/// <summary>
		/// 是否强制导入。如果强制则导入和生成展示文件都将检查此项
		/// </summary>
		[XmlAttribute]
		public bool MustImport
		{
			get { return _MustImport; }
			set
			{
				if (_MustImport == value) return;
				_MustImport = value;
				RaisePropertyChanged("MustImport");
			}
		}
		bool _MustImport = true;

		/// <summary>
		/// 是否进行导入文件的时候验证电子印章, 验证成功后'导入时间'将设置为当前时间
		/// </summary>
		[XmlAttribute]
		public bool CheckSignature
		{
			get { return _CheckSignature; }
			set
			{
				if (_CheckSignature == value) return;
				_CheckSignature = value;
				RaisePropertyChanged("CheckSignature");
			}
		}
		bool _CheckSignature = true;

		///所有允许的文件类型字符串,以;号分隔。 （Doc文件中有特殊设置时才不同，例如只能导入窗口文件）
		[XmlAttribute]
		public string Extensions
		{
			get { return _Extensions; }
			set
			{
				if (string.Equals(_Extensions, value, StringComparison.Ordinal)) return;
				_Extensions = value;
				RaisePropertyChanged("Extensions");
			}
		}
		/// <summary>
		/// The main file defaults to PDF only, and the attachment to Excel formats.
		/// </summary>
		string _Extensions = "*.pdf";

		///所有允许的文件类型字符串,以;号分隔。 （Doc文件中有特殊设置时才不同，例如只能导入窗口文件）
		[XmlAttribute]
		public string EnclosureExtensions
		{
			get { return _EnclosureExtensions; }
			set
			{
				if (string.Equals(_EnclosureExtensions, value, StringComparison.Ordinal)) return;
				_EnclosureExtensions = value;
				RaisePropertyChanged("EnclosureExtensions");
			}
		}
		string _EnclosureExtensions = "*.xls;*.xlsx";

		#region 文件夹和文件

		public string BQItemFileDir()
		{
			// Resolved from the current solution at call time; both file paths are built from this
			// folder.
			return Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, "工程量清单");
		}

		public bool HasFile
		{
			get
			{
				if (string.IsNullOrEmpty(文件)) return false;
				return File.Exists(FilePath());
			}
		}
		public string FilePath()
		{
			// Throws on an empty name; HasFile checks the name before calling, so it never reaches
			// this throw.
			if (string.IsNullOrEmpty(文件)) throw new Exception("节点尚未导入文件");
			return Path.Combine(BQItemFileDir(), 文件);
		}

		public bool HasEnclosureFile
		{
			get
			{
				if (string.IsNullOrEmpty(附件文件)) return false;
				return File.Exists(EnclosureFilePath());
			}
		}
		public string EnclosureFilePath()
		{
			// Same guard as FilePath; HasEnclosureFile checks the name first.
			if (string.IsNullOrEmpty(附件文件)) throw new Exception("节点尚未导入附件文件");
			return Path.Combine(BQItemFileDir(), 附件文件);
		}

		#endregion

		public override int SumErrorCount()
		{
			int i = base.SumErrorCount();
			if (MustImport) //如果是强制导入项，则检查全部要求
			{
				// Missing one or both files counts as a single error: with both absent the total
				// still grows by only one.
				if (!HasFile || !HasEnclosureFile) i++;
			}
			ErrorCount = i;
			return i;
		}

		/// <summary>
		/// 计算页面数据区数据标记代码
		/// </summary>
		/// <returns></returns>
		public override string CalcSignMark(string mark)
		{
			// An absent file contributes an empty hash but keeps its underscore, e.g. only the
			// main file present gives "name_mark_hash_".
			return $"{节点名称}_{mark}_{(HasFile ? SecurityHelper.MD5FileHash(FilePath()):"")}_{(HasEnclosureFile ? SecurityHelper.MD5FileHash(EnclosureFilePath()) : "")}";
		}

    }
}
