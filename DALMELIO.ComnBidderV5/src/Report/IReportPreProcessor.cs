/*
 * Builds an IReport from a template, connection details and parameters.
 */
using System.Collections.Generic;

namespace DALMELIO.ComnBidderV5.Report
{
    public interface IReportPreProcessor
    {
        IReport PreProcess(string templatePath, string conn, List<IParameter> parameters,string connType);
    }


}
