namespace DALMELIO.ComnBidderV5.Report
{
    /// <summary>
    /// 变量数据值提取事件
    /// </summary>
    /// <param name="expr"></param>
    /// <param name="args"></param>
    /// <returns></returns>
    public delegate string VariableValueEvaluator(string expr, object[] args);
}
