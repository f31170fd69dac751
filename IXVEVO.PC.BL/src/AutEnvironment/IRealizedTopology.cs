/*
 * Realized topology holding a list string, also exposed as a read-only dictionary.
 */
using System.Collections.Generic;
using IXVEVO.PC.Security.SSO;

namespace IXVEVO.PC.BL.AutEnvironment
{
    public interface IRealizedTopology
    {
        string List { get; set; }
        Dictionary<string, string> ListAsDictionary { get; }

    }
}
