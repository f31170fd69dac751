/*
 * Asks the testing tool service to release a reservation by calling ReleaseTestingTool on a proxy,
 * passing true and a reservation key. The proxy, key and task information come from this object's
 * own fields when the activity context's UID equals ContextParameters.EmtpyContext. Otherwise they
 * come from the context entries under the ContextParameters keys, so the same activity can run on
 * its own or after an activity that stored those entries. The two wait handles are disposed
 * through the dispose pattern at the end.
 */
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
using IXVEVO.ALM.Lab.Agent.WCF.Common.Events;
using IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolCommunicationAPI;
using IXVEVO.PC.Activation.Activities;
using System;
using System.Threading;

namespace IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolExecutor.Activities
{
    public class ReleaseTestingToolActivity : SyncActivity, IDisposable
    {
        /// <summary>
        /// Static, so one logger serves every activity object; _ownerName is passed to each call to
        /// label the log entries.
        /// </summary>
        private static IExecutionAgentLogger _logger = IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger.LoggerProvider.Logger;

        private readonly AutoResetEvent _actionEndedEvent = new AutoResetEvent(false);
        private Exception _error;
        private ITaskInformation _task;
        private IExtendedWCFTestingToolService _proxy;
        private string _reservedKey;
        private WaitHandle _waitForEndOfExecution = new AutoResetEvent(false);

        private bool _disposed = false;
        private readonly string _ownerName;

        /// <summary>
        /// Leaves the task, proxy and key fields null, so with an empty context the Proxy getter
        /// returns null and DoExecute throws; this form relies on the context holding a Proxy
        /// entry.
        /// </summary>
        public ReleaseTestingToolActivity(string name, string ownerName)
            : base(name)
        {
            _ownerName = ownerName;
        }

        /// <summary>
        /// These values are returned by the getters only when the context UID equals EmtpyContext;
        /// with any other context they are ignored in favour of the context entries.
        /// </summary>
        public ReleaseTestingToolActivity(string name, ITaskInformation task, IExtendedWCFTestingToolService proxy, string reservedKey, string ownerName)
            : base(name)
        {
            _task = task;
            _proxy = proxy;
            _reservedKey = reservedKey;
            _ownerName = ownerName;
        }

        /// <summary>
        /// Sets no owner name, so logger calls from this instance receive null, and every field
        /// keeps its default.
        /// </summary>
        public ReleaseTestingToolActivity(string name, Activity dependentOnActivity, Dependency dependencyType)
            : base(name, dependentOnActivity, dependencyType)
        {
        }

        public override bool WaitForEndExecuteInCancel
        {
            get { return true; }
        }

        protected override void DoExecute()
        {
            _logger.EnterFunction(_ownerName);
            // Proxy and ReserveKey are each resolved at call time from the context or the fields.
            // Under a non-empty context the key is read from the same "ReservingKey" entry that
            // the reserve activity writes its GUID into.
            Proxy.ReleaseTestingTool(true, ReserveKey);
            _logger.ExitFunction(_ownerName);
        }

        protected override void DoShutdown()
        {
        }

        public string ReserveKey
        {
            get
            {
                object reserveKeyObject;
                // The as cast on the context entry yields null when the entry holds something
                // other than a string.
                if (Context.UID.Equals(ContextParameters.EmtpyContext))
                {
                    return _reservedKey;
                }
                else
                {
                    reserveKeyObject = Context[ContextParameters.ReservingKey];
                    return reserveKeyObject as string;
                }
            }
            // Writes to the same context entry the getter reads, even under an empty context,
            // where the getter keeps returning _reservedKey instead.
            private set { Context[ContextParameters.ReservingKey] = value; }
        }

        public ITaskInformation CurrentTaskInformation
        {
            get
            {
                if (Context.UID.Equals(ContextParameters.EmtpyContext))
                {
                    return _task;
                }
                else
                {
                    return Context[ContextParameters.TaskInformation] as ITaskInformation;
                }

            }
            private set { Context[ContextParameters.TaskInformation] = value; }
        }

        public IExtendedWCFTestingToolService Proxy
        {
            get
            {
                if (Context.UID.Equals(ContextParameters.EmtpyContext))
                {
                    return _proxy;
                }
                else
                {
                    return Context[ContextParameters.Proxy] as IExtendedWCFTestingToolService;
                }
            }
            private set { Context[ContextParameters.Proxy] = value; }
        }

        /// <summary>
        /// Stores the error from the event arguments before setting the event, so a thread released
        /// by the set sees the error already recorded.
        /// </summary>
        private void OnActionEnded(object sender, ActionEventArgs args)
        {
            _logger.EnterFunction(_ownerName);
            _error = args.Error;
            _actionEndedEvent.Set();
            _logger.ExitFunction(_ownerName);
        }

        #region dispose

        /// <summary>
        /// Implementation of dispose pattern.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// If disposing equals true, dispose all managed
        /// and unmanaged resources.
        /// </summary>
        /// <param name="disposing">Indicate if the instance is disposed or finalized.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _actionEndedEvent.Dispose();
                    _waitForEndOfExecution.Dispose();
                }
            }
            // Set outside the check, so only the first Dispose call has any effect; if that call
            // passes false, the handles are never disposed by a later call.
            _disposed = true;
        }
        #endregion dispose
    }
}
