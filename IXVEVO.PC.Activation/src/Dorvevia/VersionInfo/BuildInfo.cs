/*
 * Exposes one compile-time string constant through a class that cannot be instantiated.
 */
namespace Dorvevia.VersionInfo
{
    internal class BuildInfo
    {
        public const string Number = "3501";

        /// <summary>
        /// The private constructor stops instances being created; only Number is used.
        /// </summary>
        private BuildInfo()
        {
        }
    }
}
