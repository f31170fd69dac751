namespace IXVEVO.PC.BL.AD
{
    /// <summary>
    /// Holds the base class name as a string so filters can match on it without referring to the
    /// type itself.
    /// </summary>
    public static class AnalysisDashboardObjectConsts
    {
        // Base class name (used by ConditionFilter, for example)
        public const string ADGadgetDashboardObject = "ADGadgetDashboardObject";
    }
}
