/*
 * Serializable holder for the activator name passed to the testing tool via SetContextInformation.
 */
using System;

namespace IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolCommunicationAPI
{
    [Serializable]
    public class ContextInfo
    {
        public string ActivatorName { get; set; }

        public ContextInfo(string activatorName)
        {
            ActivatorName = activatorName;
        }
    }
}
