namespace DALMELIO.ComnBidderV5.Report
{
    /// <summary>
    /// A named value handed to the report; templates read it as {@Name}.
    /// </summary>
    public interface IParameter
    {
        string Name { get; set; }
        string ParameterType { get; set; }
        string Value { get; set; }
        string ValidationText { get; set; }
    }
}
