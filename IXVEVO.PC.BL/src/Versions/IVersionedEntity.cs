/*
 * Adds four version-control fields to an entity, all strings; VcStatus here is text, not the
 * VcStatus enum.
 */
using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.Versions
{
    public interface IVersionedEntity : IEntity
    {
        string VcVersionNumber { get; set; }
        string VcStatus { get; set; }
        string VcUserName { get; set; }
        string VcComments { get; set; }
    }
}
