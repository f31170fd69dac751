/*
 * Contract for server-level calls: server time, downloading the server log and changing its level,
 * site parameters, TLimited projects, mock status and the local-help setting.
 */
using IXVEVO.PC.BL.Server;
using System.Collections.Generic;

namespace IXVEVO.PC.Rest.Server
{
    public interface IServerProxy
    {
        ServerTime GetTime();

        int GetServerLog(string localPath);

        string ChangeServerLogLevel(string newLevel);

        string GetSiteParam(string param);

        string GetSiteParameter(string parameterName);

        List<KeyValuePair<string, string>> GetTLimitedProjects();

        void SetMockStatus(bool enabled);

        bool IsUseLocalHelp();
    }
}
