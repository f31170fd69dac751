/*
 * A named resource for user assets whose properties are auto-properties mapped to field keys held
 * in private constants. The description is stored under the key "desc", not "description". The
 * parent is identified by an integer id together with a separate parent-type string.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.Rest.SerializationAttributes;

namespace IXVEVO.PC.BL.QC.UserAssets
{
    public class UserAsset : QC.Api.NamedResource, BL.UserAssets.IUserAsset
    {
        private const string NAME = "name";
        private const string PARENT = "parent-id";
        private const string PARENT_TYPE = "parent-type";
        private const string DESCRIPTION = "desc";
        private const string DISPLAY_TYPE = "display-type";

        public UserAsset()
            : base("user-asset")
        {
        }

        [FieldNameAttribute(NAME)]
        public override string Name
        {
            get;
            set;
        }

        [FieldNameAttribute(DESCRIPTION)]
        public string Description
        {
            get;
            set;
        }

        /// <summary>
        /// The property is spelled DisplyType and maps to the key "display-type".
        /// </summary>
        [FieldNameAttribute(DISPLAY_TYPE)]
        public string DisplyType
        {
            get;
            set;
        }

        [FieldNameAttribute(PARENT_TYPE)]
        public string ParentType
        {
            get;
            set;
        }

        /// <summary>
        /// An int, so an asset with no parent id reads as 0.
        /// </summary>
        [FieldNameAttribute(PARENT)]
        public int Parent
        {
            get;
            set;
        }
    }
}
