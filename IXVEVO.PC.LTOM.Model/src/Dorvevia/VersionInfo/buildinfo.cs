namespace Dorvevia.VersionInfo
{
    /// <summary>
	/// The BuildInfo class defines
	/// All our build related property for resources and Assembly Properties.
	/// </summary>
	/// <remarks>
	/// Use this class to assign the following values
	/// - Build Number (updated during Compile)
	/// - Copyright strings (for Resources)
	/// 
	/// For storing COMPANY_NAME and other build specific information
	/// for use in our applications and for Distribution.
	/// </remarks>
	internal class BuildInfo
	{
		/// <summary>
		/// The Product's build number. Will update. 
		/// </summary>
        public const string Number = "500";
		/// <summary>
		/// Empty constructor so clients will not create these.
		/// </summary>
		private BuildInfo(){}
	}
}
