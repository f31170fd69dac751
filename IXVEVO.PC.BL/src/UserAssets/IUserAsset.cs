/*
 * Describes a user asset as a hierarchical entity with a description and two type strings,
 * DisplyType and ParentType.
 */
using System.ComponentModel;
using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.UserAssets
{
    public interface IUserAsset : IHierarchicalEntity
    {
        [Description("Description info")]
        string Description { get; set; }

        [Description("Disply type")]
        string DisplyType { get; set; }

        [Description("Parent type")]
        string ParentType { get; set; }
    }
}
