using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
using IXVEVO.ALM.Lab.Agent.WCF.WCFInfrastructure.Errors;

namespace IXVEVO.ALM.Lab.Agent.WCF.WCFInfrastructure.Inspectors
{
    /// <summary>
    /// Carries the id of the current action in a message header. A client sends the id set in
    /// CurrentActionId on its thread; a service reads it from the incoming message into
    /// CurrentActionId on the thread that dispatches the operation.
    /// </summary>
    public class MessageInspector : IClientMessageInspector, IDispatchMessageInspector
    {
        private const string ActionIdHeaderName = "ActionId";
        private const string ActionIdHeaderNamespace = "urn:IXVEVO.ALM.Lab.Agent.WCF";

        [ThreadStatic]
        private static Guid _currentActionId;

        private readonly string _ownerName;

        public MessageInspector(string ownerName)
        {
            _ownerName = ownerName;
        }

        /// <summary>
        /// The action id of the calling thread; Guid.Empty when none was set or received.
        /// </summary>
        public static Guid CurrentActionId
        {
            get { return _currentActionId; }
            set { _currentActionId = value; }
        }

        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            try
            {
                request.Headers.Add(MessageHeader.CreateHeader(ActionIdHeaderName, ActionIdHeaderNamespace, CurrentActionId));
            }
            catch (Exception e)
            {
                throw new WCFInfraException(string.Format("{0}: failed to add the action id to the message {1}", _ownerName, request.Headers.Action), e);
            }
            return null;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
        }

        public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            try
            {
                int index = request.Headers.FindHeader(ActionIdHeaderName, ActionIdHeaderNamespace);
                CurrentActionId = index < 0 ? Guid.Empty : request.Headers.GetHeader<Guid>(index);
            }
            catch (Exception e)
            {
                throw new WCFInfraException(string.Format("{0}: failed to read the action id of the message {1}", _ownerName, request.Headers.Action), e);
            }
            if (LoggerProvider.Logger != null)
            {
                LoggerProvider.Logger.WriteLine(_ownerName, string.Format("Received {0} with action id {1}", request.Headers.Action, CurrentActionId));
            }
            return null;
        }

        public void BeforeSendReply(ref Message reply, object correlationState)
        {
        }
    }
}
