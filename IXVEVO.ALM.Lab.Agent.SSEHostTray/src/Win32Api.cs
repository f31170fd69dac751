using System;
using System.Runtime.InteropServices;

namespace IXVEVO.ALM.Lab.Agent.SSEHostTray
{
    /// <summary>
    /// Windows calls the tray makes (user32).
    /// </summary>
    internal static class Win32Api
    {
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint msg, int wParam, uint lParam);
    }
}
