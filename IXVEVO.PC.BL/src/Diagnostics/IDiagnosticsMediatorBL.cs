using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.Diagnostics
{
    /// <summary>
    /// Diagnostics mediators.
    /// </summary>
    public interface IDiagnosticsMediatorBL : IEntityBL<IDiagnosticsMediator>
    {
    }
}
