/*
 * Holds a build number constant; the private constructor prevents instances.
 */
namespace Dorvevia.VersionInfo
{
    internal class BuildInfo
    {
        #region Build

        public const string Number = "621";

        #endregion

        private BuildInfo()
        {
        }
    }
}
