/*
 * Builds REST and Comet command proxies for the agent, both configured from the same outgoing
 * proxy settings. Each factory creates a helper object and passes it the ProxySettings property,
 * which reads the agent configuration through HostUtilities each time it is read. External proxy
 * settings are attached only when the .NET default proxy section is enabled. The credentials
 * section then picks either the process's default credentials or a configured user. For that user,
 * the stored password is unprotected with DPAPI and the name is split into domain and user.
 * Failures while building settings are traced and rethrown.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Configuration;
using System.Security.Cryptography.X509Certificates;

using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI;
using IXVEVO.ALM.Lab.Agent.Common.Util;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Util;


using IXVEVO.PC.Rest;
using IXVEVO.PC.Rest.Configuration;
using IXVEVO.PC.Security.SSO;

namespace IXVEVO.ALM.Lab.Agent.Common.ProxyConfiguration
{
    public class ProxyUtils
    {
        public static TInterface CreateRestCommandProxy<TInterface, TClass>() where TClass : TInterface
        {
            SSERestCommandProxyHelper<TInterface, TClass> helper = new SSERestCommandProxyHelper<TInterface, TClass>();
            return helper.CreateProxy(ProxySettings);
        }

        public static TInterface CreateCometCommandProxy<TInterface, TClass>() where TClass : TInterface
        {
            CometRequestProxyHelper<TInterface, TClass> helper = new CometRequestProxyHelper<TInterface, TClass>();
            return helper.CreateProxy(ProxySettings);
        }

        /// <summary>
        /// Built fresh on each get with no caching; when the default proxy is disabled,
        /// OutgoingExternalProxySettings is left unset on the returned settings.
        /// </summary>
        static RestProxySettings ProxySettings
        {
            get
            {

                Trace.TraceInformation("Setting prxoy configuration...");
                try
                {

                    RestProxySettings settings = new RestProxySettings();

                    if (HostUtilities.DefaultProxyConfiguration.Enabled) // get it from .Net Proxies
                    {
                        ExternalProxySettings proxySettings = new ExternalProxySettings(CredentialCache.DefaultCredentials);
                        if (HostUtilities.ProxyConfiguration.Enabled) // get it from .Net Proxies + "our" credentials
                        {
                            // Replaces the default-credentials object created just above, so the
                            // configured user wins whenever both sections are enabled.
                            proxySettings = new ExternalProxySettings
                            (
                                            GetUserName(HostUtilities.ProxyConfiguration.ProxyUserName),
                                            DPAPIUtilities.UnprotectString(HostUtilities.ProxyConfiguration.ProxyPassword, "Random"),
                                            GetDomain(HostUtilities.ProxyConfiguration.ProxyUserName)
                            );

                        }
                        settings.OutgoingExternalProxySettings = proxySettings;
                    }
                    return settings;



                }
                catch (Exception ex)
                {
                    Trace.TraceError(string.Format("failed to set the proxy settings: {0}", ex));

                    // A bare throw keeps the original stack trace, so callers of the proxy
                    // factories see the underlying configuration failure.
                    throw;
                }

            }
        }

        /// <summary>
        /// Keeps the part before the last separator, so "CORP\jdoe" gives "CORP". A bare "jdoe"
        /// yields an empty string, and a null name or a "." result is also turned into "".
        /// </summary>
        public static string GetDomain(string fullName)
        {
            string domain = Path.GetDirectoryName(fullName);
            if (string.IsNullOrEmpty(domain) || domain.Equals("."))
            {
                domain = "";
            }

            Trace.WriteLine(string.Format("Proxy domain: {0}", domain));

            return domain;
        }

        /// <summary>
        /// Keeps the part after the last separator, so "CORP\jdoe" gives "jdoe" and a bare name
        /// comes back unchanged.
        /// </summary>
        public static string GetUserName(string fullName)
        {
            string proxyUserName = Path.GetFileName(fullName);

            Trace.WriteLine(string.Format("Proxy user: {0}", proxyUserName));

            return proxyUserName;
        }
    }
}
