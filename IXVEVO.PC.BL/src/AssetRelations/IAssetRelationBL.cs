using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.AssetRelations
{
    /// <summary>
    /// Asset relations of a parent entity.
    /// </summary>
    public interface IAssetRelationBL : IEntityBL<IAssetRelation>
    {
    }
}
