/*
 * Adapts the settings control to the dashboard's plugin interface. The constructor fills an
 * ItemDLLInfo with help and restore options and runs CommonControl.Load. Only when Load succeeds
 * does it build the UserControlUI, and it attaches the panel only if that control reports
 * LoadedSuccess. After construction the settings methods forward straight to the control. Event
 * subscriptions are pushed into the control as one combined delegate.
 */
using Ui0019;
using System.Windows;

namespace Dashboard
{
    public class PluginDLL : IPlugin
    {
        private ItemDLLInfo _DLLInfo;
        // Data binding
        private UserControlUI _Control;
        private SettingChangedEventHandler _SettingChangedEvent;

        private object objectLock = new object();

        public PluginDLL(string DllFilePath, ref DashboardDateContext GlobalDataContext)
        {
            //
            // Load resources in advance
            //
            _DLLInfo = new ItemDLLInfo();
            _DLLInfo.DisplayHelpIcon = true;
            _DLLInfo.HelpLink = Ui0019.Properties.Resources.HelpLink;
            _DLLInfo.DisplayRestoreButton = true;

            //
            // Initialize all objects here
            //
            CommonControl CommonCtrl = new CommonControl();
            // Initialized records the Load result; ItemName and Panel stay unset when it is false.
            _DLLInfo.Initialized = CommonCtrl.Load(DllFilePath, ref GlobalDataContext);
            if (_DLLInfo.Initialized == true)
            {
                //load resources after you know ItemName
                _DLLInfo.ItemName = CommonCtrl.ItemName();

                _Control = new UserControlUI(CommonCtrl);
                // A control that fails its own checks still exists, but Panel stays unset.
                if (_Control.LoadedSuccess)
                {
                    //
                    // Pass UI to _DLLInfo
                    //
                    _DLLInfo.Panel = _Control;
                }
            }
        }

        public ItemDLLInfo DLLInfo
        {
            get { return _DLLInfo; }
        }

        public event SettingChangedEventHandler SettingChangedEvent
        {
            add
            {
                lock (objectLock)
                {
                    // The control keeps a single delegate rather than its own list of subscribers,
                    // so after each change the whole combined delegate is handed over again;
                    // removing the last handler hands over null.
                    _SettingChangedEvent += value;
                    //
                    // Call Control add event
                    //
                    if (_Control != null)
                    {
                        _Control.SetSettingChangedEvent(_SettingChangedEvent);
                    }
                }
            }
            remove
            {
                lock(objectLock)
                {
                    _SettingChangedEvent -= value;
                    //
                    // Call Control remove event
                    //
                    if (_Control != null)
                    {
                        _Control.SetSettingChangedEvent(_SettingChangedEvent);
                    }
                }
            }
        }

        public bool RestoreDefault()
        {
            return _Control.RestoreDefault();
        }

        public bool IsDefault()
        {
            return _Control.IsDefault();
        }

        public bool ExportSettings(object targetResource)
        {
            return _Control.ExportSettings(targetResource);
        }

        public bool ImportSettings(object targetResource)
        {
            return _Control.ImportSettings(targetResource);
        }
    }
}
