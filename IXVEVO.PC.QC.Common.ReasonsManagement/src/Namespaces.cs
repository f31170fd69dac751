// Namespaces the reason files import from the version they came from; their types now live in
// IXVEVO.PC.QC.Common.ReasonsManagement.
namespace IXVEVO.PC.QC.Common.ReasonsManagement.BaseReasons
{
}

namespace IXVEVO.PC.QC.PCM.Common.Infrastructure.Logging.ReasonsHandling
{
}
