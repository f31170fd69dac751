using System;
using IXVEVO.PC.Activation.Exceptions;
using IXVEVO.PC.Activation.Runtime;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Activation.Utils;

namespace IXVEVO.PC.Activation.Activities
{
    /// <summary>
    /// Syncronous Activity (that execute synchronoulsy)
    /// The derived class will implement the function to execute in DoExecute() method
    /// </summary>
    public abstract class SyncActivity : Activity
    {
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="name"><see cref="Activity.Activity()"/></param>
        protected SyncActivity(string name) : base(name)
        {
        }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="name"><see cref="Activity.Activity()"/></param>
        protected SyncActivity()
        {

        }

        /// <summary>
        /// ctor - install dependency between the "new" activity to the "dependency" activity
        /// </summary>
        /// <param name="name"><see cref="Activity.Activity()"/></param>
        /// <param name="dependencyActivity"><see cref="Activity.DependsOn(Activity,Dependency)"/></param>
        /// <param name="dependency"><see cref="Activity.DependsOn(Activity,Dependency)"/></param>
        protected SyncActivity(string name, Activity dependencyActivity, Dependency dependency) : base(name, dependencyActivity, dependency)
        {
        }


        /// <summary>
        /// <see cref="Activity.Execute"/>
        /// </summary>
        public sealed override void Execute()
        {
            _logger.Entry("Execute");

            // An activity canceled before it starts never runs its work; it only raises the
            // canceled event.
            if (!Canceled)
            {
                State = ActivityState.Initializing;
                _logger.Info(string.Format("Start Execution of activity: {0}", Name));

                //Start doing activity
                try
                {
                    StartExecuteFlow();
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Failed to execute activity {0}", Name), ex);
                    OnExecuteError(new ErrorEventArgs(ex, Name));
                    // Releases anyone waiting on a cancel before the exception goes on to the
                    // caller.
                    HandleCancelWaitScenario();
                    // Rethrown so a containing chain can shut down its other steps.
                    throw;
                }

                //Due to weired race condition in which we were canceled in the AbortBeforeExecute callback___
                //we must re-check the canceled flag and force onEndExecute event
                if (!Canceled)
                {
                    OnEndExecute(EventArgs.Empty);
                }
                else //We where canceled (while had code running) so we dont want to rise the ennding pair of events, since the "canceled" event have already been rised
                {
                    // When canceled mid-run, the end event is replaced by a shutdown, because the
                    // canceled event has already been raised.
                    HandleCancelWaitScenario();
                    _logger.Debug(() => string.Format("Activity {0} was canceled, OnEndExecute will not be called", Name));
                    Shutdown();
                }
            }
            //We were canceled after we moved to initializing stae, so we only need to rise the "Canceled" event, rather than the ending pair of events
            else
            {
                OnCaceled(new EventArgs());
            }

            _logger.Exit("Execute");
        }

        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(SyncActivity));
    }
}
