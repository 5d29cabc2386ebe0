using System;
using System.Runtime.InteropServices;

namespace Dashboard.Common
{
    /// <summary>
    /// Brings a window to the front. Created without a window, it lets any process take the
    /// foreground, so that the running instance can come to the front when this launch asks it to.
    /// </summary>
    public class ForegroundWindow
    {
        private const uint ASFW_ANY = 0xFFFFFFFF;

        [DllImport("user32.dll")]
        private static extern bool AllowSetForegroundWindow(uint dwProcessId);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        public ForegroundWindow()
        {
            AllowSetForegroundWindow(ASFW_ANY);
        }

        public ForegroundWindow(IntPtr hWnd)
        {
            SetForegroundWindow(hWnd);
        }
    }
}
