/*
 * Turns calls on a Castle DynamicProxy client into sends to a remote WCF service and pairs each
 * send with an end report that arrives later. Intercept resolves the contract method and registers
 * a PendingAction under a fresh Guid. Send then invokes the method on a new ManagedProxy channel.
 * OnActionEnded, raised by the hosted ServiceActionResponse, takes the entry out of
 * _pendingActions and either wakes the waiting caller or runs its callback. _pendingActions is
 * guarded by _pendingLock and shared by the calling threads and the response side. Init must run
 * before any call, since it opens the response host and initializes the ServiceMonitor that gates
 * every send.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;

using Castle.DynamicProxy;

using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;

using IXVEVO.ALM.Lab.Agent.WCF.ApplicationInfrastructure.Events;
using IXVEVO.ALM.Lab.Agent.WCF.ApplicationInfrastructure.Scheduler;
using IXVEVO.ALM.Lab.Agent.WCF.Common.Enum;
using IXVEVO.ALM.Lab.Agent.WCF.Common.Events;
using IXVEVO.ALM.Lab.Agent.WCF.Common.Exceptions;
using IXVEVO.ALM.Lab.Agent.WCF.WCFClientInfrastructure;
using IXVEVO.ALM.Lab.Agent.WCF.WCFInfrastructure.Behavior;
using IXVEVO.ALM.Lab.Agent.WCF.WCFInfrastructure.Common;
using IXVEVO.ALM.Lab.Agent.WCF.WCFInfrastructure.Inspectors;

namespace IXVEVO.ALM.Lab.Agent.WCF.ApplicationInfrastructure.Client
{
    /// <summary>
    /// Intercepts every call on the generated client proxy and sends it to the remote service with
    /// a new action id. The service answers at once and reports the end of the action later on the
    /// IServiceActionResponse this executer hosts. A call of the WCF contract waits for that end
    /// and returns its output or throws its error; a call "AsyncX(..., CallBackActionEnded)" sends
    /// X and hands the end to the callback. The remote service is watched by a ServiceMonitor.
    /// </summary>
    internal class WCFCommandExecuter<TWcfContract> : IInterceptor, IServiceConnectivityTracker, IServiceMonitorListener, IDisposable
        where TWcfContract : class
    {
        /// <summary>
        /// Marks a callback variant: "AsyncX" stands for the contract method X, and the prefix
        /// length, 5, is cut off the name to get X.
        /// </summary>
        private const string AsyncMethodPrefix = "Async";
        /// <summary>
        /// Ten minutes, used both as the wait of a blocking call and as the deadline of a callback;
        /// in ticks that is 6,000,000,000 (10 × 60 × 10,000,000).
        /// </summary>
        private static readonly TimeSpan MethodTimeOut = new TimeSpan(0, 10, 0);
        private static readonly IExecutionAgentLogger _logger = LoggerProvider.Logger;

        private readonly string _ownerName;
        private readonly Binding _binding;
        private readonly EndpointAddress _endpointAddress;
        private readonly string _responseServiceAddress;

        /// <summary>
        /// Guards _pendingActions, which calling threads add to and remove from while the response
        /// side removes entries as ends arrive.
        /// </summary>
        private readonly object _pendingLock = new object();
        /// <summary>
        /// Holds the actions that were sent and not yet ended, keyed by action id; every removal
        /// happens under the lock, so only one of OnActionEnded, a timeout, a failed send or
        /// ClearCommandExecuter gets a given entry.
        /// </summary>
        private readonly Dictionary<Guid, PendingAction> _pendingActions = new Dictionary<Guid, PendingAction>();

        private readonly IServiceMonitor _serviceMonitor;
        private readonly ServiceActionResponse _serviceActionResponse;
        /// <summary>
        /// Null until Init opens the host, and null again after CloseResponseService.
        /// </summary>
        private ServiceHost _responseHost;
        /// <summary>
        /// Set by Init; while it is null, send failures and monitor events are reported to no one.
        /// </summary>
        private IServiceConnectivityTrackerListener _listener;
        private bool _disposed;

        /// <summary>
        /// A sent action whose end has not arrived yet: a waiting call (Ended) or a callback.
        /// </summary>
        private class PendingAction
        {
            /// <summary>
            /// Holds the action id, the method name and the deadline in UTC ticks that
            /// ExpirePendingActions checks.
            /// </summary>
            public TimerInfo TimerInfo;
            public CallBackActionEnded CallBack;
            /// <summary>
            /// Set for a blocking call and null for a callback; OnActionEnded uses this to choose
            /// between waking a waiter and calling back.
            /// </summary>
            public ManualResetEvent Ended;
            /// <summary>
            /// Written by OnActionEnded before Ended is set, so the woken waiter reads it; stays
            /// null when ClearCommandExecuter releases the waiter.
            /// </summary>
            public ActionEventArgs Result;
        }

        /// <summary>
        /// Only builds the monitor and the response object and subscribes to action ends; nothing
        /// is opened or contacted until Init.
        /// </summary>
        public WCFCommandExecuter(string ownerName, Binding binding, EndpointAddress endpointAddress, string responseServiceAddress)
        {
            _ownerName = ownerName;
            _binding = binding;
            _endpointAddress = endpointAddress;
            _responseServiceAddress = responseServiceAddress;
            _serviceMonitor = new ServiceMonitor(ownerName, binding, endpointAddress);
            _serviceActionResponse = new ServiceActionResponse(ownerName);
            _serviceActionResponse.OnActionEnded += OnActionEnded;
        }

        #region IInterceptor Members

        /// <summary>
        /// Runs on the caller's thread for every proxy call. A contract call blocks until the
        /// service reports the end or MethodTimeOut passes, while an "AsyncX" call returns as soon
        /// as the send returns.
        /// </summary>
        public void Intercept(IInvocation invocation)
        {
            _logger.EnterFunction(_ownerName);
            try
            {
                CallBackActionEnded callBack;
                bool isAsync;
                MethodInfo wcfMethod = GetWcfMethod(invocation, out callBack, out isAsync);
                // For an "AsyncX" call the last argument is the callback, which is not a contract
                // argument, so it is dropped: (a, b, cb) becomes (a, b).
                object[] arguments = isAsync
                    ? invocation.Arguments.Take(invocation.Arguments.Length - 1).ToArray()
                    : invocation.Arguments;

                // Overdue callbacks are reported here, so a callback whose end never comes gets
                // its time-out error only when a later call passes through.
                ExpirePendingActions();

                Guid actionId = Guid.NewGuid();
                PendingAction pendingAction = null;
                // Registered before sending, so an end that arrives before the call returns is
                // not missed. An asynchronous call without a callback is not followed.
                if (!isAsync || callBack != null)
                {
                    pendingAction = RegisterPendingAction(actionId, wcfMethod.Name, callBack, isAsync);
                }

                object returnValue;
                try
                {
                    returnValue = Send(actionId, wcfMethod, arguments);
                }
                catch
                {
                    // A failed send leaves nothing to wait for, so its entry is removed before the
                    // error goes on.
                    RemovePendingAction(actionId);
                    throw;
                }

                // A blocking call returns the OutputArgs of the end report and discards Send's own
                // return value; an asynchronous call returns what the send itself returned.
                invocation.ReturnValue = isAsync
                    ? ToReturnValue(invocation.Method.ReturnType, returnValue)
                    : ToReturnValue(invocation.Method.ReturnType, WaitForActionEnd(actionId, wcfMethod.Name, pendingAction));
            }
            finally
            {
                _logger.ExitFunction(_ownerName);
            }
        }

        #endregion

        /// <summary>
        /// Entries are copied out under the lock and released after it, so waiters wake without the
        /// lock being held.
        /// </summary>
        public void ClearCommandExecuter()
        {
            List<PendingAction> clearedActions;
            lock (_pendingLock)
            {
                clearedActions = _pendingActions.Values.ToList();
                _pendingActions.Clear();
            }

            // Waiting calls are released without a result and fail; callbacks are dropped.
            foreach (var pendingAction in clearedActions.Where(a => a.Ended != null))
            {
                pendingAction.Ended.Set();
            }
        }

        #region Private Methods

        /// <summary>
        /// A method of the WCF contract is sent as it is; "AsyncX" whose last parameter is a
        /// CallBackActionEnded is sent as the contract's X with the other arguments.
        /// </summary>
        private static MethodInfo GetWcfMethod(IInvocation invocation, out CallBackActionEnded callBack, out bool isAsync)
        {
            MethodInfo method = invocation.Method;
            callBack = null;
            isAsync = false;

            // The declaring type must be the contract itself or a type the contract derives from
            // or implements, and the method must carry OperationContract itself; such a call is
            // sent unchanged even if its name starts with Async.
            if (method.DeclaringType.IsAssignableFrom(typeof(TWcfContract)) && method.IsDefined(typeof(OperationContractAttribute), false))
            {
                return method;
            }

            ParameterInfo[] parameters = method.GetParameters();
            if (method.Name.StartsWith(AsyncMethodPrefix) && parameters.Length > 0 &&
                parameters[parameters.Length - 1].ParameterType == typeof(CallBackActionEnded))
            {
                // Example: "AsyncStart(int, string, CallBackActionEnded)" gives the name "Start"
                // and the types (int, string). The lookup tries TWcfContract and then its
                // interfaces, and the first match in that sequence wins.
                string wcfMethodName = method.Name.Substring(AsyncMethodPrefix.Length);
                Type[] wcfParameterTypes = parameters.Take(parameters.Length - 1).Select(p => p.ParameterType).ToArray();
                MethodInfo wcfMethod = new[] { typeof(TWcfContract) }.Concat(typeof(TWcfContract).GetInterfaces())
                    .Select(t => t.GetMethod(wcfMethodName, wcfParameterTypes))
                    .FirstOrDefault(m => m != null);
                if (wcfMethod != null)
                {
                    // The callback may be null; Intercept then sends the call without following
                    // its end.
                    callBack = invocation.Arguments[parameters.Length - 1] as CallBackActionEnded;
                    isAsync = true;
                    return wcfMethod;
                }
            }

            // Reached for a method that fits neither form, or for an "AsyncX" whose X with those
            // parameter types is not found.
            string message = string.Format("The method {0} is not an operation of the contract {1}", method.Name, typeof(TWcfContract).Name);
            Trace.TraceError(message);
            throw new CommandExecutorException(message, CommandExecutorFaultCauses.MethodNotImplemented);
        }

        /// <summary>
        /// The deadline is now plus MethodTimeOut, in UTC ticks; Dictionary.Add throws
        /// ArgumentException if the id is already present.
        /// </summary>
        private PendingAction RegisterPendingAction(Guid actionId, string methodName, CallBackActionEnded callBack, bool isAsync)
        {
            var pendingAction = new PendingAction
            {
                TimerInfo = new TimerInfo
                {
                    ActionId = actionId,
                    MethodName = methodName,
                    TimeOutTime = DateTime.UtcNow.Add(MethodTimeOut).Ticks
                },
                CallBack = callBack,
                Ended = isAsync ? null : new ManualResetEvent(false)
            };

            lock (_pendingLock)
            {
                _pendingActions.Add(actionId, pendingAction);
            }
            return pendingAction;
        }

        /// <summary>
        /// Returns false when OnActionEnded, an expiry or ClearCommandExecuter already took the
        /// entry; the callers ignore the result.
        /// </summary>
        private bool RemovePendingAction(Guid actionId)
        {
            lock (_pendingLock)
            {
                return _pendingActions.Remove(actionId);
            }
        }

        /// <summary>
        /// Callbacks whose end did not arrive within the method time out get a time out error.
        /// </summary>
        private void ExpirePendingActions()
        {
            List<PendingAction> expiredActions;
            long now = DateTime.UtcNow.Ticks;
            lock (_pendingLock)
            {
                // Only callback entries are checked here; blocking calls enforce the same limit in
                // WaitForActionEnd. An entry made at tick T expires once now exceeds T +
                // 6,000,000,000.
                expiredActions = _pendingActions.Values.Where(a => a.CallBack != null && a.TimerInfo.TimeOutTime < now).ToList();
                foreach (var expiredAction in expiredActions)
                {
                    _pendingActions.Remove(expiredAction.TimerInfo.ActionId);
                }
            }

            // Callbacks run after the lock is released, so other threads are not kept waiting on
            // _pendingLock while they run.
            foreach (var expiredAction in expiredActions)
            {
                string message = string.Format(Messages.MethodEndedAfterTimeOut, expiredAction.TimerInfo.MethodName, MethodTimeOut);
                Trace.TraceError(message);
                expiredAction.CallBack(this, new ActionEventArgs(expiredAction.TimerInfo.ActionId,
                    new CommandExecutorException(message, CommandExecutorFaultCauses.CommunicationFaulted)));
            }
        }

        /// <summary>
        /// Sends one call on a new channel, with the action id in the message header. A fault the
        /// service returns is a service error; any other failure means the command could not be
        /// sent, and the listener is told.
        /// </summary>
        private object Send(Guid actionId, MethodInfo wcfMethod, object[] arguments)
        {
            // This check sits before the try, so a refused request never reaches TryEndRequest in
            // the finally; only a request that was begun is ended.
            if (!_serviceMonitor.TryBeginRequest())
            {
                string message = string.Format("Can't send the method {0}, the service {1} is flagged as down.", wcfMethod.Name, _endpointAddress);
                Trace.TraceError(message);
                throw new CommandExecutorException(message, CommandExecutorFaultCauses.ServicaUnavailable);
            }

            try
            {
                _logger.WriteLine(_ownerName, string.Format("Sending method {0} with action id {1}", wcfMethod.Name, actionId));
                // A new channel is built for each call and disposed when the call returns or
                // throws.
                using (var proxy = new ManagedProxy<TWcfContract>(_binding, _endpointAddress, _ownerName))
                {
                    // Set just before Invoke so that the outgoing message of this call carries
                    // this action id.
                    MessageInspector.CurrentActionId = actionId;
                    return wcfMethod.Invoke(proxy.ManagedProxyChannel, arguments);
                }
            }
            catch (Exception exception)
            {
                // MethodInfo.Invoke wraps whatever the channel throws in
                // TargetInvocationException, so the inner exception is the one that gets
                // classified.
                Exception error = exception is TargetInvocationException && exception.InnerException != null
                    ? exception.InnerException
                    : exception;
                throw CreateSendException(wcfMethod.Name, error);
            }
            finally
            {
                _serviceMonitor.TryEndRequest();
            }
        }

        private CommandExecutorException CreateSendException(string methodName, Exception error)
        {
            // The typed fault is tested first because FaultException<ExceptionDetail> is also a
            // FaultException; in the other order, the detail's type and message would be lost.
            var faultException = error as FaultException<ExceptionDetail>;
            if (faultException != null)
            {
                return new CommandExecutorException(string.Format(Messages.ExceptionThrownFromService, faultException.Detail.Type, faultException.Detail.Message),
                    CommandExecutorFaultCauses.ServiceLogicFaulted, error);
            }
            if (error is FaultException)
            {
                return new CommandExecutorException(string.Format(Messages.ExceptionThrownFromService, error.GetType().Name, error.Message),
                    CommandExecutorFaultCauses.ServiceLogicFaulted, error);
            }

            // Anything that is not a fault means the call did not get through. The listener is
            // told, and a failure inside the listener is only traced, so the send error is still
            // the one returned.
            string message = string.Format(Messages.CommunicationFault, methodName, _endpointAddress);
            Trace.TraceError("{0} Exception {1}", message, error);
            try
            {
                if (_listener != null)
                {
                    _listener.OnCommandUnavailable(this);
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError("An error occurred while notifying that a command is unavailable - {0}", ex);
            }
            return new CommandExecutorException(message, CommandExecutorFaultCauses.CommunicationFaulted, error);
        }

        private object WaitForActionEnd(Guid actionId, string methodName, PendingAction pendingAction)
        {
            // On a timeout the entry is removed, so an end that arrives later is only logged by
            // OnActionEnded as not awaited.
            if (!pendingAction.Ended.WaitOne(MethodTimeOut))
            {
                RemovePendingAction(actionId);
                string timeOutMessage = string.Format(Messages.MethodEndedAfterTimeOut, methodName, MethodTimeOut);
                Trace.TraceError(timeOutMessage);
                throw new CommandExecutorException(timeOutMessage, CommandExecutorFaultCauses.CommunicationFaulted);
            }

            ActionEventArgs result = pendingAction.Result;
            if (result == null)
            {
                // Released by ClearCommandExecuter before the end arrived.
                throw new CommandExecutorException(string.Format(Messages.CommunicationFault, methodName, _endpointAddress),
                    CommandExecutorFaultCauses.CommunicationFaulted);
            }
            if (result.Error != null)
            {
                // The message names the inner error when there is one, while the whole reported
                // error is kept as the inner exception.
                Exception serviceError = result.Error.InnerException ?? result.Error;
                throw new CommandExecutorException(string.Format(Messages.ExceptionThrownFromService, serviceError.GetType().Name, serviceError.Message),
                    CommandExecutorFaultCauses.ServiceLogicFaulted, result.Error);
            }
            return result.OutputArgs;
        }

        /// <summary>
        /// A void method gives null. A null result for a value type gives that type's default, e.g.
        /// 0 for int or false for bool, so the proxy gets a value of the declared type.
        /// </summary>
        private static object ToReturnValue(Type returnType, object value)
        {
            if (returnType == typeof(void))
            {
                return null;
            }
            if (value == null && returnType.IsValueType)
            {
                return Activator.CreateInstance(returnType);
            }
            return value;
        }

        /// <summary>
        /// Raised by the hosted ServiceActionResponse when the service reports an action's end.
        /// </summary>
        private void OnActionEnded(object sender, ActionEventArgs e)
        {
            PendingAction pendingAction;
            lock (_pendingLock)
            {
                // An id that is not found was already timed out, failed, cleared or expired, or
                // was sent asynchronously without a callback; its end is only logged.
                if (!_pendingActions.TryGetValue(e.ActionId, out pendingAction))
                {
                    _logger.WriteLine(_ownerName, string.Format("The end of action {0} was not awaited", e.ActionId));
                    return;
                }
                _pendingActions.Remove(e.ActionId);
            }

            // The entry was removed under the lock, so only this thread handles it; the waking and
            // the callback happen outside the lock.
            if (pendingAction.Ended != null)
            {
                pendingAction.Result = e;
                pendingAction.Ended.Set();
            }
            else
            {
                pendingAction.CallBack(this, e);
            }
        }

        /// <summary>
        /// Hosts the response service on this executer's binding, with the infrastructure's
        /// behaviours, at the response address the remote service reports to.
        /// </summary>
        private void OpenResponseService()
        {
            // The endpoint and description behaviours are added before Open, because a WCF host's
            // description cannot be changed once the host is open.
            _responseHost = new ServiceHost(_serviceActionResponse);
            var endpoint = _responseHost.AddServiceEndpoint(typeof(IServiceActionResponse), _binding, _responseServiceAddress);
            endpoint.Behaviors.Add(new EndPoinBehavior(_ownerName, CommunicationDirection.Incomming));
            endpoint.Contract.Behaviors.Add(new ContractBehavior(_ownerName));
            _responseHost.Description.Behaviors.Add(new ServiceBehavior(_ownerName));
            _responseHost.Open();
            _logger.WriteLine(_ownerName, string.Format("The response service was opened at {0}", _responseServiceAddress));
        }

        private void CloseResponseService()
        {
            if (_responseHost == null)
            {
                return;
            }
            try
            {
                // Close throws on a faulted host, and Abort then tears it down; _responseHost is
                // cleared either way, so a second call does nothing.
                _responseHost.Close();
            }
            catch (Exception ex)
            {
                Trace.TraceError("The response service didn't close gracefully Exception {0}", ex);
                _responseHost.Abort();
            }
            _responseHost = null;
        }

        #endregion

        #region IServiceConnectivityTracker Members

        public void Init(IServiceConnectivityTrackerListener serviceConnectivityTrackerListener)
        {
            _listener = serviceConnectivityTrackerListener;
            // If the host cannot open, the exception leaves Init before the monitor is
            // initialized.
            OpenResponseService();
            // The listener must be set first, because the monitor reports its initialization
            // through it.
            _serviceMonitor.Init(this);
        }

        /// <summary>
        /// This member and the ones below forward to the ServiceMonitor, which holds the connection
        /// state; InformServiceUp also writes a log line.
        /// </summary>
        public void BeginCommunication(bool enablePolling, double pollingInterval)
        {
            _serviceMonitor.StartCommunication(enablePolling, pollingInterval);
        }

        public void EndCommunication()
        {
            _serviceMonitor.StopCommunication();
        }

        public void ApproveConnected()
        {
            _serviceMonitor.ConfirmConnect();
        }

        public void ApproveDisconnected()
        {
            _serviceMonitor.ConfirmDisconnect();
        }

        public void StartTrackingServiceConnectivity()
        {
            _serviceMonitor.StartMonitorService();
        }

        public void StopTrackingServiceConnectivity()
        {
            _serviceMonitor.StopMonitorService();
        }

        public void InformServiceDown()
        {
            _serviceMonitor.InformServiceDown();
        }

        public void InformServiceUp()
        {
            _serviceMonitor.InformServiceUp();
            _logger.WriteLine(_ownerName, Messages.ServiceIaAlive);
        }

        public bool IsServiceAlive
        {
            get { return _serviceMonitor.IsServiceAlive; }
        }

        public bool PollingEnabled
        {
            get { return _serviceMonitor.PollingEnabled; }
        }

        public double PollingInterval
        {
            get { return _serviceMonitor.PollingInterval; }
        }

        public bool IsInitialized
        {
            get { return _serviceMonitor.IsInitialized; }
        }

        public int PendingRequestCount
        {
            get { return _serviceMonitor.PendingRequestCount; }
        }

        #endregion

        #region IServiceMonitorListener Members

        /// <summary>
        /// Monitor events are passed on with this executer as the tracker; without a listener they
        /// are dropped.
        /// </summary>
        public void NotifyServiceMonitorInitialized()
        {
            if (_listener != null)
            {
                _listener.OnServiceTrackerInitialized(this);
            }
        }

        public void NotifyServiceMonitorTerminated()
        {
            if (_listener != null)
            {
                _listener.OnServiceTrackerTerminated(this);
            }
        }

        public void NotifyPollingFailure()
        {
            if (_listener != null)
            {
                _listener.OnPollingFailure(this);
            }
        }

        public IServiceMonitor ServiceMonitor
        {
            get { return _serviceMonitor; }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Waiting calls are released first, so they fail with a communication error instead of
        /// blocking through disposal. The handler is detached before the response object is
        /// disposed, and _disposed turns a repeat call into a no-op.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    ClearCommandExecuter();
                    _serviceMonitor.Dispose();
                    CloseResponseService();
                    _serviceActionResponse.OnActionEnded -= OnActionEnded;
                    _serviceActionResponse.Dispose();
                }
            }
            _disposed = true;
        }

        #endregion
    }
}
