/*
 * Maps one project-property resource onto IProject. Each property's FieldName attribute gives the
 * field name that the REST serialization uses, and the constructor passes the entity type name to
 * NamedResource.
 */
using IXVEVO.PC.BL.Projects;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.Rest.SerializationAttributes;

namespace IXVEVO.PC.BL.QC.Projects
{
    /// <summary>
    /// Lab properties of one project (collection project-properties).
    /// </summary>
    public class Project : NamedResource, IProject
    {
        public Project()
            : base("project-property")
        {
        }

        /// <summary>
        /// Overrides the base Name so that it maps to project-name.
        /// </summary>
        [FieldName("project-name")]
        public override string Name { get; set; }

        [FieldName("domain")]
        public string Domain { get; set; }

        [FieldName("project-uid")]
        public string UniqueID { get; set; }

        /// <summary>
        /// Nullable, so a missing value stays distinct from 0; the same holds for the other int?
        /// fields.
        /// </summary>
        [FieldName("state")]
        public int? State { get; set; }

        [FieldName("diagnostics-server-id")]
        public string DiagnosticsServerId { get; set; }

        [FieldName("tools-options")]
        public string ToolsOptions { get; set; }

        [FieldName("total-consumption")]
        public int? TotalConsumption { get; set; }

        [FieldName("vugen-working-mode")]
        public string VugenWorkingMode { get; set; }

        [FieldName("host-pool-id")]
        public string HostPoolID { get; set; }

        [FieldName("aut-pool-id")]
        public string AutPoolID { get; set; }

        [FieldName("concurrent-runs")]
        public int? ConcurrentRuns { get; set; }

        [FieldName("hosts-limit")]
        public int? HostsLimit { get; set; }

        [FieldName("vuds-limit")]
        public int? VUDSLimit { get; set; }

        [FieldName("vusers-limit")]
        public int? VusersLimit { get; set; }
    }
}
