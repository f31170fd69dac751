using IXVEVO.PC.Activation.Activities;

namespace IXVEVO.PC.Activation.Activities
{
    #region excutor interface

    #region events

    /// <summary>
    /// represent the event hedler for execution delefates
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);
    /// <summary>
    /// execution method delegate
    /// </summary>
    public delegate void ExcMethod();

    #endregion
    /// <summary>
    /// Execution status 
    /// </summary>
    public enum ActivityState
    {
        /// <summary>
        /// Created is the default value, so a status with no state set reads as Created.
        /// </summary>
        Created,
        Executing,
        Finished,
        Error,
        /// <summary>
        /// Reported only for lookups made without a context, and accepted from any state by the
        /// transition check.
        /// </summary>
        Dummy,
        Skipped,
        Canceled,
        Initializing
    }


    #endregion


    #region ActivityState values
    /// <summary>
    /// The state the activity is in the end state 
    /// </summary>
    public enum ActivityEndState
    {
        Failed,
            Succedded,
            Aborted
    }
    #endregion


    #region Dependency
    /// <summary>
    /// Activity dependency types 
    /// </summary>
    public enum Dependency
    {
        /// <summary>
        /// The following activity depends on nothing
        /// </summary>
        None,
        /// <summary>
        /// The following activity depends on the even that the previous activity has completed
        /// </summary>
        Completion,
        /// <summary>
        /// The following activity depends on the something else
        /// </summary>
        Full,
        /// <summary>
        /// The following activity allow for the previous activity to fail and contine to the next activity even so
        ///not killing the flow
        /// </summary>
        AllowFailure,
        /// <summary>
        /// The following activity allow for the previous activity to fail and contine to the next activity even so
        ///not killing the flow, in the ending phase of the flow the activity is considered successful. of the activity was aborted 
        /// 
        /// </summary>
        AllowFailureOrAbort
    }
    #endregion
}
