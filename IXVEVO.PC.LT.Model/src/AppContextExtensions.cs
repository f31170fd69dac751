/*
 * Stores a QC run id and a timeslot id as integers in an AppContext's Data dictionary, each under
 * its own fixed key. The setters overwrite any earlier value. The getters return false and -1 when
 * the key is absent. Every call casts Data to Dictionary<string, object>, so any other kind of
 * Data throws InvalidCastException.
 */
using IXVEVO.PC.Security.SSO;
using System.Collections.Generic;

namespace IXVEVO.PC.LT.Model
{
    public static class AppContextExtensions
    {
        private const string TIMESLOT_ID = "TimeslotId";
        private const string QC_RUN_ID = "QCRunId";

        public static void SetQCRunId(this AppContext appContext, int qcRunId)
        {
            SetValue(appContext, QC_RUN_ID, qcRunId);
        }

        public static bool TryGetQcRunId(this AppContext appContext, out int qcRunId)
        {
            return TryGetNumericValue(appContext, QC_RUN_ID, out qcRunId);
        }

        public static void SetTimeslotId(this AppContext appContext, int timeslotId)
        {
            SetValue(appContext, TIMESLOT_ID, timeslotId);
        }

        public static bool TryGetTimeslotId(this AppContext appContext, out int timeslotId)
        {
            return TryGetNumericValue(appContext, TIMESLOT_ID, out timeslotId);
        }

        /// <summary>
        /// The indexer adds the key or replaces its existing value, so setting the same id twice
        /// keeps only the latest value.
        /// </summary>
        private static void SetValue(AppContext appContext, string key, object value)
        {
            ((Dictionary<string, object>)appContext.Data)[key] = value;
        }

        private static bool TryGetNumericValue(AppContext appContext, string key, out int value)
        {
            if (((Dictionary<string, object>)appContext.Data).TryGetValue(key, out var storedValue))
            {
                // This is an unboxing cast, so anything other than a boxed int stored under the
                // key throws here.
                value = (int) storedValue;
                return true;
            }
            // The out parameter must be assigned on every path, so -1 marks the missing case.
            value = -1;
            return false;
        }
    }
}
