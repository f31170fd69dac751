/*
 * Holds the build number as a constant; the class cannot be instantiated.
 */
namespace Dorvevia.VersionInfo
{
	internal class BuildInfo
	{
		public const string Number = "500" ;
		private BuildInfo()
		{
		}
	}
}
