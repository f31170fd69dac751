/*
 * Patch business logic. File downloads and uploads go through the base proxy. Installation runs
 * the installpatch command for a list of hosts and turns the reply into a per-host result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Commands;
using IXVEVO.PC.BL.GeneralSettings;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.Patches;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.BL.Versions;
using IXVEVO.PC.Security.SSO;

namespace IXVEVO.PC.BL.QC.Patches
{
	public class PatchBL : EntityBL<IPatch, Patch>, IPatchBL
	{
		private ILTLogger _logger;

		public PatchBL()
			: base("patches")
		{
			this._logger = LTLogger.GetLogger(typeof(PatchBL));
		}


		public int DownloadPatchFile(int id, string remotePath, string localPath)
		{
			return _proxy.DownloadFileFromStorage(id, remotePath, localPath);
		}

		public void UploadPatchFile(int id, string localPath, long lastModified) { _proxy.UploadPatchFile(id, localPath, Convert.ToString(lastModified)); }
		/// <summary>
		/// Returns a result that covers every requested host. If the command throws or its reply
		/// fails to parse, the exception is swallowed and an empty result is used.
		/// UpdateWithInputHosts then adds an entry with task and reservation -1 for each host the
		/// reply left out.
		/// </summary>
		public IInstallPatchResult InstallPatch(IList<int> hostIDs, int patchId)
		{
			var info = BLRegistry.Resolve<IInfo>();
			InstallPatchResult installPatchResult = null;
			try
			{ 

			IInstallPatchData data = BLRegistry.Resolve<IInstallPatchData>();
			// Prefixes each id with a comma and then skips the first character. For example, [3,
			// 5, 9] builds ",3,5,9", which becomes "3,5,9". An empty list gives an empty string.
			data.HostIDs = new String(hostIDs.Aggregate("", (acc, curr) => acc + "," + curr).Skip(1).ToArray());
			Execute("installpatch", data, info, patchId);
			installPatchResult = InstallPatchResult.ProcessResult(info.Data);
			}
			catch (System.Exception)
			{
				if (installPatchResult == null)
				{
					this._logger.ErrorEx("Result string has wrong format: {0}", info.Data);
					installPatchResult = new InstallPatchResult();
				}
			}
			finally {
				if (installPatchResult == null)
				{
					installPatchResult = new InstallPatchResult();
				}
				installPatchResult.UpdateWithInputHosts(hostIDs);
			}

			return installPatchResult;
		}

	}
}
