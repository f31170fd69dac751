namespace IXVEVO.ALM.Lab.Agent.ExecutionManager.ReleaseTestingToolLicense
{
    using ExecutionAgentAPI;

    /// <summary>
    /// Receives start and end of every task; implementations decide which ones affect licences.
    /// </summary>
    internal interface IReleaseTestingToolLicenseManager
    {
        /// <summary>
        /// This method gets a notification that an execution item has started..
        /// </summary>
        /// <param name="taskInformation"></param>
        void ExecutionItemStarted(ITaskInformation taskInformation);

        /// <summary>
        /// This method gets a notification that an execution item has ended..
        /// </summary>
        /// <param name="taskInformation"></param>
        void ExecutionItemEnded(ITaskInformation taskInformation);
    }
}
