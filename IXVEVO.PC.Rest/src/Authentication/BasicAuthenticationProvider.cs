/*
 * Adds the login token held in AppContext.Current to each request as the LWSSO_COOKIE_KEY cookie.
 */
using System.Net;
using IXVEVO.PC.Rest.Common;
using IXVEVO.PC.Security.SSO;

namespace IXVEVO.PC.Rest.Authentication
{
    public class BasicAuthenticationProvider : AuthenticationProvider
    {
        protected override void FilterRequest(HttpWebRequest request, AppContext appContext)
        {
            request.AddCookie("LWSSO_COOKIE_KEY", AppContext.Current.AuthenticationToken);
        }
    }
}
