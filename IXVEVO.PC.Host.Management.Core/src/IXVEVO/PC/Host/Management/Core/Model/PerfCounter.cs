using System;

namespace IXVEVO.PC.Host.Management.Core.Model
{
    /// <summary>
    /// Names a performance counter: its category, instance (empty where the category has none)
    /// and metric (the counter name).
    /// </summary>
    [Serializable]
    public class PerfCounter
    {
        public PerfCounter(string category, string instance, string metric, string name)
        {
            Category = category;
            Instance = instance;
            Metric = metric;
            Name = name;
        }

        public string Category { get; set; }
        public string Instance { get; set; }
        public string Metric { get; set; }
        public string Name { get; set; }
    }
}
