/*
 * Gives the SID string of the console user. It asks Remote Desktop Services for the active console
 * session's user and domain names and translates that account, falling back to this process's user
 * when any step fails.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace Dashboard.Common
{
    /// <summary>
    /// The user signed in at the console. An elevated launch may run under another account, so
    /// the console session's user is asked first, and this process's user is the fallback.
    /// </summary>
    public class SigninUser
    {
        /// <summary>
        /// WTS_INFO_CLASS values for the session's user name and domain name.
        /// </summary>
        private const int WTSUserName = 5;
        private const int WTSDomainName = 7;

        [DllImport("kernel32.dll")]
        private static extern uint WTSGetActiveConsoleSessionId();

        [DllImport("wtsapi32.dll", CharSet = CharSet.Unicode)]
        private static extern bool WTSQuerySessionInformation(IntPtr hServer, uint sessionId, int infoClass, out IntPtr ppBuffer, out uint pBytesReturned);

        [DllImport("wtsapi32.dll")]
        private static extern void WTSFreeMemory(IntPtr pMemory);

        public string UserSID
        {
            get
            {
                try
                {
                    uint session = WTSGetActiveConsoleSessionId();
                    string user = QuerySession(session, WTSUserName);
                    // A failed query or an empty name falls through to the process's own user.
                    if (!string.IsNullOrEmpty(user))
                    {
                        NTAccount account = new NTAccount(QuerySession(session, WTSDomainName), user);
                        return account.Translate(typeof(SecurityIdentifier)).Value;
                    }
                }
                catch (Exception)
                {
                }
                return WindowsIdentity.GetCurrent().User.Value;
            }
        }

        private static string QuerySession(uint session, int infoClass)
        {
            IntPtr buffer;
            uint bytes;
            if (!WTSQuerySessionInformation(IntPtr.Zero, session, infoClass, out buffer, out bytes))
            {
                return null;
            }
            // The buffer belongs to the WTS API and is freed right after the string is copied out
            // of it.
            string value = Marshal.PtrToStringUni(buffer);
            WTSFreeMemory(buffer);
            return value;
        }
    }
}
