using System;
using System.Collections.ObjectModel;
using System.Linq;
using IXVEVO.PC.LTOM.Model;

namespace IXVEVO.PC.BL.LoadTests.Loaders
{
    internal abstract partial class Loader
    {
        /// <summary>
        /// A monitor profile kept in the CLOB whose relation is gone (no loaded profile has its
        /// unique order id) is added back, marked as not existing, as HandleMissingScriptRelations
        /// does for scripts.
        /// </summary>
        private static void HandleMissingMonitorsRelations(Collection<MonitorProfile> fromRelations, Collection<MonitorProfile> fromClob)
        {
            HandleMissingMonitorsRelations(fromRelations, fromClob, m => m.UniqueOrderID, m => { m.ID = MISSING_RELATED_ENTITY_ID; m.Exists = false; }, m => m.Name);
        }

        private static void HandleMissingMonitorsRelations(Collection<MonitorOverFirewall> fromRelations, Collection<MonitorOverFirewall> fromClob)
        {
            HandleMissingMonitorsRelations(fromRelations, fromClob, m => m.UniqueOrderID, m => { m.ID = MISSING_RELATED_ENTITY_ID; m.Exists = false; }, m => m.Name);
        }

        private static void HandleMissingMonitorsRelations<T>(Collection<T> fromRelations, Collection<T> fromClob, Func<T, int> uniqueId, Action<T> markMissing, Func<T, string> name)
        {
            if (fromClob == null)
            {
                return;
            }
            foreach (T monitor in fromClob.Where(c => !fromRelations.Any(r => uniqueId(r) == uniqueId(c))).ToList())
            {
                _logger.Warn(string.Format(MISSING_RELATION_FORMAT, typeof(T).Name, uniqueId(monitor), name(monitor)));
                markMissing(monitor);
                fromRelations.Add(monitor);
            }
        }
    }
}
