namespace Dorvevia.VersionInfo
{
	/// <summary>
	/// Summary description for BuildInfo.
	/// </summary>
	internal class BuildInfo
	{
		/// <summary>
		/// Build number is a string constant, so it is embedded into callers at compile time.
		/// </summary>
		public const string Number = "3501";

		/// <summary>
		/// Private constructor keeps this holder of constants from being instantiated.
		/// </summary>
		private BuildInfo()
		{
		}
	}
}
