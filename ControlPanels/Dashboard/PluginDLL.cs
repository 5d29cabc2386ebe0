/*
 * Exposes one settings panel to the dashboard host through IPlugin. The constructor fills an
 * ItemDLLInfo with help and restore options, loads a CommonControl for paths and the item name,
 * then builds a UserControlUI from it. The info is marked initialized only if both that load and
 * the control's own loading succeed. Settings-changed subscribers are kept here, and restore,
 * default-check, export and import calls are passed straight to the control.
 */
using PDBoard;
using ControlPanels;

namespace Dashboard
{
    public class PluginDLL : IPlugin
    {
        #region IPlugin implement
        ItemDLLInfo _DLLInfo;

        /// <summary>
        /// Guards the add and remove accessors so that changing the subscriber list and handing it
        /// to the control happen as one step.
        /// </summary>
        object objectLock = new object();
        /// <summary>
        /// Setting Change Event
        /// </summary>
        private event SettingChangedEventHandler _SettingChangedEvent;
        /// <summary>
        /// Setting Change Event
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
                        // Passes the whole combined delegate, replacing what the control held, so
                        // the control always matches the current subscriber list; _Control is null
                        // only when Load failed in the constructor.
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

        UserControlUI _Control;
        public PluginDLL(string DllFilePath, ref DashboardDateContext GlobalDataContext)
        {
            _DLLInfo = new ItemDLLInfo();
            _DLLInfo.DisplayHelpIcon = true;
            _DLLInfo.HelpLink = ControlPanels.Properties.Resources.HelpLink;
            _DLLInfo.DisplayRestoreButton = true;

            var commonControl = new CommonControl();
            // GlobalDataContext is passed through by reference, and Load stores it for the later
            // getters.
            _DLLInfo.Initialized = commonControl.Load(DllFilePath, ref GlobalDataContext);

            if (_DLLInfo.Initialized)
            {
                _DLLInfo.ItemName = commonControl.ItemName();

                _Control = new UserControlUI(commonControl);
                if (_Control.LoadedSuccess)
                {
                    _DLLInfo.Panel = _Control;
                }
                else
                {
                    // The control is kept even when it failed to load, but it is not offered as
                    // the panel.
                    _DLLInfo.Initialized = false;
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
        /// 기본설정 값으로 원상복구
        /// </summary>
        /// <returns></returns>
        public bool RestoreDefault()
        {
            // Relies on _Control, which exists whenever the constructor's Load call succeeded.
            return _Control.RestoreDefault();
        }

        /// <summary>
        /// 기본 설정 값인지 체크
        /// </summary>
        /// <returns></returns>
        public bool IsDefault()
        {
            return _Control.IsDefault();
        }

        /// <summary>
        /// 설정값 내보내기
        /// </summary>
        /// <param name="targetResource">설정값을 저장하려는 대상(경로, XML노드, Reg 경로 등)</param>
        /// <returns></returns>
        public bool ExportSettings(object targetResource)
        {
            return _Control.ExportSettings(targetResource);
        }

        /// <summary>
        /// 설정값 가져오기
        /// </summary>
        /// <param name="targetResource">설정값을 불러오려는 대상(경로, XML노드, Reg 경로 등)</param>
        /// <returns></returns>
        public bool ImportSettings(object targetResource)
        {
            return _Control.ImportSettings(targetResource);
        }


        #endregion
    }
}
