/*
 * Holds one IP and mask, optionally linked to project properties by ID.
 */
namespace IXVEVO.PC.BL.Projects
{
    public interface ITargetIPs : IXVEVO.PC.BL.Api.IEntity
    {
        string IP { get; set; }
        string Mask { get; set; }
        int? ProjectPropertiesID { get; set; }
    }
}
