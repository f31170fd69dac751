using IXVEVO.PC.BL.Diagnostics;
using IXVEVO.PC.Rest.SerializationAttributes;
using System;

namespace IXVEVO.PC.BL.QC.Diagnostics
{
    /// <summary>
    /// helper class for accessing 'SvrComponent' actual-val fields
    /// </summary>
    public class DiagnosticsMediator : Api.NamedResource, IDiagnosticsMediator
    {
        public const string ENTITY_REST_POSTFIX = "diagnostics-mediators";

        private static bool isTrue(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                // Matching ignores case under the current culture; any other value, including null
                // or empty, means false.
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

        public static class QCSchemaParams
        {
            public const string DESCRIPTION = "description"; // field name in QC
            public const string MACHINE_NAME = "machine-name";
            public const string NAME = "name";
            public const string OFW_ENABLED = "ofw-enabled";
        }

        public DiagnosticsMediator() : base("DiagnosticsMediator") { }

        /// <summary>
        /// the diagnostics mediator name
        /// </summary>
        [FieldName("name")]
        public override string Name { get; set; }

        /// <summary>
        /// OFW enabled field
        /// </summary>
        public bool IsOverFireWall
        {
            get
            {
                // Reads the raw field through the indexer, so the flag cannot be set through this
                // type.
                string ofw = Convert.ToString(this["ofw-enabled"]);
                return isTrue(ofw);
            }
        }
        /// <summary>
        /// mediator machine name
        /// </summary>
        public String MachineNameIp
        {
            get
            {
                return Convert.ToString(this["machine-name"]);
            }
        }
        /// <summary>
        /// diagnostics mediator description
        /// </summary>
        public String Description
        {
            get { return Convert.ToString(this["description"]); }
        }
    }

    /// <summary>
    /// business logic for 'DiagnosticsMediator' entity
    /// </summary>
    public class DiagnosticsMediatorBL : Api.EntityBL<IDiagnosticsMediator, DiagnosticsMediator>, IDiagnosticsMediatorBL
    {
        /// <summary>
        /// constructor setting the rest value name
        /// </summary>
        public DiagnosticsMediatorBL() : base(DiagnosticsMediator.ENTITY_REST_POSTFIX) { }
    }
}
