/*
 * String keys for the schema parameters, kept as constants so every caller spells each field name
 * the same way.
 */
namespace IXVEVO.PC.BL.QC.AutHosts
{
    /// <summary>
    /// provides access to the schema parameter names
    /// </summary>
    internal static class QCSchemaParams
    {
        public const string NAME = "name";
        public const string BELONGS_TO_POOLS = "belongs-to-pools";
        public const string DESCRIPTION = "description";
        public const string OS_TYPE = "os";
        public const string PLATFORM = "platform";
        public const string PASSWORD = "password";
        public const string USERNAME = "username";
        /// <summary>
        /// The constant is called MACHINE_NAME_IP but its value is "machine-name", so search by the
        /// string value when tracing where this field is read or written.
        /// </summary>
        public const string MACHINE_NAME_IP = "machine-name";
        public const string LINKED_POOLS = "linked-pools";
        public const string PROTOCOL = "protocol";
        public const string UNIX_PROMPT = "unix-prompt";
    }
}
