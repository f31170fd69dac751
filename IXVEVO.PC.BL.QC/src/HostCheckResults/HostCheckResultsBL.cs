/*
 * Entity logic for host check results, reached through the "host-check-results" REST collection.
 */
using IXVEVO.PC.BL.HostCheckResults;

namespace IXVEVO.PC.BL.QC.HostCheckResults
{
    public class HostCheckResultsBL : Api.EntityBL<IHostCheckResults, HostCheckResults>, IHostCheckResultsBL
    {
        public HostCheckResultsBL()
            : base("host-check-results")
        {
        }
    }
}
