/*
 * Wraps one dashboard item as a plugin: the constructor fills ItemDLLInfo with help and restore
 * options, loads the shared CommonControl and, if that succeeds, builds the Ui0022 user control,
 * exposing it as the panel only when it reports a successful load. Restore, default check, export
 * and import pass straight to that control. Event subscribers are collected here and handed to the
 * control whenever they change.
 */
using System;

namespace Dashboard
{
    public class PluginDLL : IPlugin
    {
        public PluginDLL(string DllFilePath, ref DashboardDateContext GlobalDataContext)
        {
            _DLLInfo = new ItemDLLInfo();
            _DLLInfo.DisplayHelpIcon = true;
            _DLLInfo.HelpLink = Ui0022.Properties.Resources.HelpLink;
            _DLLInfo.DisplayRestoreButton = true;

            CommonControl CommonCtrl = new CommonControl();
            _DLLInfo.Initialized = CommonCtrl.Load(DllFilePath, ref GlobalDataContext);
            if (_DLLInfo.Initialized)
            {
                _DLLInfo.ItemName = CommonCtrl.ItemName();
                _Control = new Ui0022.UserControlUI(CommonCtrl);
                // If the control did not load, Panel stays unset although the item name is already
                // filled.
                if (_Control.LoadedSuccess == true)
                {
                    _DLLInfo.Panel = _Control;
                }
            }
        }

        public ItemDLLInfo DLLInfo
        {
            get { return _DLLInfo; }
        }

        /// <summary>
        /// This and the calls below forward to _Control, which is null when Load returned false, so
        /// call them only when DLLInfo.Initialized is true.
        /// </summary>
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

        /// <summary>
        /// The combined delegate is kept here and the whole chain is pushed to the control after
        /// each change, under a lock so concurrent add and remove cannot interleave their updates.
        /// </summary>
        public event SettingChangedEventHandler SettingChangedEvent
        {
            add
            {
                lock (objectLock)
                {
                    _SettingChangedEvent += value;
                    if (_Control != null)
                    {
                        _Control.SetSettingChangedEvent(_SettingChangedEvent);
                    }
                }
            }
            remove
            {
                lock (objectLock)
                {
                    _SettingChangedEvent -= value;
                    if (_Control != null)
                    {
                        _Control.SetSettingChangedEvent(_SettingChangedEvent);
                    }
                }
            }
        }

        private object objectLock = new Object();
        private event SettingChangedEventHandler _SettingChangedEvent;

        private ItemDLLInfo _DLLInfo;
        private Ui0022.UserControlUI _Control;
    }
}
