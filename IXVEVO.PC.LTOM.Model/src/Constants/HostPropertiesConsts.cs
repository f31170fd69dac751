/*
 * Format strings and separator literals kept as shared constants.
 */
namespace IXVEVO.PC.LTOM.Model.Constants
{
    public static class HostPropertiesConsts
    {
        /// <summary>
        /// Composite format; "x" and "y" give "x[y]".
        /// </summary>
        public const string FILTER_FORMAT = "{0}[{1}]";
        public const string FILTER_VALUE_FORMAT = "{0}{1}{2}";
        public const string SEMI_COLON = ";";
        public const string DOUBLE_QUOTE = "\"";
        public const string WHITE_SPACE = " ";
        public const string AND_STRING = " And ";
    }
}
