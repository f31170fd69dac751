/*
 * Defines readable, writable ALM address and domain settings that one instance can copy from
 * another.
 */
namespace IXVEVO.ALM.Lab.Agent.ExecutionManager.ConnectionProvider
{
    public interface IConnectionDetails
    {
        string AlmUri
        {
            get;
            set;
        }
        string DomainName
        {
            get;
            set;
        }

        void CopyConnectionDetails(IConnectionDetails otherConnectionDetails);
    }
}
