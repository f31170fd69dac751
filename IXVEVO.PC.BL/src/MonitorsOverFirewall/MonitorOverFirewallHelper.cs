/*
 * Converts between the business-layer monitor-over-firewall resource and its LTOM model object.
 * Resource2Object looks up the linked MI listener to fill in its name and address, and can attach
 * a network profile. Object2Resource goes the other way but copies only ID and Name.
 */
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.MIListeners;
using IXVEVO.PC.BL.NetworkProfiles;
using System;
using LtomMonitorOverFirewall = IXVEVO.PC.LTOM.Model.MonitorOverFirewall;
using LtomNetworkProfile = IXVEVO.PC.LTOM.Model.NetworkProfile;

namespace IXVEVO.PC.BL.MonitorsOverFirewall
{
    public class MonitorOverFirewallHelper
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(MonitorOverFirewallHelper));

        public static LtomMonitorOverFirewall Resource2Object(IMonitorOverFirewall resource, LtomNetworkProfile networkProfile = null)
        {
            if (resource == null)
            {
                return null;
            }
            IMIListener mil = null;
            IMIListenerBL milBl;
            // A failed lookup is logged and not rethrown, which leaves mil null. MilName and
            // MilMachineNameIp then become empty and MilExists false.
            try
            {
                milBl = BLRegistry.Resolve<IMIListenerBL>();
                mil = milBl.Get(resource.MIListenerId);
            }
            catch (Exception e)
            {
                _logger.Error(String.Format("MI Listener with id=\"{0}\" was not found in the server", resource.MIListenerId), e);
            }

            var profile = new LtomMonitorOverFirewall()
                              {
                                  ID = resource.ID,
                                  Name = resource.Name,
                                  Description = resource.Description,
                                  MilMachineNameIp = mil != null ? mil.Ip : string.Empty,
                                  MilName = mil != null ? mil.Name : string.Empty,
                                  MilExists = mil != null,
                                  LocalMachineKey = resource.Key,
                              };
            // Only whether a network profile was passed matters; its contents are never read. A
            // fresh profile is built from the MI listener name and the object's SSLEnabled value.
            // With no listener name, MIListenerName stays null and the profile name is computed
            // from "none".
            if (networkProfile != null)
            {
                profile.NetworkProfile = new LtomNetworkProfile()
                {
                    EnableSSL = profile.SSLEnabled,
                    MIListenerName = !String.IsNullOrEmpty(profile.MilName) ? profile.MilName : null,
                    Name = NetworkProfileHelper.GetNetworkProfileName(false, !String.IsNullOrEmpty(profile.MilName) ? profile.MilName : "none", profile.SSLEnabled, false)
                };
            }
            return profile;
        }

        public static IMonitorOverFirewall Object2Resource(LtomMonitorOverFirewall profile)
        {
            if (profile == null)
            {
                return null;
            }
            // The resource instance comes from BLRegistry, and only ID and Name are set here, so
            // its other fields keep whatever the resolved instance holds.
            var resource = BLRegistry.Resolve<IMonitorOverFirewall>();
            resource.ID = profile.ID;
            resource.Name = profile.Name;
            return resource;
        }

    }
}
