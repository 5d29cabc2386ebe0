using System;
using System.Windows.Controls;
using System.Windows;
using System.Text;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Reflection;
using System.IO.Pipes;
using NSPdBoardDLL.MainSetting;

using Dashboard;
using Ui0004;
using NSPdBoardDLL.Shared;
namespace Dashboard
{
    public class CommonControl : ICommonControl
    {
        private string _DllFilePath; // This DLL file path.
        private string _ItemName; // This item name define in resource file.
        private string _DllControlPath; // The absolutely DLL control path.
        private ItemButtonDataCotext _ItemButtonBinding;

        private DashboardDateContext _DashboardDataContext;

        public CommonControl()
        {
    
        }
        /// <summary>
        /// Returns true on every path, so the caller never sees a failed load from this
        /// method.
        /// </summary>
        public bool Load(string aDllFilePath, ref DashboardDateContext aDashboardDataContext)
        {
            _DllFilePath = aDllFilePath;

            // The context is stored before the path is built, because the path step reads
            // ControlFolderPath from this field.
            _DashboardDataContext = aDashboardDataContext;

            // The display name comes from the resources, so it follows the resource culture. It is
            // null if the "ItemName" key is missing.
            _ItemName = Ui0004.Properties.Resources.ItemName;

            // The two parts are joined with no separator, so ControlFolderPath must already end
            // with one. For example, "C:\Ctrl\" and "Ui0004" give "C:\Ctrl\Ui0004".
            _DllControlPath = string.Format("{0}{1}", _DashboardDataContext.ControlFolderPath, Assembly.GetCallingAssembly().GetName().Name);
            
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


    }
}
