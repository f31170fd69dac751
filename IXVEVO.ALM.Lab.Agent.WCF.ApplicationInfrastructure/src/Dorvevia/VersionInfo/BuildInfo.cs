namespace Dorvevia.VersionInfo
{
	///<summary> Contains version information for build based applications.</summary>
	internal class BuildInfo
	{
		public const string Number = "749";

		/// <summary>
		/// Private constructor: only the constant is used, never an instance.
		/// </summary>
		private BuildInfo()
		{
		}
	}
}
