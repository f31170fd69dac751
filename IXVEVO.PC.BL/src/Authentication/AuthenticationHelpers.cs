/*
 * Scopes and helpers that open and close the current user's session through the registered
 * IAuthenticationBL, based on the ambient AppContext. SessionScope opens a session on construction
 * only when the context has no token and doesn't use the system session. It closes that session on
 * Dispose only if it opened it. SystemImpersonationScope impersonates the fixed system user name.
 * PreventSystemUserImpersonationScope does the reverse: when the context is marked to impersonate
 * as system and isn't already the system user, it switches to a named user and opens a session. On
 * Dispose it closes that session and restores the previous AppContext.
 */
using System;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Security.SSO;
using AppContext = IXVEVO.PC.Security.SSO.AppContext;
namespace IXVEVO.PC.BL.Authentication
{
    public static class AuthenticationUtil
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(AuthenticationUtil));

        public static void OpenSession()
        {
            var authBL = BLRegistry.Resolve<IAuthenticationBL>();
            authBL.OpenSession();
        }

        public static void CloseSession()
        {
            var authBL = BLRegistry.Resolve<IAuthenticationBL>();
            authBL.CloseSession();
        }

        /// <summary>
        /// Logs any failure and returns false instead of throwing, so Dispose paths that call it
        /// don't throw.
        /// </summary>
        public static bool TryCloseSession()
        {
            try
            {
                CloseSession();
            }
            catch (Exception ex)
            {
                _logger.Error("Failed to logout", ex);
                return false;
            }
            return true;
        }
    }

    public class SessionScope : IDisposable
    {
        /// <summary>
        /// Records ownership, so Dispose closes only a session this scope opened and leaves an
        /// existing one alone.
        /// </summary>
        private readonly bool _wasOpened;

        public SessionScope()
        {
            if (!AppContext.Current.UseSystemSession() && String.IsNullOrEmpty(AppContext.Current.SessionToken))
			{
                AuthenticationUtil.OpenSession();
                _wasOpened = true;
            }
        }

        public void Dispose()
        {
            if (_wasOpened)
            {
                AuthenticationUtil.TryCloseSession();
            }
        }
    }

    public class SystemImpersonationScope : SSOImpersonationScope
    {
        public SystemImpersonationScope(string domain, string project)
            : base("_pc_system_", domain, project)
        {
        }
        
        public SystemImpersonationScope()
            : base("_pc_system_")
        {
        }
    }

    public class PreventSystemUserImpersonationScope : IDisposable
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(AuthenticationUtil));

        private readonly AppContext _prevContext;
        private readonly bool _wasImpersonated;

        public PreventSystemUserImpersonationScope(string userName, string domain, string project)
        {
            AppContext currentContext = AppContext.Current;
            if (currentContext.ShouldImpersonateAsSystem && !currentContext.IsSystemUser())
            {
                _prevContext = AppContext.Current;

                SSOImpersonationHelper.ImpersonateAs(_prevContext, userName, domain, project);
                AppContext.Current.ShouldImpersonateAsSystem = false;
                try
                {
                    AuthenticationUtil.OpenSession();
                }
                catch
                {
                    // A constructor that throws never reaches Dispose in a using block. The
                    // previous context is therefore restored here before rethrowing.
                    AppContext.Current = _prevContext;
                    throw;
                }

                _wasImpersonated = true;
            }
        }

        /// <summary>
        /// These overloads fill a missing user, domain or project from the current context, read
        /// before any impersonation takes place.
        /// </summary>
        public PreventSystemUserImpersonationScope(string domain, string project)
            : this(AppContext.Current.UserName, domain, project)
        {
        }

        public PreventSystemUserImpersonationScope(string userName)
            : this(userName, AppContext.Current.Domain, AppContext.Current.Project)
        {
        }

        public PreventSystemUserImpersonationScope()
            : this(AppContext.Current.UserName)
        {
        }

        public void Dispose()
        {
            if (_wasImpersonated)
            {
                AuthenticationUtil.TryCloseSession();
                AppContext.Current = _prevContext;
            }
        }
    }
}
