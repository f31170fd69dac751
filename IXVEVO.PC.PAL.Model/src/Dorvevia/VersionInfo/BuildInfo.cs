/*
 * Holds the build number as a constant in a non-instantiable class.
 */
namespace Dorvevia.VersionInfo
{
   internal class BuildInfo
   {
      public const string Number = "3501";

      private BuildInfo()
      {
      }
   }
}
