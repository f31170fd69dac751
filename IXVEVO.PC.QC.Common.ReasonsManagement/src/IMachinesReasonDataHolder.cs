/*
 * Carries Requested and Max as strings, so no numeric check applies.
 */
namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public interface IMachinesReasonDataHolder
    {
        string Requested { get; set; }
        string Max { get; set; }
    }
}
