using System.Windows;
using System.Windows.Controls;

namespace Dashboard
{
    /// <summary>
    /// Interaction logic for this plugin.
    /// </summary>
    public class PluginDLL : IPlugin
    {
        #region Variables
        private ItemDLLInfo _DLLInfo;
        private UserControlSubItem _Control;

        /// <summary>
        /// attach event to here
        /// </summary>
        private event SettingChangedEventHandler _SettingChangedEvent;

        /// <summary>
        /// object lock
        /// </summary>
        private object objectLock = new object();

        /// <summary>
        /// Setting Changed event
        /// </summary>
        public event SettingChangedEventHandler SettingChangedEvent
        {
            add
            {
                // Adding or removing a handler reads, combines and writes the delegate. The lock
                // keeps two concurrent subscriptions from losing one of the handlers.
                lock (objectLock)
                {
                    _SettingChangedEvent += value;
                }
            }
            remove
            {
                lock (objectLock)
                {
                    _SettingChangedEvent -= value;
                }
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="DllFilePath">dynamic link library path</param>
        /// <param name="GlobalDataContext">global data context</param>
        public PluginDLL(string DllFilePath, ref DashboardDateContext GlobalDataContext)
        {
            _DLLInfo = new ItemDLLInfo();
            // load the plugin
            CommonControl commonControl = new CommonControl();
            // The name and panel are filled in only when Load succeeds. Otherwise ItemName and
            // Panel keep their defaults from ItemDLLInfo.
            _DLLInfo.Initialized = commonControl.Load(DllFilePath, ref GlobalDataContext);
            if (_DLLInfo.Initialized)
            {
                _DLLInfo.ItemName = commonControl.ItemName();
                _Control = new UserControlSubItem(commonControl);
                // Panel is set only when the control reports success. If it fails, Initialized
                // stays true while Panel stays unset.
                if (_Control.LoadedSuccess)
                {
                    _DLLInfo.Panel = _Control;
                }
            }
        }
        #endregion

        #region Plugin interface - Methods
        /// <summary>
        /// Gets the plug-in information.
        /// </summary>
        public ItemDLLInfo DLLInfo
        {
            get
            {
                return _DLLInfo;
            }
        }

        /// <summary>
        /// Restore to the default settings.
        /// </summary>
        /// <returns>success or fail</returns>
        public bool RestoreDefault()
        {
            // This plug-in keeps no settings to reset, so it reports success without doing
            // anything.
            return true;
        }

        /// <summary>
        /// plugin is already default stat.
        /// </summary>
        /// <returns></returns>
        public bool IsDefault()
        {
            return false;
        }

        /// <summary>
        /// Export the plugin settings; not supported by this plugin.
        /// </summary>
        /// <param name="targetResource"></param>
        /// <returns></returns>
        public bool ExportSettings(object targetResource)
        {
            return false;
        }

        /// <summary>
        /// Import the plugin settings; not supported by this plugin.
        /// </summary>
        /// <param name="targetResource"></param>
        /// <returns></returns>
        public bool ImportSettings(object targetResource)
        {
            return false;
        }
        #endregion
    }
}
