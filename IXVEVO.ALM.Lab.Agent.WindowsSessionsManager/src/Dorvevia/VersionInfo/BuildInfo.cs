/*
 * Exposes the build number as a compile-time string constant.
 */
namespace Dorvevia.VersionInfo
{
    class BuildInfo
    {
        public const string Number = "199";

        /// <summary>
        /// Private constructor stops other classes creating instances.
        /// </summary>
        private BuildInfo()
        {
        }
    }
}
