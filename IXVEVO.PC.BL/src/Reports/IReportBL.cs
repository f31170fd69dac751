using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Commands;

namespace IXVEVO.PC.BL.Reports
{
    // Enriched interfaces of base report BL
    //
    public interface IReportBL : ICommandBL
    {
        /// <summary>
        /// The report is chosen by ReportId and narrowed by the XML filter in the report data.
        /// </summary>
        IInfo Generate(IReportData reportData);
    }
}
