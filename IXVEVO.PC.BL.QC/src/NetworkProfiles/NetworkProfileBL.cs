/*
 * Builds a NetworkProfile for LG connections from named general settings. When the caller passes
 * no settings, it queries those whose set-name equals any name in NETWORK_PROFILE_NAMES, inside a
 * SystemImpersonationScope. It then maps each setting by name onto one profile field. Names that
 * no case matches are ignored, so any field without a setting keeps the NetworkProfile default.
 */
using System;
using System.Collections.Generic;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Authentication;
using IXVEVO.PC.BL.GeneralSettings;
using IXVEVO.PC.BL.NetworkProfiles;
using IXVEVO.PC.BL.QC.GeneralSettings;
using IXVEVO.PC.BL.QC.PALFolders;
using IXVEVO.PC.BL.PALFolders;
using IXVEVO.PC.LTOM.Model;

namespace IXVEVO.PC.BL.QC.NetworkProfiles
{
    public class NetworkProfileBL : GeneralSettingBL, INetworkProfileBL
    {
        private const string CLOUD_PROXY_SERVER = "CLOUD_PROXY_SERVER";
        private const string CLOUD_PROXY_SERVER_USERNAME = "CLOUD_PROXY_SERVER_USERNAME";
        private const string CLOUD_PROXY_SERVER_PASSWORD = "CLOUD_PROXY_SERVER_PASSWORD";
        private const string CLOUD_LG_MAGENT_SERVICE_PORT = "CLOUD_LG_MAGENT_SERVICE_PORT";
        private const string CLOUD_LG_REMOTE_MANAGEMENT_SERVICE_PORT = "CLOUD_LG_REMOTE_MANAGEMENT_SERVICE_PORT";
        private const string USE_PROXY_SERVER_FOR_LGS = "USE_PROXY_SERVER_FOR_LGS";
        private const string CLOUD_USE_SSL_FOR_LG_HOSTS = "CLOUD_USE_SSL_FOR_LG_HOSTS";
        
        /// <summary>
        /// These are the names requested in the OR query. A name added here without a matching case
        /// in the switch below is fetched but never applied.
        /// </summary>
        private List<string> NETWORK_PROFILE_NAMES = new List<string> { 
            USE_PROXY_SERVER_FOR_LGS,
            CLOUD_LG_MAGENT_SERVICE_PORT, 
            CLOUD_LG_REMOTE_MANAGEMENT_SERVICE_PORT,
            CLOUD_PROXY_SERVER,
            CLOUD_PROXY_SERVER_PASSWORD,
            CLOUD_PROXY_SERVER_USERNAME,
            CLOUD_USE_SSL_FOR_LG_HOSTS
        };

        public NetworkProfile GetNetworkProfile(IList<IGeneralSetting> networkProfileProperties = null)
        {
            // Settings supplied by the caller skip the query completely. An empty list gives a
            // profile with only default values.
            if (networkProfileProperties == null)
            {
                var nameValue = Filter.BuildOrQuery("set-name", NETWORK_PROFILE_NAMES);
            
                var filter = new Filter() { Query = nameValue };
                // The scope is created before Get and disposed as soon as Get returns, so only the
                // query runs inside it.
                using (new SystemImpersonationScope())
                {
                    networkProfileProperties = Get(filter);
                }
            }

            var networkProfile = new NetworkProfile();
            
            foreach (var setting in networkProfileProperties)
            {
                switch (setting.Name)
                {
                    case USE_PROXY_SERVER_FOR_LGS:
                        // ToUpper makes the test case-insensitive: "y" and "Y" both give true, and
                        // any other text gives false.
                        networkProfile.UseProxyServer = setting.Value.ToUpper().Equals("Y");
                        break;
                    case CLOUD_PROXY_SERVER:

                        // Inside the foreach, continue moves on to the next setting. An empty
                        // proxy value therefore leaves the URL and port unset.
                        if (string.IsNullOrEmpty(setting.Value))
                            continue;
                        var uri = new Uri(setting.Value);
                        networkProfile.ProxyServerURL = uri.Host;
                        networkProfile.ProxyServerPort = uri.Port;
                        break;
                    case CLOUD_PROXY_SERVER_USERNAME:
                        networkProfile.ProxyServerUsername = setting.Value;
                        break;
                    case CLOUD_PROXY_SERVER_PASSWORD:
                        networkProfile.ProxyServerPassword = setting.Value;
                        break;
                    case CLOUD_LG_MAGENT_SERVICE_PORT:

                        if (string.IsNullOrEmpty(setting.Value))
                            continue;
                        // Empty values were skipped above. Any other non-numeric text makes
                        // Int32.Parse throw, and nothing here catches it.
                        networkProfile.MAgentServicePort = Int32.Parse(setting.Value);
                        break;
                    case CLOUD_LG_REMOTE_MANAGEMENT_SERVICE_PORT:

                        if (string.IsNullOrEmpty(setting.Value))
                            continue;
                        networkProfile.RemoteManagementServicePort = Int32.Parse(setting.Value);
                        break;
                    case CLOUD_USE_SSL_FOR_LG_HOSTS:
                        networkProfile.EnableSSL = setting.Value.ToUpper().Equals("Y");
                        break;
                }
            }
            return networkProfile;
        }
    }
}
