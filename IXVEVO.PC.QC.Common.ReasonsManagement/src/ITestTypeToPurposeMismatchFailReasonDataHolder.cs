/*
 * Pairs a test's required purposes with a host's purposes, plus test, host and test set names, all
 * as strings.
 */
namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public interface ITestTypeToPurposeMismatchFailReasonDataHolder
    {
        string TestName { get; set; }
        string RequiredPurposes { get; set; }
        string HostName { get; set; }
        string HostPurposes { get; set; }
        string TestSetName { get; set; }
    }
}
