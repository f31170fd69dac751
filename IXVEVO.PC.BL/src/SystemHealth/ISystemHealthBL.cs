/*
 * Declares one command operation that runs a health check over the given hostIds and pcsIds lists,
 * with a useQC flag, and returns an int.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Commands;
using System.Collections.Generic;
using System.ComponentModel;

namespace IXVEVO.PC.BL.SystemHealth
{
    public interface ISystemHealthBL : ICommandBL
    {
        [Description("Executes health check and updates task with results")]
        int Execute(IList<int> hostIds, IList<int> pcsIds, bool useQC);
    }
}
