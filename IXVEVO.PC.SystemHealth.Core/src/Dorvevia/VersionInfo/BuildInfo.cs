namespace Dorvevia.VersionInfo
{
    // WARNING: Do NOT use a namespace other than 'Dorvevia.VersionInfo' in this file
    // since the automated build scripts (CI and WinScripts) use regex to match
    // on 'Dorvevia.VersionInfo.BuildInfo.Number'

    internal class BuildInfo
    {
        /// <summary>
        /// The value is kept as a string constant inside this exact class and namespace so the
        /// build scripts' pattern match keeps finding it.
        /// </summary>
        public const string Number = "3501";

        private BuildInfo()
        { }
    }
}
