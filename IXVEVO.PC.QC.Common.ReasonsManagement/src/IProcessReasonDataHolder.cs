/*
 * Contract for one settable string property holding a process name.
 */
namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public interface IProcessReasonDataHolder
    {
        string ProcessName { get; set; }
    }
}
