using System;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.HostPurposeToTestingToolGuildMap
{
    /// <summary>
    /// One host purpose (e.g. "Quick Test Professional") with the GUID of the testing tool that
    /// serves it and the test type it runs.
    /// </summary>
    [Serializable]
    public class HostPuroseToTestingToolGuid
    {
        public string HostPurpose { get; set; }
        public Guid TestingToolGuid { get; set; }
        public string TestType { get; set; }

        public HostPuroseToTestingToolGuid()
        {
        }

        public HostPuroseToTestingToolGuid(string hostPurpose, Guid testingToolGuid, string testType)
        {
            HostPurpose = hostPurpose;
            TestingToolGuid = testingToolGuid;
            TestType = testType;
        }
    }
}
