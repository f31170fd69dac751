/*
 * Exposes a build number constant; the private constructor blocks outside instantiation.
 */
namespace Dorvevia.VersionInfo
{
    internal class BuildInfo
    {
        public const string Number = "531";

        private BuildInfo()
        {
        }
    }
}
