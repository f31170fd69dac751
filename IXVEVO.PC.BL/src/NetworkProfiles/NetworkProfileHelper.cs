/*
 * Builds a network profile name from four settings. For example, (true, "mi1", false, true) gives
 * "cloud_mi1_n_proxy_network_profile".
 */
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.EventArguments;


namespace IXVEVO.PC.BL.NetworkProfiles
{
	public class NetworkProfileHelper
	{
		public static string GetNetworkProfileName(bool isCloud, string miListener, bool sslEnable, bool useProxy)
		{				
			return string.Format("{0}_{1}_{2}_{3}_network_profile",
								 isCloud ? "cloud" : "local",
								 miListener,
								 sslEnable ? "y" : "n",
								 useProxy ? "proxy" : "noProxy");
		}
	}
}
