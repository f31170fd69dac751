/*
 * Contract for adding authentication data to an outgoing web request.
 */
using System.Net;

namespace IXVEVO.PC.Rest.Authentication
{
    public interface IAuthenticationProvider
    {
        void UpdateRequest(HttpWebRequest request);
    }
}
