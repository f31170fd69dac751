using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Reflection;
using System.Security.Principal;
using System.Web;
using System.Web.SessionState;

using IXVEVO.PC.Common.Security;
using IXVEVO.PC.Security.SSO.Interfaces;
using System.Web.Security;
using IXVEVO.PC.Configuration;
using IXVEVO.LT.Logger;
using System.Linq;
using System.Net;

namespace IXVEVO.PC.Security.SSO.MessageHandlers
{
    /// <summary>
    /// SSO HTTP Module implementation
    /// </summary>
    public class SSOHttpModule : IHttpModule, IRequiresSessionState
    {
        private static readonly ILTLogger _logger = IXVEVO.LT.Logger.LTLogger.GetLogger(typeof(SSOHttpModule));
        private const int HTTP_UNAUTHORUZED_STATUS_CODE = 401;
        private const string XXSRFHeader = "X-XSRF-Header";
        private const string PCS_CONFIG_FILE_NAME = "PCS.config";
        private const string PCS_SETTINGS_SECTION_NAME = "PCSGeneralSettings";

        public string ModuleName
        {
            get { return "SSOHttpModule"; }
        }

        #region Security

        public static AppContext GetAppContext(HttpContext context)
        {
            return GetAppContext(context, new HasNewContextDelegate(HasNewUserContext));
        }

        private static AppContext GetAppContext(HttpContext context, HasNewContextDelegate hasNewContextMethod)
        {
            AppContext appContext = null;

            HttpRequest request = context.Request;
            
            appContext = hasNewContextMethod(context);
            
            if (appContext != null)
            {
                string userName = string.Empty;

                string key = request.ToString();

                bool result = false;
                try
                {
                    result = SSOInspectionUtils.ValidateAuthenticationToken(appContext.AuthenticationToken, key, out userName);
                    _logger.Debug(string.Format("New Context Details: Domain {0} Project {1} UriPrefix {2}", 
                        appContext.Domain, appContext.Project, appContext.UriPrefix));
                }
                catch (Exception excp)
                {
                    result = false;
                    _logger.ErrorEx("Failed to validate token.", excp);
                }
                if (result)
                {
                    appContext.UserName = userName;
                }
                else
                {
                    // Ensure that the APP context is not set if token is not valid
                    appContext = null;
                }
            }

            return appContext;
        }

        public delegate AppContext HasNewContextDelegate(HttpContext context);

        /// <summary>
        /// Sets the application context of the request or redirects to the login handling when the user is not authenticated
        /// </summary>
        /// <param name="context">An HTTP context</param>
        /// <param name="hasNewContextMethod">A method that provides the application context of the request</param>
        /// <param name="redirectMethod">A method that is invoked when the user is not authenticated</param>
        public void ProcessRequest(HttpContext context, HasNewContextDelegate hasNewContextMethod, Action<HttpContext> redirectMethod)
        {
            if (IsRequestBypassSSO(context))
            {
                return;
            }

            AppContext appContext = GetAppContext(context, hasNewContextMethod);
            if (appContext != null)
            {
                AppContext.Current = appContext;
                UpdateCookies(context);
            }
            else if (AppContext.Current == null || !context.User.Identity.IsAuthenticated)
            {
                redirectMethod(context);
            }
        }

        /// <summary>
        /// A standard providing of Application context based on reading the headers or query string from the current request
        /// </summary>
        /// <param name="context">An HTTP context</param>
        /// <returns>An instance of the application context</returns>
        private static AppContext HasNewUserContext(HttpContext context)
        {
            AppContext appContext = null;

            HttpRequest request = context.Request;

            bool hasHeaders;
            NameValueCollection headerOrQueryString = GetHeadersOrQueryString(request, out hasHeaders);

            string lwSSO = AppContext.GetValue(headerOrQueryString, "LWSSO_COOKIE_KEY");
            if (!string.IsNullOrEmpty(lwSSO))
            {
                appContext = new AppContext(headerOrQueryString, hasHeaders);
                bool validContext = !string.IsNullOrEmpty(appContext.Domain) &&
                                    !string.IsNullOrEmpty(appContext.Project) &&
                                    !string.IsNullOrEmpty(appContext.UriPrefix);
                if (!validContext)
                {
                    appContext = null;
                }
            }

            return appContext;
        }

        /// <summary>
        /// Context providing of application context that is relevant for rest services of pcapi
        /// </summary>
        /// <param name="context">An HTTP context</param>
        /// <returns>An instance of the application context</returns>
        protected AppContext HasNewUserInPcApiContext(HttpContext context)
        {
            bool validContext = false;
            AppContext appContext = null;

            HttpRequest request = context.Request;

            HttpCookie lwSSO = request.Cookies["LWSSO_COOKIE_KEY"];
            string lwSSOValue = (lwSSO == null) ? string.Empty : lwSSO.Value;

            if (!string.IsNullOrEmpty(lwSSOValue))
            {
                HttpCookie qcSession = request.Cookies["QCSession"];
                string qcSessionValue = (qcSession == null) ? string.Empty : qcSession.Value;
                var almUrl = string.Empty;
                try
                {
                    almUrl = GetAlmUrl();
                }
                catch (Exception exception)
                {
                    _logger.Error("Failed to retrieve ALM url", exception);
                }
                appContext = new AppContext(almUrl, lwSSOValue, qcSessionValue);
                validContext = !string.IsNullOrEmpty(appContext.AuthenticationToken) && !string.IsNullOrEmpty(appContext.UriPrefix);
                if (!validContext)
                {
                    appContext = null;
                }
            }

            return appContext;
        }

        private string GetAlmUrl()
        {
            FileConfiguration config = new FileConfiguration(PCS_CONFIG_FILE_NAME);
            ConfigurationSection pcsGeneralSettings = config.GetConfigurationSection(PCS_SETTINGS_SECTION_NAME);
            var type = pcsGeneralSettings.GetType();
            var qcUrlGetter = type.GetMethod("get_QCUrl");
            return qcUrlGetter.Invoke(pcsGeneralSettings, null) as string;
        }

        /// <summary>
        /// Request handler
        /// </summary>
        private void application_PreRequestHandlerExecute(object sender, EventArgs e)
        {
            HttpApplication app = (HttpApplication)sender;
            HttpContext context = app.Context;
            OnPreRequestHandlerExecute(context);
        }

        /// <summary>
        /// A method that invokes when pre http handler executed. This method is protected and virtual to enable overriding for services provided by admin
        /// </summary>
        /// <param name="context">An HTTP context</param>
        protected virtual void OnPreRequestHandlerExecute(HttpContext context)
        {
            if (context.Handler is IRequiresSessionState)
            {
                ProcessRequest(context, new HasNewContextDelegate(HasNewUserContext), RedirectLoginPage);
            }
            else if (context.Handler is IAuthenticationRequiredForPcApi)
            {
                ProcessRequest(context, new HasNewContextDelegate(HasNewUserInPcApiContext), RedirectLoginPageForPcApi);
            }
            else
            {
                GetAppContext(context);
            }
        }

        /// <summary>
        /// A method that checks if the request has been redirected from Admin site through RedirectedFromAdmin parameter
        /// </summary>
        /// <param name="request">An HTTP request</param>
        /// <returns>true if the request redirected from admin or false,otherwise</returns>
        private static bool IsRedirectedFromAdmin(HttpRequest request)
        {
            bool isRedirectedFromAdmin = false;

            if (request.QueryString != null && !string.IsNullOrEmpty(request.QueryString["redirectedfrom"]))
            {
                try
                {
                    var cryptography = new Cryptography();
                    string redirectedFrom = cryptography.Decrypt(request.QueryString["redirectedfrom"]);
                    if (redirectedFrom == "admin")
                    {
                        _logger.Debug(() => string.Format("request redirected from Admin site. Url = {0}", request.Url));
                        isRedirectedFromAdmin = true;
                    }
                }
                catch (Exception exception)
                {
                    _logger.ErrorEx(string.Format("Failed to decrypt the query string value of {0}", "redirectedfrom"), exception);
                }
            }

            return isRedirectedFromAdmin;
        }

        /// <summary>
        /// A method that returns a collection of values that are stored in headers or query string of HTTP request
        /// </summary>
        /// <param name="request">An HTTP request</param>
        /// <param name="hasHeaders">An out parameter indicating if headers where found and returned</param>
        /// <returns>A collection of values that are stored in headers or query string of HTTP request</returns>
        private static NameValueCollection GetHeadersOrQueryString(HttpRequest request, out bool hasHeaders)
        {
            hasHeaders = false;

            if (request == null) { return null; }

            if (!string.IsNullOrEmpty(request.Headers["LWSSO_COOKIE_KEY"]))
            {
                hasHeaders = true;
                _logger.Debug(() => "Read data from headers");
                return request.Headers;
            }

            try
            {
                if (IsRedirectedFromAdmin(request))
                {
                    var cryptography = new Cryptography();
                    var client = request.Cookies["LoginClient"];
                    if (client != null && !client.Value.ToLower().Equals("qc"))
                    {
                        var lwSSOCookie = request.Cookies["LWSSO_COOKIE_KEY"];
                        string lwSSO = (lwSSOCookie == null) ? string.Empty : lwSSOCookie.Value;
                        if (!string.IsNullOrEmpty(lwSSO))
                        {
                            NameValueCollection headersAndCookies = new NameValueCollection();

                            headersAndCookies.Add("LWSSO_COOKIE_KEY", lwSSOCookie.Value);

                            var contextCookie = request.Cookies["ContextInfo"];
                            if (contextCookie != null)
                            {
                                string contextInfo = cryptography.Decrypt(contextCookie.Value);
                                var contextPairs = contextInfo.Split('&');
                                foreach (var contextPair in contextPairs)
                                {
                                    var pairArray = contextPair.Split('=');
                                    if (pairArray.Length == 2)
                                    {
                                        headersAndCookies.Add(pairArray[0], pairArray[1]);
                                    }
                                }
                            }
                            var qcSessionCookie = request.Cookies["QCSession"];
                            if (qcSessionCookie != null)
                            {
                                headersAndCookies.Add("QCSession", qcSessionCookie.Value);
                            }

                            _logger.Debug(() => "Read data from cookies");

                            hasHeaders = true;
                            return headersAndCookies;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                _logger.ErrorEx(string.Format("Failed to decrypt the query string value of {0}", "redirectedfrom"), exception);
            }

            _logger.Debug(() => "Read data from query string");

            return request.QueryString;
        }

        #endregion Security

        /// <summary>
        /// Checks whether the requested page is configured to bypass SSO
        /// </summary>
        private bool IsRequestBypassSSO(HttpContext context)
        {
            var url = ConfigurationManager.AppSettings["BypassSSOPages"];
            if (!string.IsNullOrEmpty(url) && url.Contains(";"))
            {
                var localPath = context.Request.Url.LocalPath.ToLower();
                var pages = url.Split(';');
                foreach (var page in pages)
                {
                    if (!string.IsNullOrEmpty(page) && localPath.ToLower().Contains(page.ToLower()))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Wrapper around FormsAuthentication.RedirectToLoginPage redirect method that makes it verifiable and test friendly
        /// </summary>
        /// <param name="context">An HTTP context</param>
        private void RedirectLoginPage(HttpContext context = null)
        {
            FormsAuthentication.RedirectToLoginPage();
        }

        /// <summary>
        /// A test friendly wrapper around RedirectLoginPage that sets status code and responds with msg
        /// </summary>
        /// <param name="context">An HTTP context</param>
        protected void RedirectLoginPageForPcApi(HttpContext context)
        {
            context.Response.StatusCode = HTTP_UNAUTHORUZED_STATUS_CODE;
            context.Response.StatusDescription = "Unautorized to access data";
            context.Response.Write("Fail to retreive data. Authentication is needed");
            HttpContext.Current.ApplicationInstance.CompleteRequest();
        }

        protected virtual void UpdateCookies(HttpContext context)
        {
            FormsAuthentication.SetAuthCookie(AppContext.Current.UserName, true);
            if (!IsRedirectedFromAdmin(context.Request))
            {
                // Set QC cookie 
                HttpCookie cookie = new HttpCookie("LoginClient", "qc");
                context.Response.Cookies.Add(cookie);
            }
        }

        /// <summary>
        /// A method that handles the begin request event
        /// </summary>
        /// <param name="sender">the sender of the event</param>
        /// <param name="e">arguments of the event</param>
        private void BeginRequest(object sender, EventArgs e)
        {
            HttpApplication app = (HttpApplication)sender;
            if (ShouldCheckForXXSRFHeader(app))
            {
                HttpContext context = app.Context;
                var lastSegment = context.Request.Url.Segments.Last();
                if (!lastSegment.Contains(".") && lastSegment != "js")
                {
                    // index for the second to last segment
                    int indx = context.Request.Url.Segments.Length - 2;
                    if (indx >= 0 && context.Request.Url.Segments[indx].Contains(".") && context.Request.Headers[XXSRFHeader] == null)
                    {
                        context.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                        context.Response.StatusDescription = string.Format("Security violation all request to rest servicese must contain {0} header.", XXSRFHeader);
                        HttpContext.Current.ApplicationInstance.CompleteRequest();
                    }
                }
            }
        }

        /// <summary>
        /// A method to check if the XXSRF check should be performed on services. Fires on BeginRequest
        /// </summary>
        /// <param name="application">An HTTP application</param>
        /// <returns>true if need to check or false, otherwise</returns>
        protected virtual bool ShouldCheckForXXSRFHeader(HttpApplication application)
        {
            return !(application is IAuthenticationRequiredForPcApi);
        }
        
        /// <summary>
        /// Initializes the SSO Http module and attaches it to PreRequestHandlerExecute event
        /// </summary>
        /// <param name="application">An HTTP application</param>
        public void Init(HttpApplication application)
        {
            application.PreRequestHandlerExecute += new EventHandler(application_PreRequestHandlerExecute);
            application.BeginRequest += new EventHandler(BeginRequest);
        }

        /// <summary>
        /// Dispose all the resources
        /// </summary>
        public void Dispose()
        {
        }

    }

    public class SSOHttpAdminModule : SSOHttpModule
    {
        protected override void UpdateCookies(HttpContext context)
        {
            // Do nothing, don't need to update the cookie in the admin site.
        }

        protected override void OnPreRequestHandlerExecute(HttpContext context) {
            if (context.Handler is IAuthenticationRequiredForPcAdminApi)
            {
                ProcessRequest(context, new HasNewContextDelegate(HasNewUserInPcApiContext), RedirectLoginPageForPcApi);
            }
            else
            {
                GetAppContext(context);
            }
        }

        protected override bool ShouldCheckForXXSRFHeader(HttpApplication application)
        {
            return !(application is IAuthenticationRequiredForPcAdminApi);
        }
    }
}
