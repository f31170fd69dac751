using System;
using System.Collections.Generic;
using IXVEVO.PC.Activation.Activities;
using IXVEVO.PC.Activation.Exceptions;
using IXVEVO.PC.Globalization;
using IXVEVO.LT.Logger;

namespace IXVEVO.PC.Activation.Runtime
{

    /// <summary>
    /// Map of all activities execution status
    /// </summary>
    public class ActivitiesStatusMap
    {
        #region Logging

        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(ActivitiesStatusMap));

        #endregion

        /// <summary>
        /// holds all of activities status in the current board
        /// </summary>
        private readonly Dictionary<string, ExecutionStatus> _activitiesStatus  = new Dictionary<string, ExecutionStatus>();

        /// <summary>
        /// Internal lock object 
        /// </summary>
        private readonly object _lockObject = new object();


        /// <summary>
        /// indiactes the activation is canceled 
        /// </summary>
        private bool _activationCaceled;

        /// <summary>
        /// indicates whether or not to enable the state validation in reporting activitie status 
        /// (i.e. no activity state report back and forward in its life cylce) 
        /// </summary>
        private readonly bool _stateValidationEnbaled;

        /// <summary>
        /// Public ctor
        /// </summary>
        public ActivitiesStatusMap() : this(false)
        {
        }

        /// <summary>
        /// Public Ctor
        /// </summary>
        /// <param name="stateValidationEnbaled">Enable or disable transiction state validation</param>
        public ActivitiesStatusMap(bool stateValidationEnbaled)
        {
            _stateValidationEnbaled = stateValidationEnbaled;
        }


        #region Activity Status Update Event
        
        public event ActivityUpdateEventHandler ActivityUpdate;
        /// <summary>
        /// Updates are applied even when validation fails; an invalid transition only produces an
        /// error log.
        /// </summary>
        public void UpdateActivityStatus(string name, ActivityState state, int progress, object data)
        {
            _logger.Entry("UpdateActivityStatus");
           
            // Checked before the lock so a canceled activation throws before any status changes or
            // events are raised.
            CheckCanceled(state);
            
            _logger.Debug(()=>{return string.Format("Name: {0} State: {1} progress: {2}", name, state, progress);});

            ExecutionStatus existingStatus;
            lock (_lockObject)
            {
                //try to find existing state 
                if(!_activitiesStatus.TryGetValue(name, out existingStatus))
                {
                    existingStatus = new ExecutionStatus(name);
                    _activitiesStatus.Add(name, existingStatus);
                }

                if(_stateValidationEnbaled)
                {
                    if (!ValidateStateTransition(existingStatus.State, state))
                    {
                        _logger.Error(string.Format("Invalid state: {0} reported when activity: {1} is in state: {2}", state, name, existingStatus.State));
                    }
                }

                existingStatus.State = state;
                existingStatus.Data = data;
                // IGNORED_PROGRESS keeps the previous progress value while state and data still
                // change; the event still carries the ignored value.
                if(progress!=ExecutionStatus.IGNORED_PROGRESS)
                {
                    existingStatus.Progress = progress;
                }
            }
            // Raised outside the lock so handlers can call back into the map without deadlocking
            // on it.
            OnActivityUpdate(new ActivityUpdateEventArgs(name, state, progress, data));
            _logger.Exit("UpdateActivityStatus");
        }

        /// <summary>
        /// indicates the validation passed
        /// </summary>
        /// <param name="existingState">current activity state</param>
        /// <param name="newState">new state</param>
        /// <returns>true if validation passed</returns>
        private bool ValidateStateTransition(ActivityState existingState, ActivityState newState)
        {
            //if created report dummy and no validation needed
            if (newState == ActivityState.Dummy)
            {
                return true;
            }
            bool toRetValue = true;
            switch (existingState)
            {
                //if we are created the next state should be initializing or executing, or cancled
                case ActivityState.Created:
                    if (StateInState(newState, new[] { ActivityState.Finished, ActivityState.Error}))
                    {
                        toRetValue = false;
                    }
                    break;

                //if we are Executing the next state should be Executing again, finished , error, skipped, or cancled
                case ActivityState.Executing:
                    if (StateInState(newState, new[] { ActivityState.Created, ActivityState.Initializing }))
                    {
                        toRetValue = false;
                    }
                    break;

                //if we are finished then report finished again
                case ActivityState.Finished:
                case ActivityState.Error:
                    if (newState != existingState)
                    {
                        toRetValue = false;
                    }
                    else
                    {
                        _logger.Warn(string.Format("State {0} reported twice ", newState));
                    }
                    break;
                
             
                  //Skipped is the end state
                case ActivityState.Skipped:
                case ActivityState.Canceled:
                    if (!StateInState(newState, new[] { ActivityState.Skipped,  ActivityState.Canceled}))
                    {
                        toRetValue = false;
                    }
                    break;

                case ActivityState.Initializing:
                     break;
            }
            return toRetValue;
        }
        #endregion

        #region Interface implmentation
        public void UpdateActivityStatus(String name, ActivityState state, int progress)
        {
            UpdateActivityStatus(name, state, progress, null);
        }

        public ActivityState GetActivityState(string name)
        {
            // An unknown name yields a new status whose state is the enum default, Created, not
            // Dummy.
            ExecutionStatus activityStatus = GetActivityStatus(name);
            return activityStatus.State;
        }

        /// <summary>
        /// For an unknown name the returned status is not stored, so changes made to it are lost.
        /// Reads are taken under the lock.
        /// </summary>
        public ExecutionStatus GetActivityStatus(string name)
        {
            ExecutionStatus executionStatus;
            lock (_lockObject)
            {
                if(_activitiesStatus.TryGetValue(name, out executionStatus))
                {
                    return executionStatus;
                }
            }
            return new ExecutionStatus(name);
        }


        #endregion

        #region Private internal methods

        private void CheckCanceled(ActivityState state)
        {
            if (_activationCaceled)
            {
                // Only Executing is refused after cancel, so Finished, Error or Canceled reports
                // can still be recorded while activities wind down.
                if ((state == ActivityState.Executing))
                {
                    throw new ActivationCanceledException();
                }
            }
        }

        /// <summary>
        /// cancel all activities loaded into the activation
        /// </summary>
        internal void CancelActivation()
        {
            _activationCaceled = true;
        }

        /// <summary>
        /// called by the activity state monitor to indicate it is in ending phase 
        /// and failur to this point should be taken as failue of the actiivty
        /// </summary>
        /// <param name="activityName"></param>
        internal void AllowFailurOrAbortForEnding(string activityName)
        {
            // Taken under the lock; an activity must already have reported a status or the
            // flag is not set.
            lock (_lockObject)
            {
                if (_activitiesStatus.ContainsKey(activityName))
                {
                    _activitiesStatus[activityName].AcceptFailurOrAbortOnEnding = true;
                }
                else
                {
                    _logger.Error(string.Format("Activity {0} not found for update", activityName));
                }
            }
        }
        #endregion


        protected virtual void OnActivityUpdate(ActivityUpdateEventArgs e)
        {
            ActivityUpdateEventHandler activityUpd = ActivityUpdate;
            if (activityUpd != null)
            {
                activityUpd(this, e);
            }
        }

    
        #region Helper methods

        public  bool StateInState(ActivityState state, ActivityState[] vlaidStates)
        {
            foreach (ActivityState activityState in vlaidStates)
            {
                if (state == activityState)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }

}
