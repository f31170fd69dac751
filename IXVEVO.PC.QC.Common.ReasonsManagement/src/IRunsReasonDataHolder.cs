/*
 * Contract for a single settable Max value, typed as a string.
 */
namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public interface IRunsReasonDataHolder
    {
        string Max { get; set; }
    }
}
