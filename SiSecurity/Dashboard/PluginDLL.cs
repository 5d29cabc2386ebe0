/*
 * Exposes the item as a dashboard plugin. The constructor loads a CommonControl and, if that
 * succeeds, records the item name and builds a UserControlSubItem, which is published as the panel
 * only if it loaded. The settings members return fixed results.
 */
using System.Windows;
using System.Windows.Controls;

using Dashboard;

namespace Dashboard
{
    public class PluginDLL : IPlugin
    {
        private ItemDLLInfo _DLLInfo;
        private UserControlSubItem _Control;

        /// <summary>
        /// A delegate += or -= is not atomic, so this lock keeps concurrent subscribe and
        /// unsubscribe calls from losing handlers.
        /// </summary>
        private object objectLock = new object();

        /// <summary>
        /// If Load returns false, ItemName and Panel stay unset. If the control fails to load,
        /// Panel stays unset while Initialized is still true.
        /// </summary>
        public PluginDLL(string DllFilePath, ref DashboardDateContext GlobalDataContext)
        {
            _DLLInfo = new ItemDLLInfo();

            CommonControl commonControl = new CommonControl();
            _DLLInfo.Initialized = commonControl.Load(DllFilePath, ref GlobalDataContext);
            if (_DLLInfo.Initialized)
            {
                _DLLInfo.ItemName = commonControl.ItemName();
                _Control = new UserControlSubItem(commonControl);
                if (_Control.LoadedSuccess)
                {
                    _DLLInfo.Panel = _Control;
                }
            }
        }

        public ItemDLLInfo DLLInfo
        {
            get
            {
                return _DLLInfo;
            }
        }

        /// <summary>
        /// The explicit accessors send every subscription to the private backing delegate under
        /// objectLock.
        /// </summary>
        public event SettingChangedEventHandler SettingChangedEvent
        {
            add
            {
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
        event SettingChangedEventHandler _SettingChangedEvent;

        /// <summary>
        /// Reports success without changing any state.
        /// </summary>
        public bool RestoreDefault()
        {
            return true;
        }

        public bool IsDefault()
        {
            return false;
        }

        /// <summary>
        /// Returns false without using targetResource.
        /// </summary>
        public bool ExportSettings(object targetResource)
        {
            return false;
        }

        /// <summary>
        /// Returns false without using targetResource.
        /// </summary>
        public bool ImportSettings(object targetResource)
        {
            return false;
        }
    }
}
