/*
 * Adds authentication data to outgoing HttpWebRequests for the user in AppContext.Current, which
 * must be set before UpdateRequest is called. UpdateRequest adds a per-user hash header, then
 * passes the request and context to the subclass's FilterRequest, which adds that provider's own
 * credentials. The hash cache is static, so every provider instance shares it.
 */
using IXVEVO.LT.Logger;
using IXVEVO.PC.Common.Exceptions;
using IXVEVO.PC.Security.Common.Utils;
using IXVEVO.PC.Security.SSO;
using System.Collections.Concurrent;
using System.Net;

namespace IXVEVO.PC.Rest.Authentication
{
    public abstract class AuthenticationProvider : IAuthenticationProvider
    {
        private const string INTERNAL_API_HEADER_NAME = "PtAL";
        private const string DEFAULT_ENCODING_FOR_HASH = "UTF-8";
        private const string SITE_SESSION_MANAGEMENT_URI = @"site-session";
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(AuthenticationProvider));

        // The reason this is static is because each request context creates a new instance of the proxy
        private static ConcurrentDictionary<string, string> _userToHashMap = new ConcurrentDictionary<string, string>();

        private object _locker = new object();

        protected abstract void FilterRequest(HttpWebRequest request, AppContext appContext);

        public void UpdateRequest(HttpWebRequest request)
        {
            AppContext appContext = AppContext.Current;
            if (appContext == null)
            {
                throw new PCException("AppContext.Current must be initialized in order to add the needed authentication information");
            }

            string username = appContext.UserName;

            string usernameHashBase = null;
            // The hash is computed once per user name and reused for later requests. A null user
            // name throws ArgumentNullException from the dictionary lookup.
            if (_userToHashMap.ContainsKey(username))
            {
                usernameHashBase = _userToHashMap[username];
            }
            else
            {
                // MD5HashCalculator computes the value with the encoding name UTF-8.
                usernameHashBase = MD5HashCalculator.ComputeHashValue(username, DEFAULT_ENCODING_FOR_HASH);
                _userToHashMap[username] = usernameHashBase;
            }
            

            request.Headers.Add(INTERNAL_API_HEADER_NAME, usernameHashBase);

            // Runs after the hash header is added, so subclasses get the request with that header
            // already set.
            FilterRequest(request, appContext);
        }
    }
}
