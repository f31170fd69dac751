/*
 * Contract for one settable string property holding a value set name.
 */
namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public interface IValueSetReasonDataHolder
    {
        string ValueSetName { get; set; }
    }
}
