/*
 * Lets code outside a flow push a progress value into a named activity of a running flow. The flow
 * id is resolved through ActivationEnvironment's entry-point registry, and each looked-up activity
 * is cached under a key made from flow id and activity name, so later updates skip the container
 * search. All callers share the cache behind one lock, and it is pruned when the environment
 * raises FlowUnRegistered.
 */
using System;
using System.Collections.Generic;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Activation.Activities;
using IXVEVO.PC.Activation.Runtime;

namespace IXVEVO.PC.Activation.Extentions
{
    public static class ExternalProgressInjector
    {
        private static readonly ILTLogger _logger;
        /// <summary>
        /// Keys have the form FlowID={flowId}|Activity={name}; values are null for names the flow's
        /// container did not have.
        /// </summary>
        private static readonly Dictionary<string, Activity> _activityCache;
        private static readonly object _lockObject;

        static ExternalProgressInjector()
        {
            _logger = LTLogger.GetLogger(typeof (ExternalProgressInjector));
            _activityCache = new Dictionary<string, Activity>();
            _lockObject = new object();
            // The static subscription is never removed, so entries of unregistered flows are
            // dropped for as long as the type is loaded.
            ActivationEnvironment.FlowUnRegistered += OnFlowRemoved;
        }

        private static void OnFlowRemoved(object sender, EventArgs e)
        {
            lock (_lockObject)
            {
                // Keys are gathered first because removing from a Dictionary while enumerating it
                // throws.
                var keysToRemove = new List<string>();
                var flowID = sender.ToString();
                foreach (var pair in _activityCache)
                {
                    // The trailing bar keeps flow X from matching flow XY: FlowID=X|Activity=Load
                    // is removed, FlowID=XY|Activity=Load stays.
                    if (pair.Key.StartsWith(string.Format("FlowID={0}|", flowID)))
                    {
                        keysToRemove.Add(pair.Key);
                    }
                }
                foreach (var key in keysToRemove)
                {
                    _activityCache.Remove(key);
                }
            }
            
        }

        public static  bool UpdateActivityProgress(string flowId , string activityName, int progress)
        {
            _logger.Entry("UpdateActivityProgress");
            IActivityContainer  container = ActivationEnvironment.GetFlowEntryPoint(flowId);
            bool success = false;
            string key = string.Format("FlowID={0}|Activity={1}", flowId, activityName);
            if(container != null)
            {
                Activity activity = null;
                lock (_lockObject)
                {
                    if (_activityCache.ContainsKey(key))
                    {
                        activity = _activityCache[key];
                    }
                    else
                    {
                        var realActivities = container.GetRealActivites();
                        if (realActivities.ContainsKey(activityName))
                        {
                            activity = realActivities[activityName];
                        }
                        // A name the container lacks is cached as null too, so later calls for
                        // that key return false without searching again.
                        _activityCache.Add(key, activity);
                    }
                }
                if (activity != null)
                {
                    // Called outside the lock, so a slow progress handler does not hold up other
                    // callers.
                    success = activity.TriggerProgress(progress);
                }
            }
            if (!success)
            {
                _logger.Warn(string.Format("Activity {1} not updated for flow {0}", flowId, activityName ));
            }
            _logger.Exit("UpdateActivityProgress");
            return success;
        } 
    }
}
