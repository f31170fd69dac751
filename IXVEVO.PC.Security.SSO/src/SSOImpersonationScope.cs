/*
 * Impersonates a user, domain or project for the lifetime of a using block: the constructor saves
 * AppContext.Current and replaces it through ImpersonateAs, and Dispose puts the saved context
 * back.
 */
using System;

namespace IXVEVO.PC.Security.SSO
{
    public class SSOImpersonationScope : IDisposable
    {
        readonly AppContext _prevContext = null;

        public SSOImpersonationScope(string userName, string domain, string project)
        {
            // Captured before impersonation, since ImpersonateAs overwrites AppContext.Current.
            _prevContext = AppContext.Current;
            _prevContext.ImpersonateAs(userName, domain, project);
        }

        public SSOImpersonationScope(string userName) :
            this(userName, AppContext.Current.Domain, AppContext.Current.Project)
        {
        }

        public SSOImpersonationScope(string domain, string project) :
            this(AppContext.Current.UserName, domain, project)
        {
        }

        public virtual void Dispose()
        {
            AppContext.Current = _prevContext;
        }
    }

}
