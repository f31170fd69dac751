/*
 * Attaches a MessageInspector, named after the owner, to an endpoint. Only the apply method that
 * matches the direction given at construction acts. One behaviour class therefore serves both
 * proxies and hosts, and each application creates a new inspector.
 */
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using IXVEVO.ALM.Lab.Agent.WCF.WCFInfrastructure.Common;
using IXVEVO.ALM.Lab.Agent.WCF.WCFInfrastructure.Inspectors;

namespace IXVEVO.ALM.Lab.Agent.WCF.WCFInfrastructure.Behavior
{
    /// <summary>
    /// Adds the action id message inspector to a client endpoint (Send) or a service endpoint
    /// (Incomming).
    /// </summary>
    public class EndPoinBehavior : IEndpointBehavior
    {
        private readonly string _ownerName;
        private readonly CommunicationDirection _direction;

        public EndPoinBehavior(string ownerName, CommunicationDirection direction)
        {
            _ownerName = ownerName;
            _direction = direction;
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            // An endpoint built with Incomming adds nothing when a client applies it, and the
            // reverse holds for Send. On a mismatched side the action id header is neither sent
            // nor read.
            if (_direction == CommunicationDirection.Send)
            {
                clientRuntime.MessageInspectors.Add(new MessageInspector(_ownerName));
            }
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            if (_direction == CommunicationDirection.Incomming)
            {
                endpointDispatcher.DispatchRuntime.MessageInspectors.Add(new MessageInspector(_ownerName));
            }
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }
    }
}
