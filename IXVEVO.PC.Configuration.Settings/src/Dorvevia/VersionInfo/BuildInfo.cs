namespace Dorvevia.VersionInfo
{
    internal class BuildInfo
    {
        /// <summary>
        /// The private constructor stops instances; only the constant is used.
        /// </summary>
        private BuildInfo()
        {
        }

        /// <summary>
        /// The build number that'll be assigned at build time.
        /// Build number appears in file version assigned to binaries.
        /// </summary>
        public const string Number = "3501";
    }
}
