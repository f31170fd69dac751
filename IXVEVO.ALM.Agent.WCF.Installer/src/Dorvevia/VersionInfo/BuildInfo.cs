/*
 * Exposes a build number as a constant; the private constructor blocks instances.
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
