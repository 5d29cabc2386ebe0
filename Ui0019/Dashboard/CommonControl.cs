/*
 * Captures the plugin's load-time context. Load stores the DLL path and the shared dashboard
 * context, reads the item name from resources, and builds the control path from the context's
 * control folder and the executing assembly's title. The getters hand these values back unchanged,
 * so they return null until Load has run.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Dashboard
{
    public class CommonControl : ICommonControl
    {
        private string _DllFilePath;
        private string _ItemName;
        private string _DllControlPath;
        private ItemButtonDataCotext _ItemButtonBinding; // temp
        private DashboardDateContext _DashboardDataContext;

        public bool Load(string aDllFilePath, ref DashboardDateContext aDashboardDataContext)
        {
            _DllFilePath = aDllFilePath;
            _DashboardDataContext = aDashboardDataContext;

            // Process Binding Data
            _ItemName = Ui0019.Properties.Resources.ItemName;
            System.Reflection.AssemblyTitleAttribute assemblyTitleAttribute = (System.Reflection.AssemblyTitleAttribute)System.Attribute.GetCustomAttribute(System.Reflection.Assembly.GetExecutingAssembly(), typeof(System.Reflection.AssemblyTitleAttribute));
            // No separator is inserted, so ControlFolderPath must already end with one; for
            // example, folder "C:\Ctl\" and title "X" give "C:\Ctl\X".
            _DllControlPath = String.Format("{0}{1}", _DashboardDataContext.ControlFolderPath, assemblyTitleAttribute.Title);
            return true;
        }

        // dll file path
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
    }
}
