/*
 * Receives ActionEnded notifications as a WCF service and passes each one to the OnActionEnded
 * subscribers on a new AsyncExecuter. Each executer removes itself from the pending list and is
 * disposed when it ends. Dispose disposes any executers still pending. Every change to the list
 * locks the list object itself.
 */
using System;
using System.Collections.Generic;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
using IXVEVO.ALM.Lab.Agent.WCF.Common.AsyncExecution;
using IXVEVO.ALM.Lab.Agent.WCF.Common.Events;

namespace IXVEVO.ALM.Lab.Agent.WCF.ApplicationInfrastructure
{
    /// <summary>
    /// Single instance: one object serves every call, so the pending list is shared by concurrent
    /// calls. UseSynchronizationContext false means calls are not marshalled to the host's
    /// synchronization context.
    /// </summary>
    [System.ServiceModel.ServiceBehavior(InstanceContextMode = System.ServiceModel.InstanceContextMode.Single, UseSynchronizationContext = false)]
    public class ServiceActionResponse : IServiceActionResponse, IDisposable
	{
        private static readonly IExecutionAgentLogger _logger = LoggerProvider.Logger;
        private List<AsyncExecuter> _asyncExecuterList = new List<AsyncExecuter>();

		private EventHandler<ActionEventArgs> _onActionEnded;
		private bool _disposed;
		private readonly string _ownerName;

		public event EventHandler<ActionEventArgs> OnActionEnded
		{
			add { _onActionEnded += value; }
			remove { _onActionEnded -= value; }
		}

		public ServiceActionResponse(string ownerName)
		{
			_ownerName = ownerName;
		}

        /// <summary>
        /// Runs when a subscriber executer ends: it unsubscribes, removes the executer from the
        /// list under the lock, and disposes it.
        /// </summary>
        private void AsynchExecuterActionEnded(object sender, ActionEventArgs e)
        {
            _logger.WriteLine(_ownerName, string.Format("Callback of action id {0} has ended", e.ActionId));

            if (sender is AsyncExecuter)
            {
                var asyncExecuter = sender as AsyncExecuter;

                asyncExecuter.ActionEnded -= AsynchExecuterActionEnded;

                lock (_asyncExecuterList)
                {
                    if (_asyncExecuterList.Contains(asyncExecuter))
                    {
                        _asyncExecuterList.Remove(asyncExecuter);
                    }
                }

                asyncExecuter.Dispose();
            }
        }

        public void ActionEnded(ActionEventArgs args)
        {
            _logger.WriteLine(_ownerName, string.Format("Notification - Action id {0} has ended", args.ActionId));

            // With no subscribers, the notification is only logged.
            if (_onActionEnded != null)
            {
                // The lambda reads _onActionEnded when the executer runs, so it reaches the
                // subscribers present at that time, not at receipt.
                var asyncExecuter = new AsyncExecuter(args.ActionId, () => { _onActionEnded(this, args); }, "ActionEnded");

                // The list is changed here and in AsynchExecuterActionEnded under a lock on the list.
                lock (_asyncExecuterList)
                {
                    _asyncExecuterList.Add(asyncExecuter);
                }
                // The handler is attached before ExecuteAsynch, so the executer's own completion
                // is not missed.
                asyncExecuter.ActionEnded += AsynchExecuterActionEnded;
                asyncExecuter.ExecuteAsynch();
            }
        }

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// Pending executers are disposed and the list emptied the first time only;
			// GC.SuppressFinalize in the public Dispose skips finalization for this object.
			if (!_disposed)
			{
                if (disposing)
				{
                    lock (_asyncExecuterList)
                    {
                        foreach (var asyncExecuter in _asyncExecuterList)
                        {
                            asyncExecuter.Dispose();
                        }

                        _asyncExecuterList.Clear();
                    }
				}
			}
			_disposed = true;
		}
	}
}
