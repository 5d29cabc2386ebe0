using System;
using System.Runtime.InteropServices;

namespace Dashboard.Common
{
    /// <summary>
    /// Lets a new launch reach the running instance: the running instance marks its window with
    /// RegisterMessage, and SendMessage finds that window and posts it a message.
    /// </summary>
    public class MessageSendMySelf
    {
        private const string PROP_NAME = "LorvolinDashboardTopPage";

        private delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern bool EnumWindows(EnumWindowsProc lpEnumFunc, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr GetProp(IntPtr hWnd, string lpString);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern bool SetProp(IntPtr hWnd, string lpString, IntPtr hData);

        [DllImport("user32.dll")]
        private static extern bool PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        private const uint MSGFLT_ALLOW = 1;

        [DllImport("user32.dll")]
        private static extern bool ChangeWindowMessageFilterEx(IntPtr hWnd, uint message, uint action, IntPtr pChangeFilterStruct);

        /// <summary>
        /// Also lets App's bring-to-front message through from a normal process when this window
        /// runs elevated (/AdminMode).
        /// </summary>
        public void RegisterMessage(IntPtr hWnd)
        {
            SetProp(hWnd, PROP_NAME, new IntPtr(1));
            ChangeWindowMessageFilterEx(hWnd, App.WM_APP + 10, MSGFLT_ALLOW, IntPtr.Zero);
        }

        /// <summary>
        /// Posts the message to the running instance's window.
        /// </summary>
        /// <returns>true: the window is there, false: no running instance</returns>
        public bool SendMessage(uint msg)
        {
            IntPtr target = IntPtr.Zero;
            EnumWindows((hWnd, lParam) =>
            {
                if (GetProp(hWnd, PROP_NAME) != IntPtr.Zero)
                {
                    target = hWnd;
                    return false;
                }
                return true;
            }, IntPtr.Zero);

            if (target == IntPtr.Zero)
            {
                return false;
            }
            PostMessage(target, msg, IntPtr.Zero, IntPtr.Zero);
            return true;
        }
    }
}
