/*
 * Event data that ties an action id to the exception that action raised.
 */
using System;

namespace IXVEVO.ALM.Lab.Agent.WCF.Common.Events
{
    public class ActionErrorEventArgs : ActionEventArgs
    {
        public Exception Exception{ get; set; }
        
        /// <summary>
        /// Only the base constructor that takes the id is called, so the exception lands in
        /// Exception and the inherited Error property stays null.
        /// </summary>
        public ActionErrorEventArgs(Guid actionId, Exception exception) : base(actionId)
        {
            this.Exception = exception;
        }
    }
}
