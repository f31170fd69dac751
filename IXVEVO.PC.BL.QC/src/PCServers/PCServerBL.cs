/*
 * Server business logic over the generic entity base, which is bound to the servers collection.
 * Most operations send a named command through the base Execute with the server id and an IInfo
 * result resolved from BLRegistry, then read its Data text. Task-starting commands turn that text
 * into an integer through RetrieveTaskId. Connection URLs live in general settings, reached
 * through IGeneralSettingBL, and Add also writes them into the local PCS.config.
 */
using System;
using System.Collections.Generic;
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Commands;
using IXVEVO.PC.BL.GeneralSettings;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.PCServers;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.BL.Versions;
using IXVEVO.PC.Configuration;
using IXVEVO.PC.BL.Server;
using IXVEVO.PC.Security.SSO;
using AppContext = IXVEVO.PC.Security.SSO.AppContext;
using IXVEVO.PC.BL.Authentication;

namespace IXVEVO.PC.BL.QC.PCServers
{
	class PCServerBL : EntityBL<IPCServer, PCServer>, IPCServerBL
	{
		private ILTLogger _logger;

		public PCServerBL()
			: base("servers")
		{
			this._logger = LTLogger.GetLogger(typeof(PCServerBL));
		}


		/// <summary>
		/// Scans all general settings inside a SystemImpersonationScope, which is disposed when the
		/// loop ends. Returns the value of the first setting whose name equals key, using
		/// case-sensitive ordinal equality, or null when none matches.
		/// </summary>
		public static string GetKeyFromGeneralSettings(string key)
		{
			IGeneralSettingBL generalSettingsBL = BLRegistry.Resolve<IGeneralSettingBL>();
			using (SystemImpersonationScope scope = new SystemImpersonationScope())
			{
				var gsList = generalSettingsBL.Get();
				foreach (var gs in gsList)
				{
					if (gs.Name.Equals(key))
						return gs.Value;
				}
			}
			return null;
		}

		/// <summary>
		/// Creates the entity first, so the config file is only touched if Create returns. The
		/// config then takes the internal URL from the server, the QC URL from the current
		/// context's URI prefix, and the external URL from the QC_EXTERNAL_URL setting, which is
		/// null when that setting is absent.
		/// </summary>
		public void Add(IPCServer server) {

			this.Create(server);

			IConfiguration config = new FileConfiguration("PCS.config");
			var serverSettings = config.GetSection<ServerSettings>("PCSGeneralSettings");
			serverSettings.InternalUrl = server.Url;
			serverSettings.QCUrl = AppContext.Current.UriPrefix;
			serverSettings.ExternalUrl = PCServerBL.GetKeyFromGeneralSettings("QC_EXTERNAL_URL");
			config.Save();
		}

		/// <summary>
		/// Two separate IInfo instances are used: data carries the role name as command input, and
		/// info receives the reply that is returned.
		/// </summary>
		public IInfo GetAdminEmails()
		{
			var info = BLRegistry.Resolve<IInfo>();
			var data = BLRegistry.Resolve<IInfo>();
            data.Data = "SiteAdministrators";
            Execute("getemailsbyrolename", data, info);
            return info;

        }

        /// <summary>
        /// Runs the command with no input and returns the resolved mail details object that the
        /// command filled.
        /// </summary>
        public IMailDetails GetMailDetailes()
        {
            IMailDetails mailDetails = BLRegistry.Resolve<IMailDetails>();
            Execute("getemaildetails", null, mailDetails);
            return mailDetails;
        }

        /// <summary>
        /// Returns -1 when the reply cannot be parsed, because RetrieveTaskId catches its own
        /// errors. Errors from Execute are logged and rethrown, and the exit log is written in
        /// either case.
        /// </summary>
        public Int32 CheckServer(int id)
        {
			this._logger.Entry("CheckServer");
			int retVal = -1;
			try
			{
				IInfo res = BLRegistry.Resolve<IInfo>();
				this.Execute("checkserver", null, res, id);
				retVal = RetrieveTaskId(res.Data);
				this._logger.DebugEx("received Task Id: {0}", retVal);
			}
			catch (Exception e)
			{
				this._logger.Error(e.ToString());
				throw;
			}
			finally
			{
				this._logger.Exit("CheckServer");
			}
			return retVal;

		}

        /// <summary>
        /// Same flow as CheckServer with the reboot command: it returns a parsed task id or -1 when
        /// the reply cannot be parsed.
        /// </summary>
        public Int32 RebootServer(int id)
        {
			this._logger.Entry("RebootServer");
			int retVal = -1;
			try
			{
				IInfo res = BLRegistry.Resolve<IInfo>();
				this.Execute("rebootserver", null, res, id);
				retVal = RetrieveTaskId(res.Data);
            }
            catch (Exception e)
            {
                this._logger.Error(e.ToString());
                throw;
			}
			finally
			{
				this._logger.Exit("RebootServer");
			}
			return retVal;
		}

        /// <summary>
        /// Returns the reply text as is, without parsing; it is logged as the server's unique id.
        /// </summary>
        public string ReconfigureServer(int id) {
			this._logger.Entry("ReconfigureServer");
			string retVal = "";
			try
			{
				IInfo res = BLRegistry.Resolve<IInfo>();
				this.Execute("reconfigureserver", null, res, id);
				retVal = res.Data;
				this._logger.DebugEx("ReconfigureServer. Server unique id: {0}", retVal);
            }
            catch (Exception e)
            {
				this._logger.Error(e.ToString());
				throw;
			}
			finally
			{
				this._logger.Exit("ReconfigureServer");
			}
			return retVal;
        }

        /// <summary>
        /// Writes both URLs in one UpdatePCSettings call, under the same setting names that
        /// GetAlmConnection reads.
        /// </summary>
        public void SetAlmConnection(string internalUrl, string externalUrl) {
			this._logger.Entry("SetAlmConnection");
			try
			{
				Dictionary<string, string> dic = new Dictionary<string, string>()
				{
					{"QC_EXTERNAL_URL", externalUrl},
					{"QC_INTERNAL_URL", internalUrl}
				};
				IGeneralSettingBL generalSettingBl = BLRegistry.Resolve<IGeneralSettingBL>();
				generalSettingBl.UpdatePCSettings(dic);
			}
			catch (Exception e)
			{
				this._logger.Error(e.ToString());
				throw;
			}
			finally
			{
				this._logger.Exit("SetAlmConnection");
			}
		}

		public void GetAlmConnection(out string internalUrl, out string externalUrl)
		{
			this._logger.Entry("GetAlmConnection");
			try
			{
				IList<string> settings = new List<string>()
				{
					"QC_EXTERNAL_URL",
					"QC_INTERNAL_URL",
				};

				IGeneralSettingBL generalSettingBl = BLRegistry.Resolve<IGeneralSettingBL>();
				var res = generalSettingBl.GetPCSettings(settings);
				// settings[1] is QC_INTERNAL_URL and settings[0] is QC_EXTERNAL_URL, so these
				// indexes must follow the list order above.
				internalUrl = res[settings[1]];
				externalUrl = res[settings[0]];
			}
			catch (Exception e)
			{
				this._logger.Error(e.ToString());
				throw;
			}
			finally
			{
				this._logger.Exit("GetAlmConnection");
			}
		}

		/// <summary>
		/// Passes the patch id as text inside PCServerCommandData, then parses the reply into a
		/// task id, with -1 when the reply cannot be parsed.
		/// </summary>
		public Int32 InstallPatchPCS(int id, Int32 patchId) {
			this._logger.Entry("InstallPatchPCS"); 
			int retVal = -1;
			try
			{
				var data = new PCServerCommandData() { PatchId = patchId.ToString() };

				IInfo res = BLRegistry.Resolve<IInfo>();
				this.Execute("installpatchserver", data, res, id); 
				retVal = RetrieveTaskId(res.Data);
            }
            catch (Exception e)
            {
                this._logger.Error(e.ToString());
                throw;
			}
			return retVal;
							
		}

		/// <summary>
		/// Strips the TASK_ID: prefix, newlines, braces and double quotes before parsing. For
		/// example, {"TASK_ID:42"} becomes {"42"}, then "42", then 42. Any failure, including null
		/// input or leftover non-digit text, is logged and gives -1 instead of an exception.
		/// </summary>
		private int RetrieveTaskId(string stringData)
		{
			int taskId = -1;
			try {
				this._logger.DebugEx("RetrieveTaskId(). Input: {0}", stringData);
				string cleanTaskId = stringData.Replace("TASK_ID:", string.Empty).Replace(Environment.NewLine, String.Empty).Replace("{", String.Empty).Replace("}", String.Empty).Replace("\"", "");
				taskId = Int32.Parse(cleanTaskId);
			}
			catch(Exception e) {
				this._logger.ErrorEx("RetrieveTaskId(). {0}", e.ToString());
			}
			return taskId;			
		}
	}
}
