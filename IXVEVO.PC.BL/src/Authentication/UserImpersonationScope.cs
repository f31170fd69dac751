/*
 * Impersonates a user through the base SSO scope and keeps a session open for that user for the
 * life of the scope. The constructor opens a SessionScope after the base impersonation is in
 * place. Dispose closes that session first and then ends the impersonation, so the close still
 * runs under the impersonated user. ExecuteCodeUnderUserSession runs an action inside a
 * SessionScope without impersonating anyone.
 */
using System;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Security.SSO;
using AppContext = IXVEVO.PC.Security.SSO.AppContext;

namespace IXVEVO.PC.BL.Authentication
{
    public class UserImpersonationScope : SSOImpersonationScope
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger( typeof(UserImpersonationScope) );

        private SessionScope _sessionScope;

        public UserImpersonationScope(string userName, string domain, string project)
            : base(userName, domain, project)
        {
            try
            {
                _sessionScope = new SessionScope();
            }
            catch
            {
                // A constructor that throws never reaches Dispose, so the impersonation is undone
                // here before rethrowing.
                base.Dispose();
                throw;
            }
        }

        public UserImpersonationScope(string userName)
            : this(userName, AppContext.Current.Domain, AppContext.Current.Project)
        {
        }
    
        public UserImpersonationScope(string domain, string project)
            : this(AppContext.Current.UserName, domain, project)
        {
        }
        
        public override void Dispose()
        {
			try
			{
				if (_sessionScope != null)
				{
					_sessionScope.Dispose();
				}
			}
			catch (Exception ex)
			{
				// A failed close is only logged, and base.Dispose still ends the impersonation.
				_logger.Info(string.Format("Failed to close session for user {0} from ALM. Exception: {1}", AppContext.Current.UserName, ex));
			}

            base.Dispose();
        }


        public static void ExecuteCodeUnderUserSession(Action action)
        {
            SessionScope sessionScope = null;
            try
            {
                sessionScope = new SessionScope();
                action();
            }
            finally
            {
                try
                {
                    // If the SessionScope constructor threw, sessionScope is still null here. The
                    // resulting exception is caught and logged like any other close failure, and
                    // the original exception keeps propagating.
                    sessionScope.Dispose();
                }
                catch (Exception exception)
                {
                    _logger.Error("Failed to close QC session", exception);
                }
            }
        }
    }
}
