/*
 * Holds a build number as a compile-time constant in a class that cannot be instantiated.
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
