/*
 * Evaluates expression text either through Calculator with a caller-supplied variable evaluator or
 * through DataTable.Compute, which is formatted with the invariant culture.
 */
namespace DALMELIO.ComnBidderV5.Report
{
    public static class CalculatorHelper
    {
        public static string Evaluate(string expression, VariableValueEvaluator Evaluator, object[] args)
        {
            // A new Calculator per call keeps the evaluator and its arguments from leaking between
            // calls.
            var cal = new Calculator()
            {
                _VariableValueEvaluator = Evaluator,
                _VariableValueEvaluatorArgs = args
            };
            return cal.Evaluate(expression);
        }

        public static bool TryEvaluate(string expression, out string result)
        {
            try
            {
                result = System.Convert.ToString(new System.Data.DataTable().Compute(expression, null), System.Globalization.CultureInfo.InvariantCulture);
                return true;
            }
            catch (System.Exception)
            {
                // On any exception the expression is handed back unchanged, e.g. "1+" stays "1+",
                // and false is returned.
                result = expression;
                return false;
            }
        }

        public static bool TryEvaluate(string expression, out double result)
        {
            result = 0;
            // Both steps must succeed: "2*3" evaluates to "6" and parses to 6. If either step
            // fails, result ends as 0.
            return TryEvaluate(expression, out string text) && double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result);
        }


    }
}
