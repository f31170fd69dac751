/*
 * Handler signature for reporting that a callback action ended, carrying its ActionEventArgs.
 */
using IXVEVO.ALM.Lab.Agent.WCF.Common.Events;

namespace IXVEVO.ALM.Lab.Agent.WCF.ApplicationInfrastructure.Events
{
    public delegate void CallBackActionEnded(object sender, ActionEventArgs args);
}
