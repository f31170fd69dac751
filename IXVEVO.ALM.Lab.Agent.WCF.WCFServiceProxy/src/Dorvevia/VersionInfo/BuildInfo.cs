namespace Dorvevia.VersionInfo
{
    internal class BuildInfo
    {
        /// <summary>
        /// Build number kept as a compile-time string constant, so referencing assemblies embed its
        /// value when they are built.
        /// </summary>
        public const string Number = "707";

        private BuildInfo()
        {
            // No default behavior
        }
    }
}
