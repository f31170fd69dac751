/*
 * Classifies a RunStatus as finished or still active.
 */
namespace IXVEVO.PC.LT.Model
{
    public static class RunStateHelper
    {
        public static bool IsRunInFinishedState(RunStatus runState)
        {
            // Works by exclusion, so every other status, including Aborted, Canceled and
            // FailedCollatingResults, counts as finished.
            return runState != RunStatus.Initializing && 
                   runState != RunStatus.Stopping &&
                   runState != RunStatus.Running && runState != RunStatus.ResourcesValidation && runState!=RunStatus.Unknown;
        }
    }
}
