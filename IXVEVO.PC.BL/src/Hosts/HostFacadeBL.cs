/*
 * Builds ActualHost objects from the IHost resources held by IHostBL. GetHostsInfo keeps only PC
 * hosts whose names appear in a given list, ignoring case, and returns a dictionary keyed by host
 * name; GetAvailableHostsList converts every available host. Both load one shared NetworkProfile
 * through GetNetworkProfile(null) before their loop and pass it to FillActualHost. That method
 * copies the resource's properties and works out the platform. For load generators that are over a
 * firewall, on the cloud or SSL-enabled, it also builds a per-host network profile from the shared
 * one.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.NetworkProfiles;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.LTOM.Model.Enums;
using IXVEVO.PC.QC.Common.QCListNames;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXVEVO.PC.BL.Hosts
{
    public class HostFacadeBL : IHostFacadeBL
    {
        /// <summary>
        /// Case-insensitive name matching (current culture), used only by the Contains filter in
        /// GetHostsInfo.
        /// </summary>
        private class StringComparer : IEqualityComparer<string>
        {
            public bool Equals(string str1, string str2)
            {
                return str1.Equals(str2, StringComparison.CurrentCultureIgnoreCase);
            }

            public int GetHashCode(string obj)
            {
                return obj.GetHashCode();
            }
        }

        /// <summary>
        /// Gets the platform from the installation type.
        /// </summary>
        /// <param name="installationType">Type of the installation.</param>
        /// <returns></returns>
        private static HostPlatform GetPlatformFromInstallationType(string installationType)
        {
            // Windows unless the installation text contains "unix" in any casing, so "Unix" gives
            // UNIX, while "Windows", null or "" give Windows.
            HostPlatform platform = HostPlatform.Windows;
            if (string.IsNullOrEmpty(installationType))
            {
                return platform;
            }
            if (installationType.ToLower().Contains("unix"))
            {
                platform = HostPlatform.UNIX;
            }
            return platform;
        }

        /// <summary>
        /// Fills the actual host with the properties of the resource IHost
        /// </summary>
        /// <param name="actualHost">The actual host.</param>
        /// <param name="resource">The resource.</param>
        /// <param name="context">The context of the usage (service environment, scheduled execution, etc)</param>
        public static void FillActualHost(ActualHost actualHost, IHost resource,string context,NetworkProfile networkProfile=null)
        {
            actualHost.ID = resource.ID;
            actualHost.Name = resource.Name;
            actualHost.IsController = resource.IsController;
            actualHost.IsLG = resource.IsLoadGenerator;
            actualHost.IsDP = resource.IsDataProcessor;
            actualHost.Context= context;
            actualHost.IsOverFW = resource.IsOFW;
            actualHost.Location = resource.LocationName;
            actualHost.MIListener = resource.MIListnerName;
            actualHost.RecoveryAttempt = resource.RecoveryAttempt.GetValueOrDefault();
            actualHost.SSLEnabled = resource.SSLEnabled;
            // Converts the resource state by enum name, ignoring case; Enum.Parse throws if that
            // name is missing from the LTOM HostState enum.
            actualHost.Condition = (IXVEVO.PC.LTOM.Model.Enums.HostState)Enum.Parse(typeof(IXVEVO.PC.LTOM.Model.Enums.HostState), resource.State.ToString(), true);
            actualHost.RealPurposes = resource.Purposes;

            // LogicalName is copied only for hosts over a firewall; otherwise the field keeps
            // whatever value the ActualHost already had.
            if (actualHost.IsOverFW)
            {
                actualHost.LogicalName = resource.LogicalName;
            }
            actualHost.Platform = GetPlatformFromInstallationType(resource.Installation);
            // Unix login credentials are copied only when the platform resolved to UNIX.
            if (actualHost.Platform == HostPlatform.UNIX)
            {
                actualHost.UnixLoginName = resource.UserName;
                actualHost.UnixLoginPassword = resource.Password;
            }
            // Source must be non-null here, since Equals is called on it.
            actualHost.IsOnCloud = resource.Source.Equals(ListNames.HOST_SOURCE_CLOUD);

            //in the service only LGs can have network profiles
            if (actualHost.IsLG && networkProfile != null)
            {
                // Cloud hosts take the proxy settings, ports and SSL flag from the shared profile.
                // Firewall-only or SSL-only hosts get zero ports and null proxy fields, with
                // EnableSSL taken from their own SSL flag. ProxyServerUsername is copied in every
                // case, and MIListenerName only for hosts over a firewall. Example: a host over a
                // firewall, not on the cloud, without SSL, gets a name built from (false, its
                // listener, false, false). A host with none of the three flags keeps its existing
                // NetworkProfile.
                if (actualHost.IsOverFW || actualHost.IsOnCloud||actualHost.SSLEnabled)
                {
                    actualHost.NetworkProfile = new NetworkProfile()
                    {
                        UseProxyServer = actualHost.IsOnCloud ? networkProfile.UseProxyServer : false,
                        ProxyServerPassword = actualHost.IsOnCloud ? networkProfile.ProxyServerPassword : null,
                        ProxyServerPort = actualHost.IsOnCloud ? networkProfile.ProxyServerPort : 0,
                        ProxyServerURL = actualHost.IsOnCloud ? networkProfile.ProxyServerURL : null,
                        ProxyServerUsername = networkProfile.ProxyServerUsername,
                        MAgentServicePort = actualHost.IsOnCloud ? networkProfile.MAgentServicePort : 0,
                        RemoteManagementServicePort = actualHost.IsOnCloud ? networkProfile.RemoteManagementServicePort : 0,
                        EnableSSL = actualHost.IsOnCloud ? networkProfile.EnableSSL : actualHost.SSLEnabled,
                        MIListenerName = actualHost.IsOverFW ? actualHost.MIListener : null,
                        Name = NetworkProfileHelper.GetNetworkProfileName(actualHost.IsOnCloud, actualHost.IsOverFW ? actualHost.MIListener : "none", actualHost.IsOnCloud ? networkProfile.EnableSSL : actualHost.SSLEnabled, actualHost.IsOnCloud&&networkProfile.UseProxyServer)
                    };
                }
            }
        }

        public Dictionary<string, ActualHost> GetHostsInfo(List<string> loadGenerators)
        {
            //<Host name, info>
            var hostNamesAndInfo = new Dictionary<string, ActualHost>();
            IHostBL hostBL = BLRegistry.Resolve<IHostBL>();
            IList<IHost> systemInfoList = hostBL.GetPCHosts();
            INetworkProfileBL networkProfileBL = BLRegistry.Resolve<INetworkProfileBL>();
            // Loaded once and shared as the source for every host's derived profile.
            NetworkProfile npToHost =networkProfileBL.GetNetworkProfile(null);
            foreach (IHost systemInfo in systemInfoList)
            {
                // Only hosts named in loadGenerators are kept. The dictionary key is the name as
                // returned by GetPCHosts, not as spelled in the list, and Add throws if two
                // returned hosts share a name.
                if (loadGenerators.Contains(systemInfo.Name,new StringComparer()))
                {
                    ActualHost hostInfo = new ActualHost();
                    FillActualHost(hostInfo, systemInfo, String.Empty,npToHost);
                    hostNamesAndInfo.Add(systemInfo.Name, hostInfo);
                }
            }
            return hostNamesAndInfo;
        }

        public List<ActualHost> GetAvailableHostsList()
        {
            IHostBL hostBL = BLRegistry.Resolve<IHostBL>();
            // No filtering here; every host from GetAvailableHosts is converted.
            IList<IHost> pcHosts = hostBL.GetAvailableHosts();
            INetworkProfileBL networkProfileBL = BLRegistry.Resolve<INetworkProfileBL>();
            NetworkProfile npToHost = networkProfileBL.GetNetworkProfile(null);
            List<ActualHost> hostList = new List<ActualHost>();
            foreach (IHost systemInfo in pcHosts)
            {
                ActualHost hostInfo = new ActualHost();
                FillActualHost(hostInfo, systemInfo, String.Empty, npToHost);
                hostList.Add(hostInfo);
            }
            return hostList;
        }
       
    }
}
