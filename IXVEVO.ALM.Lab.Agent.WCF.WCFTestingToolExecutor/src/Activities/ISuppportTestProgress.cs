/*
 * Declares a contract for types that raise TaskProgress events carrying ProgressEventArgs.
 */
using System;
using System.ServiceModel;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Events;

namespace IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolExecutor.Activities
{
    
    public interface ISuppportTestProgress
    {
        event EventHandler<ProgressEventArgs> TaskProgress;
    }
}
