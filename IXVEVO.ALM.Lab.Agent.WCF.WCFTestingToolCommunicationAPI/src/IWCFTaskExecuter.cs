namespace IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolCommunicationAPI
{
    public interface IWCFTaskExecuter
    {
        /// <summary>
        /// The Try forms report failure through message instead of throwing.
        /// </summary>
        bool TryConnectToService(out string message, string almPath, bool resrveTestingTool = true, string wcfInstallerXsdPath = null);

        /// <summary>
        /// Creates WCF between Testing Tool service and task service in agent side.
          /// Creates AutomationService between testing tool and Testing Tool proxy in client side.
        /// </summary>
        void ConnectToService(string almPath, bool resrveTestingTool = true, string wcfInstallerXsdPath = null);

        /// <summary>
        /// Reserving and releasing default to true, so pass false explicitly to keep the tool's
        /// reservation.
        /// </summary>
        bool TryDisconnectFromService(bool closeTetingToolProcess, out string message, bool releaseTestingTool = true);
        /// <summary>
        /// Called by the client when the client wants to disconnect from the service.
        /// Closes the WCF connections.
        /// Closes the client process if closeTetingToolProcess=true.
        /// </summary>
        /// <param name="closeTetingToolProcess"></param>
        void DisconnectFromService(bool closeTetingToolProcess, bool releaseTestingTool = true);
    }
}
