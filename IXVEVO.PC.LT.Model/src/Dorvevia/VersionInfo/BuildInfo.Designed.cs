/*
 * Exposes a build number constant; the private constructor blocks instantiation.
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
