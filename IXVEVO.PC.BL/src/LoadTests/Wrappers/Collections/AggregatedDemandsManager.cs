/*
 * Extension that folds a load test's hosts into one DemandsData per distinct demand, matching
 * demands with DemandAggregationComparer. GetAggregatedDemands feeds AddDemandToList with the
 * controller, then the actual hosts, then the virtual hosts in two passes. AddDemandToList either
 * starts an entry or bumps its Amount and appends the host name to Context. A shared map of
 * counted host IDs keeps a host from being counted twice across the passes, and ConvertToList
 * returns the entries.
 */
using IXVEVO.PC.BL.LoadTests.Wrappers.Helpers;
using IXVEVO.PC.BL.LoadTests.Wrappers.Utils;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.LTOM.Model.Enums;
using System.Collections.Generic;
using System.Linq;


namespace IXVEVO.PC.BL.LoadTests.Wrappers.Collections
{
    public static class AggregatedDemandsManager
    {
        public static IList<DemandsData> GetAggregatedDemands(this LoadTest lt)
        {
            //tmp build in a new objects
            Dictionary<Demand, DemandsData> demandsDataByDemand =
                new Dictionary<Demand, DemandsData>(new DemandAggregationComparer());

            // Host IDs already counted. The last pass revisits hosts from the earlier virtual-host
            // pass, and this map turns those visits into no-ops.
            Dictionary<int, string> countedHosts = new Dictionary<int, string>();
            //Get the controller demand
            AddDemandToList(demandsDataByDemand, lt.Controller, lt.ID, countedHosts);


            var actualHosts = lt.Hosts.Where(h => h.GetHostType() == HostType.Actual);
            foreach (HostBase host in actualHosts)
            {
                AddDemandToList(demandsDataByDemand, host, lt.ID, countedHosts);
            }
            // Get all virtual hosts with name filter only
            var virtualHosts = lt.Hosts.Where(h => h.GetHostType() == HostType.Virtual && h.Demand != null && h.Demand.HostProperties.Properties.Count > 0);
            foreach (HostBase host in virtualHosts)
            {
                AddDemandToList(demandsDataByDemand, host, lt.ID, countedHosts);
            }

            // Runs over every virtual host, so hosts with host properties are visited again. Doing
            // those hosts first means that, among virtual hosts, one with properties creates the
            // entry for a shared demand and fixes its AllocationType, HostProperties and
            // CustomFilter.
            foreach (HostBase host in lt.Hosts.Where(h => h.GetHostType() == HostType.Virtual))
            {
                AddDemandToList(demandsDataByDemand, host, lt.ID, countedHosts);
            }

            return ConvertToList(demandsDataByDemand);
        }


        /// <summary>
        /// A host without a demand is skipped. Example: hosts A (ID 4) and B (ID 5) with equal
        /// demands give one entry with Amount 2 and Context "A;B"; passing A again later returns at
        /// the countedHosts check.
        /// </summary>
        private static void AddDemandToList(Dictionary<Demand, DemandsData> demandsDataByDemand, HostBase host, int id, Dictionary<int, string> countedHosts)
        {
            if (host.Demand == null)
            {
                return;
            }
            DemandsData demandsData = null;
            if (!demandsDataByDemand.ContainsKey(host.Demand))
            {
                demandsData = new DemandsData(id);
                demandsData.Amount = 1;
                demandsData.Context = host.Name;
                demandsData.AllocationType = host.Demand.AllocationType;
                demandsData.Purposes = host.Demand.Purposes;
                demandsData.HostProperties = host.Demand.HostProperties;
                // Manual demands filter on the host's own name. Otherwise the demand's filter is
                // used, and a non-empty filter switches AllocationType to Filtered.
                if (host.Demand.AllocationType == HostAllocationType.Manual)
                {
                    demandsData.CustomFilter = host.Name;
                }
                else
                {
                    demandsData.CustomFilter = host.Demand.Filter;
                    if (!string.IsNullOrEmpty(host.Demand.Filter))
                    {
                        demandsData.AllocationType = HostAllocationType.Filtered;
                    }
                }

                // The host's Demand object becomes the key, so later demands that the comparer
                // finds equal share this entry.
                demandsDataByDemand.Add(host.Demand, demandsData);
                countedHosts.Add(host.ID, host.Name);
            }
            else
            {
                if (countedHosts.ContainsKey(host.ID))
                {
                    return;
                }
                else
                {
                    demandsData = demandsDataByDemand[host.Demand];
                    demandsData.Amount = demandsData.Amount + 1;
                    demandsData.Context = demandsData.Context + ";" + host.Name;
                    countedHosts.Add(host.ID, host.Name);
                }
            }
        }

        /// <summary>
        /// Copies the entry values in the dictionary's enumeration order.
        /// </summary>
        private static List<DemandsData> ConvertToList(Dictionary<Demand, DemandsData> demandsDataByDemand)
        {
            List<DemandsData> demandsList = new List<DemandsData>(demandsDataByDemand.Count);

            foreach (KeyValuePair<Demand, DemandsData> entry in demandsDataByDemand)
            {
                demandsList.Add(entry.Value);
            }

            return demandsList;
        }

    }
}
