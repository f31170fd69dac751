/*
 * Serializable event data for an action: a required action id plus an optional error and output
 * object. Each constructor sets the id and whichever of the other two it takes, and leaves the
 * rest null.
 */
using System;

namespace IXVEVO.ALM.Lab.Agent.WCF.Common.Events
{
    [Serializable]
    public class ActionEventArgs : EventArgs
    {
        public Guid ActionId { get; set; }
        public Exception Error { get; set; }
        public Object OutputArgs { get; set; }

        public ActionEventArgs(Guid actionId)
        {
            ActionId = actionId;
        }

        public ActionEventArgs(Guid actionId, Exception error)
        {
            ActionId = actionId;
            Error = error;
        }

        /// <summary>
        /// Passing a literal null as the second argument binds to the Exception overload, since
        /// Exception is more specific than object, so OutputArgs stays null in that case.
        /// </summary>
        public ActionEventArgs(Guid actionId, object outputArgs)
        {
            ActionId = actionId;
            OutputArgs = outputArgs;
        }

        public ActionEventArgs(Guid actionId, Exception error, Object outputArgs)
        {
            ActionId = actionId;
            Error = error;
            OutputArgs = outputArgs;
        }
    }
}
