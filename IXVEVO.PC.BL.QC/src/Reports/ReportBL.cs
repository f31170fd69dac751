/*
 * Generates reports by running the 'generate' command on the 'reports' resource with the given
 * report data. It returns the IInfo object that the command fills with the response.
 */
using IXVEVO.PC.BL.Commands;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.BL.Reports;
using IXVEVO.PC.Rest;

namespace IXVEVO.PC.BL.QC.Reports
{
    public class ReportBL : CommandBL, IReportBL
    {
        public ReportBL()
            : base("reports")
        {        }
        
        public IInfo Generate(IReportData  reportData)
        {
            IInfo result = BLRegistry.Resolve<IInfo>();
            Execute("generate", reportData, result);
            return result;
        }
    }
}
