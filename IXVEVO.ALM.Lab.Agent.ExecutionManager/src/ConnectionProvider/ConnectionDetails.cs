/*
 * Holds a server URI and domain name, and can overwrite both at once with the values from another
 * connection-details object.
 */
namespace IXVEVO.ALM.Lab.Agent.ExecutionManager.ConnectionProvider
{
    public class ConnectionDetails : IConnectionDetails
    {
        public string AlmUri { get; set; }
        public string DomainName { get; set; }

        public void CopyConnectionDetails(IConnectionDetails otherConnectionDetails)
        {
            AlmUri = otherConnectionDetails.AlmUri;
            DomainName = otherConnectionDetails.DomainName;
        }
    }
}
