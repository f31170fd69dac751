/*
 * Wraps a diagnostics server record. Name and Password are bound by field-name attributes, while
 * the other values are read on demand through the indexer and converted to their types.
 * QCSchemaParams lists the field names, and DiagnosticsServerBL passes ENTITY_REST_POSTFIX to the
 * shared entity logic to reach these records.
 */
using IXVEVO.PC.BL.Diagnostics;
using IXVEVO.PC.Rest.SerializationAttributes;
using System;

namespace IXVEVO.PC.BL.QC.Diagnostics
{
    public class DiagnosticsServer : Api.NamedResource, IDiagnosticsServer
    {
        public const String ENTITY_REST_POSTFIX = "diagnostics-servers";

        public static class QCSchemaParams
        {
            public const string DESCRIPTION = "svr-description";
            public const string MACHINE_NAME = "svr-machine-name";
            public const string NAME = "svr-name"; // field name in QC
            public const string PASSWORD = "svr-password";
            public const string PORT = "svr-port";
            public const string SSL_ENABLED = "svr-ssl-enabled";
            public const string USERNAME = "svr-username";
        }

        public DiagnosticsServer() : base("DiagnosticsServer") { }

        [FieldName("svr-name")]
        public override string Name { get; set; }

        /// <summary>
        /// Reads "svr-ssl-enabled" as text and passes it to isTrue, so only the words accepted
        /// there turn SSL on, and a missing field gives false.
        /// </summary>
        public bool IsSSLEnabled
        {
            get
            {
                var val = Convert.ToString(this["svr-ssl-enabled"]);
                return isTrue(val);
            }
        }

        /// <summary>
        /// Convert.ToString gives an empty string when the field is absent, so this getter and the
        /// other text getters below never return null.
        /// </summary>
        public String MachineNameIp
        {
            get { return Convert.ToString(this["svr-machine-name"]); }
        }

        public String Description
        {
            get { return Convert.ToString(this["svr-description"]); }
        }

        public String Username
        {
            get { return Convert.ToString(this["svr-username"]); }
        }

        [Ciphered]
        [FieldName("svr-password")]
        public String Password { get; set; }

        /// <summary>
        /// Convert.ToInt32 turns a missing field into 0 and throws on text that is not a number,
        /// e.g. "8080" gives 8080.
        /// </summary>
        public int Port
        {
            get { return Convert.ToInt32(this["svr-port"]); }
        }

        /// <summary>
        /// Accepts "true", "yes", "y" and "enable" in any letter case under the current culture;
        /// null, empty or any other text gives false. For example, "Enable" gives true but "1"
        /// gives false.
        /// </summary>
        private static bool isTrue(string str)
        {
            if (!String.IsNullOrEmpty(str))
            {
                if (str.Equals("true", StringComparison.CurrentCultureIgnoreCase) ||
                    str.Equals("yes", StringComparison.CurrentCultureIgnoreCase) ||
                    str.Equals("y", StringComparison.CurrentCultureIgnoreCase) ||
                    str.Equals("enable", StringComparison.CurrentCultureIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }
    }

    public class DiagnosticsServerBL : Api.EntityBL<IDiagnosticsServer, DiagnosticsServer>, IDiagnosticsServerBL
    {
        /// <summary>
        /// constructor setting the rest value name
        /// </summary>
        public DiagnosticsServerBL() : base(DiagnosticsServer.ENTITY_REST_POSTFIX) { }
    }
}
