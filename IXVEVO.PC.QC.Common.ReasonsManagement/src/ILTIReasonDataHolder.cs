/*
 * Contract for one settable string property, the load test instance name.
 */
namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public interface ILTIReasonDataHolder
    {
        string LoadTestInstanceName { get; set; }
    }
}
