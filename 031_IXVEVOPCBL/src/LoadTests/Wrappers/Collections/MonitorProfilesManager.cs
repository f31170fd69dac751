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


        /// <summary>
        /// IDs are converted with Convert.ToInt32, so an ID that cannot be converted throws.
        /// </summary>
        public static IList<MonitorProfile> ConvertToMonitorProfiles(this IList<IMonitorProfile> monitorProfileResources)
        {
            Collection<MonitorProfile> monitorProfiles = new Collection<MonitorProfile>();
            MonitorProfile monitorProfile;
            foreach(IMonitorProfile monitorProfileResource in monitorProfileResources)
            {
                monitorProfile = new MonitorProfile  { ID = Convert.ToInt32(monitorProfileResource.ID), Name = monitorProfileResource.Name};
                monitorProfiles.Add(monitorProfile);
            }
            return monitorProfiles;
        }
    }
}
