/*
 * Holds the context for this dashboard item. Load stores the DLL path and the dashboard data
 * context, takes the item name from resources and builds the control path. The accessors then
 * return those stored values.
 */
using System.Reflection;
using System.Windows.Controls;
using Ui0043.Properties;

namespace Dashboard
{
    public class CommonControl : ICommonControl
    {
        private string _DllFilePath;
        private string _ItemName;
        private string _DllControlPath;

        ItemButtonDataCotext _ItemButtonBinding;
        private DashboardDateContext _DashboardDataContext;

        /// <summary>
        /// CommonControl Constructor
        /// </summary>
        public CommonControl()
        {
        }

        public bool Load(string aDllFilePath, ref DashboardDateContext aDashboardDataContext)
        {
            _DllFilePath = aDllFilePath;
            _DashboardDataContext = aDashboardDataContext;

            _ItemName = Resources.ItemName;
            // The folder path and the calling assembly's name are joined with no separator, so any
            // separator must come from ControlFolderPath. For example, "Controls\" and "Ui0043"
            // give "Controls\Ui0043".
            _DllControlPath = string.Format("{0}{1}", _DashboardDataContext.ControlFolderPath, Assembly.GetCallingAssembly().GetName().Name);


            return true;
        }

        /// <summary>
        /// Get the DLL file path wich loaded
        /// </summary>
        public string DllFilePath()
        {
            return (_DllFilePath);
        }

        public string ItemName()
        {
            return (_ItemName);
        }

        public string DllControlPath()
        {
            return (_DllControlPath);
        }

        public DashboardDateContext GetDashboardDataContext()
        {
            return (_DashboardDataContext);
        }

        public ItemButtonDataCotext GetItemButtonDataContext()
        {
            return (_ItemButtonBinding);
        }
    }
}
