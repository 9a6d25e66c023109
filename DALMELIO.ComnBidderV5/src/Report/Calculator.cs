using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace DALMELIO.ComnBidderV5.Report
{
    /// <summary>
    /// Evaluates a template expression. Every {variable} is replaced by what the evaluator returns for
    /// it; when the text around the variables is only an arithmetic or comparison operator (as in
    /// "{$count(清单)}>0" or "{单价}*{工程量}") the result is computed, otherwise the text is returned
    /// with its variables filled in. Text without variables comes back unchanged.
    /// </summary>
    public class Calculator
    {
        public VariableValueEvaluator _VariableValueEvaluator;
        public object[] _VariableValueEvaluatorArgs;

        static readonly Regex _variable_regex = new Regex(@"\{([^{}]*)\}");
        const string OperatorChars = "+-*/%<>=!";

        public string Evaluate(string expression)
        {
            if (string.IsNullOrEmpty(expression) || !_variable_regex.IsMatch(expression))
            {
                return expression;
            }
            var filled = _variable_regex.Replace(expression, m => _VariableValueEvaluator(m.Groups[1].Value, _VariableValueEvaluatorArgs));
            var rest = _variable_regex.Replace(expression, "").Trim();
            if (rest.Length == 0 || !rest.Any(c => OperatorChars.IndexOf(c) >= 0) || !rest.All(c => OperatorChars.IndexOf(c) >= 0 || char.IsDigit(c) || " .()".IndexOf(c) >= 0))
            {
                return filled;
            }
            try
            {
                var result = new DataTable().Compute(filled.Replace("==", "=").Replace("!=", "<>"), null);
                return Convert.ToString(result, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return filled;
            }
        }
    }
}
