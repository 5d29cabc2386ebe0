/*
 * Records where this dashboard item lives. Load stores the DLL path and dashboard context, reads
 * the item name from resources, and builds the control path from the context's control folder and
 * this assembly's title. The getters only return what Load stored, so they give null until Load
 * has run.
 */
using System;

namespace Dashboard
{
    public class CommonControl : ICommonControl
    {
        string _DllFilePath;
        string _ItemName;
        string _DllControlPath;
        ItemButtonDataCotext _ItemButtonBinding;
        DashboardDateContext _DashboardDataContext;

        public CommonControl()
        {

        }

        //load
        public bool Load(string aDllFilePath, ref DashboardDateContext aDashboardDataContext)
        {
            _DllFilePath = aDllFilePath;
            _DashboardDataContext = aDashboardDataContext;
            _ItemName = Ui0045.Properties.Resources.ItemName;
            //DLL Control路徑
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            // If the executing assembly carries no title attribute, this yields null and reading
            // Title on the next line throws.
            var attribute = (System.Reflection.AssemblyTitleAttribute)System.Attribute.GetCustomAttribute(assembly, typeof(System.Reflection.AssemblyTitleAttribute));
            // Plain concatenation with no separator added: folder "C:\Controls\" and title
            // "Ui0045" give "C:\Controls\Ui0045".
            _DllControlPath = string.Format("{0}{1}", _DashboardDataContext.ControlFolderPath, attribute.Title);

            return true;
        }


        //DllFilePath
        public string DllFilePath()
        {
            return _DllFilePath;
        }
        //ItemName
        public string ItemName()
        {
            return _ItemName;
        }

        //DllControlPath
        public string DllControlPath()
        {
            return _DllControlPath;
        }

        //GetDashboardDataContext
        public DashboardDateContext GetDashboardDataContext()
        {
            return _DashboardDataContext;
        }

        //GetItemButtonDataContext
        public ItemButtonDataCotext GetItemButtonDataContext()
        {
            return _ItemButtonBinding;
        }
    }
}
