/*
 * Extension methods that replace AppContext.Current with a copy of a given context under another
 * user, domain or project, keeping its UriPrefix, ContextId and Data. The system variants
 * impersonate the user name _pc_system_.
 */
namespace IXVEVO.PC.Security.SSO
{
    public static class SSOImpersonationHelper
    {
        public static void ImpersonateAs(this AppContext appContext, string userName)
        {
            // The domain comes from AppContext.Current, not from appContext, so a current context
            // must be set when this overload is called.
            appContext.ImpersonateAs(userName, AppContext.Current.Domain, appContext.Project);
        }

        public static void ImpersonateAs(this AppContext appContext, string userName, string domain, string project)
        {
            AppContext.Current = new AppContext(appContext.UriPrefix,
                                        domain,
                                        project,
                                        userName,
                                        appContext.ContextId,
                                        appContext.Data);
            //When impersonating another user, don't reuse the session when impersonating a different user.
            if (ReuseSession(appContext, userName))
            {
                // The session token is carried over only when appContext is not the system user,
                // its user name equals userName and it holds a non-empty token; impersonating
                // anyone else never reuses it.
                AppContext.Current.SessionToken = appContext.SessionToken;
            }
        }

        private static bool ReuseSession(AppContext appContext, string userName) {
            return !appContext.IsSystemUser() && appContext.UserName == userName
                && !string.IsNullOrEmpty(appContext.SessionToken);
        }

        public static void ImpersonateAsSystem(this AppContext appContext)
        {
            appContext.ImpersonateAs("_pc_system_");
        }

        public static void ImpersonateAsSystem(this AppContext appContext, string domain, string project)
        {
            appContext.ImpersonateAs("_pc_system_", domain, project);
        }
    }
}
