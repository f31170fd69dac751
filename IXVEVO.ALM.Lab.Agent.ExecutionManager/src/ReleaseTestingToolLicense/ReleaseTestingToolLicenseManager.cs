namespace IXVEVO.ALM.Lab.Agent.ExecutionManager.ReleaseTestingToolLicense
{
    using CommunicatorFactory.ServiceRegistry;
    using ExecutionAgentAPI;
    using ExecutionAgentAPI.Task;
    using ExecutionAgentAPI.HostPurposeToTestingToolGuildMap;
    using System;
    using System.Timers;
    using WindowsSessionsManager;

    /// <summary>
    /// Starts a ten-minute countdown when a supported run ends, and when it elapses launches a
    /// separate process to free the testing-tool licence.
    /// </summary>
    internal class ReleaseTestingToolLicenseManager : IReleaseTestingToolLicenseManager, IDisposable
    {
        private static readonly ReleaseTestingToolLicenseManager _instance = new ReleaseTestingToolLicenseManager();       

        /// <summary>
        /// Singleton access object
        /// </summary>
        public static ReleaseTestingToolLicenseManager Instance
        {
            get { return _instance; }
        }

        private const string ReleaseTestingToolLicenseProcessName = "ReleaseTestingToolLicenseProcess.exe";
        private readonly object _timerLock = new object();
        private readonly IServiceProcessCreator _processCreator = new ServiceProcessCreator("Release Testing Tool Manager");
        private Timer _timer;
        /// <summary>
        /// 600000 ms is 10 minutes of no supported runs before the licence is released.
        /// </summary>
        private int _timerTimeOut = 600000;
        private bool _disposed;
        private HostPuroseToTestingToolGuidMap _hostPuroseToTestingToolGuid;

        /// <summary>
        /// reset timer
        /// </summary>
        public int TimerTimeOut
        {
            get
            {
                return _timerTimeOut;
            }
            // Ignored once the timer is null, i.e. the new value is not even stored then.
            set
            {
                if (_timer != null)
                {
                    _timerTimeOut = value;
                    _timer.Interval = value;
                }
            }
        }

        private ReleaseTestingToolLicenseManager()
        {
            _timer = new Timer();
            _timer.Enabled = false;
            _timer.Interval = TimerTimeOut;
            _timer.Elapsed += OnTimerElapsed;
            _timer.AutoReset = true;

            // Resolved in the static constructor path, so the service registry must already hold
            // this map when Instance is first touched.
            _hostPuroseToTestingToolGuid = ServicesRegistry.Resolve<HostPuroseToTestingToolGuidMap>();
        }

        private Guid QuickTestGuid
        {
            get
            {
                // A missing map entry yields Guid.Empty instead of an exception.
                try
                {
                    return _hostPuroseToTestingToolGuid["Quick Test Professional"].TestingToolGuid;
                }
                catch (Exception)
                {
                }
                return Guid.Empty;
            }
        }

        private Guid BuisnessProcessGuid
        {
            get
            {
                try
                {
                    return _hostPuroseToTestingToolGuid["Business Process Testing"].TestingToolGuid;
                }
                catch (Exception)
                {
                }
                return Guid.Empty;
            }
        }

        /// <summary>
        /// check if it's QTP or BSP task..
        /// </summary>
        /// <param name="taskInformation"></param>
        /// <returns></returns>
        private bool IsTaskSupprotLicenseManagment(ITaskInformation taskInformation)
        {
            // If a tool is not in the map its guid is Guid.Empty, so a task whose RemoteAgentGuid
            // is empty would count as supported.
            Guid taskGuid = taskInformation.RemoteAgentGuid;
            if (taskGuid.Equals(QuickTestGuid))
            {
                // this is QTP
                return true;
            }
            else
            {
                if (taskInformation.RemoteAgentGuid.Equals(BuisnessProcessGuid))
                {
                    // this is BPT
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// set the timer on of correct..
        /// </summary>
        private void SetTimerOn()
        {
            if (!_timer.Enabled)
            {
                _timer.Start();
            }
        }

        /// <summary>
        /// set the timer off..
        /// </summary>
        private void SetTimerOff()
        {
            // set it off.if it's on..
            if (_timer.Enabled)
            {
                _timer.Stop();
            }
        }

        /// <summary>
        /// Function gets the service process creator ,,
        /// and runs the special process to release the license from QT servers..
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            lock (_timerLock)
            {
                // Stopped first so AutoReset does not relaunch the release process every interval;
                // only a new end notification restarts it.
                SetTimerOff();

                int pid, errorCode;
                // The QuickTest guid is passed even for timers started by Business Process Testing
                // runs.
                _processCreator.CreateServiceProcess(ReleaseTestingToolLicenseProcessName, QuickTestGuid.ToString(), out pid, out errorCode);
            }
        }

        /// <summary>
        ///  This function gets a notification that a new execution item has started.
        /// </summary>
        /// <param name="taskInformation"></param>
        public void ExecutionItemStarted(ITaskInformation taskInformation)
        {
            lock (_timerLock)
            {
                // A starting supported run cancels any pending release so the licence stays held
                // while it runs.
                if (IsTaskSupprotLicenseManagment(taskInformation))
                {
                    SetTimerOff();
                }
            }
        }

        /// <summary>
        ///  This function gets a notification that an execution item has ended.
        /// </summary>
        /// <param name="taskInformation"></param>
        public void ExecutionItemEnded(ITaskInformation taskInformation)
        {
            lock (_timerLock)
            {
                // Each ended supported run restarts the countdown only if it is not already
                // running; a running countdown keeps its original start.
                if (IsTaskSupprotLicenseManagment(taskInformation))
                {
                    // no more execution items running..
                    // turn on the timer..
                    SetTimerOn();
                }
            }
        }

        #region IDisposable implementation
        /// <summary>
        /// Dispose method
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    if (_timer != null)
                    {
                        _timer.Stop();
                        _timer.Elapsed -= OnTimerElapsed;
                        _timer.Dispose();
                    }
                }
                _disposed = true;
            }
        }

        #endregion
    }
}
