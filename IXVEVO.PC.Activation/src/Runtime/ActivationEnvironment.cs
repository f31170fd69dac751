using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.Activation.Activities;
using IXVEVO.LT.Logger;

namespace IXVEVO.PC.Activation.Runtime
{
    /// <summary>
    /// Activation Environment
    /// </summary>
    public static class ActivationEnvironment
    {
        #region logging

        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(ActivationEnvironment));

        #endregion

        #region members

        /// <summary>
        /// Each thread has its own current context, so a scope opened on one thread does not become
        /// current on another.
        /// </summary>
        [ThreadStatic]
        private static IContext _currentContext;

        /// <summary>
        /// Shared by all threads and guarded by the lock, like the running flows map.
        /// </summary>
        private static readonly Dictionary<string, Context> _activeContexts = new Dictionary<string, Context>();

        private static readonly Dictionary<string, IActivityContainer> _runingFlows = new Dictionary<string, IActivityContainer>();

        private static readonly object _lockObject = new object();

        internal static event EventHandler FlowUnRegistered;
        #endregion

        #region properties
    
        /// <summary>
        /// Current activation context, thread static
        /// </summary>
        public static IContext CurrentContext
        {
            get
            {
                // A thread with no scope gets a fresh EmptyContext on every read, so state written
                // through it is discarded.
                if (_currentContext == null)
                {
                    return new EmptyContext();
                }
                return _currentContext;              
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Insure new context is craeted; returns the context that was current before
        /// </summary>
        /// <param name="contextId"></param>
        internal static IContext InsureActivationContext(String contextId)
        {
            IContext outerContext = _currentContext;
            //if there is not context yet for this thread create new one and add it to the 
            //current context
            lock (_lockObject)
            {
                if (!_activeContexts.ContainsKey(contextId))
                {
                    Context ctx = new Context(contextId);
                    _activeContexts.Add(contextId, ctx);
                    _currentContext = ctx;
                }
                else
                {
                    _currentContext = _activeContexts[contextId];
                }
            }
            return outerContext;
        }

        /// <summary>
        /// Remove Context
        /// </summary>
        /// <param name="contextId"></param>
        internal static void RemoveContext(String contextId, IContext outerContext)
        {
            lock (_lockObject)
            {
                _activeContexts.Remove(contextId);
            }

            // The current context goes back to the enclosing scope's only when it is the one
            // removed; removing another thread's context leaves this thread's current context
            // untouched.
            if (_currentContext == null)
            {
                return;
            }
            if (contextId == _currentContext.UID)
            {
                _currentContext = outerContext;
            }
        }

        /// <summary>
        /// Register flow
        /// </summary>
        /// <param name="flowId"></param>
        /// <param name="activityContainer"></param>
        internal static void RegisterFlow(String flowId, IActivityContainer activityContainer)
        {
            // A duplicate flow id is logged and ignored, keeping the first container; a null
            // container is not registered.
            lock (_lockObject)
            {
                if (_runingFlows.ContainsKey(flowId))
                {
                    _logger.Error(string.Format("Flow {0} already registered", flowId));
                    return;
                }
                if (activityContainer != null)
                    _runingFlows.Add(flowId, activityContainer);
            }
        }

        /// <summary>
        /// Remove flow from running flows
        /// </summary>
        /// <param name="flowId"></param>
        internal static void UnRegisterFlow(String flowId)
        {
            lock (_lockObject)
            {
                bool result = _runingFlows.Remove(flowId);
                if (!result)
                {
                    _logger.Warn(string.Format("Flow {0} not registered", flowId));
                }
                else
                {
                    // The handler is copied before the null check so a concurrent unsubscribe
                    // cannot leave a null delegate to invoke. It runs while the lock is held.
                    EventHandler flowUnRegistered = FlowUnRegistered;
                    if (flowUnRegistered != null)
                    {
                        flowUnRegistered(flowId, new EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// retrive activity container
        /// </summary>
        /// <param name="flowId"></param>
        /// <returns></returns>
        internal static IActivityContainer GetFlowEntryPoint(String flowId)
        {
            lock (_lockObject)
            {
                if (_runingFlows.ContainsKey(flowId))
                {
                    return _runingFlows[flowId];
                }

                return null;
            }
        }

        #endregion
    }
}
