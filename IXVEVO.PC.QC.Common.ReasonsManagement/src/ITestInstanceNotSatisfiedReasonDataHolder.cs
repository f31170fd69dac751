/*
 * Identifies one entry by test name, testing host and test set name, all strings.
 */
namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public interface ITestInstanceNotSatisfiedReasonDataHolder
    {
        string TestName { get; set; }
        string TestingHost { get; set; }
        string TestSetName { get; set; }
    }
}
