/*
 * A content node for an uploaded user file plus a template, with XML-attribute flags for export,
 * preview, import, mandatory import and seal checking. The user file sits under the work
 * directory's 示范文本/附件 folder, while the template path is taken relative to the work directory
 * itself. SumErrorCount adds one error when a mandatory node has no user file on disk.
 * CalcSignMark combines the node name, the caller's mark, the user file's MD5 hash and the names
 * of the child nodes.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using DALMELIO.Framework;

namespace DALMELIO.ComnBidderV5
{
	/// <summary>
	/// 下载专用页面
	/// 
	/// ①导出投标文件并不将此文件视为投标文件的一部分
	/// ②导出投标文件和预览投标文件均不生成文件
	/// ③上传时此文件将要求免除签字（上传文件仍然视为投标文件关联的次要文件
	/// 封装节点存储信息模型
	/// 用户文件		PageFile
	/// 模板文件       pdf文件
	/// 页面选择索引类	SelectFunctionClass
	/// 
	/// </summary>
	public class PDF节点 : G7节点
	{
		public override bool IsContent
		{
			get
			{
				return true;
			}
		}
		/// <summary>
		/// PDF节点的文件列表对象
		/// </summary>
		public string 用户文件
		{
			get { return _用户文件; }
			set
			{
				if (string.Equals(_用户文件, value, StringComparison.Ordinal)) return;
				_用户文件 = value;
				// HasUserFile depends on this name, so its notification is raised first.
				RaisePropertyChanged("HasUserFile");
				RaisePropertyChanged("用户文件");
			}
		}
		string _用户文件;

		/// <summary>
		/// PDF节点的样式页面
		/// </summary>
		public string 模板文件
		{
			get { return _模板文件; }
			set
			{
				if (string.Equals(_模板文件, value, StringComparison.Ordinal)) return;
				_模板文件 = value;
				// HasTemplateFile is derived from 模板文件 and is refreshed the same way.
				RaisePropertyChanged("HasTemplateFile");
				RaisePropertyChanged("模板文件");
			}
		}
		string _模板文件;

		/// <summary>
		/// 是否导出
		/// </summary>
		[XmlAttribute]
		public bool Export
		{
			get { return _Export; }
			set
			{
				if (_Export == value) return;
				_Export = value;
				RaisePropertyChanged("Export");
			}
		}
		/// <summary>
		/// Export, Preview, Import, MustImport and CheckSignature all default to true, while
		/// ExportUserFile defaults to false.
		/// </summary>
		bool _Export = true;

		/// <summary>
		/// 是否预览
		/// </summary>
		[XmlAttribute]
		public bool Preview
		{
			get { return _Preview; }
			set
			{
				if (_Preview == value) return;
				_Preview = value;
				RaisePropertyChanged("Preview");
			}
		}
		bool _Preview = true;

		/// <summary>
		/// 是否在导出时，将附件视为投标书的一部分加入导出文件时应该使用此选项
		/// 此字段可宽容取值，该文件是否出现在导出文件中⑴如果导出文件中有此项，取该项标记⑵否则根据节点类型判断
		/// 样式文件模板（StyleFileTemplate）	不签
		/// 表格文件模板（TableFileTemplate）	签
		/// 如果文件不存在，认为文件要求必须签字（如常规编制范围清单节点）
		/// </summary>
		[XmlAttribute]
		public bool ExportUserFile
		{
			get { return _ExportUserFile; }
			set
			{
				if (_ExportUserFile == value) return;
				_ExportUserFile = value;
				RaisePropertyChanged("ExportUserFile");
			}
		}
		bool _ExportUserFile;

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
		bool _Import=true;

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
		/// By default the semicolon-separated pattern list admits Word, PDF and common image types.
		/// </summary>
		string _Extensions = "*.doc;*.docx;*.pdf;*.jpg;*.png;*.bmp";

		#region 文件夹和文件

		public bool HasUserFile
		{
			get
			{
				if (string.IsNullOrEmpty(用户文件)) return false;
				// Hits the file system on every read.
				return File.Exists(UserFilePath());
			}
		}

		public string UserFileDir()
		{
			return Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, "示范文本","附件");
		}
		public string UserFilePath()
		{
			// Throws when no name is set; HasUserFile checks the name first, so it never reaches
			// this throw.
			if (string.IsNullOrEmpty(用户文件)) throw new Exception("节点尚未导入用户文件");
			return Path.Combine(UserFileDir(), 用户文件);
		}

		public bool HasTemplateFile
		{
			get
			{
				if (string.IsNullOrEmpty(模板文件)) return false;
				return File.Exists(TemplateFilePath());
			}
		}
		public string TemplateFilePath()
		{
			if (string.IsNullOrEmpty(模板文件)) throw new Exception("节点没有模板文件");
			// Unlike UserFilePath, the name is joined straight to the work directory, so it may
			// carry its own subfolder.
			return Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, 模板文件);
		}

		#endregion


		/// <summary>
		/// 统计节点下的全部错误数，并将数据存储到各个节点的Count属性中，用来在目录上进行显示
		/// </summary>
		/// <returns></returns>
		public override int SumErrorCount()
		{
			int i = base.SumErrorCount();

			// Non-mandatory nodes add nothing for a missing file; otherwise at most one error is
			// added, e.g. a base count of 2 becomes 3.
			if (MustImport) //如果是强制导入项，则检查全部要求
			{
				if (!HasUserFile )
					i++;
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
			// Child names follow the hash with no separator: node A, mark m, no user file and
			// children B and C give "A_m_B,C".
			return $"{节点名称}_{mark}_{(HasUserFile ? SecurityHelper.MD5FileHash(UserFilePath()) : "")}" + string.Join(",",  下级节点.Select(p => p.节点名称));
		}
    }
}
