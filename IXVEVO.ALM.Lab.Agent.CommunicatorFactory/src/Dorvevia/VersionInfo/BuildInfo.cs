/*
 * Holds the build number as a compile-time constant; the private constructor prevents instances.
 */
namespace Dorvevia.VersionInfo
{
    internal class BuildInfo
    {
        public const string Number = "707";

        private BuildInfo() { }
    }
}
