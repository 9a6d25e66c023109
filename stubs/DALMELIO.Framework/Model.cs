// Stand-in for the host platform (DALMELIO.Framework): the base classes of the module's models and page models, with
// property-change notification and validation. They are plain classes (no WPF), so the module's logic runs on Mono.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Input;

namespace DALMELIO.Framework
{
    public class NotifyModel : INotifyPropertyChanged, IDataErrorInfo
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            var e = new PropertyChangedEventArgs(propertyName);
            OnPropertyChanged(this, e);
            PropertyChanged?.Invoke(this, e);
        }

        /// <summary>Runs after each property change, before the listeners hear of it.</summary>
        protected virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs e) { }

        /// <summary>A column's own rule; "" when it holds.</summary>
        protected virtual string ValidateExpr(string columnName) => "";

        /// <summary>The first message of the validators that the column's value fails; "" when it passes them all.</summary>
        protected string ValidateByValidators(string columnName, List<ValidatorAttribute> validators)
        {
            object value = GetType().GetProperty(columnName)?.GetValue(this);
            return validators.Select(v => v.Validate(value)).FirstOrDefault(m => !string.IsNullOrEmpty(m)) ?? "";
        }

        /// <summary>The column's message: its validation attributes, then ValidateExpr.</summary>
        public string Validate(string columnName)
        {
            var property = GetType().GetProperty(columnName);
            var validators = property?.GetCustomAttributes(typeof(ValidatorAttribute), true).Cast<ValidatorAttribute>().ToList() ?? new List<ValidatorAttribute>();
            string message = ValidateByValidators(columnName, validators);
            return string.IsNullOrEmpty(message) ? ValidateExpr(columnName) ?? "" : message;
        }

        /// <summary>How many of the listed properties fail validation.</summary>
        public int SumValidateErrors(List<string> propertyNames) => propertyNames.Count(p => !string.IsNullOrEmpty(Validate(p)));

        string IDataErrorInfo.Error => "";
        string IDataErrorInfo.this[string columnName] => Validate(columnName);
    }

    /// <summary>A row of a grid.</summary>
    public class NotifyDataRow : NotifyModel
    {
        int rowNum;
        bool rowDelete = true;

        public int RowNum { get => rowNum; set { if (rowNum == value) return; rowNum = value; RaisePropertyChanged("RowNum"); } }

        /// <summary>The user may delete the row.</summary>
        public bool RowDelete { get => rowDelete; set { if (rowDelete == value) return; rowDelete = value; RaisePropertyChanged("RowDelete"); } }
    }

    /// <summary>The data model of the current solution; GCache.Init creates it.</summary>
    public class DataModel<T> : NotifyModel where T : DataModel<T>, new()
    {
        public static T Current { get; internal set; }

        bool generated, converted;
        string lastBid;

        /// <summary>The bid file has been generated from the current data.</summary>
        public bool 是否已生成 { get => generated; set { if (generated == value) return; generated = value; RaisePropertyChanged("是否已生成"); } }

        /// <summary>The chapters have been converted to PDF.</summary>
        public bool 是否已转换 { get => converted; set { if (converted == value) return; converted = value; RaisePropertyChanged("是否已转换"); } }

        public string 最后一次标书位置 { get => lastBid; set { if (lastBid == value) return; lastBid = value; RaisePropertyChanged("最后一次标书位置"); } }
    }

    public abstract class PageModelBase : NotifyModel
    {
        public string _page_model_id { get; } = Guid.NewGuid().ToString("N");

        public int ErrorCount { get; set; }

        /// <summary>The page's validation errors; flows that depend on the page are enabled at 0.</summary>
        public abstract int SumErrorCount();
    }

    public abstract class WpfPageModel : PageModelBase
    {
        bool selected;

        public bool IsSelected { get => selected; set { if (selected == value) return; selected = value; RaisePropertyChanged("IsSelected"); } }

        /// <summary>Shown only in the host's debug mode.</summary>
        public bool 仅调试模式可见 { get; set; }

        /// <summary>Called when the data model changes.</summary>
        public virtual void ListenDataChanged(PropertyChangedEventArgs e) { }
    }

    public abstract class WorkBenchBaseModel : WpfPageModel
    {
        public abstract void UpdateExpr();
    }

    public abstract class HtmlPageModel : WpfPageModel
    {
        public abstract int SumErrorCount(string bookmark);
    }

    /// <summary>The model of an HTML form page; KVDB holds the form's field values.</summary>
    public abstract class HtmlSignPageModel : HtmlPageModel
    {
        public Dictionary<string, string> KVDB { get; set; } = new Dictionary<string, string>();

        /// <summary>A fingerprint of the page's content; a change asks for the page to be sealed again.</summary>
        public abstract string CalcSignMark();
    }

    /// <summary>The model the bid XML templates are rendered with.</summary>
    public abstract class DataInterfaceModelBase
    {
        public abstract string IP地址 { get; }
    }

    public class RelayCommand : ICommand
    {
        readonly Action<object> execute;
        readonly Func<bool> canExecute;

        public RelayCommand(Action<object> execute) : this(execute, null) { }

        public RelayCommand(Action<object> execute, Func<bool> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;
        public bool CanExecute(object parameter) => canExecute?.Invoke() ?? true;
        public void Execute(object parameter) => execute(parameter);
    }

    public abstract class ValidatorAttribute : Attribute
    {
        /// <summary>The message for a value that fails; "" when it passes.</summary>
        public abstract string Validate(object value);
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class RequiredAttribute : ValidatorAttribute
    {
        public string ErrorMsg { get; set; } = "不能为空";
        public override string Validate(object value) => string.IsNullOrWhiteSpace(value?.ToString()) ? ErrorMsg : "";
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class MaxLengthAttribute : ValidatorAttribute
    {
        readonly int length;
        public MaxLengthAttribute(int length) { this.length = length; }
        public override string Validate(object value) => (value?.ToString().Length ?? 0) > length ? string.Format("长度不能超过{0}", length) : "";
    }

    /// <summary>A number within GreaterEqual..LessEqual (empty passes: Required checks that).</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class CompareAttribute : ValidatorAttribute
    {
        public double GreaterEqual { get; set; } = double.MinValue;
        public double LessEqual { get; set; } = double.MaxValue;

        public override string Validate(object value)
        {
            string s = value?.ToString();
            if (string.IsNullOrEmpty(s)) return "";
            if (!double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double d)) return "必须是数字";
            if (d < GreaterEqual) return string.Format("不能小于{0}", GreaterEqual);
            if (d > LessEqual) return string.Format("不能大于{0}", LessEqual);
            return "";
        }
    }

    /// <summary>A decimal number with at most IntegerPart integer and DecimalPart decimal digits.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DecimalNumAttribute : ValidatorAttribute
    {
        public int IntegerPart { get; set; } = 18;
        public int DecimalPart { get; set; } = 2;

        public override string Validate(object value)
        {
            string s = value?.ToString();
            if (string.IsNullOrEmpty(s)) return "";
            var m = System.Text.RegularExpressions.Regex.Match(s, @"^-?(\d+)(\.(\d+))?$");
            if (!m.Success) return "必须是数字";
            if (m.Groups[1].Value.TrimStart('0').Length > IntegerPart) return string.Format("整数部分不能超过{0}位", IntegerPart);
            if (m.Groups[3].Value.Length > DecimalPart) return string.Format("小数部分不能超过{0}位", DecimalPart);
            return "";
        }
    }
}
