/*
 * Collects the values a dashboard item needs once, in Load, and then hands them out through
 * getters. Load stores the DLL path and the shared context, reads the item name from resources,
 * and builds the control path from the context's control folder and this assembly's title. The
 * getters only return those fields, so their values are meaningful only after Load has run.
 */
using System;
using System.Reflection;

namespace Dashboard
{
    public class CommonControl : ICommonControl
    {
        #region #### フィールド ####
        private string _DllFilePath;
        private string _ItemName;
        private string _DllControlPath = null;
        private ItemButtonDataCotext _ItemButtonBinding = null;
        private DashboardDateContext _DashboardDataContext;
        #endregion

        public bool Load(string aDllFilePath, ref DashboardDateContext aDashboardDataContext)
        {
            // データの取得
            _DllFilePath = aDllFilePath;
            _DashboardDataContext = aDashboardDataContext;

            _ItemName = Ui0042.Properties.Resources.ItemName;
            var titleAttribute = (AssemblyTitleAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyTitleAttribute));
            // The two parts are joined with no separator, so ControlFolderPath must end with one:
            // for example "C:\Ctl\" plus a title "Ui0042" gives "C:\Ctl\Ui0042".
            _DllControlPath = string.Format("{0}{1}", _DashboardDataContext.ControlFolderPath, titleAttribute.Title);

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
