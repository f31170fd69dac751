namespace IXVEVO.PC.PAL.Model.Data
{
    /// <summary>
    /// A page of the traffic, keyed by its link id in the page dictionaries.
    /// </summary>
    public class ScenarioPage
    {
        public string Url { get; set; }
        public int AverageResponseTimeInMilliseconds { get; set; }
        /// <summary>
        /// Hits on the page that belong to no session.
        /// </summary>
        public int SessionlessCount { get; set; }
        public bool IsIgnoredFromSessionlessTraffic { get; set; }
    }
}
