/*
 * Describes one AUT host record as a resource whose properties are bound to wire fields by
 * FieldName attributes, with the type name "AutHost" passed to NamedResource. It holds no logic of
 * its own; AutHostBL pairs it with IAutHost and the "aut-hosts" collection.
 */
using IXVEVO.PC.BL.AutHosts;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.Rest.SerializationAttributes;

namespace IXVEVO.PC.BL.QC.AutHosts
{
    public class AutHost : NamedResource, IAutHost
    {
        public AutHost()
            : base("AutHost")
        {
        }

        /// <summary>
        /// Overrides the base Name so that the FieldName attribute can bind it to the "name" field.
        /// </summary>
        [FieldName("name")]
        public override string Name
        {
            get;
            set;
        }

        [FieldName("os")]
        public string OsType
        {
            get;
            set;
        }

        [FieldName("platform")]
        public string Platform
        {
            get;
            set;
        }

        [FieldName("username")]
        public string Username
        {
            get;
            set;
        }

        /// <summary>
        /// CipheredPassword and the Password property below both map to the "password" field, and
        /// only Password is marked Ciphered, so a change to either one should be checked against
        /// the other.
        /// </summary>
        [FieldName("password")]
        public string CipheredPassword
        {
            get;
            set;
        }

        [Ciphered]
        [FieldName("password")]
        public string Password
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

        [FieldName("machine-name")]
        public string MachineNameIp
        {
            get;
            set;
        }

        [FieldName("linked-pools")]
        public string LinkedPools
        {
            get;
            set;
        }

        [FieldName("protocol")]
        public string Protocol
        {
            get;
            set;
        }

        [FieldName("unix-prompt")]
        public string UnixPrompt
        {
            get;
            set;
        }
    }
}
