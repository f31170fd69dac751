/*
 * Exposes a build number as a string constant on a class that cannot be instantiated.
 */
namespace Dorvevia.VersionInfo
{
    internal class BuildInfo
    {
        public const string Number = "488";

        private BuildInfo()
        {
        }
    }
}
