/*
 * Exposes the battery charge item to the dashboard as an IPlugin. The constructor fills an
 * ItemDLLInfo with help and restore options, loads a CommonControl and builds a UserControlUI from
 * it. Initialized ends true, and Panel is set, only when that control reports LoadedSuccess.
 * Setting-changed subscriptions are kept in a private event, and the combined delegate is pushed
 * to the control. The optional functions pass straight through to the control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Security;
using System.Security.Permissions;
using Ui0043.Properties;

namespace Dashboard
{
    public class PluginDLL : IPlugin
    {
        private ItemDLLInfo _DLLInfo;
        private Ui0043.UserControlUI _Control;

        /// <summary>
        /// Plugin Constructor
        /// </summary>
        public PluginDLL(string DllFilePath, ref DashboardDateContext GlobalDataContext)
        {
            _DLLInfo = new ItemDLLInfo();
            _DLLInfo.DisplayHelpIcon = true;
            _DLLInfo.HelpLink = Resources.HelpLink;
            _DLLInfo.DisplayRestoreButton = true;

            CommonControl aCommonControl = new CommonControl();
            // Load returns true in every path, so whether the item ends up initialized is decided
            // by the control built below.
            _DLLInfo.Initialized = aCommonControl.Load(DllFilePath, ref GlobalDataContext);

            if (_DLLInfo.Initialized)
            {
                _DLLInfo.ItemName = aCommonControl.ItemName();
                _Control = new Ui0043.UserControlUI(aCommonControl);

                if (_Control.LoadedSuccess)
                {
                    _DLLInfo.Panel = _Control;
                }
                else
                {
                    // An unsupported device yields an uninitialized item with no Panel.
                    _DLLInfo.Initialized = false;
                }
            }
        }

        public ItemDLLInfo DLLInfo
        {
            get { return this._DLLInfo; }
        }

        /// <summary>
        /// Each add or remove updates the private event under objectLock. It then hands the whole
        /// combined delegate to the control, whose SetSettingChangedEvent replaces its stored copy.
        /// While _Control is null, changes stay only in the private event.
        /// </summary>
        public event SettingChangedEventHandler SettingChangedEvent
        {
            add
            {
                lock (objectLock)
                {
                    this._SettingChangedEvent += value;

                    if (this._Control != null)
                    {
                        this._Control.SetSettingChangedEvent(_SettingChangedEvent);
                    }
                }
            }
            remove
            {
                lock (objectLock)
                {
                    this._SettingChangedEvent -= value;

                    if (this._Control != null)
                    {
                        this._Control.SetSettingChangedEvent(_SettingChangedEvent);
                    }
                }
            }
        }

        /// <summary>
        /// Field initializers run before the constructor body, so the lock exists before any
        /// subscriber can be added.
        /// </summary>
        private object objectLock = new Object();
        private event SettingChangedEventHandler _SettingChangedEvent;


        #region Optional Functions

        /// <summary>
        /// Restore the default setting
		/// </summary>
        public bool RestoreDefault()
        {
            // These calls use _Control, which the constructor creates once Load succeeds.
            return (this._Control.RestoreDefault());
        }

        public bool IsDefault()
        {
            return (this._Control.IsDefault());
        }

        public bool ExportSettings(Object targetResource)
        {
            return (this._Control.ExportSettings(targetResource));
        }

        public bool ImportSettings(Object targetResource)
        {
            return (this._Control.ImportSettings(targetResource));
        }

        #endregion
    }
}
