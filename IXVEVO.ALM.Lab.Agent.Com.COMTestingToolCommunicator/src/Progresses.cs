namespace IXVEVO.ALM.Lab.Agent.Com.COMTestingToolCommunicator
{
    /// <summary>
    /// Progress states of a COM testing tool. The upper-case names are the status codes the tool's
    /// remote agent reports; the others are the states the COM executer reports on its own. A state
    /// of the executer that means the same as a remote agent code shares its value.
    /// ComUtilities.ToAgentProgress gives the agent's progress for each.
    /// </summary>
    public enum Progresses
    {
        UNKNOWN,
        STARTED,
        WAITS_FOR_HOST,
        RUN_INIT,
        RUN_STARTED,
        RUN_FINISHED,
        RUN_FINISHED_WITH_WARNING,
        RUN_COMPLETED,
        RUN_FAILED,
        AGENT_STOPPED,
        TEST_INVALID,
        EXE_ERROR,
        END,

        WaitingForHostToBeReady,
        TestingToolIsBusy,
        TaskCanceled,
        TaskAborted,
        RunError,
        ExecutionTimeOut,
        RunStarted = RUN_STARTED,
        RunFinished = RUN_FINISHED,
        UserStopped = AGENT_STOPPED
    }
}
