using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.LabTasks
{
    /// <summary>
    /// Lab maintenance tasks.
    /// </summary>
    public interface ILabTaskBL : IEntityBL<ILabTask>
    {
    }
}
