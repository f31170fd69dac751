/*
 * Intercepts calls on a service proxy and splits them into two kinds. Calls declared on
 * IBaseWCFService are dispatched by reflection to this class's own methods, which forward
 * connection events to a ClientMonitor. Any other call starts the target method on an
 * AsyncExecuter, bracketed by the monitor's TryBeginReply and TryEndReply. When an executer ends,
 * OnActionEnded removes it, turns any error into a ServiceLogicException, and reports the result
 * to the endpoint given at construction through a new IServiceActionResponse channel. The monitor
 * reports connectivity back through the Notify methods, which forward to the listener set in Init.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;

using Castle.DynamicProxy;

using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;

using IXVEVO.ALM.Lab.Agent.WCF.Common;
using IXVEVO.ALM.Lab.Agent.WCF.Common.AsyncExecution;
using IXVEVO.ALM.Lab.Agent.WCF.Common.Attributes;
using IXVEVO.ALM.Lab.Agent.WCF.Common.Configuration;
using IXVEVO.ALM.Lab.Agent.WCF.Common.Events;
using IXVEVO.ALM.Lab.Agent.WCF.Common.Exceptions;
using IXVEVO.ALM.Lab.Agent.WCF.WCFClientInfrastructure;
using IXVEVO.ALM.Lab.Agent.WCF.WCFInfrastructure.Inspectors;

using IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolCommunicationAPI;

namespace IXVEVO.ALM.Lab.Agent.WCF.ApplicationInfrastructure.Service
{
	internal class WCFCommandReceiver : IInterceptor, IClientMonitorListener, IClientConnectivityTracker, IBaseWCFService, IDisposable
	{
		private static readonly IExecutionAgentLogger _logger = LoggerProvider.Logger;
		/// <summary>
		/// This lock is static, so every receiver in the process shares it: starting an executer
		/// and handling any executer's completion are serialized across all receivers.
		/// </summary>
		private static readonly object _locker = new object();
		/// <summary>
		/// Holds executers started by InvokeAsync that have not ended yet. An entry leaves the list
		/// when it completes, or when ClearCommandReceiver or Dispose runs.
		/// </summary>
		private readonly List<AsyncExecuter> _asyncExecuterList = new List<AsyncExecuter>();

		private readonly Binding _binding;
		private readonly EndpointAddress _endpointAddress;

		private bool _disposed;

		private readonly string _ownerName;
		/// <summary>
		/// The context the proxy was created with. It is used only for methods or classes whose
		/// attribute asks for it; when it is null, such methods run on a worker thread.
		/// </summary>
		private SynchronizationContext _synchronizationContext;

		private IClientMonitor _clientMonitor;
		private IClientConnectivityTrackerListener _clientConnectivityTrackerListener;

		public WCFCommandReceiver(string ownerName, Binding binding, EndpointAddress endpointAddress,
		                          SynchronizationContext synchronizationContext)
		{
			_binding = binding;
			_endpointAddress = endpointAddress;
			_ownerName = ownerName;
			_synchronizationContext = synchronizationContext;
			_clientMonitor = new ClientMonitor(ownerName);
		}

		#region IInterceptor Members

		/// <summary>
		/// Used to intercept the mehthod provided by the service.
		/// </summary>
		/// <param name="invocation">An <see cref="IInvocation"/> object that represents expression being intercepted.</param>
		public void Intercept(IInvocation invocation)
		{
			_logger.EnterFunction(_ownerName);

			// Stays empty for base-interface calls, so the failure handler appends no action id
			// for them.
			Guid actionId = Guid.Empty;
			try
			{
				if (IsMethodPartOfBaseServiceInterface(invocation))
				{
					InvokeBaseServiceInterfaceMethod(invocation);
				}
				else
				{
					// The action id is read on the calling thread, before the work is handed to an
					// executer.
					actionId = MessageInspector.CurrentActionId;
					InvokeMethodAsync(actionId, invocation);
				}
			}
			catch (Exception ex)
			{
				// Every failure, base-interface calls included, leaves Intercept as a
				// CommandRecieverException.
				HandleCommandReceiverException(ex, actionId, invocation);
			}
			finally
			{
				_logger.ExitFunction(_ownerName);
			}
		}

		#endregion

		/// <summary>
		/// Disposes all pending executers and empties the list; the factory's ClearProxy reaches
		/// the receiver through this method.
		/// </summary>
		public void ClearCommandReceiver()
		{
			foreach (var asynExecuter in _asyncExecuterList)
				asynExecuter.Dispose();

			_asyncExecuterList.Clear();
		}

		#region Private Methods

		/// <summary>
		/// Invoking the method which is part of the Base Service contract.
		/// </summary>
		/// <param name="invocation">Current invocation of method.</param>
		private void InvokeBaseServiceInterfaceMethod(IInvocation invocation)
		{
			try
			{
				// InvokeMember finds the method by name among the public and non-public instance
				// methods declared on this class only, and binds the call's arguments to it. For
				// example, a proxied IsServiceAlive call runs IsServiceAlive below. Exceptions
				// thrown by that method arrive wrapped in TargetInvocationException.
				invocation.ReturnValue = GetType().InvokeMember(invocation.Method.Name,
				                                                BindingFlags.DeclaredOnly | BindingFlags.Instance |
				                                                BindingFlags.Public | BindingFlags.NonPublic |
				                                                BindingFlags.InvokeMethod, null, this, invocation.Arguments);
			}
			catch
			{
				string message = string.Format("Failed to Execute {0} method", invocation.Method.Name);
				Trace.TraceError(message);
				// The rethrow keeps the exception for Intercept's handler, which wraps it.
				throw;
			}
		}

		/// <summary>
		/// Handles exceptions that are thrown when calling the service.
		/// </summary>
		/// <param name="ex">Exception that was thrown.</param>
		/// <param name="actionId">Action id that was sent to service.</param>
		/// <param name="invocation">Expression invocation.</param>
		private void HandleCommandReceiverException(Exception ex, Guid actionId, IInvocation invocation)
		{
			// If the invocation or its Method is null, the message names no method.
			string methodName = invocation != null && invocation.Method != null ? invocation.Method.Name : String.Empty;

			string exceptionMessage = string.Format("Failed to receive wcf contract method: {0}", methodName);

			var commandRecieverException = new CommandRecieverException(exceptionMessage, ex);

			// This runs for every failure, whether or not TryBeginReply succeeded for this call.
			_clientMonitor.TryEndReply();

			if (!actionId.Equals(Guid.Empty))
			{
				// The action id goes only into the traced text; the exception thrown below was
				// built with the shorter message.
				exceptionMessage += string.Format(" (action id: {0})", actionId);
			}
			Trace.TraceError(string.Format("{0}. Exception {1}", exceptionMessage, ex));
			throw commandRecieverException;
		}

		/// <summary>
		/// Checks if the invocation method is part of the base service interface
		/// </summary>
		/// <param name="invocation">Expression method invocation.</param>
		/// <returns>True if the methods is part of IServiceApplication proxy. False otherwise.</returns>
		private static bool IsMethodPartOfBaseServiceInterface(IInvocation invocation)
		{
			// Only the simple type name is compared, so a method declared on any type named
			// IBaseWCFService matches, whatever its namespace.
			return invocation.Method.DeclaringType.Name.Equals(typeof (IBaseWCFService).Name);
		}

		/// <summary>
		/// Returns the synchronization context (if any) of the method or class
		/// </summary>
		/// <param name="invocation">Invocation</param>
		/// <returns>The synchronization context (if any)</returns>
		private SynchronizationContext GetSynchronizationContext(IInvocation invocation)
		{
			try
			{
				// Class-level attributes are read from the target type, inherited ones included.
				object[] attrs = invocation.TargetType.GetCustomAttributes(true);
				object methodAttribute = null;
				object classAttribute = null;

				if (attrs.Length > 0)
				{
					// GetType().Equals is an exact match, so a subclass of
					// TestingToolSynchronizationContextAttribute is not recognized.
					classAttribute = attrs.FirstOrDefault(a => a.GetType().Equals(typeof (TestingToolSynchronizationContextAttribute)));
				}

				// Method-level attributes come from the target's implementing method, not from the
				// interface method.
				attrs = invocation.MethodInvocationTarget.GetCustomAttributes(true);

				if (attrs.Length > 0)
				{
					methodAttribute = attrs.FirstOrDefault(a => a.GetType().Equals(typeof (TestingToolSynchronizationContextAttribute)));
				}

				return GetSynchronizationContextFromAttribute(methodAttribute, classAttribute, invocation.Method.Name,
				                                              invocation.MethodInvocationTarget.Name);
			}
			catch (Exception)
			{
				// Any reflection failure falls back to null, so the method runs on a worker
				// thread.
				Trace.TraceError("Failed to locate synchronization context attribute");
				return null;
			}
		}

		/// <summary>
		/// A method attribute takes precedence over a class attribute. Class true with no method
		/// attribute gives the captured context; class true with method false gives null; no
		/// attributes give null. When the attribute is true but no context was captured, a warning
		/// is traced and null is returned.
		/// </summary>
		private SynchronizationContext GetSynchronizationContextFromAttribute(object methodAttr, object classAttr, string methodName, string className)
		{
			if (methodAttr == null)
			{
				if (classAttr != null && (classAttr as TestingToolSynchronizationContextAttribute).IsSynchronizationContext)
				{
					if (_synchronizationContext == null)
					{
						Trace.TraceWarning("The TestingToolSynchronizationContextAttribute was set on the class {0} but the service was not created in a thread with SynchronizationContext. The method  {1} will be executed on a new worker thread", className, methodName);
					}
					return _synchronizationContext;
				}
				return null;
			}

			if ((methodAttr as TestingToolSynchronizationContextAttribute).IsSynchronizationContext)
			{
				if (_synchronizationContext == null)
				{
					Trace.TraceWarning("The TestingToolSynchronizationContextAttribute was set on the method {0} but the service was not created in a thread with SynchronizationContext. The method will be executed on a new worker thread", methodName);
				}
				return _synchronizationContext;
			}
			return null;
		}

        /// <summary>
        /// EndInvoke runs as soon as InvokeAsync returns, after the executer has started. If
        /// BeginInvoke throws, nothing is started.
        /// </summary>
        private void InvokeMethodAsync(Guid actionId, IInvocation invocation)
        {
            BeginInvoke();

            InvokeAsync(actionId, invocation);

            EndInvoke();
        }

        private void BeginInvoke()
        {
            // A false result means the monitor will not take another reply, so the target method
            // is not started.
            if (!_clientMonitor.TryBeginReply())
            {
              Trace.TraceError("Can't invoke service method, service is down.");
              throw new CallbackServiceUnavailableException("Can't invoke service method, service is down.");
            }
        }

        private void InvokeAsync(Guid actionId, IInvocation invocation)
        {
            // The context is resolved before the shared lock is taken, so attribute reflection
            // does not hold up other receivers.
            var synchronizationContext = GetSynchronizationContext(invocation);
            _logger.WriteLine(_ownerName, string.Format("begin async execution of method {0} with id {1}",
                                                        invocation.Method.Name, MessageInspector.CurrentActionId));

            // The shared lock is held while the executer is added and started. OnActionEnded takes
            // the same lock, so it cannot remove an executer before it has been added, even when
            // the executer ends at once on another thread.
            lock (_locker)
            {
                string printMessage = synchronizationContext != null
                                    ? string.Format("Invoking method {0} in synchronization context", invocation.Method.Name)
                                    : string.Format("Invoking method {0} in worker thread", invocation.Method.Name);

                _logger.WriteLine(printMessage);

                try
                {
                    // The proceed point is captured here: with Castle.Core 5 a Proceed called after
                    // Intercept has returned enters this interceptor again instead of the target.
                    var asyncExecuter = new AsyncExecuter(actionId, invocation.CaptureProceedInfo().Invoke, invocation, synchronizationContext,
                                                          invocation.Method.Name);
                    _asyncExecuterList.Add(asyncExecuter);
                    // The handler is subscribed before ExecuteAsynch, so a fast completion is not
                    // missed.
                    asyncExecuter.ActionEnded += OnActionEnded;
                    asyncExecuter.ExecuteAsynch();
                }
                catch (Exception e)
                {
                    Trace.TraceError(string.Format("Failed to invoke method {0}", invocation.Method.Name));
                    Exception filteredException = null;
                    // The original exception is kept as the inner exception only if it and every
                    // exception in its inner chain are serializable; otherwise
                    // MethodInvocationException has no inner exception.
                    if (IsExceptionSerializable(e))
                    {
                      filteredException = e;
                    }
                    

                    throw new MethodInvocationException(string.Format("Failed to invoke method {0}", invocation.Method.Name), filteredException);
                }
            }
        }

        private void EndInvoke()
        {
            // A false result makes the call fail even though the executer is already running, and
            // its completion is still reported through OnActionEnded.
            if (!_clientMonitor.TryEndReply())
            {
              Trace.TraceError("Method invoked, but callback service is down after the operation.");
              throw new CallbackServiceUnavailableException("Method invoked, but callback service is down after the operation.");
            }
        }

        /// <summary>
        /// Invoked when asynchronous operation has completed.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void OnActionEnded(object sender, ActionEventArgs e)
        {
            // The shared lock is held through release, error wrapping and the outgoing WCF call,
            // so other starts and completions wait for the send. An exception from the send leaves
            // this handler after the executer has been released.
            _logger.EnterFunction(_ownerName);

            lock (_locker)
            {
                if (sender is AsyncExecuter)
                {
                    var asyncExecuter = sender as AsyncExecuter;

                    ReleaseAsyncExecuter(asyncExecuter);

                    PrepairResponseArgs(e);

                    SendResponseMessgae(e.ActionId, e);
                }
            }

            _logger.ExitFunction(_ownerName);
        }

        /// <summary>
        /// Rewrites Error in place. For example, an error whose type lacks [Serializable] becomes a
        /// ServiceLogicException that carries only its Message text, while a serializable error
        /// becomes the inner exception. Null args or a null Error leave the arguments unchanged.
        /// </summary>
        private static void PrepairResponseArgs(ActionEventArgs actionEventArgs)
        {
            if (actionEventArgs != null && actionEventArgs.Error != null)
            {
                Trace.TraceError("An error occurred in the service logic Exception - {0}", actionEventArgs.Error);
                if (!IsExceptionSerializable(actionEventArgs.Error))
                {
                    actionEventArgs.Error = new ServiceLogicException(string.Format("An error occurred in the service logic Exception {0}", actionEventArgs.Error.Message));
                }
                else
                {
                    actionEventArgs.Error = new ServiceLogicException("An error occurred in the service logic", actionEventArgs.Error);
                }
            }
        }

        /// <summary>
        /// Respond service action as ended
        /// </summary>
        /// <param name="actionEventArgs">The arguments of the event.</param>
        private void SendResponseMessgae(Guid actionId, ActionEventArgs actionEventArgs)
        {
            // Each response opens a new channel, and the using block closes it whether the call
            // succeeds or fails.
            using (var channel = new ManagedProxy<IServiceActionResponse>(_binding, _endpointAddress, _ownerName))
            {
                try
                {
                    _logger.WriteLine(_ownerName, string.Format("Action with id {0} has ended", actionId));
                    // The action id is set right before the outgoing call, so the inspector holds
                    // this action's id at that moment rather than a value left by another call.
                    MessageInspector.CurrentActionId = actionId;
                    channel.ManagedProxyChannel.ActionEnded(actionEventArgs);
                }
                catch(CommunicationException)
                {
                    // The listener is set by Init, which the factory calls before it returns the
                    // proxy.
                    _clientConnectivityTrackerListener.OnCallbackUnavailable(this);
                    throw;
                }
                catch (Exception ex)
                {
                    // When the inner exception is a FileNotFoundException and an error is being
                    // reported, the error is replaced by a message-only ServiceLogicException and
                    // the response is sent again. The original exception is still rethrown
                    // afterwards, even if the resend succeeded.
                    if (ex.InnerException is FileNotFoundException &&
                        actionEventArgs.Error != null)
                    {
                        actionEventArgs.Error = new ServiceLogicException(string.Format("An error occurred in the service logic Exception {0}", actionEventArgs.Error.Message));
                        SendResponseMessgae(actionId, actionEventArgs);
                    }
                    Trace.TraceError("Failed to send action ended response Exception {0}", ex);
                    throw;
                }

            }
        }
        /// <summary>
        /// Recursive method that chekcs if the exception is serializable.
        /// Method checks if an exception has serializable attribute and if not it returns false.
        /// Method also checks recursive all the inner exception of the exception if any.
        /// </summary>
        /// <param name="error">Exception to check.</param>
        /// <returns>True if all exception are serializable. False otherwise.</returns>
        private static bool IsExceptionSerializable(Exception error)
        {
            // Reaching null ends the chain as serializable. For example, a serializable exception
            // whose inner exception lacks [Serializable] returns false at the second level.
            if (error == null)
            {
                return true;
            }
            // Type.IsSerializable reflects the [Serializable] attribute on the exception's own
            // type. Only the single InnerException chain is followed.
            if (!error.GetType().IsSerializable)
            {
                Trace.TraceError("{0} is not Serializable ", error.GetType().FullName, error);
                return false;
            }
            return IsExceptionSerializable(error.InnerException);
        }

        /// <summary>
        /// Releases the async invocation.
        /// </summary>
        /// <param name="asyncExecuter">Async executer object to be released.</param>
        private void ReleaseAsyncExecuter(AsyncExecuter asyncExecuter)
        {
            // The caller holds the shared lock. Unsubscribing first stops a disposed executer from
            // calling back into this receiver.
            asyncExecuter.ActionEnded -= OnActionEnded;
            if (_asyncExecuterList.Contains(asyncExecuter))
            {
                _asyncExecuterList.Remove(asyncExecuter);
            }
            asyncExecuter.Dispose();
            _logger.WriteLine("Disposing AsyncExecuter");
        }
        #endregion

        #region IClientMonitorListener Implementaion

        /// <summary>
        /// Stores the listener and registers this receiver with the monitor, which reports back
        /// through the Notify methods below. Until this runs, those methods do nothing because the
        /// listener is null.
        /// </summary>
        public void Init(IClientConnectivityTrackerListener clientConnectivityTrackerListener)
        {
            _clientConnectivityTrackerListener = clientConnectivityTrackerListener;
            _clientMonitor.Init(this);
        }

        /// <summary>
        /// The tracker methods from here on forward to the client monitor and do nothing when there
        /// is none.
        /// </summary>
        public void BeginCommunication(bool enableIdle, double idleInterval)
        {
            if (_clientMonitor != null)
            {
                _clientMonitor.StartCommunication(enableIdle, idleInterval);
            }
        }

        public void EndCommunication()
        {
            if (_clientMonitor != null)
            {
                _clientMonitor.StopCommunication();
            }
        }

        public void StartTrackingClientConnectivity()
        {
            if (_clientMonitor != null)
            {
                _clientMonitor.StartMonitorClient();
            }
        }

        public void StopTrackingClientConnectivity()
        {
            if (_clientMonitor != null)
            {
                _clientMonitor.StopMonitorClient();
            }
        }

        public void InformClientDown()
        {
            if (_clientMonitor != null)
            {
                _clientMonitor.InformClientDown();
            }
        }

        public void InformClientUp()
        {
            if (_clientMonitor != null)
            {
                _clientMonitor.InformClientUp();
            }
        }

        public bool IsClientAlive
        {
            get { return _clientMonitor != null && _clientMonitor.IsClientAlive; }
        }

        public bool IdleEnabled
        {
            get { return _clientMonitor != null && _clientMonitor.IdleEnabled; }
        }

        public double IdleInterval
        {
            // NaN stands for "no monitor" here, where the boolean properties report false and
            // PendingReplyCount reports zero.
            get { return _clientMonitor != null ? _clientMonitor.IdleInterval : double.NaN; }
        }

        public bool IsInitialized
        {
            get { return _clientMonitor != null && _clientMonitor.IsInitialized; }
        }

        public int PendingReplyCount
        {
            get { return _clientMonitor != null ? _clientMonitor.PendingReplyCount : 0; }
        }

        /// <summary>
        /// The monitor calls the Notify methods, and each one passes this receiver as the tracker
        /// to the matching listener callback.
        /// </summary>
        public void NotifyClientMonitorInitialized()
        {
            if (_clientConnectivityTrackerListener != null)
            {
                _clientConnectivityTrackerListener.OnClientTrackerInitialized(this);
            }
        }

        public void NotifyClientMonitorTerminated()
        {
            if (_clientConnectivityTrackerListener != null)
            {
                _clientConnectivityTrackerListener.OnClientTrackerTerminated(this);
            }
        }

        public void NotifyRemoteServiceBeginCommunication(bool pollingEnabled, double pollingInterval)
        {
            if (_clientConnectivityTrackerListener != null)
            {
                _clientConnectivityTrackerListener.OnRemoteServiceBeginCommunication(this, pollingEnabled, pollingInterval);
            }
        }

        public void NotifyRemoteServiceEndCommunication()
        {
            if (_clientConnectivityTrackerListener != null)
            {
                _clientConnectivityTrackerListener.OnRemoteServiceEndCommunication(this);
            }
        }

        public void NotifyRemoteServiceConnected()
        {
            if (_clientConnectivityTrackerListener != null)
            {
                _clientConnectivityTrackerListener.OnRemoteServiceConnected(this);
            }
        }

        public void NotifyRemoteServiceDisconnected()
        {
            if (_clientConnectivityTrackerListener != null)
            {
                _clientConnectivityTrackerListener.OnRemoteServiceDisconnected(this);
            }
        }

        public void NotifyIdleTimeout()
        {
            if (_clientConnectivityTrackerListener != null)
            {
                _clientConnectivityTrackerListener.OnClientIdleTimeout(this);
            }
        }

        public IClientMonitor ClientMonitor
        {
            get { return _clientMonitor; }
        }
        #endregion

        #region IBaseWCFService Implementaion

        /// <summary>
        /// The base-service methods are reached only through InvokeBaseServiceInterfaceMethod, by
        /// name. Each forwards to the monitor's matching Receive or IsAlive method and throws
        /// MethodInvocationException when there is no monitor.
        /// </summary>
        public void BeginConnection(bool pollingEnabled, double pollingInterval)
        {
            if (_clientMonitor == null)
            {
                Trace.TraceError("Failed to invoke the ReceiveBeginConnection method. Operation called before the Service was ready to process it.");
                throw new MethodInvocationException("Failed to invoke the ReceiveBeginConnection method. Operation called before the Service was ready to process it.");
            }

            _clientMonitor.ReceiveBeginConnection(pollingEnabled, pollingInterval);
        }

        public void IsServiceAlive()
        {
            if (_clientMonitor == null)
            {
                Trace.TraceError("Failed to invoke the IsAlive method. Operation called before the Service was ready to process it.");
                throw new MethodInvocationException("Failed to invoke the IsAlive method. Operation called before the Service was ready to process it.");
            }

            _clientMonitor.IsAlive();
        }

        public void EndConnection()
        {
            if (_clientMonitor == null)
            {
                Trace.TraceError("Failed to invoke the ReceiveEndConnection method. Operation called before the Service was ready to process it.");
                throw new MethodInvocationException("Failed to invoke the ReceiveEndConnection method. Operation called before the Service was ready to process it.");
            }

            _clientMonitor.ReceiveEndConnection();
        }

        public void Connected()
        {
            if (_clientMonitor == null)
            {
                Trace.TraceError("Failed to invoke the Connected method. Operation called before the Service was ready to process it.");
                throw new MethodInvocationException("Failed to invoke the ReceiveConnected method. Operation called before the Service was ready to process it.");
            }

            _clientMonitor.ReceiveConnected();
        }

        public void Disconnected()
        {
            if (_clientMonitor == null)
            {
                Trace.TraceError("Failed to invoke the Disconnected method. Operation called before the Service was ready to process it.");
                throw new MethodInvocationException("Failed to invoke the ReceiveDisconnected method. Operation called before the Service was ready to process it.");
            }

            _clientMonitor.ReceiveDisconnected();
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Public implementation of Dispose pattern callable by consumers.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
		/// Protected implementation of Dispose pattern.
		/// </summary>
        /// <param name="disposing"> true to release managed and unmanaged resources; false to release only unmanaged resources. </param>
		protected virtual void Dispose(bool disposing)
		{
			// Disposes the monitor and every pending executer the first time only; later calls
			// just set the flag again.
			if (!_disposed)
			{
				if (disposing)
				{
					if (_clientMonitor != null)
					{
						_clientMonitor.Dispose();
					}

					foreach (var asynExecuter in _asyncExecuterList)
						asynExecuter.Dispose();

					_asyncExecuterList.Clear();
				}
			}
			_disposed = true;
		}
		#endregion
	}
}
