namespace IXVEVO.PC.BL.QC.Resources
{
    using System;
    using System.Globalization;
    using IXVEVO.PC.BL.QC.Api;
    using IXVEVO.PC.BL.Api;
    using IXVEVO.PC.BL.Versions;
    using IXVEVO.PC.BL.Resources;
    using IXVEVO.PC.Rest.SerializationAttributes;
    using IXVEVO.PC.Rest;

    /// <summary>
    /// ALM Resource.
    /// </summary>
    public class Resource : NamedResource, IResource
    {
        /// <summary>
        /// Created resource by field name.
        /// </summary>
        public const string CREATED_BY = "owner";

        /// <summary>
        /// Resource creation date field name.
        /// </summary>
        public const string CREATION_DATE = "creation-time";

        /// <summary>
        /// Resource description field name.
        /// </summary>
        public const string FIELD_DESCRIPTION = "description";
        
        /// <summary>
        /// Resource name field.
        /// </summary>
        public const string FIELD_NAME = "name";

        /// <summary>
        /// Resource type field name.
        /// </summary>
        public const string FIELD_TYPE = "subtype-id";

        /// <summary>
        /// Resource last modified date field name.
        /// </summary>
        public const string LAST_MODIFIED = "vts";

        /// <summary>
        /// Location type field name.
        /// </summary>
        public const string LOCATION_TYPE = "location-type";

        /// <summary>
        /// folder containing resource field name.
        /// </summary>
        public const string PARENT_ID = "parent-id";

        /// <summary>
        /// Resource version control version number field name.
        /// </summary>
        public const string VC_VERSION_NUMBER = "vc-version-number";

        /// <summary>
        /// Resource version control status field name.
        /// </summary>
        public const string VC_STATUS = "vc-status";

        /// <summary>
        /// Name of the user who checked out the resource field name.
        /// </summary>
        public const string VC_USER_NAME = "check-out-user-name";

        /// <summary>
        /// Resource check-out comments field name.
        /// </summary>
        public const string VC_COMMENTS = "vc-checkout-comments";

        /// <summary>
        /// object optimistic lock version number, resource last modified time in milliseconds.
        /// </summary>
        public const string VER_STAMP = "ver-stamp";

        /// <summary>
        /// Name of the field that holds the resource type.
        /// </summary>
        public static string ResourceTypeField { get { return FIELD_TYPE; } }

        /// <summary>
        /// Resource type value of a plain resource.
        /// </summary>
        public static string ResourceTypeValue { get { return ""; } }

        /// <summary>
        /// Name of the resource.
        /// </summary>
        [FieldName(FIELD_NAME)]
        public override string Name { get; set; }

        /// <summary>
        /// Specific type of the resource.
        /// </summary>
        public string ResourceType
        {
            // Throws if the field was never set, because ToString is called on the indexer result
            // without a null check.
            get { return this[FIELD_TYPE].ToString(); }
            set { this[FIELD_TYPE] = value; }
        }

        /// <summary>
        /// Resource description
        /// </summary>
        [FieldName(FIELD_DESCRIPTION)]
        public virtual string Description { get; set; }

        /// <summary>
        /// The user who created the resource.
        /// </summary>
        [FieldName(CREATED_BY)]
        public string CreatedBy { get; set; }

        /// <summary>
        /// time resource was created.
        /// </summary>
        public DateTime CreationDate
        {
            // Convert.ToDateTime returns DateTime.MinValue when the field holds null, and parses
            // with the current culture otherwise.
            get { return Convert.ToDateTime(this[CREATION_DATE]); }
            // Stored as a string holding only the date with a zero time, so any time of day in the
            // value is dropped.
            set { this[CREATION_DATE] = GetQCDateString(value); }
        }

        /// <summary>
        /// id of parent folder containing this resouce.
        /// </summary>
        public int Parent
        {
            // A missing field converts to 0 rather than throwing, so 0 and "no parent" look the
            // same here.
            get { return Convert.ToInt32(this[PARENT_ID]); }
            set { this[PARENT_ID] = value; }
        }

        /// <summary>
        /// The type of item (folder or item in the projects repository, private, or public).
        /// </summary>
        public string LocationType
        {
            // Convert.ToString turns a missing field into an empty string instead of null.
            get { return Convert.ToString(this[LOCATION_TYPE]); }
            set { this[LOCATION_TYPE] = value; }
        }

        /// <summary>
        /// Time resource was last modified.
        /// </summary>
        [FieldName(LAST_MODIFIED)]
        public DateTime? LastModified { get; set; }

        /// <summary>
        /// Version number of checked out resource.
        /// </summary>
        [FieldName(VC_VERSION_NUMBER)]
        public string VcVersionNumber { get; set; }

        /// <summary>
        /// status of resource in ALM version control
        /// </summary>
        [FieldName(VC_STATUS)]
        public string VcStatus { get; set; }

        /// <summary>
        /// user who checked out the resource
        /// </summary>
        [FieldName(VC_USER_NAME)]
        public string VcUserName { get; set; }

        /// <summary>
        /// comments entered during check-out
        /// </summary>
        [FieldName(VC_COMMENTS)]
        public string VcComments { get; set; }

        /// <summary>
        /// object optimistic lock version number, resource last modified time in milliseconds.
        /// </summary>
        public int VerStamp
        {
            // Convert.ToInt32 overflows on values beyond int range; a missing stamp reads as 0.
            get { return Convert.ToInt32(this[VER_STAMP]); }
            set { this[VER_STAMP] = value; }
        }

        /// <summary>
        /// ALM requires the date time in this string format for specific fields.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private string GetQCDateString(DateTime value)
        {
            // The "m" pattern is redirected to yyyy-MM-dd, so the standard month-day format yields
            // a full ISO date, e.g. 2015-03-07.
            var info = new DateTimeFormatInfo {MonthDayPattern = "yyyy-MM-dd"};
            string str = value.ToString("m", info);
            // The fixed midnight suffix gives the form "2015-03-07 00:00:00" expected by these
            // date fields.
            str+= " 00:00:00";
            return str;
        }

        /// <summary>
        /// overriden to set the path to ALM resources resource type
        /// </summary>
        public Resource() : base("resource")
        {
        }

        /// <summary>
        /// constructor with a specific rest path of the resource type
        /// </summary>
        /// <param name="type"></param>
        public Resource(string type) : base(type)
        {
        }
    }
}
