/*
 * Replaces the data contract serializer of each operation of a contract with the
 * NetDataContractSerializer, on the client side and on the dispatch side alike. Both apply methods
 * call the same helper, and binding parameters and validation are left untouched. This serializer
 * writes .NET type information into every message, so both ends must be able to load the same
 * types for deserialization to succeed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Xml;

namespace IXVEVO.ALM.Lab.Agent.WCF.WCFInfrastructure.Behavior
{
    /// <summary>
    /// Makes both ends of a contract read and write its messages with the NetDataContractSerializer,
    /// so that arguments declared as interfaces or object, and the exceptions the protocol sends
    /// back, cross the wire with their .NET types.
    /// </summary>
    public class ContractBehavior : IContractBehavior
    {
        private readonly string _ownerName;

        public ContractBehavior(string ownerName)
        {
            _ownerName = ownerName;
        }

        public void AddBindingParameters(ContractDescription contractDescription, ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ContractDescription contractDescription, ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            UseNetDataContractSerializer(contractDescription);
        }

        public void ApplyDispatchBehavior(ContractDescription contractDescription, ServiceEndpoint endpoint, DispatchRuntime dispatchRuntime)
        {
            UseNetDataContractSerializer(contractDescription);
        }

        public void Validate(ContractDescription contractDescription, ServiceEndpoint endpoint)
        {
        }

        private static void UseNetDataContractSerializer(ContractDescription contractDescription)
        {
            foreach (OperationDescription operation in contractDescription.Operations)
            {
                var serializerBehavior = operation.Behaviors.Find<DataContractSerializerOperationBehavior>();
                // Find also returns subclasses. An operation already switched to
                // NetDataContractOperationBehavior is therefore skipped, and a second application
                // does not replace it again. An operation that has no data contract serializer
                // behaviour is left as it is.
                if (serializerBehavior != null && !(serializerBehavior is NetDataContractOperationBehavior))
                {
                    operation.Behaviors.Remove(serializerBehavior);
                    operation.Behaviors.Add(new NetDataContractOperationBehavior(operation));
                }
            }
        }

        private class NetDataContractOperationBehavior : DataContractSerializerOperationBehavior
        {
            public NetDataContractOperationBehavior(OperationDescription operation) : base(operation)
            {
            }

            public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
            {
                // The declared type and the known types are ignored because this serializer
                // records each object's type in the stream. Only the element name and namespace
                // are kept, so the wire names still match what the operation declares.
                return new NetDataContractSerializer(name, ns);
            }

            public override XmlObjectSerializer CreateSerializer(Type type, XmlDictionaryString name, XmlDictionaryString ns, IList<Type> knownTypes)
            {
                return new NetDataContractSerializer(name, ns);
            }
        }
    }
}
