/*
 * Mutable record of one activity's last reported state, progress and data. ActivitiesStatusMap
 * keeps one per name and updates it in place under its lock.
 */
using IXVEVO.PC.Activation.Activities;

namespace IXVEVO.PC.Activation.Runtime
{
    public class ExecutionStatus
    {
        /// <summary>
        /// Passing -2 as progress to ActivitiesStatusMap.UpdateActivityStatus leaves the stored
        /// Progress unchanged.
        /// </summary>
        public const int IGNORED_PROGRESS = -2;
        public const int ERROR_PROGRESS = -1;

        #region constructors

        /// <summary>
        /// State starts as Created, the enum's first member, with progress 0 and no data.
        /// </summary>
        public ExecutionStatus(string name)
        {
            _name = name;
        }

        public ExecutionStatus(string name, ActivityState state, int progress)
        {
            _name = name;
            Progress = progress;
            _state = state;
        }


        public ExecutionStatus(string name, ActivityState state, int progress, object data)
        {
            _name = name;
            Progress = progress;
            _state = state;
            _data = data;
        }

        public ExecutionStatus(string name, ActivityState state)
        {
            _name = name;
            _state = state;
        }

        #endregion

        #region Properties

        public string Name
        {
            get { return _name; }
        }

        public ActivityState State
        {
            get { return _state; }
            set { _state = value; }
        }

        public int Progress { get; set; }
        public object Data
        {
            get { return _data; }
            set { _data = value; }
        }

        /// <summary>
        /// Set by AllowFailurOrAbortForEnding, and only on a status the map already holds.
        /// </summary>
        public bool AcceptFailurOrAbortOnEnding { get; set; }

        #endregion

        #region members

        private readonly string _name;
        private ActivityState _state;
        private object _data;

        #endregion
    }
}
