/*
 * Carries the state, progress and data of one status report together with the activity's name;
 * ActivitiesStatusMap raises its ActivityUpdate event with one after storing the report.
 */
using IXVEVO.PC.Activation.Activities;

namespace IXVEVO.PC.Activation.Runtime
{
    /// <summary>
    /// Argument for activity update event 
    /// </summary>
    public class ActivityUpdateEventArgs : ProgressEventArgs
    {
        #region Fields

        private readonly string _activityName;

        #endregion

        #region Construction

        /// <summary>
        /// Progress is passed on raw: a report with IGNORED_PROGRESS (-2) leaves the stored
        /// progress unchanged but still arrives here as -2.
        /// </summary>
        public ActivityUpdateEventArgs(string activityName, ActivityState state, int progress, object data)
            : base(state, progress, data)
        {
            _activityName = activityName;
        }


        public ActivityUpdateEventArgs(string activityName, ActivityState state, int progress)
            :this(activityName, state,progress, null)
        {
        }

        #endregion

        public string ActivityName
        {
            get
            {
                return _activityName;
            }
        }
    }
}
