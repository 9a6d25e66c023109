namespace DALMELIO.ComnBidderV5.Report
{
    public static class CalculatorHelper
    {
        public static string Evaluate(string expression, VariableValueEvaluator Evaluator, object[] args)
        {
            var cal = new Calculator()
            {
                _VariableValueEvaluator = Evaluator,
                _VariableValueEvaluatorArgs = args
            };
            return cal.Evaluate(expression);
        }

        public static bool TryEvaluate(string expression, out string result)
        {
            return TryEvaluate(expression, out result);
        }

        public static bool TryEvaluate(string expression, out double result)
        {
            return TryEvaluate(expression, out result);
        }


    }
}
