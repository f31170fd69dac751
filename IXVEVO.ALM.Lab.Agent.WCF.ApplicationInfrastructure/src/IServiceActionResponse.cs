using System;
using System.ServiceModel;
using IXVEVO.ALM.Lab.Agent.WCF.Common.Events;

namespace IXVEVO.ALM.Lab.Agent.WCF.ApplicationInfrastructure
{
    /// <summary>
    /// This response contract is designed to handle called method end notifications 
    /// </summary>
    [ServiceContract]
    public interface IServiceActionResponse : IDisposable
    {
        /// <summary>
        /// Called when an action has ended.
        /// </summary>
        /// <param name="args">The action event arguments.</param>
        [OperationContract]
        void ActionEnded(ActionEventArgs args);
    }
}
