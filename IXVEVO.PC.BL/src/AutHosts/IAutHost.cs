/*
 * Named AUT host entity with its connection details: OS and platform, address, protocol, Unix
 * prompt, credentials in plain and ciphered form, and linked pools.
 */
using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.AutHosts
{
    public interface IAutHost : INamedEntity
    {
        string OsType { get; set; }
        string Platform { get; set; }

        string Username { get; set; }
        string CipheredPassword { get; set; }

        string Password { get; set; }
        string Description { get; set; }
        string MachineNameIp { get; set; }
        string LinkedPools { get; set; }
        string Protocol { get; set; }
        string UnixPrompt { get; set; }
    }
}
