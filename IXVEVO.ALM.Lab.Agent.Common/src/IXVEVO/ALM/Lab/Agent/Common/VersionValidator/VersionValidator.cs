/*
 * Checks the installed service's file version against the ALM server through a REST command. The
 * file version is read from the service executable next to this assembly, and the compatibility
 * value comes from the VersionConfig section. Both go, with the configured host name, to
 * ValidateHostVersion, which sets a global application context and routes the call through a proxy
 * built by ProxyUtils. The constructor subscribes to RestProxy's context-required event and
 * Dispose removes that handler, so instances should be disposed. VerifyVersion throws when the
 * server replies with anything other than "Y"; SendHostVersion makes the same call but ignores the
 * reply.
 */
#region Using Directives

using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

using IXVEVO.PC.Rest;
using IXVEVO.PC.Security.SSO;
using AppContext = IXVEVO.PC.Security.SSO.AppContext;

using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI;
using IXVEVO.ALM.Lab.Agent.Common.Util;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions;

#endregion

/*
 * The class does version validation, and comes with its own settings, for self-containment
 * 
 */

namespace IXVEVO.ALM.Lab.Agent.Common.VersionValidator
{
    /// <summary>
    /// The class does version validation, and comes with its own settings, for self-containment
    /// </summary>
    public class VersionValidator : IVersionValidator, IDisposable
    {
        #region Data Members

        /// <summary>
        /// Only this exact reply counts as compatible; any other string is taken as the server
        /// version and passed into VersionNotValidException.
        /// </summary>
        const string VERSION_VERIFICATION_OK = "Y";

        private const string SERVICE_EXE_NAME = "IXVEVO.ALM.Lab.Agent.RemoteService.exe";

        private static string _localPathLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        public static string LocalPathLocation
        {
            get { return _localPathLocation; }
            set { _localPathLocation = value; }
        }

        #endregion

        public VersionValidator()
        {
            // The handler is attached to a static event, which keeps a reference to this instance
            // until Dispose unsubscribes it.
            RestProxy.OnAppContextRequired += OnAppContextRequired;
        }

        // Version validator: version of host should not exceeed its supported ALM server version
        public void VerifyVersion()
        {
            Trace.TraceInformation("Validating version..");

            string version = GetVersion();
            string supportedALMfromVersion = GetCompatibilityVersion();

            string result = ValidateHostVersion(version, supportedALMfromVersion, HostUtilities.HostConfiguration.HostName);
            if (result != VERSION_VERIFICATION_OK)
            {
                Trace.TraceError(string.Format("ALM Lab Service version {0} is not compatible with ALM server version {1}", version, result));
                throw new VersionNotValidException(version, result);
            }

            Trace.TraceInformation("Version {0} validated successfully", version);
        }

        // This call is needed for upgrade flow, because we can't assume communication is working
        public void SendHostVersion()
        {
            Trace.TraceInformation("Sending host version to server..");
            string version = GetVersion();
            string supportedALMfromVersion = GetCompatibilityVersion();

            // The reply is discarded, so an incompatible version does not throw here, unlike
            // VerifyVersion.
            ValidateHostVersion(version, supportedALMfromVersion, HostUtilities.HostConfiguration.HostName);
        }

        /// <summary>
        /// Verify the agent's version
        /// </summary>
        [RestCommandUri("ssehostoperations/validateHostVersion")]
        public string ValidateHostVersion([RestCommandInput("host-version")] string version, [RestCommandInput("functional-host-vs-server-version")] string functionalHostVsServerVersion, [RestCommandInput("host-name")] string hostName)
        {
            // A new proxy and context are built on every call, so proxy settings and ALM URI
            // changes in configuration are picked up each time.
            UpdateRestSettings();

            // The call goes through the proxy built for IVersionValidator from this class, whose
            // RestCommandUri and RestCommandInput attributes name the command and its three
            // inputs.
            return InnerProxy.ValidateHostVersion(version, functionalHostVsServerVersion, hostName);
        }

        public IVersionValidator InnerProxy { get; private set; }

        public static string GetVersion()
        {
            string fileName = Path.Combine(LocalPathLocation, SERVICE_EXE_NAME);

            FileVersionInfo fileInfo = FileVersionInfo.GetVersionInfo(fileName);

            // GetVersionInfo throws if the executable is missing, and FileVersion can be null when
            // the file has no version resource.
            return fileInfo.FileVersion;
        }


        public static string GetCompatibilityVersion()
        {
            VersionConfiguration section = (VersionConfiguration)HostUtilities.AgentConfiguration.GetSection("VersionConfig");

            // GetSection returns null when VersionConfig is absent from the config file, which
            // makes this line throw NullReferenceException.
            return section.FunctionalHostVsServerVersion;
        }
        #region Rest settings

        private void UpdateRestSettings()
        {
            // Set app context for REST calls
            OnAppContextRequired();

            // Create proxy
            InnerProxy = ProxyConfiguration.ProxyUtils.CreateRestCommandProxy<IVersionValidator, VersionValidator>();
        }


        // App Context is required for the REST implementation in this class
        private void OnAppContextRequired()
        {
            // Throws NullReferenceException if the HostConfig section is absent, because the null
            // section is dereferenced below when building the context.
            var cfgSection = (SSEHostConfiguration)HostUtilities.AgentConfiguration.GetSection("HostConfig");

            // Set App Context
            AppContext ctx = new AppContext
            {
                UriPrefix = cfgSection.AlmUri,
                Domain = cfgSection.AlmDomain,
                Project = "LAB_PROJECT",
                SessionToken = "",
                AuthenticationToken = "",
                ShouldImpersonateAsSystem = false,
                UserName = "",
                ContextId = new Guid()
            };


            // Must set as global context, not the thread-base context
            AppContext.Current = ctx;
        }



        #endregion

        #region IDisposable Members
        bool _disposed;
        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls harmless, so the handler is removed at most
            // once.
            if (!_disposed)
            {
                if (disposing)
                {
                    RestProxy.OnAppContextRequired -= OnAppContextRequired;
                }

                // Note disposing has been done.
                _disposed = true;
            }
        }
        #endregion
    }

}
