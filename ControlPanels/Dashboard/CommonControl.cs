/*
 * Collects the paths and shared dashboard context that one plugin panel needs. Load must run
 * first: it keeps the plugin file path and context, reads the item name from resources and builds
 * two control folder paths. Until then every getter returns null, and afterwards the getters only
 * hand back what Load stored.
 */
using PDBoard;

namespace Dashboard
{
    public class CommonControl : ICommonControl
    {
        string _DllFilePath;
        string _ItemName;
        string _DllControlPath;
        string _Ui0004_DllControlPath;
        ItemButtonDataCotext _ItemButtonBinding;
        DashboardDateContext _DashboardDataContext;

        #region ICommonControl implement

        public CommonControl()
        {

        }

        public bool Load(string aDllFilePath, ref DashboardDateContext aDashboardDataContext)
        {
            _DllFilePath = aDllFilePath;
            _DashboardDataContext = aDashboardDataContext;
            _ItemName = ControlPanels.Properties.Resources.ItemName;

            var attributes = System.Attribute.GetCustomAttribute(System.Reflection.Assembly.GetExecutingAssembly(), typeof(System.Reflection.AssemblyTitleAttribute)) as System.Reflection.AssemblyTitleAttribute;

            // This is plain concatenation, so ControlFolderPath must already end in a separator;
            // for example "Controls\" plus an assembly named "X" gives "Controls\X".
            _DllControlPath = string.Format("{0}{1}", _DashboardDataContext.ControlFolderPath, System.Reflection.Assembly.GetCallingAssembly().GetName().Name);
            _Ui0004_DllControlPath = string.Format("{0}{1}", _DashboardDataContext.ControlFolderPath, @"Ui0004\");

            // Always reports success, so the caller's Initialized flag ends up depending only on
            // whether the panel loads.
            return true;
        }

        public string DllFilePath()
        {
            return _DllFilePath;
        }

        public string ItemName()
        {
            return _ItemName;
        }

        public string DllControlPath()
        {
            return _DllControlPath;
        }

        public string Ui0004_DllControlPath()
        {
            return _Ui0004_DllControlPath;
        }

        public DashboardDateContext GetDashboardDataContext()
        {
            return _DashboardDataContext;
        }

        public ItemButtonDataCotext GetItemButtonDataContext()
        {
            return _ItemButtonBinding;
        }

        #endregion

    }
}
