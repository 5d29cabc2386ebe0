/*
 * Holds what the dashboard needs to show this plugin as an item: the library path, an item name
 * taken from the resources, the shared dashboard context and a button context with images per
 * skin. Load must run before any getter, since until then every field is null. Load stores the
 * caller's context and builds the button context from the item name and one image pair for each of
 * two skins.
 */
using System.Xml.Serialization;

namespace Dashboard
{
    using System.Windows;
    using SiTouchPad.Properties;

    public class CommonControl : ICommonControl
    {
        #region Variables
        private string _DllFilePath;
        private string _ItemName;
        private ItemButtonDataCotext _ItemButtonDataContext;
        private DashboardDateContext _DashboardDataContext;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public CommonControl()
        {

        }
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
            _DllFilePath = aDllFilePath;
            _DashboardDataContext = aDashboardDataContext;
            _ItemName = SiTouchPad.Properties.Resources.ItemName;
            // _ItemName must be set before this line, because the button context is built from it;
            // the item uses the direct list view type.
            _ItemButtonDataContext = new ItemButtonDataCotext(_ItemName, ref aDashboardDataContext, ListViewType.DIRECT);
            // Each call registers the normal image first and the selected image second, both as
            // pack URIs into this assembly's Images folder.
            _ItemButtonDataContext.AddDataContextPerSkin(SkinType.SKIN_BUSINESS, "pack://application:,,,/SiTouchPad;component/Images/SiTouchPadBusiness.png", "pack://application:,,,/SiTouchPad;component/Images/SiTouchPadSelectedBusiness.png");
            _ItemButtonDataContext.AddDataContextPerSkin(SkinType.SKIN_FIELD, "pack://application:,,,/SiTouchPad;component/Images/SiTouchPadField.png", "pack://application:,,,/SiTouchPad;component/Images/SiTouchPadSelectedField.png");
            // Load has no path that returns false; a failure in the resource lookup or the skin
            // registration throws instead.
            return true;
        }

        /// <summary>
        /// Get the DLL path
        /// </summary>
        /// <returns>DLL path</returns>
        public string DllFilePath()
        {
            return _DllFilePath;
        }

        public string ItemName()
        {
            return _ItemName;
        }
        /// <summary>
        /// Get dashboard data context
        /// </summary>
        /// <returns>dashboard data context</returns>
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
