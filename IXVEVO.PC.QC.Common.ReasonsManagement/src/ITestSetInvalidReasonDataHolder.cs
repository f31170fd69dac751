/*
 * Identifies a test set by both its ID and its name, as strings.
 */
namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public interface ITestSetInvalidReasonDataHolder
    {
        string TestSetId { get; set; }
        string TestSetName { get; set; }
    }
}
