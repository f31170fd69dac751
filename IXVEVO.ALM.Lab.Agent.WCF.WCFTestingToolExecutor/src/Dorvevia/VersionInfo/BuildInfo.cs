/*
 * Holds a build number as a constant in a class that cannot be instantiated.
 */
namespace Dorvevia.VersionInfo
{
    internal class BuildInfo
    {
        public const string Number = "531";
        private BuildInfo() { }
    }
}
