/*
 * Forwards session, login and project calls to an AuthenticationProxy built from a URI prefix,
 * which is either passed in or read from the current AppContext. The login methods turn the
 * proxy's exceptions into LoginResult values, so callers get a status instead of an exception. All
 * other methods let proxy exceptions pass through unchanged.
 */
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.Authentication;
using IXVEVO.PC.BL.RemoteExceptions;
using IXVEVO.PC.Common.Exceptions;
using IXVEVO.PC.Rest.Authentication;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.Security.SSO;


namespace IXVEVO.PC.BL.QC.Authentication
{
    public class AuthenticationBL : IAuthenticationBL
    {
        /// <summary>
        /// Built once per instance and used by every call, so the URI prefix stays fixed for the
        /// lifetime of this object.
        /// </summary>
        private readonly IAuthenticationProxy _proxy;
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(AuthenticationBL));

        public AuthenticationBL(string uriPrefix)
        {
            _proxy = new AuthenticationProxy(uriPrefix);
        }

        public AuthenticationBL()
            : this(Security.SSO.AppContext.Current.UriPrefix)
        {
        }
        public void CloseSession()
        {
            _proxy.CloseSession();
        }

        public void ConnectToProject(string domain, string project)
        {
            _proxy.ConnectToProject(domain, project);
        }

        public IList<string> GetDomains()
        {
            // Sorts the domain names with the default string comparer, while GetProjects returns
            // projects in the order the proxy gives them.
            return _proxy.GetDomains().OrderBy(q => q).ToList();
        }

        public IList<string> GetProjects(string domain, bool includeLabProject = false)
        {
            return _proxy.GetProjects(domain, includeLabProject);
        }

        public LoginResult LogIn(string userName, string password)
        {
            // Passes a null client type so that this overload shares the error mapping of the
            // three-argument LogIn.
            return LogIn(userName, password, null);
        }

        /// <summary>
        /// Has no AuthenticationException branch, so any exception other than the two caught types
        /// propagates to the caller.
        /// </summary>
        public LoginResult LogInExternal(string headerData, string headerName)
        {
            // Stays Success unless one of the catch clauses below replaces it.
            LoginResult result = LoginResult.Success;

            try
            {
                _proxy.LogInExternal(headerData, headerName);
            }
            catch (ServerUnavailableException sue)
            {
                _logger.Error("Login failed due to ServerUnavailableException", sue);
                result = LoginResult.ServerUnavailable;
            }
            catch (PCRemoteException rrex)
            {
                _logger.Error("Login failed due to PCRemoteException", rrex);
                result = LoginResult.GeneralError;
            }
            return result;
        }

        public LoginResult LogIn(string userName, string password, string clientType)
        {
            LoginResult result = LoginResult.Success;

            try
            {
                _proxy.LogIn(userName, password, clientType);
            }
            catch (ServerUnavailableException sue)
            {
                _logger.Error("Login failed due to ServerUnavailableException", sue);
                result = LoginResult.ServerUnavailable;
            }
            catch (AuthenticationException)
            {
                result = LoginResult.UnAuthorized;
            }
            catch (PCRemoteException rrex)
            {
                _logger.Error("Login failed due to PCRemoteException", rrex);
                result = LoginResult.GeneralError;
            }
            return result;
        }

        public void LogOut()
        {
            _proxy.LogOut();
        }

        public void OpenSession()
        {
            _proxy.OpenSession();
        }

        public void OpenSession(string clientType)
        {
            _proxy.OpenSession(clientType);
        }

        public void Ping()
        {
            _proxy.Ping();
        }
    }
}
