using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.AssetRelations
{
    /// <summary>
    /// The Assets Relation API.
    /// </summary>
    public interface IAssetRelation : IEntity
    {
        #region Properties
        
        /// <summary>
        /// Gets or sets the condition.
        /// </summary>
        /// <value>
        /// The condition.
        /// </value>
        string Condition { get; set; }

        /// <summary>
        /// Gets or sets the order.
        /// </summary>
        /// <value>
        /// The order.
        /// </value>
        int Order { get; set; }

        /// <summary>
        /// Gets or sets the owner ID.
        /// </summary>
        /// <value>
        /// The owner ID.
        /// </value>
        int OwnerID { get; set; }

        /// <summary>
        /// Gets or sets the type of the owner.
        /// </summary>
        /// <value>
        /// The type of the owner.
        /// </value>
        string OwnerType { get; set; }

        /// <summary>
        /// Gets or sets the related ID.
        /// </summary>
        /// <value>
        /// The related ID.
        /// </value>
        int RelatedID { get; set; }

        /// <summary>
        /// Gets the type of the related.
        /// </summary>
        /// <value>
        /// The type of the related.
        /// </value>
        string RelatedType { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is broken.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is broken; otherwise, <c>false</c>.
        /// </value>
        
        bool IsBroken { get; set; }    

        #endregion
    }
}
