/*
 * Defines a fixed number string as a constant; the private constructor blocks instances.
 */
namespace Dorvevia.VersionInfo
{
    internal class BuildInfo
    {
        public const string Number = "771";

        private BuildInfo()
        {
        }
    }
}
