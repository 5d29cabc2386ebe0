using System.Security.Principal;

namespace Dashboard.Common
{
    /// <summary>
    /// Tells whether this process runs elevated.
    /// </summary>
    public static class CheckAdmin
    {
        public static bool IsRunAsAdmin()
        {
            WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }
    }
}
