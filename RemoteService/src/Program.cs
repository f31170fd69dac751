using System.ServiceProcess;

namespace IXVEVO.ALM.Lab.Agent.RemoteService
{
    /// <summary>
    /// Runs the lab agent as a Windows service (under Mono: mono-service).
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            ServiceBase.Run(new RemoteService());
        }
    }
}
