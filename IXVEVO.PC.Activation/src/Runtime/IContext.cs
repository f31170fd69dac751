using System;
using IXVEVO.PC.Activation.Activities;

namespace IXVEVO.PC.Activation.Runtime
{

    /// <summary>
    /// Activation action indicate What should be done once activity activation reach this point 
    /// </summary>
    [Serializable]
    public enum ExecutionAction
    {
        /// <summary>
        /// Execute is the default advice when there is no recorded run or no matching state.
        /// </summary>
        Execute,
        /// <summary>
        /// Advised for an activity that was executing when the recorded run stopped.
        /// </summary>
        Resume,
        Skip,
        Fail,
        Cancel
    }

    /// <summary>
    /// Activation Context interface
    /// </summary>
    public interface IContext
    {
        /// <summary>
        /// The context UID
        /// </summary>
        String UID
        {
            get;
        }

        ActivitiesStatusMap StatusMap
        {
            get;
        }
        /// <summary>
        /// Update an activity state
        /// </summary>
        /// <param name="name">activity name</param>
        /// <param name="state">state</param>
        /// <param name="progress">progress</param>
        void UpdateActivityStatus(String name, ActivityState state, Int32 progress);

        /// <summary>
        /// Update an activity state with custom client Data
        /// </summary>
        /// <param name="name">activity name</param>
        /// <param name="state">state</param>
        /// <param name="progress">progress</param>
        /// <param name="data">activity data</param>
        void UpdateActivityStatus(String name, ActivityState state, Int32 progress, object data);

        /// <summary>
        /// Returns an activity state
        /// </summary>
        /// <param name="name">activity name</param>
        /// <returns>state</returns>
        ActivityState GetActivityState(String name);

        /// <summary>
        /// Get/Set activitiy data field using index 
        /// </summary>
        /// <param name="name">the activity name</param>
        /// <returns>the data</returns>
        Object this[String name]
        {
            get;
            set;

        }

        /// <summary>
        /// Clears only the data values; recorded activity statuses are kept.
        /// </summary>
        void ClearAll();

        /// <summary>
        /// After Cancel, reporting Executing throws, while other states are still recorded.
        /// </summary>
        void Cancel();

        /// <summary>
        /// Add recrded status report - number of activities , number of threds and etc.
        /// </summary>
        ActivitiesStatusMap RecordedStatusMap
        {
            get;
            set;
        }



        /// <summary>
        /// decide whether to run, resume , skip or cancel the activity invokation
        /// </summary>
        /// <param name="activity">the actvity to be invoked soon</param>
        /// <returns>action left for this execution</returns>
        ExecutionAction AdviseContinue(Activity activity);
    }
}
