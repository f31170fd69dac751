/*
 * Builds host queries on top of the generic EntityBL base. Each lookup fills a NameValueCollection
 * that maps a field name to a filter expression, wraps it in a Filter and passes it to Get. Most
 * lookups then call UpdateFilterWithPCPurposesOnly, which restricts results to load generator,
 * controller and data processor hosts unless a purpose was already set. The host commands resolve
 * an IInfo from BLRegistry, hand it to Execute together with a command name and the host id, and
 * return that same instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using IXVEVO.PC.BL.Commands;
using IXVEVO.PC.BL.Versions;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Hosts;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.BL.QC.Resources;

namespace IXVEVO.PC.BL.QC.Hosts
{
	public class HostBL : EntityBL<IXVEVO.PC.BL.Hosts.IHost, Host>, IXVEVO.PC.BL.Hosts.IHostBL	 {
		public HostBL():base("hosts")
		{
		}

        public IList<IXVEVO.PC.BL.Hosts.IHost> GetPCHosts()
        {
            NameValueCollection filterQuery = new NameValueCollection();
            UpdateFilterWithPCPurposesOnly(filterQuery);

            IXVEVO.PC.BL.Api.Filter f = new IXVEVO.PC.BL.Api.Filter { Query = filterQuery };
            return Get(f);
        }

        public IList<IXVEVO.PC.BL.Hosts.IHost> Get(HostState state)
        {
            // The state value sent is the enum's description text obtained through EnumHelper, not
            // the enum member name.
            NameValueCollection filterQuery = new NameValueCollection { { Host.QCSchemaParams.STATE, EnumHelper.GetDescription(state) } };
            UpdateFilterWithPCPurposesOnly(filterQuery);

            IXVEVO.PC.BL.Api.Filter f = new IXVEVO.PC.BL.Api.Filter { Query = filterQuery};
            return Get(f);
        }

        public IList<IXVEVO.PC.BL.Hosts.IHost> GetOfwHosts(bool getAllOfwHosts = false)
        {
            var query = new NameValueCollection();
            // Keeps only hosts whose MI listener id is set. GetHostsForRecovery uses the opposite
            // "None" filter.
            query.Add(Host.QCSchemaParams.MIL_ID, "not None");

            // With getAllOfwHosts set, no reservation condition is added. Otherwise the query also
            // requires an empty quoted active-reservation-id.
            if (getAllOfwHosts)
            {
                query.Add(Host.QCSchemaParams.STATE, string.Format("\"{0}\" OR \"{1}\" OR \"{2}\"", EnumHelper.GetDescription(HostState.Operational), EnumHelper.GetDescription(HostState.Operational), HostState.Operational));
            }
            else
            {
                query.Add(Host.QCSchemaParams.STATE, string.Format("\"{0}\" OR \"{1}\"", EnumHelper.GetDescription(HostState.Operational), EnumHelper.GetDescription(HostState.Operational)));
                query.Add(Host.QCSchemaParams.ACTIVE_RESERVATION_ID, "\"\"");
            }

            UpdateFilterWithPCPurposesOnly(query);

            var filter = new IXVEVO.PC.BL.Api.Filter { Query = query };
            return Get(filter);
        }

        public IList<IXVEVO.PC.BL.Hosts.IHost> GetByNames(IList<string> names)
        {
            // A single OR clause over all the given names, built by Filter.BuildOrQuery. The PC
            // purpose restriction is then added to it.
            NameValueCollection filterQuery = IXVEVO.PC.BL.Api.Filter.BuildOrQuery(Host.QCSchemaParams.NAME, names);
            UpdateFilterWithPCPurposesOnly(filterQuery);

            IXVEVO.PC.BL.Api.Filter f = new IXVEVO.PC.BL.Api.Filter { Query = filterQuery };
            return Get(f);
        }

        public IXVEVO.PC.BL.Commands.IInfo CheckHost(IXVEVO.PC.BL.Hosts.ICheckHostData data, int id)
        {
			// The IInfo resolved here is passed into Execute for the checkhost command on the
			// given host id, and that same object is returned. The reboot and reconfigure commands
			// below follow the same sequence.
			IXVEVO.PC.BL.Commands.IInfo info = BLRegistry.Resolve<IXVEVO.PC.BL.Commands.IInfo>();

			Execute("checkhost", data, info, id);

			return info;
        }

		public IXVEVO.PC.BL.Commands.IInfo RebootHost(IXVEVO.PC.BL.Hosts.IRebootHostData data, int id){
			IXVEVO.PC.BL.Commands.IInfo info = BLRegistry.Resolve<IXVEVO.PC.BL.Commands.IInfo>();

			Execute("reboothost", data, info, id);
			return info;
		}

		public IInfo ReconfigureHost(int id)
		{
			IXVEVO.PC.BL.Commands.IInfo info = BLRegistry.Resolve<IXVEVO.PC.BL.Commands.IInfo>();

			// The reconfigure command takes no payload, so null is passed as its data.
			Execute("reconfigurehost", null, info, id);

			return info;
		}

        public IList<IXVEVO.PC.BL.Hosts.IHost> GetAvailableHosts()
        {
            NameValueCollection query = new NameValueCollection();
            query.Add(Host.QCSchemaParams.RUNTIME_STATE, EnumHelper.GetDescription(HostRunTimeState.Idle));
            query.Add(Host.QCSchemaParams.STATE, EnumHelper.GetDescription(HostState.Operational));
            // The purpose is set here in single quotes, and this method does not call
            // UpdateFilterWithPCPurposesOnly. The result is idle, operational hosts filtered on
            // the load generator purpose alone.
            string purpose = string.Format("'{0}'", "Load Generator");
            query.Add(Host.QCSchemaParams.PURPOSE, purpose);
            IXVEVO.PC.BL.Api.Filter filter = new IXVEVO.PC.BL.Api.Filter { Query = query};
            return Get(filter);
        }

        /// <summary>
        /// Operational hosts with an empty active reservation and an MI listener id of None,
        /// limited to PC purposes.
        /// </summary>
        public IList<IXVEVO.PC.BL.Hosts.IHost> GetHostsForRecovery() {
            NameValueCollection query = new NameValueCollection { { Host.QCSchemaParams.STATE, EnumHelper.GetDescription(HostState.Operational) },
                                                                       { Host.QCSchemaParams.ACTIVE_RESERVATION_ID, "\"\"" },
                                                                       { Host.QCSchemaParams.MIL_ID, "None" }
                                                                     };
            UpdateFilterWithPCPurposesOnly(query);
            var filter = new IXVEVO.PC.BL.Api.Filter { Query = query};
            return Get(filter); 
        }

        private static void UpdateFilterWithPCPurposesOnly(NameValueCollection query)
        {
            // NameValueCollection.Get returns null for a missing key, so the default purpose list
            // is added only when no caller set a purpose. Calling Add unconditionally would append
            // a second value to the same key. For example, GetByNames leaves purpose unset, so its
            // query gains the quoted "Load Generator" or "Controller" or "Data Processor" clause.
            if(String.IsNullOrEmpty(query.Get(Host.QCSchemaParams.PURPOSE)))
            {
                string p = string.Format("\"{0}\" or \"{1}\" or \"{2}\"", "Load Generator", "Controller", "Data Processor");
                query.Add(Host.QCSchemaParams.PURPOSE, p);
            }
        }

        // Retrieving the Host headers: only hosts with a load generator, controller or data processor purpose.
        public override IList<IXVEVO.PC.BL.Hosts.IHost> GetHeaders(DateRange filter)
        {
            // The date range argument is not applied to the query.
            return GetPCHosts();
        }

    }
}
