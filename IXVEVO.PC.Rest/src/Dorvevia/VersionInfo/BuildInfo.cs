/*
 * Holds the build number as a constant; the class cannot be instantiated.
 */
namespace Dorvevia.VersionInfo
{
    class BuildInfo
    {
        public const string Number = "1848";

        private BuildInfo()
        {
        }
    }
}
