/*
 * Extension helpers for monitor profiles: one looks a profile up by ID in a collection, and the
 * other builds new MonitorProfile objects that carry only the ID and Name of each IMonitorProfile.
 */
using IXVEVO.PC.BL.MonitorProfiles;
using IXVEVO.PC.LTOM.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;


namespace IXVEVO.PC.BL.LoadTests.Wrappers.Collections
{
    public static class MonitorProfilesManager
    {
        /// <summary>
        /// Scans in order and stops at the first matching ID; an empty collection gives false.
        /// </summary>
        public static bool Contains(this Collection<MonitorProfile> monitorProfiles, int id)
        {
            foreach (MonitorProfile monPro in monitorProfiles)
            {
                if (monPro.ID == id)
                {
                    return true;
                }
            }
            return false;
        }


        public static IList<MonitorProfile> ConvertToMonitorProfiles(this IList<IMonitorProfile> monitorProfileResources)
        {
            Collection<MonitorProfile> monitorProfiles = new Collection<MonitorProfile>();
            MonitorProfile monitorProfile;
            foreach(IMonitorProfile monitorProfileResource in monitorProfileResources)
            {
                // Only ID and Name are copied, so any other data on the source is not kept.
                monitorProfile = new MonitorProfile  { ID = monitorProfileResource.ID, Name = monitorProfileResource.Name};
                monitorProfiles.Add(monitorProfile);
            }
            // Order follows the input, and empty input gives an empty list.
            return monitorProfiles;
        }
    }
}
