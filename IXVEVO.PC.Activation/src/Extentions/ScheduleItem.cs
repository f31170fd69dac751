/*
 * Wraps one activity with a minimum interval, in milliseconds, between runs. A caller polls
 * IsReadyToExecute and then calls Execute, which runs the activity and stamps the time. The next
 * poll measures the interval from that stamp. Items compare equal by the inner activity's name.
 */
using System;
using IXVEVO.PC.Activation.Activities;
using IXVEVO.LT.Logger;

namespace IXVEVO.PC.Activation.Extentions
{
    /// <summary>
    /// Schedule item descruption base class 
    /// </summary>
    public class ScheduleItem 
    {
        #region Fields

        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(ScheduleItem));

        /// <summary>
        /// the activity to be scheduled for execution
        /// </summary>
        private readonly Activity _innerActivity;

        /// <summary>
        /// the time frame in which to wait between activity invokation 
        /// </summary>
        private int _executingInterval;

        /// <summary>
        /// hold the last time the activity was executed
        /// </summary>
        private DateTime _lastExcutionTime = DateTime.MinValue;
        #endregion

        #region constructors


        /// <summary>
        /// A non-positive interval is only logged: the item is still built, but IsReadyToExecute
        /// then always returns false, so it never runs.
        /// </summary>
        internal ScheduleItem(Activity innerActivity, int executingInterval)
        {
            _innerActivity = innerActivity;
            _executingInterval = executingInterval;
            if (innerActivity == null)
            {
                throw new ArgumentNullException("innerActivity");
            }

            if (_executingInterval <= 0)
            {
                _logger.Error("executingInterval is equal or less than 0, this activity will not be lunched");
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// invoke activity
        /// </summary>
        public void Execute()
        {
            _logger.Entry("Execute");
            _innerActivity.Execute();
            // The stamp is taken after the inner Execute returns, so the interval counts from the
            // end of a run; if Execute throws, the stamp stays unchanged.
            _lastExcutionTime = DateTime.Now;
            _logger.Exit("Execute");
        }

        /// <summary>
        /// Before the first run the stamp is DateTime.MinValue, so the elapsed time is huge and
        /// only the inner activity's own readiness decides. Example: with an interval of 5000 and a
        /// last run 3 seconds ago, 3000 &lt; 5000 gives not ready.
        /// </summary>
        public bool IsReadyToExecute
        {
            get
            {
                if (_executingInterval <= 0)
                {
                    return false;
                }
                //the activity was never invoked or it is time to invoke again
                return (DateTime.Now - _lastExcutionTime).TotalMilliseconds >= _executingInterval && _innerActivity.IsReadyToExecute;
            }
        }

        public override bool Equals(Object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (!(obj is ScheduleItem))
            {
                return false;
            }

            ScheduleItem otherSchedulItem = obj as ScheduleItem;

            // Equality goes by activity name, so two items wrapping different activity instances
            // with the same name are equal.
            return Name.Equals(otherSchedulItem.Name);
        }

        public override int GetHashCode()
        {
            return _innerActivity.GetHashCode();
        }

        public bool IsExecuting
        {
            get { return _innerActivity.IsExecuting; }
        }

        #endregion

        #region Protected methods

        protected int ExecutingInterval
        {
            get { return _executingInterval; }
            set { _executingInterval = value; }
        }

        protected DateTime LastExcutionTime
        {
            get { return _lastExcutionTime; }
            set { _lastExcutionTime = value; }
        }
        #endregion

        public string Name
        {
            get
            {
                return _innerActivity.Name;
            }
        }
    }
}
