using System.Globalization;
using System.Threading;

namespace IXVEVO.ALM.Lab.Agent.ExecutionManager
{
    /// <summary>
    /// The host calls the execution manager on threads of its own (a service's start, stop and
    /// session-change calls); each entry point first sets the calling thread to the machine's
    /// language, so texts and formats do not depend on the account the service runs as.
    /// </summary>
    public static class GlobalizationUtilities
    {
        public static void SetGlobalizationSettings()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InstalledUICulture;
            Thread.CurrentThread.CurrentUICulture = CultureInfo.InstalledUICulture;
        }
    }
}
