/*
 * Exposes a build number as a string constant, read without an instance.
 */
namespace Dorvevia.VersionInfo
{
	internal class BuildInfo
	{
		public const string Number = "707";
		
		/// <summary>
		/// Private, so no other class can create instances.
		/// </summary>
		private BuildInfo()
		{
		}
	}
}
