/*
 * Holds a build number string in a class that cannot be instantiated.
 */
namespace Dorvevia.VersionInfo
{
    class BuildInfo
    {
        public const string Number = "3501";
        private BuildInfo() { }
    }
}
