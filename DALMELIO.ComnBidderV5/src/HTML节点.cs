/*
 * A content node backed by an HTML template file and an optional page model. The template path is
 * built from the current solution's work directory. The page model is either assigned directly or
 * looked up lazily in HtmlModels.Cache when errors are summed, so SumErrorCount can also fill
 * PageModel as a side effect. Both the error count and the sign mark fold in whatever the page
 * model reports.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using DALMELIO.Framework;

namespace DALMELIO.ComnBidderV5
{
	/// <summary>
	/// 自动签字页面
	/// 双对象 
	///	范本定义   基本属性
	///	范本数据   模型(包含模型类和模型值)
	/// 一定实现以下功能
	/// 1、修改文件 -》 重新获取模型值  节点带有值状态标识
	///	2、重新获取模型 -》 重新生成文档
	///	3、修改模型  -》 模型与文档同步   修改数据都是了
	///	4、打印
	///	5、导出
	/// 
	///	 1，2，3全自动
	/// 
	///	4，5需要 指定打印机，指定打印机扩展命令行，

	/// 签章有三种类型：
	///	    1、强制签章 这种类型在全填写完之后就一定会加签
	///	    2、选择加签 这种需要特殊的窗体支持
	///	    3、不签章 只是一个提示页或者是生成数据页
	///	封装节点存储信息模型
	///	HTMl文件		    PageFile
	///	页面模型类		    ModelClassName
	///	页面选择索引类	    SelectFunction
	/// 自动签页面一定要继承自一个类
	/// 
	/// </summary>
	public class HTML节点: G7节点
	{
		public override bool IsContent
		{
			get
			{
				return true;
			}
		}
		public string 范本文件
		{
			get { return _范本文件; }
			set
			{
				if (string.Equals(_范本文件, value, StringComparison.Ordinal)) return;
				_范本文件 = value;
				// HasTemplateFile is derived from this name, so bindings to it are told to refresh
				// as well.
				RaisePropertyChanged("HasTemplateFile");
				RaisePropertyChanged("范本文件");
			}
		}
		string _范本文件;

		/// <summary>
		/// 页面数据类名称（类似.NET中反射中的概念）
		/// 例如 DALMELIO.ComnBidder.G7TK33PageModel，注意其中的G7TK33PageModel是模板中的类名称，必须与模板中一致
		/// </summary>
		public string PageModelClass
		{
			get { return _PageModelClass; }
			set
			{
				if (string.Equals(_PageModelClass, value, StringComparison.Ordinal)) return;
				_PageModelClass = value;
				RaisePropertyChanged("PageModelClass");
			}
		}
		string _PageModelClass;

		/// <summary>
		/// 页面选择索引方法名称（类似.NET中反射中的概念）
		/// 例如 DALMELIO.ComnBidder. G7TK33SelectFunc，表示在范本中按照特定算法，如通过读取模板中定义的<select>等方式获得选择的内容索引
		/// </summary>
		public string SelectFunc
		{
			get { return _SelectFunc; }
			set
			{
				if (string.Equals(_SelectFunc, value, StringComparison.Ordinal)) return;
				_SelectFunc = value;
				RaisePropertyChanged("SelectFunc");
			}
		}
		string _SelectFunc;

		/// <summary>
		/// 页面数据类型
		/// 订阅模型继承自PageModelBase基类。系统加载时利用.Net反射机制加载模型，加载方法为查找命名空间名称相同的对应类
		/// </summary>
		[XmlIgnore]
		public HtmlSignPageModel PageModel
		{
			get
			{
				return _PageModel;
			}
			set
			{
				if (object.Equals(_PageModel, value)) return;
				_PageModel = value;
				RaisePropertyChanged("PageModel");
			}
		}
		HtmlSignPageModel _PageModel;

		public bool HasTemplateFile
		{
			get
			{
				if (string.IsNullOrEmpty(范本文件)) return false;
				// Checks the disk on every read; the result is not cached.
				return File.Exists(TemplateFilePath());
			}
		}

		public string TemplateFileDir()
		{
			// Resolved from CurrentSln at call time, so the path follows whichever solution is
			// open.
			return Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, "示范文本", "范本");
		}
		public string TemplateFilePath()
		{
			// Callers must have a name set; HasTemplateFile checks it before calling, so that path
			// never throws.
			if (string.IsNullOrEmpty(范本文件)) throw new Exception("节点没有范本文件");
			return Path.Combine(TemplateFileDir(), 范本文件);
		}

		private HtmlSignPageModel TryGetPageModel()
		{
			string model_type = PageModelClass;
			if (string.IsNullOrEmpty(model_type))
			{
				if (string.IsNullOrEmpty(范本文件)) return null;
				String model_value = Path.GetFileNameWithoutExtension(范本文件);
				model_type = model_value.EndsWith("Page") ? string.Format("{0}Model", model_value) : string.Format("{0}PageModel", model_value);
			}
			// A name absent from the cache, or an entry that is not an HtmlSignPageModel, yields
			// null.
			if (!HtmlModels.Cache.ContainsKey(model_type)) return null;
			return HtmlModels.Cache[model_type] as HtmlSignPageModel;
		}

		/// <summary>
		/// 统计节点下的全部错误数，并将数据存储到各个节点的Count属性中，用来在目录上进行显示
		/// </summary>
		/// <returns></returns>
		public override int SumErrorCount()
		{
			int i = base.SumErrorCount();
			// A null model is retried on every call; once found, it is kept and PageModel raises
			// its notification.
			if (PageModel == null) PageModel = TryGetPageModel();
			if (PageModel != null) i += PageModel.SumErrorCount();
			// Stores the total on the node for display in the catalogue.
			ErrorCount = i;
			return i;
		}


		/// <summary>
		/// 计算页面数据区数据标记代码
		/// </summary>
		/// <returns></returns>
		public override string CalcSignMark(string mark)
		{
			//对签字专用而言不需要md5
			return $"{节点名称}_{mark}_{PageModel?.CalcSignMark()}";
		}
    }
}
