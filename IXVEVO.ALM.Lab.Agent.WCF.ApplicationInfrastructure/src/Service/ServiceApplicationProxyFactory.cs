/*
 * Builds Castle dynamic proxies for a WCF service so that each call on the proxy goes through a
 * WCFCommandReceiver interceptor, and the proxy also implements IBaseWCFService for connection
 * calls. One overload subclasses an implementation type; the other wraps an existing target behind
 * an interface. Both build the receiver from the testing-tool binding and the given response
 * address, create the proxy, and then call Init with the listener. On any failure they dispose the
 * new receiver and throw ProxyCreationException. The factory keeps only the last receiver it
 * created, and ClearProxy and Dispose act on that one.
 */
using System;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;

using Castle.DynamicProxy;
using Castle.DynamicProxy.Generators;

using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;

using IXVEVO.ALM.Lab.Agent.WCF.Common.Attributes;
using IXVEVO.ALM.Lab.Agent.WCF.Common.Configuration;
using IXVEVO.ALM.Lab.Agent.WCF.Common.Exceptions;
using IXVEVO.ALM.Lab.Agent.WCF.Common.GeneralUtilities;

using IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolCommunicationAPI;

namespace IXVEVO.ALM.Lab.Agent.WCF.ApplicationInfrastructure.Service
{
	public class ServiceApplicationProxyFactory : IDisposable
	{
		/// <summary>
		/// Every CreateProxy call overwrites this field, failed calls included, so a receiver from
		/// an earlier call can no longer be reached through this factory.
		/// </summary>
		private WCFCommandReceiver _wcfCommandReceiver;
		private bool _disposed;

		public object CreateProxy(string ownerName, IClientConnectivityTrackerListener listener, object[] proxyCtorArgument, string responeServiceAddress, Type wcfServiceInterafce, Type wcfServiceImplementation, SynchronizationContext synchronizationContext = null)
		{
			// The local copy tells the catch block whether this call constructed a receiver. If
			// the constructor threw, the field may still hold an earlier call's receiver, and that
			// one must not be disposed here.
			WCFCommandReceiver createdReceiver = null;
			try
			{
				Binding binding = ConfigurationUtilities.TestingToolBinding;
				var endpointAddress = new EndpointAddress(responeServiceAddress);
				_wcfCommandReceiver = createdReceiver = new WCFCommandReceiver(ownerName, binding, endpointAddress, synchronizationContext);
				var invocationHandler = new IInterceptor[] {_wcfCommandReceiver};
				var additionalInterfacesToProxy = new[] {typeof(IBaseWCFService)};

				ProxyGenerator gen = ProxyGeneratorProvider.GetProxyGenerator();

				// Class proxy: the implementation type is subclassed and constructed with
				// proxyCtorArgument, and its virtual members are routed to the receiver.
				object proxy = gen.CreateClassProxy(wcfServiceImplementation, additionalInterfacesToProxy, ProxyGenerationOptions.Default, proxyCtorArgument, invocationHandler);
				LoggerProvider.Logger.WriteLine(ownerName, string.Format("A service dynamic proxy was created with the implementation type {0}", wcfServiceImplementation.Name));
				// Init runs only after the proxy was created, so a failed creation never wires the
				// listener to the receiver's client monitor.
				_wcfCommandReceiver.Init(listener);
				return proxy;
			}
			catch (Exception e)
			{
				Trace.TraceError("Failed to create ServiceApplicationProxy Exception - {0}", e);
				if (createdReceiver != null)
				{
					// At this point the field and createdReceiver are the same object, so only the
					// receiver built by this call is disposed.
					DisposeCommandReciever();
				}
				throw new ProxyCreationException("Failed to create ServiceApplicationProxy", e);
			}
		}

		private void DisposeCommandReciever()
		{
			if (_wcfCommandReceiver != null)
			{
				_wcfCommandReceiver.Dispose();
				LoggerProvider.Logger.WriteLine("Disposing command receiver");
			}
		}

		public object CreateProxy(string ownerName, IClientConnectivityTrackerListener listener, string responeServiceAddress, object target, Type wcfServiceInterafce, SynchronizationContext synchronizationContext = null)
		{
			WCFCommandReceiver createdReceiver = null;
			try
			{
				Binding binding = ConfigurationUtilities.TestingToolBinding;
				var endpointAddress = new EndpointAddress(responeServiceAddress);
				_wcfCommandReceiver = createdReceiver = new WCFCommandReceiver(ownerName, binding, endpointAddress, synchronizationContext);
				var invocationHandler = new IInterceptor[] {_wcfCommandReceiver};
				var additionalInterfacesToProxy = new[] {typeof(IBaseWCFService)};

				// Stops Castle from copying ServiceContractAttribute from the interface onto the
				// generated proxy type. The registration is global to Castle and is repeated on
				// every call.
				AttributesToAvoidReplicating.Add<ServiceContractAttribute>();

				ProxyGenerator gen = ProxyGeneratorProvider.GetProxyGenerator();

				// Interface proxy with target: each call reaches the receiver, which later
				// proceeds to the given target object.
				object proxy = gen.CreateInterfaceProxyWithTarget(wcfServiceInterafce, additionalInterfacesToProxy, target, invocationHandler);
				LoggerProvider.Logger.WriteLine(ownerName, string.Format("A service dynamic proxy was created with the interface type {0}", wcfServiceInterafce.Name));
				_wcfCommandReceiver.Init(listener);
				return proxy;
			}
			catch (Exception e)
			{
				Trace.TraceError("Failed to create ServiceApplicationProxy Exception - {0}", e);
				if (createdReceiver != null)
				{
					DisposeCommandReciever();
				}
				throw new ProxyCreationException("Failed to create ServiceApplicationProxy", e);
			}
		}

		/// <summary>
		/// Requires an earlier CreateProxy call, because the field is null until then.
		/// </summary>
		public void ClearProxy()
		{
			_wcfCommandReceiver.ClearCommandReceiver();
		}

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
			// Only the most recently created receiver is disposed, and a second Dispose does
			// nothing.
			if (!_disposed)
			{
				if (disposing && _wcfCommandReceiver != null)
				{
					_wcfCommandReceiver.Dispose();
				}
			}
			_disposed = true;
		}

		#endregion

	}
}
