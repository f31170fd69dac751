using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Resources;

namespace IXVEVO.PC.BL.MonitorProfiles
{
    // Enriched interfaces of base monitor profile entity
    //
    /// <summary>
    /// Monitor profile resource whose payload is kept as one string.
    /// </summary>
    public interface IMonitorProfile : IResource
    {
        string ResourceData
        {
            get;
            set;
        }
    }
}
