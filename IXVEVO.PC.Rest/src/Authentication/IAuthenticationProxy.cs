using System.Collections.Generic;
using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.Rest.Authentication
{
    /// <summary>
    /// Session lifecycle: log in, pick a project, keep the session alive, log out.
    /// </summary>
    public interface IAuthenticationProxy
    {
        void CloseSession();

        void ConnectToProject(string domain, string project);

        IList<string> GetDomains();

        IList<string> GetProjects(string domain, bool includeLabProject = false);

        /// <summary>
        /// clientType decides whether the returned token is validated.
        /// </summary>
        void LogIn(string userName, string password, string clientType);

        void LogInExternal(string headerData, string headerName);

        void LogOut();

        /// <summary>
        /// Opens a site session for the logged-in user (the default client type when none is given).
        /// </summary>
        void OpenSession();

        void OpenSession(string clientType);

        void Ping();
    }
}
