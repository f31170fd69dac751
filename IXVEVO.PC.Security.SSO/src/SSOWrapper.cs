/*
 * Holds one shared LWSSO configuration and security context factory, built from application
 * settings, and uses them to create, validate and check renewal of tokens. Each token operation
 * gets a fresh security context from the factory using that same config; Reload swaps in a newly
 * built instance.
 */
using IXVEVO.PC.Common.Security;
using IXVEVO.PC.Configuration;
using IXVEVO.PC.Security.Context;
using IXVEVO.PC.Security.LWSSO;
using System;
using System.Configuration;

namespace IXVEVO.PC.Security.SSO
{
    public class SSOWrapper
    {
        public enum Integration { QC, Internal };

        /// <summary>
        /// Built by the static initializer, so an exception from the constructor surfaces as a
        /// TypeInitializationException on first use of the type.
        /// </summary>
        private static SSOWrapper _instance = new SSOWrapper();

        private const string TIME_FOR_TOKEN_RENEWAL_PARAMETER_NAME = "TimeForTokenRenewalInMinutes";
        private const int TIME_FOR_TOKEN_RENEWAL_DEFAULT_VALUE_IN_MINUTES = 5;

        ISecurityContextFactory _securityContextFactory;
        LWSSOContextConfig _contextConfig;        
        int _timeForTokenRenewalInMinutes = TIME_FOR_TOKEN_RENEWAL_DEFAULT_VALUE_IN_MINUTES;

        private SSOWrapper()
        {            
            // The init string is part of the cipher config; if neither the app setting nor an
            // ExternalConfigFile setting exists, construction throws before the factory is
            // fetched.
            _contextConfig = new LWSSOContextConfig(null, 
                                                     "symmetricBlockCipher",
                                                     "AES",
                                                     "CBC",
                                                     "256",
                                                    "Base64Url",
                                                    GetInitString(),
                                                     60, 
                                                     true);            
            _securityContextFactory = SecurityContextFactoryFactory.GetSecurityContextFactory();
            SetTimeForTokenRenewal();
        }

        public static SSOWrapper Instance { get { return _instance; } }

        public string CreateToken(Integration integration, string userName)
        {
            LWSSOSecurityContext securityContext = CreateQCLWSSOSecurityContext();
            return securityContext.CreateToken(userName);
        }

        public string CreateToken4URL(Integration integration, string userName)
        {
            string token = CreateToken(integration, userName);
            // Prefixes the token for use in a URL, e.g. token abc becomes LWMDSSO_NRM=abc.
            return "LWMDSSO_NRM="+token;
        }

        /// <summary>
        /// Reloading the instance to handle configuration change reload
        /// </summary>
        public static void Reload()
        {
            // Callers already holding the old instance keep using its settings.
            _instance = new SSOWrapper();
        }

        public bool Validate(string token, out string userName)
        {
            LWSSOSecurityContext securityContext = CreateQCLWSSOSecurityContext();
            bool result = securityContext.Validate(token);
            // The user name is read from the context after validation whether or not validation
            // succeeded.
            userName = securityContext.SecurityContextData.UserName;
            return result;
        }

        private LWSSOSecurityContext CreateQCLWSSOSecurityContext()
        {
            return _securityContextFactory.CreateLWSSOSecurityContext(_contextConfig);
        }

        private static string GetInitString()
        {
            string result = ConfigurationManager.AppSettings["LW_CRYPTO_INIT_STRING"];
            // Only a missing setting falls back to the external file; an empty value is used as
            // is.
            if (result == null)
            {
                result = GetInitStringFromExternalFile();
            }
            return result;
        }

        private static string GetInitStringFromExternalFile()
        {
            string fileName = ConfigurationManager.AppSettings["ExternalConfigFile"];
            if (fileName == null)
            {
                throw new ConfigurationErrorsException("External config file wasn't found");
            }

            IConfiguration fileConfiguration = new FileConfiguration(fileName);
            return fileConfiguration.AppSettings["LW_CRYPTO_INIT_STRING"];
        }

        private void SetTimeForTokenRenewal()
        {
            try
            {
                string valueAsString = ConfigurationManager.AppSettings[TIME_FOR_TOKEN_RENEWAL_PARAMETER_NAME];
                if (!String.IsNullOrEmpty(valueAsString))
                {
                    // A non-numeric or out-of-range value makes Convert.ToInt32 throw and the
                    // empty catch keeps the default, so "10" gives 10 while "ten" leaves 5.
                    _timeForTokenRenewalInMinutes = Convert.ToInt32(valueAsString);
                }
            }
            catch (Exception) { }
        }

        public bool ShouldExtendToken(string token)
        {
            LWSSOSecurityContext securityContext = CreateQCLWSSOSecurityContext();            
            // Passes the renewal window in minutes to the security context, which decides whether
            // the token is due for extension.
            return securityContext.ShouldExtendToken(token, _timeForTokenRenewalInMinutes);            
        }
    }

}
