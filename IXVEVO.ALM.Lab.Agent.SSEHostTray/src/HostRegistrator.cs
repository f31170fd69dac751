/*
 * Registers this host with the lab server over REST. Register checks the version, sends the host
 * name, the public half of an RSA key and a details string to RegisterHost, and treats an empty
 * reply as success. RegisterHost carries the REST command attributes and also performs the call.
 * Before forwarding, it rebuilds the application context from HostUtilities.HostConfiguration and
 * creates a fresh proxy. Each instance also subscribes the context builder to
 * RestProxy.OnAppContextRequired.
 */
using System;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using IXVEVO.ALM.Lab.Agent.Common;
using IXVEVO.ALM.Lab.Agent.Common.ProxyConfiguration;
using IXVEVO.ALM.Lab.Agent.Common.Util;
using IXVEVO.ALM.Lab.Agent.Common.VersionValidator;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Util;
using IXVEVO.PC.Rest;
using IXVEVO.PC.Security.SSO;
using AppContext = IXVEVO.PC.Security.SSO.AppContext;

// Ignore Spelling: Lab

namespace IXVEVO.ALM.Lab.Agent.SSEHostTray
{
    /// <summary>
    /// This class is responsible for registration the host on the server
    /// </summary>
    public class HostRegistrator : IHostRegistrator
    {
        #region Properties

        private RegistrationConfiguration RegistrationConfiguration { get; set; }
        public IHostRegistrator InnerRegistratorProxy { get;private set; }
       

        #endregion

        public HostRegistrator():this(null)
        {

        }

        public HostRegistrator(RegistrationConfiguration registrationConfiguration)
        {
            RegistrationConfiguration = registrationConfiguration;
            RestProxy.OnAppContextRequired += OnAppContextRequired;
            OnAppContextRequired();
            this.InnerRegistratorProxy = ProxyUtils.CreateRestCommandProxy<IHostRegistrator, HostRegistrator>();
            
        }

        #region Private Methods

        private void OnAppContextRequired()
        {
            // Built from the server address and domain in the current host configuration and a
            // fixed project, with empty tokens, an empty user and an empty context id.
            AppContext.Current = new AppContext()
            {
                UriPrefix = HostUtilities.HostConfiguration.AlmUri,
                Domain = HostUtilities.HostConfiguration.AlmDomain,
                Project = "LAB_PROJECT",
                SessionToken = string.Empty,
                AuthenticationToken = string.Empty,
                ShouldImpersonateAsSystem = false,
                UserName = string.Empty,
                ContextId = Guid.Empty
            };
        }

        /// <summary>
        /// The attributes give the REST endpoint and the names of the input fields for the proxy
        /// created from this type.
        /// </summary>
        [RestCommandUri("ssehostoperations/registerHost")]
        public string RegisterHost([RestCommandInput("host-name")] string name, [RestCommandInput("host-public-key")] string publicKey, [RestCommandInput("host-request-details")] string hostDetails)
        {
            // Rebuilding first picks up any configuration change made after construction.
            UpdateRestSettings();
            return InnerRegistratorProxy.RegisterHost(name, publicKey, hostDetails);
        }
        
        /// <summary>
        /// Register this host on the server, using the server's REST API
        /// </summary>
        /// <param name="errorMsg">If registration failed, this error message holds the reason</param>
        /// <returns></returns>
        public bool Register(out string errorMsg)
        {
            errorMsg = null;
            string publicKeyString = GetPublicKeyString();

            var versionValidator = new VersionValidator();
            // The version check runs before registering, and SendHostVersion runs only when
            // registration returned a null or empty reply.
            versionValidator.VerifyVersion();
            errorMsg = RegisterHost(RegistrationConfiguration.HostName, publicKeyString, GetDetails());
            if (string.IsNullOrEmpty(errorMsg))
            {
                // do version validations only if the host is registered successfully
                versionValidator.SendHostVersion();
            }
            versionValidator.Dispose();

            // Any non-empty reply counts as failure and is returned in errorMsg.
            return string.IsNullOrEmpty(errorMsg);
        }

        /// <summary>
        /// We need to update the app context and by that the ssl server
        /// certificate, if it takes time for the registry key with
        /// the public key to be made
        /// </summary>
        private void UpdateRestSettings()
        {
            OnAppContextRequired();
            this.InnerRegistratorProxy = ProxyUtils.CreateRestCommandProxy<IHostRegistrator, HostRegistrator>();
        }

        private string GetDetails()
        {
            return string.Format(
                Messages.RegistrationDetails,
                GetIp(),
                RegistrationConfiguration.Message);
        }

        private string GetIp()
        {
            // Returns the first IPv4 (InterNetwork) address of this machine, or null when it has
            // none.
            return Dns.GetHostEntry(Dns.GetHostName()).AddressList.
                Where(address => address.AddressFamily.ToString() == "InterNetwork").
                Select(address => address.ToString()).
                FirstOrDefault();
        }

        public string GetPublicKeyString()
        {
            RSAParameters rsaParams = CryptoUtilities.CryptoServiceProvider.ExportParameters(false);
            // Only public parameters are exported. Standard base64 never contains '-', so the
            // hyphen cleanly separates the modulus from the exponent.
            return String.Format("{0}-{1}", Convert.ToBase64String(rsaParams.Modulus), Convert.ToBase64String(rsaParams.Exponent));
        }

        public void UnregisterKey()
        {
            CspParameters csp = new CspParameters();
            csp.Flags |= CspProviderFlags.UseMachineKeyStore;
            csp.KeyContainerName = "ALMSSEKeyContainer";

            // With PersistKeyInCsp set to false, clearing the provider removes the key from the
            // machine-level container ALMSSEKeyContainer.
            new RSACryptoServiceProvider(2048, csp) { PersistKeyInCsp = false }.Clear();
        }
        #endregion Private Methods
    }
}
