/*
 * Holds a build number as a string constant; the private constructor prevents instances.
 */
using System.Runtime.CompilerServices;

namespace Dorvevia.VersionInfo
{
  internal class BuildInfo
  {
    private BuildInfo()
    {}
    
    public const string Number = "531";
  }
}
