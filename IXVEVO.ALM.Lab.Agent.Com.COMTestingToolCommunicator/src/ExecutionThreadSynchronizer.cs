using System.Threading;

namespace IXVEVO.ALM.Lab.Agent.Com.COMTestingToolCommunicator
{
    /// <summary>
    /// Hands the outcome of the launch thread to a stop thread: Set records whether the run was
    /// started and releases Wait, which returns that outcome.
    /// </summary>
    public class ExecutionThreadSynchronizer
    {
        private readonly ManualResetEvent _launchEnded = new ManualResetEvent(false);
        private bool _runStarted;

        public void Set(bool runStarted)
        {
            _runStarted = runStarted;
            _launchEnded.Set();
        }

        public bool Wait()
        {
            _launchEnded.WaitOne();
            return _runStarted;
        }

        public void Close()
        {
            _launchEnded.Close();
        }
    }
}
