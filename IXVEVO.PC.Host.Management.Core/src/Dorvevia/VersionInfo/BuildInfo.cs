/*
 * Holds the build number as a string constant in a class that cannot be instantiated.
 */
namespace Dorvevia.VersionInfo
{
    internal class BuildInfo
    {
        public const string Number = "3501";

        private BuildInfo()
        {
        }
    }
}
