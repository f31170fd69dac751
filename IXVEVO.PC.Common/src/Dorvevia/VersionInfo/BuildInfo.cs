namespace Dorvevia.VersionInfo
{
    /// <summary>
    /// Automatically generated to insert build information.
    /// </summary>
    internal class BuildInfo
    {
        public const string Number = "1323";

        /// <summary>
        /// The private constructor blocks instances; Number is read as a compile-time constant.
        /// </summary>
        private BuildInfo()
        { }
    }
}
