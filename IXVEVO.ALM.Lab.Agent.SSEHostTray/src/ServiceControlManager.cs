/*
 * Reads and sets a Windows service's failure recovery actions through advapi32. The constructor
 * connects to the service control manager, and Dispose closes that connection. Each public method
 * opens the named service with only the access it needs, works on unmanaged memory and frees that
 * memory and the service handle in finally. A failed open or change throws Win32Exception with the
 * last Win32 error. After Dispose the manager handle is zero, so opening a service fails.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace IXVEVO.ALM.Lab.Agent.SSEHostTray
{
    /// <summary>
    /// The Windows service control manager (advapi32): reads and sets a service's recovery
    /// actions, which ServiceController does not reach. A failed call throws Win32Exception.
    /// </summary>
    internal sealed class ServiceControlManager : IDisposable
    {
        private const uint SC_MANAGER_CONNECT = 0x0001;
        private const uint SERVICE_QUERY_CONFIG = 0x0001;
        private const uint SERVICE_CHANGE_CONFIG = 0x0002;
        private const uint SERVICE_START = 0x0010;
        /// <summary>
        /// Info level that makes QueryServiceConfig2 and ChangeServiceConfig2 read or write the
        /// failure actions.
        /// </summary>
        private const uint SERVICE_CONFIG_FAILURE_ACTIONS = 2;
        private const int SC_ACTION_RESTART = 1;
        /// <summary>
        /// Delay of each restart action, in milliseconds: 60000 ms is one minute.
        /// </summary>
        private const int RestartDelayMilliseconds = 60000;
        /// <summary>
        /// Reset period, in seconds: 86400 s is 24 hours without failure, after which the failure
        /// count starts again.
        /// </summary>
        private const int ResetPeriodSeconds = 86400;

        /// <summary>
        /// Must match the native layout of two 32-bit fields, Type then Delay, so SizeOf gives the
        /// 8-byte stride of the action array.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct SC_ACTION
        {
            public int Type;
            public int Delay;
        }

        /// <summary>
        /// lpsaActions points to cActions contiguous SC_ACTION entries in unmanaged memory.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SERVICE_FAILURE_ACTIONS
        {
            public int dwResetPeriod;
            public string lpRebootMsg;
            public string lpCommand;
            public int cActions;
            public IntPtr lpsaActions;
        }

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr OpenSCManager(string machineName, string databaseName, uint desiredAccess);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr OpenService(IntPtr scManager, string serviceName, uint desiredAccess);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool QueryServiceConfig2(IntPtr service, uint infoLevel, IntPtr buffer, int bufferSize, out int bytesNeeded);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool ChangeServiceConfig2(IntPtr service, uint infoLevel, ref SERVICE_FAILURE_ACTIONS info);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool CloseServiceHandle(IntPtr handle);

        private IntPtr _scManager;

        public ServiceControlManager()
        {
            _scManager = OpenSCManager(null, null, SC_MANAGER_CONNECT);
            if (_scManager == IntPtr.Zero)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
        }

        /// <summary>
        /// True when one of the service's recovery actions restarts it.
        /// </summary>
        public bool HasRestartOnFailure(string serviceName)
        {
            IntPtr service = OpenServiceHandle(serviceName, SERVICE_QUERY_CONFIG);
            IntPtr buffer = IntPtr.Zero;
            try
            {
                int needed;
                // Without a buffer this call only reports the byte count in needed, so its result
                // is not checked.
                QueryServiceConfig2(service, SERVICE_CONFIG_FAILURE_ACTIONS, IntPtr.Zero, 0, out needed);
                // The buffer also holds the strings and action array the structure points into, so
                // it must stay allocated until the scan below ends.
                buffer = Marshal.AllocHGlobal(needed);
                if (!QueryServiceConfig2(service, SERVICE_CONFIG_FAILURE_ACTIONS, buffer, needed, out needed))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }

                var actions = (SERVICE_FAILURE_ACTIONS)Marshal.PtrToStructure(buffer, typeof(SERVICE_FAILURE_ACTIONS));
                for (int i = 0; i < actions.cActions; i++)
                {
                    // Entry i is read at lpsaActions + i * 8 bytes; for example, the third entry
                    // is at offset 16.
                    var action = (SC_ACTION)Marshal.PtrToStructure(actions.lpsaActions + i * Marshal.SizeOf(typeof(SC_ACTION)), typeof(SC_ACTION));
                    if (action.Type == SC_ACTION_RESTART)
                    {
                        return true;
                    }
                }
                // A service with no actions (cActions is 0) or with no restart action gives false.
                return false;
            }
            finally
            {
                if (buffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(buffer);
                }
                // Runs even when the query throws, after the buffer is freed.
                CloseServiceHandle(service);
            }
        }

        /// <summary>
        /// Sets the service to restart a minute after each of its first three failures (the
        /// count is reset after a day).
        /// </summary>
        public void SetRestartOnFailure(string serviceName)
        {
            // SERVICE_START is requested with change access because Windows requires it on the
            // handle when setting restart actions.
            IntPtr service = OpenServiceHandle(serviceName, SERVICE_CHANGE_CONFIG | SERVICE_START);
            const int restarts = 3;
            int size = Marshal.SizeOf(typeof(SC_ACTION));
            // Three entries of 8 bytes each, 24 bytes in all.
            IntPtr actionsBuffer = Marshal.AllocHGlobal(size * restarts);
            try
            {
                for (int i = 0; i < restarts; i++)
                {
                    // fDeleteOld is false because the buffer holds new memory with no earlier
                    // structure in it.
                    Marshal.StructureToPtr(new SC_ACTION { Type = SC_ACTION_RESTART, Delay = RestartDelayMilliseconds }, actionsBuffer + i * size, false);
                }

                // The reboot message and command stay null; only the reset period and the three
                // actions are set.
                var actions = new SERVICE_FAILURE_ACTIONS { dwResetPeriod = ResetPeriodSeconds, cActions = restarts, lpsaActions = actionsBuffer };
                if (!ChangeServiceConfig2(service, SERVICE_CONFIG_FAILURE_ACTIONS, ref actions))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }
            }
            finally
            {
                Marshal.FreeHGlobal(actionsBuffer);
                CloseServiceHandle(service);
            }
        }

        private IntPtr OpenServiceHandle(string serviceName, uint access)
        {
            // Returns zero for an unknown service name or for access the caller lacks.
            IntPtr service = OpenService(_scManager, serviceName, access);
            if (service == IntPtr.Zero)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
            return service;
        }

        public void Dispose()
        {
            // Zeroing the handle below makes a second Dispose do nothing.
            if (_scManager != IntPtr.Zero)
            {
                CloseServiceHandle(_scManager);
                _scManager = IntPtr.Zero;
            }
        }
    }
}
