using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.LinkedApplications
{
    /// <summary>
    /// Linked applications.
    /// </summary>
    public interface ILinkedApplicationBL : IEntityBL<ILinkedApplication>
    {
    }
}
