/*
 * Carries the AppContext across activity runs: when an activity reports Finished the current
 * context is stored, and when one reports Initializing that stored context is made current again.
 * Only the latest Finished context is kept, and other states change nothing.
 */
using System;
using IXVEVO.PC.Activation.Activities;
using IXVEVO.PC.Activation.Runtime;
using IXVEVO.LT.Logger;

namespace IXVEVO.PC.Security.SSO.MessageHandlers
{
    public class ActivationListener : IListener
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(ActivationListener));

        #region Class members
        /// <summary>
        /// Stays null until the first Finished update; until then Initializing leaves
        /// AppContext.Current untouched.
        /// </summary>
        AppContext _initalContext;
        #endregion Class members

        public void OnActivityStatusUpdate(string activityName, ActivityState state)
        {
            switch (state)
            {
                case ActivityState.Finished:
                    _logger.Debug(string.Format("Store context for activity {0}", activityName));
                    _initalContext = AppContext.Current;
                    break;
                case ActivityState.Initializing:
                    // The id string is built only when debug output is enabled.
                    if (_logger.IsDebugEnabled())
                    {
                        string id = _initalContext == null? "null" : _initalContext.ContextId.ToString();
                        _logger.Debug(string.Format("Using context {0} for activity {1}", id, activityName));
                    }
                    if (_initalContext != null)
                    {
                        AppContext.Current = _initalContext;
                    }
                    break;
            }
        }
    }
}
