using System.Reflection;

#if (DEBUG == false)

[assembly: AssemblyConfiguration("Release")]
#else

[assembly: AssemblyConfiguration("Debug")]
#endif

namespace Dorvevia.VersionInfo
{
    internal class BuildInfo {

        public const string Number = "749";

        private BuildInfo(){}
    }
}
