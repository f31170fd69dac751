/*
 * Extension lookups over a list of virtual hosts: the largest host ID and the first host with a
 * given name.
 */
using IXVEVO.PC.LTOM.Model;
using System;
using System.Collections;
using System.Collections.Generic;


namespace IXVEVO.PC.BL.LoadTests.Wrappers.Collections
{

    public static class HostBaseCollectionWrapper
    {

        /// <summary>
        /// Starts at 0, so an empty list or one with no positive ID returns 0.
        /// </summary>
        public  static int GetHighestHostId(this IList<VirtualHost> hosts)
        {
            int highestId = 0;
            foreach (VirtualHost host in hosts)
            {
                if (host.ID > highestId)
                {
                    highestId = host.ID;
                }
            }
            return highestId;

        }

        /// <summary>
        /// Returns the first host whose name Equals hostName, or null when none does.
        /// </summary>
        public static HostBase GetHostByName(this IList<VirtualHost> hosts, string hostName)
        {
            foreach (HostBase host in hosts)
            {
                if (host.Name.Equals(hostName))
                {
                    return host;
                }
            }
            return null;
        }
    }
}
