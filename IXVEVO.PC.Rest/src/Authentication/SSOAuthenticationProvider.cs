/*
 * Creates a new internal SSO token on every request and adds it as the LWSSO_COOKIE_KEY cookie.
 * The token is for the lower-cased user name, or for the fixed system account when impersonating.
 */
using System.Net;
using IXVEVO.PC.Rest.Common;
using IXVEVO.PC.Security.SSO;

namespace IXVEVO.PC.Rest.Authentication
{
    public class SSOAuthenticationProvider : AuthenticationProvider
    {
        protected override void FilterRequest(HttpWebRequest request, AppContext appContext)
        {
            var userName = appContext.ShouldImpersonateAsSystem ? "_pc_system_" : appContext.UserName.ToLower();
            var token = SSOWrapper.Instance.CreateToken(SSOWrapper.Integration.Internal, userName);
            // The system token is not saved, so the user's stored token stays unchanged.
            if (!appContext.ShouldImpersonateAsSystem)
            {
                appContext.AuthenticationToken = token;
            }
            request.AddCookie("LWSSO_COOKIE_KEY", token);
        }
    }
}
