namespace IXVEVO.PC.BL.MaintenanceTasks.Model
{
    /// <summary>
    /// Host states used by maintenance tasks
    /// </summary>
    public enum HostStates
    {
        /// <summary>
        /// Member names are used verbatim as state identifiers, so renaming one changes that
        /// identifier.
        /// </summary>
        OPERATIONAL_STATE,
        RESOURCE_FAILURE_STATE
    }
}
