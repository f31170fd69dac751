using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

using IXVEVO.LT.Logger;
using IXVEVO.PC.ServiceModel.Configuration;
using IXVEVO.PC.ServiceModel.Errors;

namespace IXVEVO.PC.ServiceModel.Behaviors
{
    /// <summary>
    /// Indicates that the attributed class or interface will behave as a IErrorHandler
    /// Copied from http://msdn.microsoft.com/en-us/library/ms751512.aspx#gtsrv_clnterrhndlrexmpl_topic4
    /// </summary>
    public class ErrorHandlerBehaviorAttribute : Attribute, IServiceBehavior
    {
        private readonly ErrorsInterop _errorsInterop;
        protected Type ServiceType {get;set;}
        /// <summary>
        /// Once the extension file is found missing, this stays false for the life of the attribute
        /// instance, so a file added later is never picked up.
        /// </summary>
        private bool _enableExtention = true;

        public ErrorHandlerBehaviorAttribute(ErrorsInterop errorsInterop)
        {
            _errorsInterop = errorsInterop;
        }

        public ErrorHandlerBehaviorAttribute()
        {
            // With no argument, the server side defaults to Complete, while the client attribute
            // defaults to None.
            _errorsInterop = ErrorsInterop.Complete;
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        void IServiceBehavior.ApplyDispatchBehavior(ServiceDescription description, ServiceHostBase host)
        {
            // Must be set before GetErrorHandlers runs, because the extension file name is derived
            // from it.
            ServiceType = description.ServiceType;
            foreach (ChannelDispatcher channelDispatcher in host.ChannelDispatchers)
            {
                // Called once per channel dispatcher. Each dispatcher gets its own list and a new
                // ErrorHandler, and the extension file is read again each time while it exists.
                var handlers = GetErrorHandlers();
                foreach (IErrorHandler handler in handlers)
                {
                    channelDispatcher.ErrorHandlers.Add(handler);
                }
            }
        }

        /// <summary>
        /// This method will return the extention handlers from the service extentions file.
        /// If the file does not exists the method will return an empty list. 
        /// Id the _enableExtention is false the none existing file will not be checked
        /// _enableExtantion is set to false if the file does not exist
        /// </summary>
        /// <returns>a list of handlers</returns>
        private List<IErrorHandler> GetErrorHandlers()
        {
            List<IErrorHandler> handlers;
            if (_enableExtention)
            {
                if (ExternalConfigurator.ServiceExtentionsFileExists(ServiceType))
                {
                    // A copy: the list GetHandlers returns is cached for every host of the service.
                    handlers = new List<IErrorHandler>(ExternalErrorHandlers.GetHandlers(ExternalConfigurator.GetServiceExtentionsFileName(ServiceType)));
                }
                else
                {
                    // A missing file is remembered, so later dispatchers skip the file-system
                    // check.
                    _enableExtention = false;
                    handlers = new List<IErrorHandler>();
                }
            }
            else
            {
                handlers = new List<IErrorHandler>();
            }

            // Always add our handler first!
            handlers.Insert(0, new ErrorHandler(_errorsInterop));

            // The built-in ErrorHandler is always at index 0, ahead of any handlers loaded from
            // the extension file.
            return handlers;
        }
    }
}
