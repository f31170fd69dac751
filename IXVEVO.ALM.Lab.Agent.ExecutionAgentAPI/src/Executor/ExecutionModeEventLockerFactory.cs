namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Executor
{
    /// <summary>
    /// Creates execution-mode lockers for executors.
    /// </summary>
    public class ExecutionModeEventLockerFactory
    {
        /// <summary>
        /// A locker that locks nothing, for executors that do not take the machine-wide execution
        /// mode.
        /// </summary>
        public IExecutionModeEventLocker CreateEmptyExecutionModeEventLocker()
        {
            return new EmptyExecutionModeEventLocker();
        }

        private class EmptyExecutionModeEventLocker : IExecutionModeEventLocker
        {
            public void Lock()
            {
            }

            public void Release()
            {
            }

            public void Dispose()
            {
            }
        }
    }
}
