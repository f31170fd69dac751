/*
 * Contract for the host-version check sent to the ALM server.
 */
namespace IXVEVO.ALM.Lab.Agent.Common.VersionValidator
{
    public interface IVersionValidator
    {
        string ValidateHostVersion(string version, string functionalHostVsServerVersion, string hostName);

    }
}
