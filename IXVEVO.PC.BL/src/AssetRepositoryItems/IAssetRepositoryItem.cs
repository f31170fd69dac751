/*
 * Entity describing a repository item by path and owner; the versioning, copy-paste and filter
 * settings are integers rather than booleans.
 */
using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.AssetRepositoryItems
{
    public interface IAssetRepositoryItem : IEntity
    {
        string Path { get; set; }
        string OwnerType { get; set; }
        int OwnerID { get; set; }
        int SupportVersioning { get; set; }
        int SupportCopyPaste { get; set; }
        int Filter { get; set; }
        string VcCheckoutUserName { get; set; }
    }
}
