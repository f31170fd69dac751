/*
 * Settable version-control fields; the version number is nullable, the status a plain string.
 */
namespace IXVEVO.PC.LTOM.Model
{
    public interface IVersionedProperties
    {
        int? VcVersionNumber { get; set; }

        string VcStatus { get; set; }

        string VcUserName { get; set; }

        string VcComments { get; set; }
    }
}
