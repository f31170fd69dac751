/*
 * Holds the build number as a string constant; the class cannot be instantiated.
 */
using System.Diagnostics.CodeAnalysis;

namespace Dorvevia.VersionInfo
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    internal class BuildInfo
    {
        public const string Number = "199";

        private BuildInfo() { }
    }
}
