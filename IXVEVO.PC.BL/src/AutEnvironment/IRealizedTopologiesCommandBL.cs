/*
 * Fetches a single realized topology by its id.
 */
using IXVEVO.PC.BL.Commands;

namespace IXVEVO.PC.BL.AutEnvironment
{
    public interface IRealizedTopologiesCommandBL
    {
        IRealizedTopology Get(int id);
    }
}
