using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.Diagnostics
{
    /// <summary>
    /// Diagnostics servers.
    /// </summary>
    public interface IDiagnosticsServerBL : IEntityBL<IDiagnosticsServer>
    {
    }
}
