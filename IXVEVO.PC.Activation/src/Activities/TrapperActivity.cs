using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Activation.Exceptions;
using IXVEVO.PC.Activation.Utils;
using IXVEVO.PC.Globalization;

namespace IXVEVO.PC.Activation.Activities
{
    /// <summary>
    /// Waits for another activity to end, and fails when that one ends in a state that is not
    /// allowed.
    /// </summary>
    public class TrapperActivity : AsyncActivity
    {
        #region const
        /// <summary>
        /// 300000 ms is five minutes, used by the polling wait when the trapped activity has no
        /// timeout (-1).
        /// </summary>
        private const int ENDING_EVENTS_TIMEOUT = 300000;
        #endregion
        
        #region members
        private readonly Activity _trappedActivity;
        private readonly AutoResetEvent _waiter = new AutoResetEvent(false);
        private bool _needToWait = false;
        private readonly List<ActivityState> _allowedStates = new List<ActivityState>();
        #endregion

        #region C'tor
        public TrapperActivity(Activity trappedActivity, bool disableEndingEvents ) : base(string.Format("{0} Trapper", trappedActivity.Name))
        {
            _trappedActivity = trappedActivity;
            // The trapper's timeout is taken from the trapped activity's timeout.
            _timeOut = trappedActivity.TimeOut;

            _allowedStates.Add(ActivityState.Finished);
            _allowedStates.Add(ActivityState.Error);
            _allowedStates.Add(ActivityState.Skipped);
            _allowedStates.Add(ActivityState.Canceled);
            _allowedStates.Add(ActivityState.Dummy);

            // While the lock is held, the ending events cannot fire before the handlers are added,
            // so no end is missed.
            if (_trappedActivity.TryLockExecution(disableEndingEvents))
            {
                _trappedActivity.EndExecute += OnTrappedActivityEndExecute;
                _trappedActivity.ExecuteError += OnTrappedActivityEndExecute;
                _needToWait = true;
                _trappedActivity.UnLockExecution();
            }
            else  //It's too late, event locking failed because the activity is executing
            {
                //At this stage we don't want (and can't) to wait for done. 
                //Next "DoExecute" will identify the activity's state and will take the right action accodring to that
                //we just want to wait for the endnig of the activity, if we were asked to do so
                if (disableEndingEvents)
                {
                    // Here the wait happens inside the constructor, so building a trapper can
                    // block and throw TimeoutException.
                    WaitFoTrappedActivityShutdown();
                }
            }
        }

        /// <summary>
        /// Wait for trapped activity to end no matter what condition - meaning it will end even if it executed code
        /// </summary>
        private void WaitFoTrappedActivityShutdown()
        {
            //Do nothing if the activity has already ended - if the state is completed/error/skipped/dummy, then there is no need to wait for it
            if (!_trappedActivity.Ended)
            {
                //Register for shutdown event, rather than the ending events (endendexecute/error/skipped, because in this scenario they will not be fired
                _trappedActivity.Shutdowned += OnTrappedActivityEndExecute;
                // Set before Ended is checked again, so a shutdown that comes in between clears it
                // and ends the polling loop.
                _needToWait = true;
                
                //Double check, in case the event was fired at the new we regiesterd to its shutdown event
                if (!_trappedActivity.Ended)
                {
                    //Since this code is called from the constteror (and not from DoExecute), we want to wait using signaling object and not the spinner
                    WaitForTrappedActivity(false);
                }
            }
        }

        #endregion

        #region privates
        private void WaitForTrappedActivity(bool useEvent)
        {
            _logger.Entry("WaitForTrappedActivity");

            if (useEvent)
            {
                // With a timeout of -1, WaitOne waits with no limit.
                if(!_waiter.WaitOne(_timeOut))
                {
                    _needToWait = false;
                    throw new TimeoutException(string.Format(ResourceManager.ExceptionMessages[StringKey.MsgID1045], _trappedActivity.Name));
                }
            }
            else
            {

                if (_timeOut == -1)
                {
                    _timeOut = ENDING_EVENTS_TIMEOUT;
                }

                int count = 0;
                while (_needToWait)
                {
                    // Polls once a second, so a timeout is found up to about a second late.
                    Thread.Sleep(1000);
                    count += 1000;

                    if (count > _timeOut)
                    {
                        throw new TimeoutException(string.Format(ResourceManager.ExceptionMessages[StringKey.MsgID1045], _trappedActivity.Name));
                    }
                }
            }
            _logger.Exit("WaitForTrappedActivity");
        }
        #endregion

        #region Event Handlers
        private void OnTrappedActivityEndExecute(object sender, EventArgs e)
        {
            // Clears the polling flag and signals the event, so both kinds of wait are released.
            _needToWait = false;
            _waiter.Set();
        }
        #endregion

        #region implmenetation


        protected override void DoExecute()
        {
            if (_needToWait)
            {
                WaitForTrappedActivity(true);

                if (!_allowedStates.Contains(_trappedActivity.State))
                {
                    throw new InvalidTrappedActivityStateException(_trappedActivity.State, _trappedActivity.Name);
                }
            }
            else
            {
                _logger.Debug(() => string.Format("Skip waiting for {0}", _trappedActivity.Name));

                //If we managed to get the locks of the trapepd actvitiy 
                //then if the state is canceled them something is wrong
                if (!_allowedStates.Contains(_trappedActivity.State))
                {
                    throw new InvalidTrappedActivityStateException(_trappedActivity.State, _trappedActivity.Name);
                }
            }
        }

        protected override void DoShutdown()
        {
            _waiter.Close();
        }
        #endregion
        
        /// <summary>
        /// Narrows the end states that count as success, for example removing Canceled so that a
        /// cancel makes the trapper fail.
        /// </summary>
        public void DisAllowState(ActivityState state)
        {
            _allowedStates.Remove(state);
        }
        
        #region logging

        /// <summary>
        /// logger
        /// </summary>
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(TrapperActivity));

        #endregion
    }

    
}
