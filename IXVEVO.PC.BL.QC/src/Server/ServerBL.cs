using System.Collections.Generic;
using IXVEVO.PC.BL.Server;
using IXVEVO.PC.Configuration;
using IXVEVO.PC.Rest.Server;

namespace IXVEVO.PC.BL.QC.Server
{
    /// <summary>
    /// Server-wide settings and operations: the local PC server settings (section
    /// PCSGeneralSettings of PCS.config) and the ALM server's time, log, log level, site
    /// parameters, limited projects and mock status through the REST server proxy.
    /// </summary>
    public class ServerBL : IServerBL
    {
        private const string PCS_CONFIG = "PCS.config";
        private const string GENERAL_SETTINGS_SECTION = "PCSGeneralSettings";

        private readonly IServerProxy _proxy = new ServerProxy();

        public ServerSettings GetServerSettings()
        {
            return new FileConfiguration(PCS_CONFIG).GetSection<ServerSettings>(GENERAL_SETTINGS_SECTION);
        }

        /// <summary>
        /// Writes the PC server's internal URL and the ALM external URL into PCS.config.
        /// </summary>
        public void AddInternalAndExtrernalUrl(string internalUrl, string externalUrl, string PCServerName)
        {
            IConfiguration config = new FileConfiguration(PCS_CONFIG);
            var serverSettings = config.GetSection<ServerSettings>(GENERAL_SETTINGS_SECTION);
            serverSettings.InternalUrl = internalUrl;
            serverSettings.ExternalUrl = externalUrl;
            config.Save();
        }

        public ServerTime GetTime()
        {
            return _proxy.GetTime();
        }

        public int GetServerLog(string localPath)
        {
            return _proxy.GetServerLog(localPath);
        }

        public string ChangeServerLogLevel(string newLevel)
        {
            return _proxy.ChangeServerLogLevel(newLevel);
        }

        public List<KeyValuePair<string, string>> GetLimitedProjects()
        {
            return _proxy.GetTLimitedProjects();
        }

        public string GetSiteParam(string param)
        {
            return _proxy.GetSiteParam(param);
        }

        public void SetMockStatus(bool enabled)
        {
            _proxy.SetMockStatus(enabled);
        }

        public bool IsUseLocalHelp()
        {
            return _proxy.IsUseLocalHelp();
        }
    }
}
