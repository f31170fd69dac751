/*
 * Runs once per incoming WCF call and builds an AppContext from the five SSO values, taken from
 * the HTTP headers or else from SOAP headers. It checks the token through SSOInspectionUtils and,
 * on success, publishes the context as AppContext.Current. The same object is returned as
 * correlation state, so BeforeSendReply can tell whether the current context is still the one it
 * set. Actions registered through IgnoreOperation skip all of this, and that set is shared between
 * registering code and dispatch threads.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using IXVEVO.LT.Logger;

namespace IXVEVO.PC.Security.SSO.MessageHandlers
{
    /// <summary>
    /// WCF dispatch inspector: reads the SSO context of each incoming message from its HTTP headers
    /// (or, without those, from SOAP headers of the same names), validates the LWSSO token and sets
    /// AppContext.Current for the call. A message without a valid token is refused with an
    /// SSOServiceException fault. Operations marked [SSOIgnoreMessageInspect] are not inspected.
    /// </summary>
    public class SSOMessageInspector : IDispatchMessageInspector
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(SSOMessageInspector));

        /// <summary>
        /// Only these five names are looked for among the SOAP headers, and every other SOAP header
        /// is ignored.
        /// </summary>
        private static readonly string[] ContextKeys =
        {
            AppContext.LWSSO_KEY, AppContext.QC_SESSION_KEY, AppContext.URI_PREFIX_KEY, AppContext.DOMAIN_KEY, AppContext.PROJECT_KEY
        };

        /// <summary>
        /// Written by IgnoreOperation and read on each dispatch, so both places take the same lock.
        /// Adding an action twice leaves one entry.
        /// </summary>
        private readonly HashSet<string> _ignoredActions = new HashSet<string>();

        public void IgnoreOperation(string action)
        {
            lock (_ignoredActions)
            {
                _ignoredActions.Add(action);
            }
        }

        public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            string action = request.Headers.Action;
            lock (_ignoredActions)
            {
                // A null action never matches, even if null was added to the set.
                if (action != null && _ignoredActions.Contains(action))
                {
                    return null;
                }
            }

            bool hasHeaders;
            // hasHeaders records whether the values came from the HTTP headers rather than from
            // the SOAP headers.
            AppContext appContext = new AppContext(GetContextValues(request, out hasHeaders), hasHeaders);
            string userName = null;
            bool valid;
            try
            {
                valid = SSOInspectionUtils.ValidateAuthenticationToken(appContext.AuthenticationToken, action, out userName);
            }
            catch (Exception exception)
            {
                _logger.ErrorEx("Failed to validate token.", exception);
                valid = false;
            }
            // Any exception thrown during validation is treated as a bad token, so the client gets
            // the same fault either way.
            if (!valid)
            {
                _logger.Warn(string.Format("SSO validation failed for {0}", action));
                var exception = new SSOServiceException(Resources.SSOValidationFailed);
                throw new FaultException<SSOServiceExceptionData>(new SSOServiceExceptionData(exception), exception.Message);
            }

            appContext.UserName = userName;
            AppContext.Current = appContext;
            // The returned object reaches BeforeSendReply as correlationState. For an ignored
            // action it is null, and Current is then left untouched.
            return appContext;
        }

        public void BeforeSendReply(ref Message reply, object correlationState)
        {
            // Current is cleared only if it is still this call's object. If it has been replaced
            // by another object by the time of the reply, it is left in place.
            if (correlationState != null && ReferenceEquals(AppContext.Current, correlationState))
            {
                AppContext.Current = null;
            }
        }

        private static NameValueCollection GetContextValues(Message request, out bool hasHeaders)
        {
            object property;
            if (request.Properties.TryGetValue(HttpRequestMessageProperty.Name, out property))
            {
                var httpHeaders = ((HttpRequestMessageProperty)property).Headers;
                // The HTTP headers are used only when they carry a non-empty LWSSO value. For
                // example, an HTTP request with a QCSession header but no LWSSO header falls
                // through to the SOAP headers, and its HTTP values are not read.
                if (!string.IsNullOrEmpty(httpHeaders[AppContext.LWSSO_KEY]))
                {
                    hasHeaders = true;
                    // The whole HTTP header collection is returned, unrelated headers included.
                    return httpHeaders;
                }
            }

            hasHeaders = false;
            var values = new NameValueCollection();
            foreach (string key in ContextKeys)
            {
                for (int i = 0; i < request.Headers.Count; i++)
                {
                    // Names are compared ignoring case, the first matching header wins, and the
                    // value is stored under the ContextKeys spelling.
                    if (string.Equals(request.Headers[i].Name, key, StringComparison.OrdinalIgnoreCase))
                    {
                        values[key] = request.Headers.GetHeader<string>(i);
                        break;
                    }
                }
            }
            return values;
        }
    }
}
