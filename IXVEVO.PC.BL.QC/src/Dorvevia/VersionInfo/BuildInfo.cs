namespace Dorvevia.VersionInfo
{
    /// <summary>
    /// Build number of the assembly.
    /// </summary>
    internal class BuildInfo
    {
        /// <summary>
        /// Kept as a const string, so the value is compiled into any assembly that reads it and
        /// changes need a rebuild of those callers too.
        /// </summary>
        public const string Number = "3501";

        /// <summary>
        /// Private constructor so the class only serves as a holder for the constant.
        /// </summary>
        private BuildInfo()
        {
        }
    }
}
