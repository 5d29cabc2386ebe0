// Stand-in for Windows.System.Launcher of the Windows Runtime (the OS app model), which a net48
// project cannot reference here. Only the query Ui0034 makes is given. No packaged app is
// registered with this stand-in, so every scheme has no handler and the list is empty.
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.ApplicationModel;

namespace Windows.System
{
    public static class Launcher
    {
        public static Task<IReadOnlyList<AppInfo>> FindUriSchemeHandlersAsync(string scheme)
        {
            return Task.FromResult<IReadOnlyList<AppInfo>>(new List<AppInfo>());
        }
    }
}
