/*
 * Holds the tender project and section details, along with the file entry and file lists taken
 * from the tender and control-price documents, as a change-notifying model. Each setter stores its
 * value and raises a change named after the property only when the value differs. Strings compare
 * ordinally, flags compare by value, and the file entry and lists compare by reference, so edits
 * made inside a list raise nothing. 文件项 is a plain title-and-path pair with no change
 * notification. Nothing here derives one value from another, so every value, 是否有清单 included, is
 * set from outside.
 */
namespace DALMELIO.ComnBidderV5
{
    using DALMELIO.Framework;
    using System.Collections.Generic;

    /// <summary>
    /// 招标项目信息，对应XML的【项目|项目信息】
    /// </summary>
    public class G7招标信息 : NotifyModel
    {
        /// <summary>
        /// Backing fields start as null for strings and lists and false for flags. Readers of the
        /// list properties must allow for null until a list is assigned.
        /// </summary>
        private string 项目标识码_;
        private string 项目编号_;
        private string 项目名称_;
        private string 地区_;
        private string 行业_;
        private string 专业_;
        private string 招标方式_;
        private string 资格审查方式_;
        private string 范本模板编号_;
        private string 范本模板名称_;
        private string 文件类型_;
        private string 招标文件标识_;
        /// <summary>
        /// Stored as a plain flag, and nothing in this class ties it to the section or file values
        /// below.
        /// </summary>
        private bool 是否双信封_;
        private string 标段标识码_;
        private string 标段编号_;
        private string 标段名称_;
        private string 评标办法名称_;
        private bool 是否接受联合体_;
        private bool 是否接受分包_;
        private bool 是否有清单_;
        private string 清单类型_;
        /// <summary>
        /// The file entry and the lists below are kept as given, with no copy made, so a caller
        /// holding the same instance sees later changes to it.
        /// </summary>
        private 文件项 招标文件_;
        private List<文件项> 招标清单文件_;
        private List<文件项> 招标清单附件_;
        private List<文件项> 控制价清单文件_;
        private List<文件项> 控制价清单附件_;
        private List<文件项> 所有附件_;

        /// <summary>
        /// 项目标识码
        /// </summary>
        public string 项目标识码
        {
            get { return 项目标识码_; }
            // Ordinal comparison means a value differing only in case, such as "abc" over "ABC",
            // raises a change. Assigning "" over a null field also raises one, because
            // string.Equals treats null and "" as different.
            set { if (string.Equals(项目标识码_, value, System.StringComparison.Ordinal)) return; 项目标识码_ = value; RaisePropertyChanged("项目标识码"); }
        }
        /// <summary>
        /// 项目编号
        /// </summary>
        public string 项目编号
        {
            get { return 项目编号_; }
            set { if (string.Equals(项目编号_, value, System.StringComparison.Ordinal)) return; 项目编号_ = value; RaisePropertyChanged("项目编号"); }
        }
        /// <summary>
        /// 项目名称
        /// </summary>
        public string 项目名称
        {
            get { return 项目名称_; }
            set { if (string.Equals(项目名称_, value, System.StringComparison.Ordinal)) return; 项目名称_ = value; RaisePropertyChanged("项目名称"); }
        }
        /// <summary>
        /// 地区
        /// </summary>
        public string 地区
        {
            get { return 地区_; }
            set { if (string.Equals(地区_, value, System.StringComparison.Ordinal)) return; 地区_ = value; RaisePropertyChanged("地区"); }
        }
        /// <summary>
        /// 行业
        /// </summary>
        public string 行业
        {
            get { return 行业_; }
            set { if (string.Equals(行业_, value, System.StringComparison.Ordinal)) return; 行业_ = value; RaisePropertyChanged("行业"); }
        }
        /// <summary>
        /// 专业
        /// </summary>
        public string 专业
        {
            get { return 专业_; }
            set { if (string.Equals(专业_, value, System.StringComparison.Ordinal)) return; 专业_ = value; RaisePropertyChanged("专业"); }
        }
        /// <summary>
        /// 招标方式
        /// </summary>
        public string 招标方式
        {
            get { return 招标方式_; }
            set { if (string.Equals(招标方式_, value, System.StringComparison.Ordinal)) return; 招标方式_ = value; RaisePropertyChanged("招标方式"); }
        }
        /// <summary>
        /// 资格审查方式
        /// </summary>
        public string 资格审查方式
        {
            get { return 资格审查方式_; }
            set { if (string.Equals(资格审查方式_, value, System.StringComparison.Ordinal)) return; 资格审查方式_ = value; RaisePropertyChanged("资格审查方式"); }
        }
        /// <summary>
        /// 范本模板编号
        /// </summary>
        public string 范本模板编号
        {
            get { return 范本模板编号_; }
            set { if (string.Equals(范本模板编号_, value, System.StringComparison.Ordinal)) return; 范本模板编号_ = value; RaisePropertyChanged("范本模板编号"); }
        }
        /// <summary>
        /// 范本模板名称
        /// </summary>
        public string 范本模板名称
        {
            get { return 范本模板名称_; }
            set { if (string.Equals(范本模板名称_, value, System.StringComparison.Ordinal)) return; 范本模板名称_ = value; RaisePropertyChanged("范本模板名称"); }
        }
        /// <summary>
        /// 文件类型
        /// </summary>
        public string 文件类型
        {
            get { return 文件类型_; }
            set { if (string.Equals(文件类型_, value, System.StringComparison.Ordinal)) return; 文件类型_ = value; RaisePropertyChanged("文件类型"); }
        }
        /// <summary>
        /// 招标文件标识
        /// </summary>
        public string 招标文件标识
        {
            get { return 招标文件标识_; }
            set { if (string.Equals(招标文件标识_, value, System.StringComparison.Ordinal)) return; 招标文件标识_ = value; RaisePropertyChanged("招标文件标识"); }
        }
        /// <summary>
        /// 是否双信封
        /// </summary>
        public bool 是否双信封
        {
            get { return 是否双信封_; }
            // Flags compare with ==, so setting true twice raises one change at most.
            set { if (是否双信封_ == value) return; 是否双信封_ = value; RaisePropertyChanged("是否双信封"); }
        }
        /// <summary>
        /// 标段标识码
        /// </summary>
        public string 标段标识码
        {
            get { return 标段标识码_; }
            set { if (string.Equals(标段标识码_, value, System.StringComparison.Ordinal)) return; 标段标识码_ = value; RaisePropertyChanged("标段标识码"); }
        }
        /// <summary>
        /// 标段编号
        /// </summary>
        public string 标段编号
        {
            get { return 标段编号_; }
            set { if (string.Equals(标段编号_, value, System.StringComparison.Ordinal)) return; 标段编号_ = value; RaisePropertyChanged("标段编号"); }
        }
        /// <summary>
        /// 标段名称
        /// </summary>
        public string 标段名称
        {
            get { return 标段名称_; }
            set { if (string.Equals(标段名称_, value, System.StringComparison.Ordinal)) return; 标段名称_ = value; RaisePropertyChanged("标段名称"); }
        }
        /// <summary>
        /// 评标办法名称
        /// </summary>
        public string 评标办法名称
        {
            get { return 评标办法名称_; }
            set { if (string.Equals(评标办法名称_, value, System.StringComparison.Ordinal)) return; 评标办法名称_ = value; RaisePropertyChanged("评标办法名称"); }
        }

        /// <summary>
        /// 可接受联合体投标
        /// </summary>
        public bool 是否接受联合体
        {
            get { return 是否接受联合体_; }
            set { if (是否接受联合体_ == value) return; 是否接受联合体_ = value; RaisePropertyChanged("是否接受联合体"); }
        }

        /// <summary>
        /// 可接受分包
        /// </summary>
        public bool 是否接受分包
        {
            get { return 是否接受分包_; }
            set { if (是否接受分包_ == value) return; 是否接受分包_ = value; RaisePropertyChanged("是否接受分包"); }
        }

        /// <summary>
        /// 是否存在标段清单，根据招标文件、清单等信息判断结果
        /// </summary>
        public bool 是否有清单
        {
            // The getter only returns the stored flag. Despite its summary, nothing in this class
            // works it out from the tender or bill files; whoever sets it decides the value.
            get { return 是否有清单_; }
            set { if (是否有清单_ == value) return; 是否有清单_ = value; RaisePropertyChanged("是否有清单"); }
        }

        /// <summary>
        /// 清单类型
        /// </summary>
        public string 清单类型
        {
            get { return 清单类型_; }
            set { if (string.Equals(清单类型_, value, System.StringComparison.Ordinal)) return; 清单类型_ = value; RaisePropertyChanged("清单类型"); }
        }

        /// <summary>
        /// 从招标文件解析保存的 招标文件文件所在的路径
        /// </summary>
        public 文件项 招标文件
        {
            get { return 招标文件_; }
            // Equals falls back to reference equality here because 文件项 does not override it. A new
            // 文件项 with the same 标题 and 路径 therefore still counts as a change.
            set { if (Equals(招标文件_, value)) return; 招标文件_ = value; RaisePropertyChanged("招标文件"); }
        }

        /// <summary>
        /// 从招标文件解析保存的 招标清单文件所在的路径
        /// </summary>
        public List<文件项> 招标清单文件
        {
            get { return 招标清单文件_; }
            // List<T> compares by reference, so assigning a new list with identical entries raises
            // a change, while re-assigning the same list raises none. Adding to or removing from
            // the stored list never calls this setter, so such edits raise nothing.
            set { if (Equals(招标清单文件_, value)) return; 招标清单文件_ = value; RaisePropertyChanged("招标清单文件"); }
        }

        /// <summary>
        /// 从招标文件解析保存的 招标清单附件所在的路径
        /// </summary>
        public List<文件项> 招标清单附件
        {
            get { return 招标清单附件_; }
            set { if (Equals(招标清单附件_, value)) return; 招标清单附件_ = value; RaisePropertyChanged("招标清单附件"); }
        }

        /// <summary>
        /// 从控制价解析保存的 清单文件所在的路径
        /// </summary>
        public List<文件项> 控制价清单文件
        {
            get { return 控制价清单文件_; }
            set { if (Equals(控制价清单文件_, value)) return; 控制价清单文件_ = value; RaisePropertyChanged("控制价清单文件"); }
        }

        /// <summary>
        /// 从控制价解析保存的 清单附件所在的路径
        /// </summary>
        public List<文件项> 控制价清单附件
        {
            get { return 控制价清单附件_; }
            // Same reference rule as the other lists: only replacing the list instance is
            // reported.
            set { if (Equals(控制价清单附件_, value)) return; 控制价清单附件_ = value; RaisePropertyChanged("控制价清单附件"); }
        }

        /// <summary>
        /// 所有招标文件、清单文件、附件 的路径
        /// </summary>
        public List<文件项> 所有附件
        {
            get { return 所有附件_; }
            // This list is set on its own, so nothing here keeps it in step with 招标文件 or the other
            // four lists. Whoever assigns it must fill it to match them.
            set { if (Equals(所有附件_, value)) return; 所有附件_ = value; RaisePropertyChanged("所有附件"); }
        }

    }

    /// <summary>
    /// 文件项的信息
    /// </summary>
    public class 文件项
    {
        /// <summary>
        /// 标题
        /// </summary>
        public string 标题 { get; set; }

        /// <summary>
        /// 路径
        /// </summary>
        public string 路径 { get; set; }
    }
}
