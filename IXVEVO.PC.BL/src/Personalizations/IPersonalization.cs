/*
 * Stores personalization data for a user name and path, optionally tied to an entity ID.
 */
namespace IXVEVO.PC.BL.Personalizations
{
    public interface IPersonalization : IXVEVO.PC.BL.Api.IEntity
    {
        string Data { get; set; }
        int? EntityID { get; set; }
        string Path { get; set; }
        string UserName { get; set; }
    }
}
