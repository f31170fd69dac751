//
// This is a generated file. Do not modify manually.
//
namespace Dorvevia.VersionInfo
{
  /// <summary>
  /// Number is const, so other assemblies copy its value in when they compile.
  /// </summary>
  class BuildInfo
  {
    // Build number
    public const string Number = "771";
    
    // prevent instantiation
    BuildInfo(){}
  }


}
