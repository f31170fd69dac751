using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;

namespace IXVEVO.ALM.Lab.Agent.DesktopChecker
{
    /// <summary>
    /// Reports through named events rather than an exit code, so the listener must create or open
    /// the same event names before this runs.
    /// </summary>
    internal class Program
    {
        private const int UOI_NAME = 2;

        /// <summary>
        /// Opens the desktop that currently receives user input.
        /// </summary>
        /// <param name="dwFlags">0</param>
        /// <param name="fInherit">false</param>
        /// <param name="dwDesiredAccess">0 for just reading from the OpenInputDesktop handle</param>
        /// <returns>handle to a desktop</returns>
        [DllImport("user32.dll", CallingConvention = CallingConvention.Winapi, SetLastError = true)]
        private static extern IntPtr OpenInputDesktop(UInt32 dwFlags, Boolean fInherit, UInt32 dwDesiredAccess);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool GetUserObjectInformation(IntPtr hObj, int nIndex, IntPtr pvInfo, int nLength,
            ref int lpnLengthNeeded);

        /// <summary>
        /// Uses the GetUserObjectInformation to get the desktop name for a handle.
        /// <see href="https://msdn.microsoft.com/en-us/library/windows/desktop/ms683226(v=vs.85).aspx"/>
        /// </summary>
        /// <param name="desktopHandle">Handle to a desktop.</param>
        /// <param name="desktopName">The name of the desktop.</param>
        /// <returns>Boolean value indicating success or failure.</returns>
        private static bool GetDesktopName(IntPtr desktopHandle, out string desktopName)
        {
            desktopName = "";

            if (desktopHandle == IntPtr.Zero)
            {
                Trace.TraceError("GetDesktopName: desktopHandle is null");
                return false;
            }

            int bufferSizeNeeded = 0;
            // Size query only; the call fails by design with a null buffer and sets
            // bufferSizeNeeded to the byte count needed.
            GetUserObjectInformation(desktopHandle, UOI_NAME, IntPtr.Zero, 0, ref bufferSizeNeeded);

            // The name is read as ANSI and must end in a null terminator, which the reported size
            // includes.
            IntPtr ptrDesktopName = Marshal.AllocHGlobal(bufferSizeNeeded);
            if (
                !GetUserObjectInformation(desktopHandle, UOI_NAME, ptrDesktopName,
                    bufferSizeNeeded, ref bufferSizeNeeded))
            {
                Trace.TraceError("GetDesktopName: GetUserObjectInformation failed. Error: {0}", Marshal.GetLastWin32Error());
                return false;
            }

            // Read the string before freeing the buffer it points into.
            desktopName = Marshal.PtrToStringAnsi(ptrDesktopName);
            Marshal.FreeHGlobal(ptrDesktopName);
            Trace.WriteLine($"Input desktp: {desktopName}");

            return true;
        }

        /// <summary>
        /// Wrapper for setting an event state. Writes debug info to <see cref="Trace"/>
        /// </summary>
        private static void SetEvent(string eventName)
        {
            Trace.WriteLine(string.Format("Setting event: {0}", eventName));

            // Opens the existing event if the name is already taken, otherwise creates it;
            // AutoReset releases one waiter per Set.
            var eventWaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset, eventName);

            eventWaitHandle.Set();
        }

        private static void Main(string[] args)
        {
            try
            {
                LoggerProvider.StartListener();

                string desktopName;
                // Zero access is enough here because the handle is only used to query its name.
                IntPtr desktopHandle = OpenInputDesktop(0, false, 0);
                // Anything other than a successfully read "Default" name, including lock or secure
                // screens, counts as Other.
                if (GetDesktopName(desktopHandle, out desktopName) &&
                    desktopName.Equals("Default", StringComparison.CurrentCultureIgnoreCase))
                {
                    SetEvent(Constants.EventNameDesktopDefault);
                }
                else
                {
                    SetEvent(Constants.EventNameDesktopOther);
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError("Failed to get the input desktop name: {0}", ex);
                // Error is set only when an exception is thrown; a failed name lookup is reported
                // as Other.
                SetEvent(Constants.EventNameDesktopError);
            }
        }
    }
}
