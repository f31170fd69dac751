using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;

namespace IXVEVO.PC.Security.SSO
{
    /// <summary>
    /// The application context of a call: the ALM server (UriPrefix), domain, project and user it
    /// runs for, its LWSSO and session tokens and extra Data. Inside an HTTP request Current is kept
    /// in the user's session (or, for a handler without session, in the request); elsewhere it is
    /// one global context shared by all threads.
    /// </summary>
    [Serializable]
    public class AppContext : ICloneable
    {
        public const string SYSTEM_USER_NAME = "_pc_system_";

        // Keys read from request headers, query string or the admin-site cookies.
        public const string LWSSO_KEY = "LWSSO_COOKIE_KEY";
        public const string QC_SESSION_KEY = "QCSession";
        public const string URI_PREFIX_KEY = "UriPrefix";
        public const string DOMAIN_KEY = "Domain";
        public const string PROJECT_KEY = "Project";

        private const string HTTP_ITEM_KEY = "IXVEVO.PC.Security.SSO.AppContext";
        private static AppContext _current;

        public static AppContext Current
        {
            get
            {
                HttpContext httpContext = HttpContext.Current;
                if (httpContext == null)
                {
                    return _current;
                }
                return (httpContext.Session != null ? httpContext.Session[HTTP_ITEM_KEY] : httpContext.Items[HTTP_ITEM_KEY]) as AppContext;
            }
            set
            {
                HttpContext httpContext = HttpContext.Current;
                if (httpContext == null)
                {
                    _current = value;
                }
                else if (httpContext.Session != null)
                {
                    httpContext.Session[HTTP_ITEM_KEY] = value;
                }
                else
                {
                    httpContext.Items[HTTP_ITEM_KEY] = value;
                }
            }
        }

        public AppContext()
        {
            ContextId = Guid.NewGuid();
            Data = new Dictionary<string, object>();
        }

        public AppContext(string uriPrefix, string domain, string project, string userName)
            : this()
        {
            UriPrefix = uriPrefix;
            Domain = domain;
            Project = project;
            UserName = userName;
        }

        public AppContext(string uriPrefix, string domain, string project, string userName, Guid contextId, IDictionary<string, object> data)
            : this(uriPrefix, domain, project, userName)
        {
            ContextId = contextId;
            if (data != null)
            {
                Data = new Dictionary<string, object>(data);
            }
        }

        /// <summary>
        /// Builds the context from request headers (or the admin-site cookies) or the query string.
        /// Header and cookie values come URL-encoded; the query string is already decoded.
        /// </summary>
        public AppContext(NameValueCollection values, bool hasHeaders)
            : this()
        {
            Func<string, string> read = key =>
            {
                string value = GetValue(values, key);
                return hasHeaders && value != null ? HttpUtility.UrlDecode(value) : value;
            };
            UriPrefix = read(URI_PREFIX_KEY);
            Domain = read(DOMAIN_KEY);
            Project = read(PROJECT_KEY);
            AuthenticationToken = read(LWSSO_KEY);
            SessionToken = read(QC_SESSION_KEY);
        }

        public AppContext(string almUrl, string lwssoToken, string qcSession)
            : this()
        {
            UriPrefix = almUrl;
            AuthenticationToken = lwssoToken;
            SessionToken = qcSession;
        }

        public string UriPrefix { get; set; }

        public string Domain { get; set; }

        public string Project { get; set; }

        public string UserName { get; set; }

        public Guid ContextId { get; set; }

        public IDictionary<string, object> Data { get; private set; }

        /// <summary>The ALM session (QCSession) of the user.</summary>
        public string SessionToken { get; set; }

        /// <summary>The LWSSO token of the user.</summary>
        public string AuthenticationToken { get; set; }

        /// <summary>Calls to ALM go as the system user while the context keeps its own user.</summary>
        public bool ShouldImpersonateAsSystem { get; set; }

        public static string GetValue(NameValueCollection values, string key)
        {
            return values == null ? null : values[key];
        }

        public bool IsSystemUser()
        {
            return string.Equals(UserName, SYSTEM_USER_NAME, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>True when calls go with the system user's session rather than one of its own.</summary>
        public bool UseSystemSession()
        {
            return ShouldImpersonateAsSystem || IsSystemUser();
        }

        public object Clone()
        {
            AppContext clone = (AppContext)MemberwiseClone();
            clone.Data = new Dictionary<string, object>(Data);
            return clone;
        }
    }
}
