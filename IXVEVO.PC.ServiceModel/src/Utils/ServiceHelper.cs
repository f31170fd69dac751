using System;
using System.ServiceModel;

namespace IXVEVO.PC.ServiceModel.Utils
{
    public static class ServiceHelper
    {
        /// <summary>
        /// The first interface of the implementation that carries [ServiceContract]; null when
        /// it has none.
        /// </summary>
        public static Type GetServiceInterfaceType(Type serviceImplementation)
        {
            foreach (Type contract in serviceImplementation.GetInterfaces())
            {
                if (contract.IsDefined(typeof(ServiceContractAttribute), false))
                    return contract;
            }
            return null;
        }
    }
}
