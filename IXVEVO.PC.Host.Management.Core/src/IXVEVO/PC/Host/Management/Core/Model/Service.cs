using System;

namespace IXVEVO.PC.Host.Management.Core.Model
{
    /// <summary>
    /// A Windows service as SystemInfoHelper lists it.
    /// </summary>
    [Serializable]
    public class Service
    {
        public string DisplayName { get; set; }
        public string ServiceName { get; set; }
        public string Status { get; set; }
        public string Description { get; set; }
        public string Path { get; set; }
        public string StartupMode { get; set; }
    }
}
