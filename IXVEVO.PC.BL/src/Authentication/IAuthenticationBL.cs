using System.Collections.Generic;

namespace IXVEVO.PC.BL.Authentication
{
    /// <summary>
    /// Authentication business logic interface
    /// </summary>
    public interface IAuthenticationBL
    {
        /// <summary>
        /// Closes the current session
        /// </summary>
        void CloseSession();
        /// <summary>
        /// Connect to project
        /// </summary>
        /// <param name="domain">Domain's name</param>
        /// <param name="project">Project's name</param>
        void ConnectToProject(string domain, string project);
        /// <summary>
        /// Get a list of domains
        /// </summary>
        IList<string> GetDomains();
        /// <summary>
        /// Get a list of projects by the specified domain
        /// </summary>
        /// <param name="domain">Domain to search projects in</param>
        /// <param name="includeLabProject">Flag indicating whether lab project should be included in the returned list</param>
        /// <returns>A list of projects</returns>
        IList<string> GetProjects(string domain, bool includeLabProject=false);
        /// <summary>
        /// Log in to the server by the given user name and password 
        /// </summary>
        /// <param name="userName">User name to log-in</param>
        /// <param name="password">The user password</param>
        /// <returns>A LoginResult 
        /// <para>
        /// <see cref="IXVEVO.PC.BL.Authentication.LoginResult.Success"/>Came back from server successfully,
        /// <see cref="IXVEVO.PC.BL.Authentication.LoginResult.UnAuthorized"/>If not valid user name or password
        /// <see cref="IXVEVO.PC.BL.Authentication.LoginResult.ServerUnavailable"/>If the server is down,
        /// <see cref="IXVEVO.PC.BL.Authentication.LoginResult.GeneralError"/>If an internal error happened while data transfer</para>
        /// </returns>
        LoginResult LogIn(string userName, string password);
        /// <summary>
        /// Login in to the server, using external authentication values for validation
        /// </summary>
        /// <param name="headerData">The header data</param>
        /// <param name="headerName">The name of the external authentication </param>
        /// <returns>Login result</returns>
        LoginResult LogInExternal(string headerData, string headerName);

        /// <summary>
        /// Log in to the server by the given user name and password 
        /// </summary>
        /// <param name="userName">User name to log-in</param>
        /// <param name="password">The user password</param>
        /// <param name="clientType">Expected client type to authenticate with</param> 
        /// <returns>A LoginResult 
        /// <para>
        /// <see cref="IXVEVO.PC.BL.Authentication.LoginResult.Success"/>Came back from server successfully,
        /// <see cref="IXVEVO.PC.BL.Authentication.LoginResult.UnAuthorized"/>If not valid user name or password
        /// <see cref="IXVEVO.PC.BL.Authentication.LoginResult.ServerUnavailable"/>If the server is down,
        /// <see cref="IXVEVO.PC.BL.Authentication.LoginResult.GeneralError"/>If an internal error happened while data transfer</para>
        /// </returns>
        LoginResult LogIn(string userName, string password, string clientType);

        /// <summary>
        /// Logs out by clearing the user authentication data
        /// </summary>
        void LogOut();

        /// <summary>
        /// Open a session using the existing authentication data
        /// </summary>
        void OpenSession();
        
        /// <summary>
        /// Open a session using the existing authentication data
        /// </summary>
        /// <param name="clientType">Expected client type to authenticate with</param>        
        void OpenSession(string clientType);
        /// <summary>
        /// Ping the server.
        /// </summary>
        void Ping();
    }
}
