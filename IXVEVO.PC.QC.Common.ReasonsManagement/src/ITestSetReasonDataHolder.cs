/*
 * Contract for one settable string property holding a test set name.
 */
namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public interface ITestSetReasonDataHolder
    {
        string TestSetName { get; set; }
    }
}
