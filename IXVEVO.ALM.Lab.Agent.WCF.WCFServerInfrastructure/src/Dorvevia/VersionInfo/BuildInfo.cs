/*
 * Holds the fixed build number as a constant in a non-instantiable class.
 */
namespace Dorvevia.VersionInfo
{
    internal class BuildInfo
    {
        public const string Number = "749";

        private BuildInfo()
        {
        }
    }
}
