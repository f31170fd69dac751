using System.Collections.Generic;
using System.ComponentModel;
using IXVEVO.PC.BL.TestSets;

namespace IXVEVO.PC.BL.Server
{
    /// <summary>
    /// Server-wide settings, logging and diagnostics operations.
    /// </summary>
    public interface IServerBL
    {
        [Description("Gets server general settings")]
        ServerSettings GetServerSettings();
        void AddInternalAndExtrernalUrl(string internalUrl, string externalUrl, string PCServerName);
        [Description("Gets the current device time")]
        ServerTime GetTime();
        /// <summary>
        /// Returns an int status rather than the path; the zip is written to localPath.
        /// </summary>
        [Description("Zips PC server log directory and downloads it to the specified local path")]
        int GetServerLog(string localPath);
        /// <summary>
        /// Level names are text, one of Debug, Info, Warning, Error or Fatal.
        /// </summary>
        [Description("Changes log level.  levels: Debug, Info, Warning, Error or Fatal")]
        string ChangeServerLogLevel(string newLevel);

        [Description("Gets projects restricted by limited admin console")]
        List<KeyValuePair<string, string>> GetLimitedProjects();

        string GetSiteParam(string param);

        /// <summary>
        /// Sets mock status and operation logger to mock or to true external logger
        /// </summary>
        /// <param name="enabled"></param>
        void SetMockStatus(bool enabled);

        /// <summary>
        /// true if help should be used on the disk and is relevant only when not mock mode.
        /// </summary>
        /// <returns></returns>
        bool IsUseLocalHelp();
    }
}
