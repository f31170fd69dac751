using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.ServiceModel.Description;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;

namespace IXVEVO.ALM.Lab.Agent.WCF.Common.Configuration
{
    /// <summary>
    /// This class represent a singleton service registry for our system.
    /// If there is logic that should occur when services are created/terminated , this is the place
    /// </summary>
    public class ServiceRepository
    {
        /// <summary>
        /// Constructor
        /// </summary>
        ///
        private ServiceRepository()
        {

        }

        /// <summary>
        /// List of all the services running.
        /// </summary>
        private List<ServiceHost> _registeredHosts = new List<ServiceHost>();

        /// <summary>
        /// A singleton instance of this class.
        /// </summary>
        private static readonly ServiceRepository _instance = new ServiceRepository();

        /// <summary>
        /// returns the singleton instance of this class.
        /// </summary>
        public static ServiceRepository Instance
        {
            get { return _instance; }
        }


        /// <summary>
        /// Registers a specific service.
        /// </summary>
        /// <param name="service">The service registered.</param>
        /// <param name="serviceName">Service name.</param>
        public void RegisterService(ServiceHost service, string serviceName, string invokerName)
        {
            // The description is read from service.Description.Endpoints, so the host's
            // description must be populated before it is registered. The log line is written
            // before the host is stored.
            LoggerProvider.Logger.WriteLine(invokerName, string.Format("Service {0} is open - Description {1}{2}", serviceName, Environment.NewLine, GetServiceDescription(service)));

            // Duplicates are not checked, so registering the same host twice stores it twice.
            _registeredHosts.Add(service);
        }

        /// <summary>
        /// Un register a specific service.
        /// </summary>
        /// <param name="service">The service registered.</param>
        /// <param name="serviceName">Service name.</param>
        public void UnRegisterService(ServiceHost service, string serviceName, string invokerName)
        {
            // Hosts are matched with Equals. Only the first match is removed, so a host registered
            // twice stays listed once.
            ServiceHost serviceHost = _registeredHosts.Count == 0 ? null : _registeredHosts.FirstOrDefault(s => s.Equals(service));
            if (serviceHost != null)
            {
                _registeredHosts.Remove(serviceHost);
            }

            // The close is logged even when the host was never registered.
            LoggerProvider.Logger.WriteLine(invokerName, string.Format("Service {0} is closed - Description {1}{2}", serviceName, Environment.NewLine, GetServiceDescription(service)));
        }

        /// <summary>
        /// Prints description of a ServiceHost.
        /// </summary>
        /// <param name="service">ServiceHost object.</param>
        private static string GetServiceDescription(ServiceHost service)
        {
            StringBuilder serviceDescription = new StringBuilder();

            foreach (ServiceEndpoint endPoint in service.Description.Endpoints)
            {
                serviceDescription.AppendFormat(" Address : {0}", endPoint.Address);
                serviceDescription.AppendFormat(" Contract : {0}", endPoint.Contract.Name);
                serviceDescription.AppendFormat(" Binding : {0}", endPoint.Binding.Name);
                serviceDescription.AppendLine();
            }
            return serviceDescription.ToString();
        }
    }
}
