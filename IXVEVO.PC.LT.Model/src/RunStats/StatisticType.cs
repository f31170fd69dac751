/*
 * Defines RunStatistics, the keys of the RunStatisticsClassArgs statistics map, and StatisticType,
 * which separates accumulated values from averaged ones. RunStatistics is serializable so these
 * keys can travel with that map.
 */
#region usings

using System;

#endregion

namespace IXVEVO.PC.LT.Model.RunStats
{
    [Serializable]
    public enum RunStatistics
    {
        VusersMaxStatistic,
        VusersAvgStatistic,
        VusersInvolvedStatistic,
        TotalErrorsStatistic,
        TotalTransactPassedStatistic,
        TotalTransactFailedStatistic,
        HitsSecAvgStatistic,
        ThroughputAvgStatistic,
        TransactSecAvgStatistic,
        RunningVusers,
        CntrlScenarioStatus,
        ScenarioElapsedTime,
        SchedulerState,
        IsRunEndingSoon,
        SimulatedServicesCount,
        UsedVuds,
        ProtocolBreakdownStatistics
    }

    public enum StatisticType
    {
        Accumulattor,
        Average
    }
}
