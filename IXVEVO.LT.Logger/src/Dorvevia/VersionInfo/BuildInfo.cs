/*
 * Holds a build number constant in a class that cannot be instantiated.
 */
namespace Dorvevia.VersionInfo 
{ 
    internal class BuildInfo
    {
        public const string Number = "871";

        private BuildInfo() { }
    }
}
