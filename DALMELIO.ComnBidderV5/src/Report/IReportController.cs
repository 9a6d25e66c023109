/*
 * Writes a prepared report to the given PDF output path.
 */
namespace DALMELIO.ComnBidderV5.Report
{
    public interface IReportController
    {
        bool CreatePDF(IReport report, string outputPdf);
    }
}
