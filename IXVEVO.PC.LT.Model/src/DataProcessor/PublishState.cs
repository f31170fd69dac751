/*
 * Serializable publish progress states: ERROR is -1 and the rest count up from PENDING at 0, so
 * FINISHED is 11 while DOWNLOADING and the three calculation states take 12 to 15.
 */
using System;

namespace IXVEVO.PC.LT.Model.DataProcessor
{
    [Serializable]
    public enum PublishState
    {
        ERROR = -1,
        PENDING = 0,
        QUEUED,
        ASSIGNED,
        HANDLED_BY_DP,
        COPYING_FILE,
        INITIALIZING,
        UNZIPPING_FILES,
        OPENING_ANALYSIS_SESSION,
        EXTRACTING_DATA_MEASUREMENTS,
        EXTRACTING_DATA_TRANSACTIONS,
        EXTRACTING_DATA_MONITORS,
        FINISHED,
        DOWNLOADING,
        CALCULATING_WHOLE_RUN_RULES,
        CALCULATING_TIME_RANGE_RULES,
        CALCULATING_SLA_STATUS,
    }
}
