/*
 * Holds one scheduled entry: its timeout time, the action id and method name.
 */
using System;

namespace IXVEVO.ALM.Lab.Agent.WCF.ApplicationInfrastructure.Scheduler
{
    public class TimerInfo
    {
        public long TimeOutTime { get; set; }
        public Guid ActionId { get; set; }
        public string MethodName { get; set; }
    }
}
