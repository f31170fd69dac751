using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.Versions;

namespace IXVEVO.PC.BL.Projects
{
    // Enriched interface of project info entity BL
    //
    public interface IProjectInfoBL : IEntityBL<IProjectInfo>, ICommandBL, IVersionedEntityBL, ILockableEntityBL<IProjectInfo>
    {
        IProjectInfo GetLabProjectInfo();
    }
}
