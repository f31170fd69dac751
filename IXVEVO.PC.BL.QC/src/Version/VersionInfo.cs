/*
 * Exposes version-control details of an id resource by reading and writing the base indexer under
 * string keys; only LastModified is mapped by attribute. Reads go through Convert, so a missing
 * value comes back as an empty string or 0. VersionStatus translates between two stored strings
 * and the VcStatus enum.
 */
using IXVEVO.PC.BL.Versions;
using IXVEVO.PC.Rest.SerializationAttributes;
using System;

namespace IXVEVO.PC.BL.QC.Version
{
    public class VersionInfo : IXVEVO.PC.BL.QC.Api.IdResource, BL.Versions.IVersionInfo
    {
        /// <summary>
        /// The creator is stored under the key "owner", even though the property is named
        /// CreatedBy.
        /// </summary>
        public const string CREATED_BY = "owner";
        public const string LAST_MODIFIED = "last-modified";
        public const string VERSION_NUMBER = "vc-version-number";
        public const string CHECKED_IN_BY = "vc-checkin-user-name";
        public const string CHECKED_OUT_BY = "check-out-user-name";
        public const string VC_STATUS = "vc-status";

        /// <summary>
        /// These are the exact strings written to VC_STATUS, and they match the names of the two
        /// VcStatus members used below.
        /// </summary>
        private const string Checked_In = "Checked_In";
        private const string Checked_Out = "Checked_Out";

        public VersionInfo()
            : base("versions")
        {
            
        }


        [FieldNameAttribute(LAST_MODIFIED)]
        public DateTime? LastModified { get; set; }

        public string CreatedBy 
        { 
            get 
            {
                return Convert.ToString(this[CREATED_BY]);
            }
            set
            {
                this[CREATED_BY] = value;
            } 
        }

        public int VersionNumber
        {
            get
            {
                return Convert.ToInt32(this[VERSION_NUMBER]);
            }
            set
            {
                this[VERSION_NUMBER] = value;
            }
        }

        public VcStatus VersionStatus
        {
            get 
            {
                // Any stored value other than "Checked_Out", including a missing one, reads as
                // Checked_In.
                string stat = Convert.ToString(this[VC_STATUS]);
                if (stat == Checked_Out)
                    return VcStatus.Checked_Out;
                return VcStatus.Checked_In;
            }
            set 
            {
                // An enum value other than these two members leaves the stored status unchanged.
                if (value == VcStatus.Checked_Out)
                    this[VC_STATUS] = Checked_Out;
                if (value == VcStatus.Checked_In)
                    this[VC_STATUS] = Checked_In;
            }
        }

        public string CheckedInBY
        {
            get
            {
                return Convert.ToString(this[CHECKED_IN_BY]);
            }
            set
            {
                this[CHECKED_IN_BY] = value;
            }
        }
        public string CheckedOutBY
        {
            get
            {
                return Convert.ToString(this[CHECKED_OUT_BY]);
            }
            set
            {
                this[CHECKED_OUT_BY] = value;
            }
        }
    }
}
