// Stand-in for Windows.ApplicationModel.AppInfo of the Windows Runtime (the OS app model): the
// packaged app that handles a URI scheme. Only the member Ui0034 reads is given.
namespace Windows.ApplicationModel
{
    public class AppInfo
    {
        public string PackageFamilyName { get; set; }
    }
}
