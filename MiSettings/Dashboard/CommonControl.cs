/*
 * Stores what a main item's plug-in hands to the host. Load records the dll path and the dashboard
 * context, takes the item name from the resources and builds the item's button data with an image
 * pair for each skin; the getters then return those fields.
 */
namespace Dashboard
{
    using MiSettings.Properties;

    /// <summary>
    /// Holds the main item's shared state. The getters return null until Load has run.
    /// </summary>
    public class CommonControl : ICommonControl
    {
        #region Variables
        private string _DllFilePath;
        private string _ItemName;
        private ItemButtonDataCotext _ItemButtonDataContext;
        private DashboardDateContext _DashboardDataContext;
        #endregion

        #region Methods
        /// <summary>
        /// Load the dynamic link library file
        /// </summary>
        /// <param name="aDllFilePath">dynamic link library path</param>
        /// <param name="aDashboardDataContext">dashboard global data group</param>
        /// <returns>success or fail</returns>
        public bool Load(string aDllFilePath, ref DashboardDateContext aDashboardDataContext)
        {
            // Load makes no checks and returns true in every case; calling it again replaces all
            // four fields.
            _DllFilePath = aDllFilePath;
            _DashboardDataContext = aDashboardDataContext;
            _ItemName = Resources.ItemName;
            // DIRECT lists the item directly rather than in the sub-item menu.
            _ItemButtonDataContext = new ItemButtonDataCotext(_ItemName, ref aDashboardDataContext, ListViewType.DIRECT);
            // The skins are added in SkinType order, business (0) then field (1), each with its
            // normal and selected image.
            _ItemButtonDataContext.AddDataContextPerSkin(SkinType.SKIN_BUSINESS, "pack://application:,,,/MiSettings;component/Images/MiSettingsBusiness.png", "pack://application:,,,/MiSettings;component/Images/MiSettingsSelectedBusiness.png");
            _ItemButtonDataContext.AddDataContextPerSkin(SkinType.SKIN_FIELD, "pack://application:,,,/MiSettings;component/Images/MiSettingsField.png", "pack://application:,,,/MiSettings;component/Images/MiSettingsSelectedField.png");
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
        #endregion
    }
}
