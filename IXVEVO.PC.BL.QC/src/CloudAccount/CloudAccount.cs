/*
 * Describes a cloud account as a NamedResource with the type name "cloud-audit-account", with its
 * properties bound to wire fields by FieldName. CloudAccountBL pairs it with the
 * "cloud-audit-accounts" collection, and the class holds no logic.
 */
using IXVEVO.PC.BL.CloudAccount;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.Rest.SerializationAttributes;
using System;

namespace IXVEVO.PC.BL.QC.CloudAccount
{
    public class CloudAccount: NamedResource, ICloudAccount
    {
        public CloudAccount()
        : base("cloud-audit-account")
        {
        }

        /// <summary>
        /// Overrides the base Name so that it can carry the "name" FieldName binding.
        /// </summary>
        [FieldName("name")]
        public override string Name
        {
            get;
            set;
        }

        [FieldName("account-id")]
        public int AccountID
        {
            get;
            set;
        }
       
        /// <summary>
        /// The create and delete times are nullable, so an account without a delete time can keep
        /// DeleteTime null.
        /// </summary>
        [FieldName("create-time")]
        public DateTime? CreateTime
        {
            get;
            set;
        }
        
        [FieldName("delete-time")]
        public DateTime? DeleteTime
        {
            get;
            set;
        }

        [FieldName("description")]        
        public string Description
        {
            get;
            set;
        }

        [FieldName("provider")]        
        public string Provider
        {
            get;
            set;
        }


        [FieldName("ver-stamp")]
        public int VerStamp
        {
            get;
            set;
        }

    }
}
