/*
 * A plain holder for one report parameter's name, type, value and validation text, with no checks
 * of its own; lists of these go with the report into DBConnHelper and on to its data sources.
 */
namespace DALMELIO.ComnBidderV5.Report
{
    public class Parameter : IParameter
    {
        string _Name;
        string _ParameterType;
        string _Value;
        string _ValidationText;

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        public string ParameterType
        {
            get { return _ParameterType; }
            set { _ParameterType = value; }
        }
        public string Value
        {
            get { return _Value; }
            set { _Value = value; }
        }
        public string ValidationText
        {
            get { return _ValidationText; }
            set { _ValidationText = value; }
        }
    }
}
