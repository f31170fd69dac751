/*
 * Represents monitor profiles as generic resource entities told apart by subtype-id, and lists
 * them through MonitorProfileBL. GetHeaders and GetTopLatest both build their Filter from the same
 * GetFields list and an OR query on subtype-id. GetHeaders matches monitor profiles and monitors
 * over firewall together, while GetTopLatest matches monitor profiles only. The profile payload is
 * kept in the pc-blob field.
 */
using System;
using System.Collections.Generic;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.MonitorProfiles;
using IXVEVO.PC.BL.Resources;
using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.Rest.SerializationAttributes;

namespace IXVEVO.PC.BL.QC.MonitorProfiles
{
    public class MonitorProfile : Resources.Resource, IMonitorProfile
    {
        public const string FIELD_DATA = "pc-blob";

        public MonitorProfile() : base("resource")
        {
        }

        public static string ResourceTypeValue
        {
            get { return "Monitor Profile"; }
        }

        public string ResourceData
        {
            get
            {
                // The key check makes an absent pc-blob field read as null rather than as a
                // converted value.
                if (ContainsKey(FIELD_DATA))
                {
                    return Convert.ToString(this[FIELD_DATA]);
                }
                return null;
            }
            set { this[FIELD_DATA] = value; }
        }
    }

    public class MonitorProfileBL : Resources.ResourceBL<IMonitorProfile, MonitorProfile>, IMonitorProfileBL
    {
        public override IList<IMonitorProfile> GetHeaders(DateRange filter)
        {
            IList<string> fields = GetFields();

            // Each subtype value is wrapped in single quotes before BuildOrQuery joins them, so
            // headers of both resource types come back from one call.
            var query = Filter.BuildOrQuery("subtype-id",
                new List<string>
                {
                    $"'{MonitorProfile.ResourceTypeValue}'", 
                    $"'{MonitorsOverFirewall.MonitorOverFirewall.RESOURCE_TYPE_VALUE}'"
                });

            return GetHeaders(filter, fields, "vts", query);
        }

        private static IList<string> GetFields()
        {
            return new List<string>
                {
                    "id",
                    "name",
                    "description",
                    "vts",
                    "owner",
                    "location-type",
                    PARENT_ID,
                    "vc-version-number",
                    "check-out-user-name",
                    "vc-status",
                    "subtype-id"
                };
        }

        public IList<IMonitorProfile> GetTopLatest(int top)
        {
            int totalCount;

            // Passes top and 1 to the paged Get with vts sorted descending, so the highest vts
            // values come first.
            return Get(top, 1, new Filter
            {
                Fields = GetFields(),
                Query = Filter.BuildOrQuery("subtype-id", new List<string> { "'" + MonitorProfile.ResourceTypeValue + "'" }),
                Sorting = new[]
                {
                    new Filter.Sort
                    {
                        Field = "vts",
                        Order = Filter.Sort.Direction.DESC
                    }
                }
            }, out totalCount);
        }
    }
}
