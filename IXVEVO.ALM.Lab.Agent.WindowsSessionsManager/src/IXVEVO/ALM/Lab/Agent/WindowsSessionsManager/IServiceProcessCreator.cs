namespace IXVEVO.ALM.Lab.Agent.WindowsSessionsManager
{
    /// <summary>
    /// Starts a process in the execution session (the session of the host user).
    /// </summary>
    public interface IServiceProcessCreator
    {
        /// <summary>
        /// Starts processPath with the given arguments; true when it was started, with its id and
        /// the id of the session it runs in.
        /// </summary>
        bool CreateServiceProcess(string processPath, string arguments, out int processId, out int sessionId);
    }
}
