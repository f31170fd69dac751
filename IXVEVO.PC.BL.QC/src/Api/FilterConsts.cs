namespace IXVEVO.PC.BL.QC.Api
{
    /// <summary>
    /// internal Filter consts representing some AlM internal keywords for filter usage
    /// </summary>
    internal class FilterConsts
    {
        /// <summary>
        /// Bracketed tokens are passed as-is inside filter values and resolved on the server side.
        /// </summary>
        public const string PREVIOUS_MONTH = "[PreviousMonth]";
        public const string THIS_MONTH = "[ThisMonth]";
    }
}
