/*
 * Holds one price row as a change-notifying data row whose setters raise a change, named after the
 * property, only when the value really differs. ValidateExpr checks only 报价内容. It chooses its
 * rules from 报价方式: amounts, percentage-style rates, or free text. Any other column, and any 报价方式
 * not listed, gets the empty-string result.
 */
using System.Collections.Generic;
using DALMELIO.Framework;

namespace DALMELIO.ComnBidderV5
{
    /// <summary>
    /// 投标报价，对应XML的【项目|报价项目|投标报价】
    /// </summary>
    public class G7投标报价 : NotifyDataRow
    {
        /// <summary>
        /// All values are kept as strings, including numeric ones such as 最高限价, so numeric rules
        /// come only from the validators below.
        /// </summary>
        private string 报价序号_;
        private string 报价名称_;
        private string 报价内容_;
        private string 报价单位_;
        private string 报价方式_;
        private string 最高限价_;
        private string 最高限价单位_;

        /// <summary>
        /// 报价序号
        /// </summary>
        public string 报价序号
        {
            get { return 报价序号_; }
            // Uses ordinal comparison, so "A" and "a" differ, and null and "" differ. Assigning ""
            // over null raises a change, while assigning an equal string raises nothing.
            set { if (string.Equals(报价序号_, value, System.StringComparison.Ordinal)) return; 报价序号_ = value; RaisePropertyChanged("报价序号"); }
        }
        /// <summary>
        /// 报价名称
        /// </summary>
        public string 报价名称
        {
            get { return 报价名称_; }
            set { if (string.Equals(报价名称_, value, System.StringComparison.Ordinal)) return; 报价名称_ = value; RaisePropertyChanged("报价名称"); }
        }
        /// <summary>
        /// 报价内容
        /// </summary>
        public string 报价内容
        {
            get { return 报价内容_; }
            set { if (string.Equals(报价内容_, value, System.StringComparison.Ordinal)) return; 报价内容_ = value; RaisePropertyChanged("报价内容"); }
        }
        /// <summary>
        /// 报价单位
        /// </summary>
        public string 报价单位
        {
            get { return 报价单位_; }
            set { if (string.Equals(报价单位_, value, System.StringComparison.Ordinal)) return; 报价单位_ = value; RaisePropertyChanged("报价单位"); }
        }
        /// <summary>
        /// 报价方式
        /// </summary>
        public string 报价方式
        {
            get { return 报价方式_; }
            set { if (string.Equals(报价方式_, value, System.StringComparison.Ordinal)) return; 报价方式_ = value; RaisePropertyChanged("报价方式"); }
        }
        /// <summary>
        /// 最高限价
        /// </summary>
        public string 最高限价
        {
            get { return 最高限价_; }
            set { if (string.Equals(最高限价_, value, System.StringComparison.Ordinal)) return; 最高限价_ = value; RaisePropertyChanged("最高限价"); }
        }
        /// <summary>
        /// 最高限价单位
        /// </summary>
        public string 最高限价单位
        {
            get { return 最高限价单位_; }
            set { if (string.Equals(最高限价单位_, value, System.StringComparison.Ordinal)) return; 最高限价单位_ = value; RaisePropertyChanged("最高限价单位"); }
        }

        protected override string ValidateExpr(string columnName)
        {
            // The rules for 报价内容 depend on the current 报价方式, so the same text can pass under one
            // method and fail under another.
            if (columnName == "报价内容")
            {
                switch (报价方式)
                {
                    // For amounts, the value is required and must be at least 0, with up to 13
                    // integer digits and 2 decimal places. By these rules "150.5" passes and
                    // "12.345" fails on its third decimal.
                    case "金额报价":
                    {
                        return ValidateByValidators("报价内容", new List<ValidatorAttribute>
                        {
                            new RequiredAttribute(),
                            new CompareAttribute { GreaterEqual = 0 },
                            new DecimalNumAttribute { DecimalPart = 2, IntegerPart = 13 }
                        });
                    }
                    // These four methods share one rule set: required, 2 decimal places, and a
                    // range of 0 to 100. "150" passes as an amount but fails here, and "99.99"
                    // passes.
                    case "费率报价":
                    case "下浮率报价":
                    case "分成":
                    case "折扣报价":
                    {
                        return ValidateByValidators("报价内容", new List<ValidatorAttribute>
                        {
                            new RequiredAttribute(),
                            new DecimalNumAttribute { DecimalPart = 2 },
                            new CompareAttribute { GreaterEqual = 0, LessEqual = 100 }
                        });
                    }
                    // Free-text prices only need a value of no more than 2000 characters.
                    case "其他报价":
                    {
                        return ValidateByValidators("报价内容", new List<ValidatorAttribute> { new RequiredAttribute(), new MaxLengthAttribute(2000) });
                    }
                }
            }

            // Reached for every other column, and when 报价方式 is null or matches no case above.
            return "";
        }
    }
}
