using System;
using IXVEVO.PC.BL.EventArguments;
using IXVEVO.PC.Common.Exceptions;
using IXVEVO.PC.Rest.Common;
using AppContext = IXVEVO.PC.Security.SSO.AppContext;

namespace IXVEVO.PC.Rest
{
    /// <summary>
    /// Process-wide hooks of the REST proxies: a program that has no AppContext yet is asked for
    /// one through OnAppContextRequired, and each long upload offers a way to cancel it through
    /// CancelRequestAvailable.
    /// </summary>
    public static class RestProxy
    {
        public static event Action OnAppContextRequired;

        public static event EventHandler<CancelableEventArgs> CancelRequestAvailable;

        /// <summary>
        /// Asks the subscribers for an AppContext when none is set, and fails when there still is
        /// none.
        /// </summary>
        public static void AssertActiveAppContext()
        {
            if (AppContext.Current == null && OnAppContextRequired != null)
            {
                OnAppContextRequired();
            }

            if (AppContext.Current == null)
            {
                throw new PCException("AppContext.Current must be initialized before a REST request is made");
            }
        }

        internal static void RaiseCancelRequestAvailable(object sender, CancelableEventArgs args)
        {
            CancelRequestAvailable.FireEvent(sender, args);
        }
    }
}
