using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.PALFolders
{
    // Enriched interfaces of base PAL report folder entity
    //
    public interface IPALReportFolder : IHierarchicalEntity, ISubTypeEntity
    {
        string Description { get; set; }
    }
}
