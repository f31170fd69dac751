/*
 * Holds fixed error texts for the installer; Program traces MultipuleProcesses when the named
 * single-instance mutex is already held.
 */
namespace IXVEVO.ALM.Agent.WCF.Installer
{
    public static class Messages
    {
        public const string MissingLocalAppData = "The local App data location is not defined";
        public const string DefineLocalVariable = "Define this variable before executing the installer again";
        public const string MultipuleProcesses = "Another WCF Installer process is already running... \n Make sure that all WCF Installer processes are closed before running the installer again";
    }
}
