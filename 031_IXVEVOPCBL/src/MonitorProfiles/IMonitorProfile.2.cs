using IXVEVO.PC.BL.Resources;

namespace IXVEVO.PC.BL.MonitorProfiles
{
    // Enriched interfaces of base monitor profile entity
    //
    public interface IMonitorProfile : IResource
    {
    }
}
