namespace Dorvevia.VersionInfo
{
    /// <summary>
    ///  Build number of this build, e.g. "345". 
    /// </summary>
    internal class BuildInfo
    {
        /// <summary>
        /// Kept as a string constant, so it is compiled into every assembly that reads it.
        /// </summary>
        public const string Number = "199";

        // Internal: no construction
        private BuildInfo(){}
    }
}
