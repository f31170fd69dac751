using System;

using IXVEVO.PC.LTOM.Model;

namespace IXVEVO.PC.BL.LoadTests
{
    /// <summary>
    /// Condition names used for load-test entity relations. The last one has no PC prefix, so the
    /// values follow no single pattern.
    /// </summary>
    internal static class PCEriCondition
    {
        public const string TOPOLOGY = "PCTopologyERI";
        public const string MONITOR_PROFILE = "PCMonitorProfileERI";
        public const string MONITOR_OFW = "PCMonitorOfwERI";
        public const string SCRIPT = "PCScriptERI";
        public const string ANALYSIS_TEMPLATE = "AnalysisTemplate";
    }

    /// <summary>
    /// Bit flags that can be combined; Default (0) requests no extra data.
    /// </summary>
    [Flags]
    public enum LtomRetrieveOptions
    {
        Default = 0,
        /// <summary>
        /// The two monitor-profile flags are distinct bits, so setting both asks for both variants
        /// and callers must resolve the conflict.
        /// </summary>
        MonitorProfilesWithData = 1 << 0,
        MonitorProfilesWithoutData = 1 << 1,
        TopologyWithoutData = 1 << 2
    }

    /// <summary>
    /// Access to LTOM load tests; overloads without a version fetch the test without naming one.
    /// </summary>
    public interface ILoadTestBL
    {
        /// <summary>
        /// Retrieves a loadTest test with specificed id.
        /// </summary>
        /// <param name="id">The id of the loadTest test to retrieve.</param>
        /// <returns>A LTOM LoadTest.</returns>
        LoadTest Get(int id);

        /// <summary>
        /// Retrieves a loadTest test with specificed id.
        /// </summary>
        /// <param name="id">The id of the loadTest test to retrieve.</param>
        /// <param name="version">The version of the loadTest test to retrieve.</param>
        /// <returns>A LTOM LoadTest.</returns>
        LoadTest Get(int id, int version);

        /// <summary>
        /// Retrieves a loadTest test with specificed id respecting retrieve options.
        /// </summary>
        /// <param name="id">The id of the loadTest test to retrieve.</param>
        /// <param name="retrieveOptions">The retrieve options.</param>
        /// <returns>A LTOM LoadTest.</returns>
        LoadTest Get(int id, LtomRetrieveOptions retrieveOptions);

        /// <summary>
        /// Retrieves a loadTest test with specificed id and with respecting retrieve options.
        /// </summary>
        /// <param name="id">The id of the loadTest test to retrieve.</param>
        /// <param name="version">The version of the loadTest test to retrieve.</param>
        /// <param name="retrieveOptions">The retrieve options.</param>
        /// <returns>A LTOM LoadTest.</returns>
        LoadTest Get(int id, int version, LtomRetrieveOptions retrieveOptions);

        /// <summary>
        /// Update loadTest with into the data store. This is done with lock.
        /// </summary>
        /// <param name="loadTest">A loadTest test.</param>
        void Update(LoadTest loadTest);
    }
}
