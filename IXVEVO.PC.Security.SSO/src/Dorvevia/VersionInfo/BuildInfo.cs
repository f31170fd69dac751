namespace Dorvevia.VersionInfo
{
    internal class BuildInfo
    {
        // NOTE: These values must be string literals for the CLR to generate the ASSEMBLY attributes
        public const string Number = "3501";
        #region Private Constructor
        private BuildInfo() {;}
        #endregion Private Constructor
    }
}
