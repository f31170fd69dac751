/*
 * Talks to the authentication-point and site-session REST endpoints of the server given by
 * uriPrefix, and keeps the login state in the ambient AppContext.Current. LogIn and LogInExternal
 * first set a new AppContext for the user and send the request. They then store the
 * LWSSO_COOKIE_KEY cookie value as its authentication token; on any failure they reset
 * AppContext.Current to null and rethrow. OpenSession, Ping, GetDomains, GetProjects, CloseSession
 * and LogOut build their requests with the inherited CreateRequest and send them through
 * ExecuteRequest. LogOut ends by clearing the context, and ConnectToProject only records the
 * domain and project on it.
 */
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.RemoteExceptions;
using IXVEVO.PC.Common;
using IXVEVO.PC.Common.Exceptions;
using IXVEVO.PC.Rest.Configuration;
using IXVEVO.PC.Rest.Serializers;
using IXVEVO.PC.Security.SSO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using AppContext = IXVEVO.PC.Security.SSO.AppContext;

namespace IXVEVO.PC.Rest.Authentication
{
    public class AuthenticationProxy : AuthenticatedProxy, IAuthenticationProxy
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(AuthenticationProxy));

        private const string AUTHENTICATE_URI_EXTERNAL_SUFFIX = @"/authentication-point/alm-authenticate?get-user-details=true";
        private const string AUTHENTICATE_URI_SUFFIX = @"/authentication-point/authenticate";
        private const string DEFAULT_CLIENT_TYPE = "PC REST Client";
        private const string LOGOUT_URI_SUFFIX = @"/authentication-point/logout";
        private const string SITE_SESSION_URI_SUFFIX = @"/rest/site-session";
        private readonly string _uriPrefix;

        /// <summary>
        /// The prefix serves both as the base Uri for every request and, kept as a string, as the
        /// server part of each AppContext a login creates.
        /// </summary>
        public AuthenticationProxy(string uriPrefix)
            : base(new RestProxySettings
            {
                Uri = new Uri(uriPrefix)
            })
        {
            _uriPrefix = uriPrefix;
        }

        public void CloseSession()
        {
            // DELETE on site-session closes the session that OpenSession opened with a POST on the
            // same URI.
            HttpWebRequest httpWebRequest = CreateRequest(new Uri(Settings.Uri + SITE_SESSION_URI_SUFFIX), XML_CONTENT_TYPE, XML_CONTENT_TYPE);

            // The response body is not read; the using block only disposes the response.
            using (ExecuteRequest(HTTP_DELETE, string.Empty, httpWebRequest))
            {
                //far from the stream
            }
        }

        /// <summary>
        /// Sends no request and only changes the ambient context. If no context is set,
        /// dereferencing AppContext.Current throws NullReferenceException.
        /// </summary>
        public void ConnectToProject(string domain, string project)
        {
            var appContext = AppContext.Current;
            appContext.Domain = domain;
            appContext.Project = project;

            AppContext.Current = appContext;
        }

        public IList<string> GetDomains()
        {
            HttpWebRequest httpWebRequest = CreateRequest(new Uri(Settings.Uri + "/rest/domains/?enabled-extensions=PCPROJECT&include-projects-info=y"), XML_CONTENT_TYPE, XML_CONTENT_TYPE);

            using (HttpWebResponse restHttpResponse = ExecuteRequest(HTTP_GET, string.Empty, httpWebRequest))
            {
                // Takes every Domain element anywhere in the XML and returns its Name attribute; a
                // Domain element without Name throws NullReferenceException.
                return XDocument.Load(restHttpResponse.GetResponseStream()).Descendants("Domain").Select(a => a.Attribute("Name").Value).ToArray();
            }
        }

        public IList<string> GetProjects(string domain, bool includeLabProject = false)
        {
            string uri = Settings.Uri + PCQC_URI_REST_SUFFIX;
            // With includeLabProject the enabled-extensions=PCPROJECT filter is dropped, so
            // domains without that extension are returned as well.
            uri += includeLabProject ? "domains/?include-projects-info=y" : "domains/?enabled-extensions=PCPROJECT&include-projects-info=y";

            HttpWebRequest httpWebRequest = CreateRequest(new Uri(uri), XML_CONTENT_TYPE, XML_CONTENT_TYPE);

            using (HttpWebResponse restHttpResponse = ExecuteRequest(HTTP_GET, string.Empty, httpWebRequest))
            {
                // Picks the first Domain whose Name matches exactly, with case counting.
                XElement domainData = XDocument.Load(restHttpResponse.GetResponseStream()).Descendants("Domain").FirstOrDefault(a => a.Attribute("Name").Value == domain);

                if (domainData == null)
                {
                    // An unknown domain gives an empty array rather than an exception.
                    return new string[0];
                }

                // Uses Descendants, so Project elements nested at any depth under the domain are
                // included.
                return domainData.Descendants("Project").Select(a => a.Attribute("Name").Value).ToArray();
            }
        }

        public void LogInExternal(string headerData, string headerName)
        {
            try
            {
                // Uses BaseCreateRequest, and the identity travels in the header supplied by the
                // caller.
                HttpWebRequest httpWebRequest = BaseCreateRequest(new Uri(Settings.Uri + AUTHENTICATE_URI_EXTERNAL_SUFFIX));
                httpWebRequest.Headers.Add(headerName, headerData);
                // The context is set before sending, with an empty user name that the response's
                // username element fills in afterwards.
                AppContext.Current = new AppContext(_uriPrefix, null, null, "");

                using (HttpWebResponse httpResponse = ExecuteRequest(HTTP_POST, "", httpWebRequest))
                {
                    XDocument xDocument = XDocument.Load(httpResponse.GetResponseStream());
                    // First() throws if the response has no username element; the catch below then
                    // clears the context.
                    AppContext.Current.UserName = xDocument.Descendants("username").First().Value;
                    AppContext.Current.AuthenticationToken = GetCookieValue(httpResponse.Headers, "LWSSO_COOKIE_KEY");
                }
            }
            catch
            {
                // Clears the half-built context so a failed login leaves no context behind.
                AppContext.Current = null;
                throw;
            }
        }

        public void LogIn(string userName, string password, string clientType)
        {
            _logger.Entry("LogIn");

            try
            {
                // Uses BaseCreateRequest and sends the credentials as a Basic Authorization
                // header.
                HttpWebRequest httpWebRequest = BaseCreateRequest(new Uri(Settings.Uri + AUTHENTICATE_URI_SUFFIX));
                httpWebRequest.ContentType = XML_CONTENT_TYPE;
                httpWebRequest.AddBasicAuthenticationHeader(userName, password);
                // Set before the request is executed, with no token yet.
                AppContext.Current = new AppContext(_uriPrefix, null, null, userName);

                using (HttpWebResponse httpResponse = ExecuteRequest(HTTP_GET, string.Empty, httpWebRequest))
                {
                    // No Authentication token found
                    if (httpResponse.Cookies == null || httpResponse.Cookies.Count < 1)
                    {
                        _logger.ErrorEx("Authentication error - authentication token was not found in response", (int)httpResponse.StatusCode);
                        throw new AuthenticationException();
                    }

                    // The token is read from the raw response headers, after the check above that
                    // the Cookies collection is not empty.
                    string authToken = GetCookieValue(httpResponse.Headers, "LWSSO_COOKIE_KEY");

                    // For clientType LogCollator the token is taken without validation.
                    if (ShouldValidate(clientType))
                    {
                        string cause;
                        if (!SSOWrapper.Instance.Validate(authToken, out cause))
                        {
                            _logger.Error(string.Format("The authentication token is NOT VALID for login (response:'{0}')", (int)httpResponse.StatusCode));
                            throw new AuthenticationException(string.Format("The authentication token [{0}] was invalid on Login request", cause));
                        }
                    }
                    // The token is stored only after validation passes or is skipped.
                    AppContext.Current.AuthenticationToken = authToken;
                }

                _logger.Exit("LogIn");
            }
            catch
            {
                AppContext.Current = null;
                throw;
            }
        }

        /// <summary>
        /// Only the exact, case-sensitive string LogCollator skips validation; null or any other
        /// value returns true.
        /// </summary>
        public bool ShouldValidate(string clientType)
        {
            // no need to validate token for logcollator since silke server is running with disableSSO=true
            if (clientType == "LogCollator")
            {
                return false;
            }
            return true;
        }

        public void LogOut()
        {
            // Throws NullReferenceException if no context is set.
            if (AppContext.Current.IsSystemUser())
            {
                throw new PCException("System user does not support the log out operation");
            }

            HttpWebRequest httpWebRequest = CreateRequest(new Uri(Settings.Uri + LOGOUT_URI_SUFFIX), XML_CONTENT_TYPE, XML_CONTENT_TYPE);

            using (ExecuteRequest(HTTP_POST, string.Empty, httpWebRequest))
            {
                //far from the stream
            }

            // The context is cleared only after the POST returns; if ExecuteRequest throws, the
            // context stays.
            AppContext.Current = null;
        }

        public void OpenSession()
        {
            // Uses DEFAULT_CLIENT_TYPE as the client type.
            OpenSession(DEFAULT_CLIENT_TYPE);
        }

        /// <summary>
        /// A POST on site-session with the client type opens the session.
        /// </summary>
        public void OpenSession(string clientType)
        {
            HttpWebRequest httpWebRequest = CreateRequest(new Uri(Settings.Uri + SITE_SESSION_URI_SUFFIX), XML_CONTENT_TYPE, XML_CONTENT_TYPE);

            // The body is the serialized SessionParameters built from clientType.
            using (ExecuteRequest(HTTP_POST, CreateSessionParameters(clientType), httpWebRequest))
            {
            }
        }

        public void Ping()
        {
            // Sends a GET on site-session and discards the response, so only whether the call
            // completes matters.
            HttpWebRequest httpWebRequest = CreateRequest(new Uri(Settings.Uri + SITE_SESSION_URI_SUFFIX), XML_CONTENT_TYPE, XML_CONTENT_TYPE);

            using (ExecuteRequest(HTTP_GET, string.Empty, httpWebRequest))
            {
                //far from the stream
            }
        }

        /// <summary>
        /// Builds the session body from a SessionParameters object with only ClientType set, turned
        /// into text by the inherited Serialize.
        /// </summary>
        private string CreateSessionParameters(string clientType)
        {
            SessionParameters sessionParameters = new SessionParameters();
            sessionParameters.ClientType = clientType;
            return Serialize(sessionParameters);
        }
    }
}
