/*
 * Holds the build number as a constant; the private constructor prevents instances.
 */
namespace Dorvevia.VersionInfo
{
    internal class BuildInfo
    {
        public const string Number = "500";

        private BuildInfo()
        {
        }
    }
}
