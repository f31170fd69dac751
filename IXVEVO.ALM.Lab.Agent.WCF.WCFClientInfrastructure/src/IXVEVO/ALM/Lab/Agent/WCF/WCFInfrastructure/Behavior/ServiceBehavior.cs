/*
 * Registers itself as the error handler of each channel dispatcher when the host applies dispatch
 * behaviours. WCF then calls ProvideFault to shape the reply and HandleError to log the error.
 * Errors that are not faults go back as typed fault details, while existing FaultExceptions pass
 * through unchanged.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;

namespace IXVEVO.ALM.Lab.Agent.WCF.WCFInfrastructure.Behavior
{
    /// <summary>
    /// Logs every error a hosted service raises and returns it to the caller as a
    /// FaultException&lt;ExceptionDetail&gt; carrying the error's type and message.
    /// </summary>
    public class ServiceBehavior : IServiceBehavior, IErrorHandler
    {
        private readonly string _ownerName;

        public ServiceBehavior(string ownerName)
        {
            _ownerName = ownerName;
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            foreach (ChannelDispatcherBase channelDispatcher in serviceHostBase.ChannelDispatchers)
            {
                var dispatcher = channelDispatcher as ChannelDispatcher;
                // Only ChannelDispatcher has an ErrorHandlers list; other dispatcher kinds are
                // skipped.
                if (dispatcher != null)
                {
                    dispatcher.ErrorHandlers.Add(this);
                }
            }
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }

        public bool HandleError(Exception error)
        {
            Trace.TraceError("{0}: the service raised an error - {1}", _ownerName, error);
            // Returning false keeps WCF's default handling, which may abort the session and
            // instance context after the error.
            return false;
        }

        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            // A FaultException already describes its own fault, so the message WCF built for it is
            // kept.
            if (error is FaultException)
            {
                return;
            }
            // ExceptionDetail copies the error's type, message, stack trace and inner exception
            // chain into the fault sent to the caller.
            var faultException = new FaultException<ExceptionDetail>(new ExceptionDetail(error), error.Message);
            fault = Message.CreateMessage(version, faultException.CreateMessageFault(), faultException.Action);
        }
    }
}
