/*
 * Holds what a dashboard item needs to locate itself, all filled by Load; the getters only return
 * those stored values, so they mean nothing before Load runs.
 */
using System.Reflection;

namespace Dashboard
{
    public class CommonControl : ICommonControl
    {
        public CommonControl()
        {
        }

        /// <summary>
        /// Always returns true, so PluginDLL marks the item initialized whenever Load returns
        /// without throwing.
        /// </summary>
        public bool Load(string aDllFilePath, ref DashboardDateContext aDashboardDataContext)
        {
            _DllFilePath = aDllFilePath;

            _DashboardDataContext = aDashboardDataContext;

            _ItemName = Ui0022.Properties.Resources.ItemName;

            System.Reflection.AssemblyTitleAttribute assemblyInfo = (System.Reflection.AssemblyTitleAttribute)System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttribute(typeof(System.Reflection.AssemblyTitleAttribute));

            // Plain concatenation, so ControlFolderPath must already end with a separator:
            // "C:\Ctl\" and title "Ui0022" give "C:\Ctl\Ui0022".
            _DllControlPath = $"{_DashboardDataContext.ControlFolderPath}{assemblyInfo.Title}";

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

        public DashboardDateContext GetDashboardDataContext()
        {
            return _DashboardDataContext;
        }

        public ItemButtonDataCotext GetItemButtonDataContext()
        {
            return _ItemButtonBinding;
        }

        private string _DllFilePath;
        private string _ItemName;
        private string _DllControlPath;

        private ItemButtonDataCotext _ItemButtonBinding;
        private DashboardDateContext _DashboardDataContext;
    }
}
