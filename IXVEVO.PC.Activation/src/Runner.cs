/*
 * Collects activities and runs them one after another, in registration order, on the caller's
 * thread.
 */
using System.Collections.Generic;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Activation.Activities;

namespace IXVEVO.PC.Activation
{
    public class Runner
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(Runner));
        private readonly List<Activity> _activities = new List<Activity>();
        public void RegsiterActivity(Activity activity)
        {
            this._activities.Add(activity);
        }

        /// <summary>
        /// No exception is caught here, so one thrown by an Execute call propagates and the
        /// remaining activities are not run.
        /// </summary>
        public void RunAll()
        {
            _logger.Entry("RunAll");
            foreach(Activity activity in this._activities)
            {
                activity.Execute();
            }
            _logger.Exit("RunAll");
        }
    }
}
