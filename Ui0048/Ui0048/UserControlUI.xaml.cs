/*
 * A WPF panel that shows the touchscreen mode and the dock and display disable options, and
 * changes them through TSMgrLibWrapper. The constructor binds the data context and the DieSoon
 * flag, hooks the child controls' events, then reads defaults and supported modes; LoadedSuccess
 * reports whether that worked. Driver changes arrive through a native callback that is kept alive
 * by a GCHandle. The callback starts a thread that waits 500 ms and calls UpdateSettings. A mode
 * picked in the UI is confirmed, the UI is locked, and a worker thread requests the mode, while
 * noUpdateSettings.IsLock blocks refreshes until the switch ends.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Shapes;
using System.Windows.Threading;

using System.Threading;

namespace Ui0048
{
    /// <summary>
    /// UserControlUI.xaml 的互動邏輯
    /// </summary>
    public partial class UserControlUI : UserControl
    {
        #region Dependency Property
        /// <summary>
        /// The property is bound one-way to the dashboard context's DieSoon. Any change of its
        /// value runs OnDieSoon, which frees the native callback handle.
        /// </summary>
        public static readonly DependencyProperty DieSoonProperty =
            DependencyProperty.Register(
                "DieSoon",
                typeof(bool),
                typeof(UserControlUI),
                new UIPropertyMetadata(false, OnDieSoon));

        public bool DieSoon
        {
            get{return (bool)GetValue(DieSoonProperty);}
            set{SetValue(DieSoonProperty, value);}
        }
        #endregion

        #region Class Member
        /// <summary>
        /// Set only from the result of InitializeTouchPanel, so any early return in the constructor
        /// leaves it false.
        /// </summary>
        private bool _bloaded = false;
        private Dashboard.ICommonControl _CommonCtrl = null;        
        private Dashboard.TouchscreenManager.TSMgrLibWrapper _tsmgrDll = null;
        /// <summary>
        /// Holds the setting-change delegate so native code keeps a live target, and OnDieSoon
        /// frees it.
        /// </summary>
        private System.Runtime.InteropServices.GCHandle _changeHandler;
        private UInt32 _defMode;
        private bool _defDisableWithDock = false;
        private bool _defDisableWithDisplay = false;
        private CustomDataContext _customDataContext = null;
        public bool LoadedSuccess { get { return _bloaded; } }
        #endregion

        #region Setting Change Event Instance
        private event Dashboard.SettingChangedEventHandler _SettingChangedEvent;
        #endregion

        #region Error Message
        /// <summary>
        /// Runs on the UI thread through Invoke. It shows the failure message, reloads the real
        /// mode from the driver so the selection reverts, unlocks the UI and tells the host.
        /// </summary>
        void ErrorModeSettingChange()
        {
            this.Dispatcher.Invoke(new Action(
                delegate
                {
                    MessageBox.Show(Properties.Resources.Msg_ChangeModeFail
                        , Properties.Resources.ItemName, MessageBoxButton.OK);
                    UpdateTouchscreenMode();
                    EnableUserInterface(true);
                    NotifySettingChanged();
                }
            ));
        }
        #endregion

        #region Change Handler
        /// <summary>
        /// Called from native code; it returns at once and defers the refresh to a new thread after
        /// 500 ms. UpdateSettings then runs off the UI thread, which is why NotifySettingChanged
        /// marshals back.
        /// </summary>
        private void OnTouchscreenSettingChangeHandler()
        {
            new Thread(() =>
            {
                Thread.Sleep(500);
                UpdateSettings();
            }).Start();
        }

        /// <summary>
        /// Used when reading the mode fails: UpdateSettings arms it for one second, and
        /// dispatcher_UpdateSettings refreshes and then stops it.
        /// </summary>
        DispatcherTimer dispatcherTimerUpdateSettings = new DispatcherTimer();
        /// <summary>
        /// The instance serves as both the lock target and the flag. IsLock is true while a mode
        /// switch is pending or running.
        /// </summary>
        class LockObject { public bool IsLock { get; set; } }
        LockObject noUpdateSettings = new LockObject();
        #endregion

        #region Constructor

        public UserControlUI(Dashboard.ICommonControl aCommonCtrl)
        {
            InitializeComponent();
            // With no common control, no context or events are set up and LoadedSuccess stays
            // false.
            if (aCommonCtrl == null) return;

            _CommonCtrl = aCommonCtrl;
            _customDataContext = new CustomDataContext(_CommonCtrl.GetDashboardDataContext());
            this.baseDataContext.DataContext = _customDataContext;
            if (BindOnDieSoon() == false) return;

            this.TouchMode.ModeChangedEvent += OnTouchModeChanged;
            this.TouchDisable.DisplaySettingChangedEvent += OnDisplaySettingChanged;
            this.TouchDisable.DockSettingChangedEvent += OnDockSettingChanged;
            dispatcherTimerUpdateSettings.Tick += dispatcher_UpdateSettings;
            // Once the control is loaded, the settings are refreshed so the first display reflects
            // the driver state.
            this.Loaded += OnLoaded;

            _bloaded = InitializeTouchPanel();
        }

        /// <summary>
        /// 把關DieSoon
        /// </summary>
        /// <returns></returns>
        bool BindOnDieSoon()
        {
            // Any failure while building the binding makes the constructor return before hooking
            // events or touching the driver.
            try
            {
                Binding bindStatus = new Binding();
                bindStatus.Source = _CommonCtrl.GetDashboardDataContext();
                bindStatus.Path = new PropertyPath("DieSoon");
                bindStatus.Mode = BindingMode.OneWay;
                bindStatus.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                BindingOperations.SetBinding(this, UserControlUI.DieSoonProperty, bindStatus);
            }
            catch (Exception e)
            {
                return false;
            }

            return true;
        }

        void OnLoaded(object sender, RoutedEventArgs e)
        {
            UpdateSettings();
        }

        /// <summary>
        /// 觸控模組初始化
        /// </summary>
        bool InitializeTouchPanel()
        {
            try
            {
                // The steps run in order: init the DLL, register the change callback, read the
                // default mode, then read supported modes. A failure at any step returns false.
                _tsmgrDll = new Dashboard.TouchscreenManager.TSMgrLibWrapper();
                if (Dashboard.TouchscreenManager.TSMgrLibWrapper.Failed(
                    _tsmgrDll.DllInitialize()))
                {
                    return false;
                }

                // A Normal handle roots the delegate until it is freed explicitly in OnDieSoon.
                _changeHandler = GCHandle.Alloc(
                    new Dashboard.TouchscreenManager.TSMgrLibWrapper.TSMgrSettingChangeHandler(
                        OnTouchscreenSettingChangeHandler), GCHandleType.Normal);
                if (Dashboard.TouchscreenManager.TSMgrLibWrapper.Failed(
                    _tsmgrDll.RegistTSMgrSettingChange(
                        (Dashboard.TouchscreenManager.TSMgrLibWrapper.TSMgrSettingChangeHandler)
                            _changeHandler.Target)))
                {
                    return false;
                }

                // 取出預設模式
                if (_tsmgrDll.GetDefaultMode(ref _defMode) == false)
                {
                    return false;
                }

                // val == 0 means no modes can be switched, which counts as a failed load.
                UInt32 val = 0;
                // 支援模式
                if (_tsmgrDll.GetSupportMode(ref val) == false)
                {
                    return false;
                }
                // 無設定可切換
                if (val == 0)
                {
                    return false;
                }
                _customDataContext.touchpanel.supportMode = val;
                // The mask clears bit 0x10 from the supported set, so 0x13 becomes 0x03.
                _customDataContext.touchpanel.supportMode &= ~0x10u;

                // 取出預設功能opt
                _customDataContext.disableFunction.supportDock =
                    Dashboard.TouchscreenManager.TSMgrLibWrapper.Succeeded(
                    _tsmgrDll.GetDefaultDisableWithDock(ref _defDisableWithDock));

                // Each option counts as supported only if its default query succeeded.
                // UpdateDisableWithDock and UpdateDisableWithDisplay skip unsupported options.
                _customDataContext.disableFunction.supportDisplay =
                    Dashboard.TouchscreenManager.TSMgrLibWrapper.Succeeded(
                    _tsmgrDll.GetDefaultDisableWithDisplay(ref _defDisableWithDisplay));
            }
            catch (Exception e)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 更新設定
        /// </summary>
        static object updateLockObj = new object();
        /// <summary>
        /// The static lock is shared by every instance, so refreshes never overlap, even across
        /// panels.
        /// </summary>
        void dispatcher_UpdateSettings(object sender, EventArgs e)
        {
            UpdateSettings();
            (sender as DispatcherTimer).Stop();
        }
        /// <summary>
        /// A pending mode switch makes the refresh a no-op. Otherwise a failed mode read arms the
        /// one-second timer and skips the dock, display and notify steps.
        /// </summary>
        void UpdateSettings()
        {
            lock (noUpdateSettings)
            {
                if (noUpdateSettings.IsLock) return;
            }

            lock (updateLockObj)
            {
                if (UpdateTouchscreenMode() == false)
                {
                    dispatcherTimerUpdateSettings.Interval = new TimeSpan(0, 0, 1);
                    dispatcherTimerUpdateSettings.Start();
                    return;
                }
                UpdateDisableWithDock();
                UpdateDisableWithDisplay();
                NotifySettingChanged();
            }
        }
        /// <summary>
        /// currentMode changes only when the driver read succeeds, so a failed read keeps the last
        /// shown mode.
        /// </summary>
        bool UpdateTouchscreenMode()
        {
            UInt32 mode = 0;
            if (_tsmgrDll.GetLastMode(ref mode))
            {
                _customDataContext.touchpanel.currentMode = mode;
                return true;
            }
            return false;
        }
        /// <summary>
        /// If the driver query fails for a supported option, the value captured at init is shown
        /// instead.
        /// </summary>
        void UpdateDisableWithDock()
        {
            if (_customDataContext.disableFunction.supportDock)
            {
                bool mode = false;
                if (Dashboard.TouchscreenManager.TSMgrLibWrapper.Succeeded(
                    _tsmgrDll.IsDisableWithDock(ref mode)))
                {
                    _customDataContext.disableFunction.currentDock = mode;
                }
                else
                {
                    _customDataContext.disableFunction.currentDock = _defDisableWithDock;
                }
            }
        }
        void UpdateDisableWithDisplay()
        {
            if (_customDataContext.disableFunction.supportDisplay)
            {
                bool mode = false;
                if (Dashboard.TouchscreenManager.TSMgrLibWrapper.Succeeded(
                    _tsmgrDll.IsDisableWithDisplay(ref mode)))
                {
                    _customDataContext.disableFunction.currentDisplay = mode;
                }
                else
                {
                    _customDataContext.disableFunction.currentDisplay = _defDisableWithDisplay;
                }
            }
        }
        #endregion

        #region ICommonControl Handler
        /// <summary>
        /// 註冊狀態改變的事件
        /// </summary>
        /// <param name="aSettingChangedEvent"></param>
        public void SetSettingChangedEvent(Dashboard.SettingChangedEventHandler aSettingChangedEvent)
        {
            // This replaces the stored delegate rather than adding to it, so the caller must pass
            // the full combined event.
            _SettingChangedEvent = aSettingChangedEvent;
        }
        /// <summary>
        /// 按下Restore Button的Action
        /// <returns>如果失敗回傳false</returns>
        /// </summary>
        public bool RestoreDefault()
        {
            // 如果是一般功能，就還原成預設功能
            if (_CommonCtrl.GetDashboardDataContext().RestoreDefaultMode)
            {
                // 改為預設模式
                if (_tsmgrDll.SetRequestMode(_defMode) == false)
                {
                    // In this branch only the mode goes to the driver, and false is returned if
                    // that request fails.
                    return false;
                }
            }
            else // 觸發DashBoard狀態改變
            {
                // Without RestoreDefaultMode no driver call is made; only the bound values change
                // to the defaults read at init.
                _customDataContext.touchpanel.currentMode = _defMode;
                _customDataContext.disableFunction.currentDock = _defDisableWithDock;
                _customDataContext.disableFunction.currentDisplay = _defDisableWithDisplay;
            }

            return true;
        }
        /// <summary>
        /// 判斷是否同預設值
        /// <returns>功能是否同預設值, true:同/false:不同</returns>
        /// </summary>
        public bool IsDefault()
        {
            // All three values must match their defaults. For example, the default mode with a
            // dock value that differs from its default returns false.
            if(_customDataContext.touchpanel.currentMode != _defMode
                || _customDataContext.disableFunction.currentDock != _defDisableWithDock
                || _customDataContext.disableFunction.currentDisplay != _defDisableWithDisplay)
                return false; 
            
            return true;
        }

        public bool ImportSettings(Object targetResource)
        {
            // Import and export are not supported here and report false.
            return false;
        }
        public bool ExportSettings(Object targetResource)
        {
            return false;
        }
        #endregion

        /// <summary>
        /// This runs for any DieSoon change. The IsAllocated check prevents a second Free when the
        /// value changes again.
        /// </summary>
        static void OnDieSoon(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UserControlUI my = d as UserControlUI;
            if (my != null && my._changeHandler.IsAllocated)
                my._changeHandler.Free();
        }

        /// <summary>
        /// On a worker thread, this requests the mode, then either shows the error path or unlocks
        /// the UI. The refresh lock is released last in both cases.
        /// </summary>
        void ChangeTouchMode(UInt32 mode)
        {
            new Thread(() =>
            {
                if (_tsmgrDll.SetRequestMode(mode) == false)
                {
                    ErrorModeSettingChange();
                }
                else
                {
                    EnableUserInterface(true);
                }
                lock (noUpdateSettings)
                {
                    noUpdateSettings.IsLock = false;
                }
            }).Start();
        }

        /// <summary>
        /// The worker thread only hops back onto the Dispatcher, so the driver calls and dialogs
        /// below run on the UI thread.
        /// </summary>
        void OnTouchModeChanged(UInt32 mode)
        {
            new Thread(()=> {
                //need use dispatch to resolve cross thread operation
                this.Dispatcher.Invoke(new Action(
                    delegate
                    {
                        lock (noUpdateSettings)
                        {
                            // A switch already in progress makes this request be ignored;
                            // otherwise the flag is taken so refreshes stop during the check.
                            if (noUpdateSettings.IsLock) return;
                            noUpdateSettings.IsLock = true;
                        }

                        UInt32 oldmode = 0;
                        if (_tsmgrDll.GetLastMode(ref oldmode) == false)
                        {
                            // The mode read is retried once after 500 ms before it is treated as a
                            // failure.
                            System.Threading.Thread.Sleep(500);
                            if (_tsmgrDll.GetLastMode(ref oldmode) == false)
                            {
                                if (noUpdateSettings.IsLock) noUpdateSettings.IsLock = false;
                                ErrorModeSettingChange();
                                return;
                            }
                        }
                        if (oldmode == mode)
                        {
                            if (noUpdateSettings.IsLock) noUpdateSettings.IsLock = false;
                        }
                        else
                        {
                            MessageBoxResult check = TouchMode.ShowConfirmMessage(mode);
                            if (MessageBoxResult.Yes != check)
                            {
                                if (noUpdateSettings.IsLock) noUpdateSettings.IsLock = false;
                                // The flag is cleared first so this refresh is not skipped, and
                                // the refresh restores the selection to the unchanged driver mode.
                                UpdateSettings();
                                return;
                            }

                            // The UI is locked before the worker starts, and ChangeTouchMode
                            // unlocks it when the request finishes.
                            EnableUserInterface(false);
                            ChangeTouchMode(mode);
                        }
                   }));
            }).Start();
        }
        void OnDisplaySettingChanged(bool enable)
        {
            // The checkbox state goes straight to the driver; the displayed value is refreshed
            // only by UpdateSettings.
            _tsmgrDll.DisableWithDisplay(enable);
        }
        void OnDockSettingChanged(bool enable)
        {
            _tsmgrDll.DisableWithDock(enable);
        }

        /// <summary>
        /// True hides the loading overlay and enables both panels, and false shows the overlay
        /// and locks the panels while a switch runs.
        /// </summary>
        void EnableUserInterface(bool enable)
        {
            // Visible is the default, so the overlay shows unless enable is true.
            Visibility op = Visibility.Visible;
            if (enable) op = Visibility.Collapsed;

            _customDataContext.loading.visibility = op;
            _customDataContext.touchpanel.enable = enable;
            _customDataContext.disableFunction.enable = enable;
        }

        /// <summary>
        /// 通知Framework有設定改變
        /// </summary>
        void NotifySettingChanged()
        {
            // Invoke runs handlers on the UI thread even when called from the callback or worker
            // threads, and does nothing when there are no subscribers.
            this.Dispatcher.Invoke(new Action(
                    delegate
                    {
                        if (_SettingChangedEvent != null)
                        {
                            _SettingChangedEvent(this, new RoutedEventArgs());
                        }
                    }
                    ));
        }
    }     
}
