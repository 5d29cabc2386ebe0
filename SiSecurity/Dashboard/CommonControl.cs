/*
 * Holds the display data for one dashboard item. Load records the DLL path and the shared
 * dashboard context, reads the item name from resources, and builds a button data context with
 * images for two skins. The getters then hand these back, so Load must run first; before it, each
 * getter returns null.
 */
using Dashboard;

namespace Dashboard
{
    public class CommonControl : ICommonControl
    {
        private string _DllFilePath;
        private string _ItemName;
        private ItemButtonDataCotext _ItemButtonDataContext;
        private DashboardDateContext _DashboardDataContext;

        public CommonControl()
        {
        }

        /// <summary>
        /// Always returns true. The context is passed by ref to the button data context
        /// constructor, so that constructor could reassign the caller's variable.
        /// </summary>
        public bool Load(string aDllFilePath, ref DashboardDateContext aDashboardDataContext)
        {
            _DllFilePath = aDllFilePath;
            _DashboardDataContext = aDashboardDataContext;
            _ItemName = SiSecurity.Properties.Resources.ItemName;
            // This comes after _ItemName is assigned because the constructor takes the name.
            _ItemButtonDataContext = new ItemButtonDataCotext(_ItemName, ref aDashboardDataContext, ListViewType.SUB);
            // Each skin registers a normal image and a selected image, as WPF pack URIs into this
            // assembly's Images folder.
            _ItemButtonDataContext.AddDataContextPerSkin(SkinType.SKIN_BUSINESS, "pack://application:,,,/SiSecurity;component/Images/SiSecurityBusiness.png", "pack://application:,,,/SiSecurity;component/Images/SiSecuritySelectedBusiness.png");
            _ItemButtonDataContext.AddDataContextPerSkin(SkinType.SKIN_FIELD, "pack://application:,,,/SiSecurity;component/Images/SiSecurityField.png", "pack://application:,,,/SiSecurity;component/Images/SiSecuritySelectedField.png");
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

        public DashboardDateContext GetDashboardDataContext()
        {
            return _DashboardDataContext;
        }

        public ItemButtonDataCotext GetItemButtonDataContext()
        {
            return _ItemButtonDataContext;
        }
    }
}
