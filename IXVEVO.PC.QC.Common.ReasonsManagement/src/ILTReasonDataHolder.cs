/*
 * Contract for one settable string property holding a load test name.
 */
namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public interface ILTReasonDataHolder
    {
        string LoadTestName { get; set; }
    }
}
