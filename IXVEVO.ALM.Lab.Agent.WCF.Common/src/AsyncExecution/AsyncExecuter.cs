using System;
using System.Linq;
using System.ComponentModel;
using IXVEVO.ALM.Lab.Agent.WCF.Common.Events;

using System.Threading;
using Castle.DynamicProxy;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
using System.Diagnostics;

namespace IXVEVO.ALM.Lab.Agent.WCF.Common.AsyncExecution
{
    /// <summary>
    /// A delegate to be raised when error occured in onActionEnded event.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="exception"></param>
    public delegate void ErrorCallBack(object sender, ActionEventArgs exception);
    
    /// <summary>
    /// AsyncExecuter class aim is to execute methods asynchronous.
    /// For execution we use BackgroundWorker.
    /// </summary>
    public class AsyncExecuter : IDisposable
    {
        /// <summary>
        /// The id of the thread.
        /// </summary>
        private Guid _actionId;

        /// <summary>
        /// Method to execute.
        /// </summary>
        private Action _action;

        /// <summary>
        /// Thread executer.
        /// </summary>
        private BackgroundWorker _threadExecuter;

        /// <summary>
        /// Invoke on action end.
        /// </summary>
        private EventHandler<ActionEventArgs> _onActionEnded;

        /// <summary>
        /// Boolean indicate whether a dispose method has been called.
        /// </summary>
        private bool _disposed = false;

        /// <summary>
        /// Interception invocation information.
        /// </summary>
        private IInvocation _invocation;

        /// <summary>
        /// Return value from the executed thread.
        /// </summary>
        private object _returnValue;

        /// <summary>
        /// Current async execcuter synchronization context.
        /// </summary>
        private SynchronizationContext _synchronizationContext;

        /// <summary>
        /// Saves the name of the thread.
        /// </summary>
        private String _actionName;
        /// <summary>
        /// Ctr.
        /// </summary>
        /// <param name="action">Action to be executed asyncronously.</param>
        /// <param name="actionName">Name of the action to be executed asyncronously.</param>
        public AsyncExecuter(Action action, String actionName)
            : this(Guid.Empty, action, actionName)
        {
        }

        /// <summary>
        /// Ctr.
        /// </summary>
        /// <param name="actionId">Id of the thread being executed.</param>
        /// <param name="action">Action to be executed asyncronously.</param>
        /// <param name="actionName">Name of the action to be executed asyncronously.</param>
        public AsyncExecuter(Guid actionId, Action action, String actionName)
        {
            _actionName = actionName;
            // The name is stored before Init so Execution can log under it. The longer
            // constructors set the invocation and context after this chain returns.
            Init(actionId, action);
        }

        /// <summary>
        /// Ctr.
        /// </summary>
        /// <param name="actionId">Id of the thread being executed.</param>
        /// <param name="action">Action to be executed asyncronously.</param>
        /// <param name="invocation">Interception invocation information.</param>
        /// <param name="actionName">Name of the action to be executed asyncronously.</param>
        public AsyncExecuter(Guid actionId, Action action, IInvocation invocation, String actionName)
            : this(actionId, action, actionName)
        {
            _invocation = invocation;
        }

        /// <summary>
        /// Ctr.
        /// </summary>
        /// <param name="actionId">Id of the thread being executed.</param>
        /// <param name="action">Action to be executed asyncronously.</param>
        /// <param name="invocation">Interception invocation information.</param>
        /// <param name="synchronizationContext">The thread synchronization context.</param>
        /// <param name="actionName">Name of the action to be executed asyncronously.</param>
        public AsyncExecuter(Guid actionId, Action action, IInvocation invocation, SynchronizationContext synchronizationContext, String actionName)
            : this(actionId, action, invocation, actionName)
        {
            _synchronizationContext = synchronizationContext;
        }

        /// <summary>
        /// Execute a operation asyncrously.
        /// </summary>
        public void ExecuteAsynch()
        {
            // Each instance owns one BackgroundWorker. Calling this again while the previous run
            // is still busy makes RunWorkerAsync throw InvalidOperationException.
            _threadExecuter.RunWorkerAsync();
        }

        /// <summary>
        /// Action to be called when executiong is over.
        /// </summary>
        public event EventHandler<ActionEventArgs> ActionEnded
        {
            add { _onActionEnded += value; }
            remove { _onActionEnded -= value; }
        }

        /// <summary>
        /// Sets the members of AsyncExecuter, as we use Ctr injection this function is used.
        /// </summary>
        /// <param name="actionId">Id of the thread being executed.</param>
        /// <param name="action">Action to be executed asyncronously.</param>
        private void Init(Guid actionId, Action action)
        {
            _actionId = actionId;
            _action = action;

            _threadExecuter = new BackgroundWorker();
            _threadExecuter.WorkerReportsProgress = true;
            _threadExecuter.DoWork += new DoWorkEventHandler(Execution);
            // The worker raises RunWorkerCompleted on the SynchronizationContext that is current
            // when RunWorkerAsync is called, so ActionEnded runs there.
            _threadExecuter.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnExecutionCompleted);
        }

        /// <summary>
        /// This function is the implemenation of the thread which is being executed.
        /// </summary>
        /// <param name="sender">Who raised the event.</param>
        /// <param name="e">Relevant arguments (none in our case).</param>
        private void Execution(Object sender, DoWorkEventArgs e)
        {
            // The activity name is set on the worker thread so that log lines written by the
            // action carry it.
            LoggerProvider.Logger.ActivityNameForCurrentThread = _actionName;
            if (_action != null)
            {
                if (_synchronizationContext != null)
                {
                    // Send blocks until the action has run on the given context, so the return
                    // value read below is already set when it is read.
                    _synchronizationContext.Send(action => (action as Action)(), _action);
                }
                else
                {
                    _action();
                }

                if (_invocation != null)
                {
                    // The value is captured only after the action returns. If the action throws,
                    // _returnValue keeps its earlier value, which is null on a first run.
                    _returnValue = _invocation.ReturnValue;
                }                
            }
        }

        /// <summary>
        /// This function is called when OnExecutionComplted event is raised, which means thread was finished.
        /// </summary>
        /// <param name="sender">Who raised the event.</param>
        /// <param name="e">Relevant arguments (none in our case).</param>
        private void OnExecutionCompleted(Object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // An exception from the action does not escape DoWork. It arrives here as e.Error
                // and is handed to the handlers together with the action id.
                if (e.Error != null)
                {
                    Trace.TraceError("Execution of async action has finished with an error Exception {0} ", e.Error);
                    if (_onActionEnded != null)
                    {
                        _onActionEnded(this, new ActionEventArgs(_actionId, e.Error, _returnValue));
                    }
                }
                else
                {
                    if (_onActionEnded != null)
                    {                        
                        _onActionEnded(this, new ActionEventArgs(_actionId, _returnValue));
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions thrown by ActionEnded handlers are traced and swallowed, so they
                // never leave the completion callback.
                Trace.TraceError("An error occurred in onActionEnded event Exception {0}", ex);
            }
        }

        /// <summary>
        /// Dispose method needed in order to release resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// This method can be called by user code or by a finalizer.
        /// If called by user code disposing is true and then we are in charge to release sources.
        /// </summary>
        /// <param name="disposing">True for disposing (by users), False for disposing by GC, we want to release 
        /// our resource only if true.</param>
        protected virtual void Dispose(Boolean disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // Unhooking uses new delegates for the same target and method, which compare
                    // equal and so remove the handlers added in Init.
                    _threadExecuter.DoWork -= new DoWorkEventHandler(Execution);
                    _threadExecuter.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(OnExecutionCompleted);
                    _threadExecuter.Dispose();
                }
            }
            // Setting the flag makes later Dispose calls no-ops, so the worker is disposed at most
            // once.
            _disposed = true;
        }
    }
}
