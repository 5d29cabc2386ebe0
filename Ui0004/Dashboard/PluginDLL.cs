using Ui0004;

namespace Dashboard
{
    public class PluginDLL : IPlugin
    {
        private ItemDLLInfo _DLLInfo;
        private UserControlUI _Control;

        private object objectLock = new object();
        private event SettingChangedEventHandler _SettingChangedEvent;
        public event SettingChangedEventHandler SettingChangedEvent {
            add
            {
                // The lock keeps the stored delegate and the copy handed to the control in step
                // when handlers are added from several threads at once.
                lock (objectLock)
                {
                    // The whole combined delegate is passed on, not just the new handler, so the
                    // control always holds exactly the current subscriber list.
                    this._SettingChangedEvent += value;
                    // If no control was created, handlers are still kept here; they reach a
                    // control only when a later add or remove runs while one exists.
                    if (this._Control != null)
                    {
                        this._Control.SetSettingChangedEvent(this._SettingChangedEvent);
                    }

                }
            }
            remove
            {
                lock (objectLock)
                {
                    // Removing a handler that was never added leaves the list unchanged, and the
                    // control is still refreshed with that list.
                    this._SettingChangedEvent -= value;
                    if (this._Control != null)
                    {
                        this._Control.SetSettingChangedEvent(this._SettingChangedEvent);
                    }
                }
            }
        }

        /// <summary>
        /// Initialized ends up true only when Load succeeds and the control reports LoadedSuccess.
        /// Panel is set only in that case, so callers should check Initialized before using Panel.
        /// </summary>
        public PluginDLL(string DllFilePath, ref DashboardDateContext GlobalDataContext)
        {
            // It must must new it first for not check null and mandatory.
            _DLLInfo = new ItemDLLInfo();
            // These display flags and the help link are set before loading, so they are filled in
            // even when initialization fails.
            _DLLInfo.DisplayHelpIcon = true;
            _DLLInfo.HelpLink = Ui0004.Properties.Resources.HelpLink;
            _DLLInfo.DisplayRestoreButton = true;

            CommonControl commControl = new CommonControl();
            // Load runs before the control is created, because UserControlUI receives the already
            // loaded CommonControl.
            _DLLInfo.Initialized = commControl.Load(DllFilePath, ref GlobalDataContext);
            if (_DLLInfo.Initialized)
            {
                _DLLInfo.ItemName = commControl.ItemName();
                // The control is created only here, after a successful Load. Until then _Control
                // stays null and the event accessors skip forwarding.
                _Control = new UserControlUI(commControl);
                if(_Control.LoadedSuccess)
                {
                    _DLLInfo.Panel = _Control;
                }
                else
                {
                    _DLLInfo.Initialized = false;
                }
            }
        }

        public ItemDLLInfo DLLInfo
        {
            get { return _DLLInfo; }
        }

        /// <summary>
        /// Passes straight to the control and needs _Control to be non-null. Since Load always
        /// returns true, the constructor always creates it.
        /// </summary>
        public bool RestoreDefault()
        {
            return _Control.RestoreDefault();
        }

        /// <summary>
        /// Passes straight to the control, with the same non-null requirement as RestoreDefault.
        /// </summary>
        public bool IsDefault() {

            return _Control.IsDefault();
        }


        /// <summary>
        /// Always returns false, so export is reported as not done for any target.
        /// </summary>
        public bool ExportSettings(object targetResource)
        {
            return false;
        }

        /// <summary>
        /// Always returns false, so import is reported as not done for any target.
        /// </summary>
        public bool ImportSettings(object targetResource)
        {
            return false;
        }
    }
}
