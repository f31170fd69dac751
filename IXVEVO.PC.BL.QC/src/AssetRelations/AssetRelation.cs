using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.BL.AssetRelations;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.Rest.SerializationAttributes;
using System;
using Helper = IXVEVO.PC.BL.QC.Api.Helper;

namespace IXVEVO.PC.BL.QC.AssetRelations
{
    /// <summary>
    /// AssetRelation which represents assets-relation resources in the REST API interface
    /// </summary>
    public class AssetRelation : IdResource, IAssetRelation
    {
        /// <summary>
        /// RELATED_ID of AssetRelation resource in API.
        /// </summary>
        public const string RELATED_ID = "to-endpoint-id";
        
        /// <summary>
        /// RELATED_TYPE of AssetRelation resource in API.
        /// </summary>
        public const string RELATED_TYPE = "to-endpoint-type";
        
        /// <summary>
        /// CONDITION of AssetRelation resource in API.
        /// </summary>
        public const string CONDITION = "condition";

        /// <summary>
        /// AssetRelation constructor.
        /// </summary>
        public AssetRelation() : base("assets-relation") { }

        /// <summary>
        /// ER Item Condition in assets-relation.
        /// </summary>        
        public string Condition 
        {
            // ToString throws when the field is null, and Equals and GetHashCode read this
            // property, so both expect Condition to be set.
            get { return this[CONDITION].ToString(); }
            set { this[CONDITION] = value; }
        }

        /// <summary>
        /// Flag to indicate the relation is brocken or not
        /// </summary>
        public bool IsBroken 
        {
            // The stored value is read as text, so a value of "yes", "y" or "enable" also counts
            // as broken, in any case.
            get { return Helper.IsTrue(this["is-broken"].ToString()); }
            set { this["is-broken"] = value; }
        }
        
        /// <summary>
        /// order order property in assets-relation.
        /// </summary>
        public int Order  
        {
            get { return Convert.ToInt32(this["order"]); }
            set { this["order"] = value; }
        }
        
        /// <summary>
        /// owner-id property in assets-relation, which states
        /// the "from" id in the relation and could be Entity ID or entity-resource ID
        /// </summary>
        public int OwnerID 
        { 
            // The "from" end of the relation is stored under the from-endpoint keys. Only the "to"
            // keys have public constants for filtering.
            get { return Convert.ToInt32(this["from-endpoint-id"]); }
            set { this["from-endpoint-id"] = value; }
        }
        
        /// <summary>
        /// owner-type property in assets-relation, which states the type specified in the "from" relation
        /// </summary>
        public string OwnerType 
        {
            get { return this["from-endpoint-type"].ToString(); }
            set { this["from-endpoint-type"] = value; }
        }
        
        /// <summary>
        /// related-id property in assets-relation, which states the "to" id in the relation
        /// </summary>
        public int RelatedID 
        {
            get { return Convert.ToInt32(this[RELATED_ID]); }
            set { this[RELATED_ID] = value; }
        }
        
        /// <summary>
        /// related-type property in assets-relation, which states the entity type
        /// </summary>
        public string RelatedType 
        {
            get { return this[RELATED_TYPE].ToString(); }
            set { this[RELATED_TYPE] = value; }
        }

        /// <summary>
        /// Return if Asset Relation object is equal to other object
        /// </summary>
        /// <param name="obj">other object</param>
        /// <returns>True if AssetRelation object is equal to other object</returns>
        public override bool Equals(object obj)
        {
            var assetRelation = obj as AssetRelation;
            if (assetRelation != null)
            {
                // This calls the typed overload. The base comparison is used only when the other
                // object is not an AssetRelation.
                return Equals(assetRelation);
            }
            return base.Equals(obj);
        }

        /// <summary>
        /// Return if Asset Relation object is equal to other object
        /// </summary>
        /// <param name="assetRelation">other AssetRelation object</param>
        /// <returns>True if AssetRelation object is equal to other AssetRelation object</returns>
        public bool Equals(AssetRelation assetRelation)
        {
            if (assetRelation != null)
            {                
                // Identity is the two endpoints plus the condition. The record id and the Order
                // are ignored, so two stored rows with the same endpoints and condition compare
                // equal.
                return OwnerID.Equals(assetRelation.OwnerID)
                          && OwnerType.Equals(assetRelation.OwnerType, StringComparison.InvariantCultureIgnoreCase)
                          && RelatedID.Equals(assetRelation.RelatedID)
                          && RelatedType.Equals(assetRelation.RelatedType, StringComparison.InvariantCultureIgnoreCase)
                          && Condition.Equals(assetRelation.Condition, StringComparison.InvariantCultureIgnoreCase);
            }
            return false;
        }

        /// <summary>
        /// Get the hash code for AssetRelation object
        /// </summary>
        /// <returns>HasCode using OwnerID, OwnerType, RelatedID, RelatedType and Condition</returns>
        public override int GetHashCode()
        {
            // The string parts are lowered so that hashing agrees with the case-insensitive
            // Equals. Keep the two in step when a field is added.
            return HashUtilities.CombineHashCodes(
                                    OwnerID,
                                    OwnerType.ToLower(),
                                    RelatedID,
                                    RelatedType.ToLower(),
                                    Condition.ToLower());
        }
    }

}
