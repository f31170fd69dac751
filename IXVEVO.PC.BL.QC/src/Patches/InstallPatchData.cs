using IXVEVO.PC.BL.Patches;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.Rest;
using IXVEVO.PC.Rest.SerializationAttributes;

namespace IXVEVO.PC.BL.QC.Patches
{
	/// <summary>
	/// Implementation of the IInstallPatchData interface.
	/// </summary>
	public class InstallPatchData : Resource, IInstallPatchData
	{
		/// <summary>
		/// Get or sets the HostIDs.
		/// Coma separated list of host's ID for installing the patch
		/// </summary>
		public string HostIDs {
			// Throws if "hostIDs" was never set, because ToString is called on the stored value
			// without a null check.
			get { return this["hostIDs"].ToString(); }
			set { this["hostIDs"] = value; } }
	}
}
