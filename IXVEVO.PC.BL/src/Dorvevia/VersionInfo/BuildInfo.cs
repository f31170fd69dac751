namespace Dorvevia.VersionInfo
{
	/// <summary>
	/// Build information
	/// </summary>
	class BuildInfo
	{
		/// <summary>
		/// Kept as a constant string.
		/// </summary>
		public const string Number = "3501";
		BuildInfo() {}
	}
}
