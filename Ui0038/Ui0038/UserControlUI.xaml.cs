/*
 * A WPF settings panel that stores notification options as values under a per-user registry key
 * and drives a separate helper executable to apply them. Each setting property reads or writes the
 * registry directly, with no caching. A checkbox or combo-box change first writes the new value,
 * then runs the helper with one command-line switch. If that fails, the old value is written back
 * and the control is reset. The helper counts as running when a top-level window of a fixed class
 * exists; while it is missing, the controls are disabled and a 3-second DispatcherTimer polls
 * until it appears, then settings are reloaded. Loaded must run before LoadSettings can start that
 * timer, and a listener set through SetSettingChangedEvent is told after each successful change.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Security;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Ui0038
{
    /// <summary>
    /// UserControlUI.xaml の相互作用ロジック
    /// </summary>
    public partial class UserControlUI : UserControl
    {
        #region メンバ変数定義

        private const string PPOPUP_REG_KEY = @"Software\Lorvolin\PDboard\Control\Ui0038";    // PPOPUP設定情報保存先キー

        /// <summary>
        /// Registry value names under PPOPUP_REG_KEY; each is read and written as a DWORD through
        /// GetRegistryValue and SetRegistryValue.
        /// </summary>
        private const string PPOPUP_REG_NOTIFY_MINIPOPUP = "MiniPopup";
        private const string PPOPUP_REG_NOTIFY_FLASHICON = "FlashIcon";
        private const string PPOPUP_REG_TASKTRAYICON     = "TaskTrayIcon";
        private const string PPOPUP_REG_NOTIFY_BEEPSOUND = "BeepSound";
        private const string PPOPUP_REG_NOTIFY_MINIPOPUP_TIME = "MiniPopupTime"; // PPOPUP通知モード用設定情報

        /// <summary>
        /// Defaults used when a value is missing from the registry, by IsDefault and by
        /// RestoreDefault; the bools are stored as 1 or 0.
        /// </summary>
        private const bool DEFAULT_MINIPOPUP = true;
        private const bool DEFAULT_FLASHICON = false;
        private const bool DEFAULT_TASKTRAYICON = false;
        private const bool DEFAULT_BEEPSOUND = false;
        private const int DEFAULT_MINIPOPUP_TIME = 3;
        /// <summary>
        /// Number of entries built for the popup-time combo box in UserControl_Loaded: times 0
        /// through 5, so the default time of 3 maps to index 3.
        /// </summary>
        private const int MINIPOPUP_TIMER_COUNT = 6;                               // PPOPUP 通知ポップアップ時間

        /// <summary>
        /// Window class looked up with FindWindow to decide whether the helper is running.
        /// </summary>
        private const string PPOPUP_WCLASS = "PPOPUP";
        /// <summary>
        /// Helper executable, expected in the directory returned by DllControlPath.
        /// </summary>
        private const string EXEC_APP_FILE_NAME = "PPopup.exe";
        /// <summary>
        /// Milliseconds ExecApp waits for the helper to exit before reporting failure.
        /// </summary>
        private const int    EXEC_APP_WAIT = 10000;
        /// <summary>
        /// Command-line switches passed as the helper's whole argument string by ExecApp.
        /// </summary>
        private const string CMD_NOTIFY_RFRESH = "/REFRESH";
        private const string CMD_ICON_ON = "/ICONON";
        private const string CMD_ICON_OFF = "/ICONOFF";
        private const string CMD_SETTING = "/SETTING";
        private const string CMD_CHECK = "/CHECK";
        private const string CMD_HISTORY = "/HISTORY";
        private const string CMD_DOWNLOAD = "/DOWNLOAD";
        private const string CMD_MENU_WEBCOUNT = "/MENUWEBCOUNT";
        /// <summary>
        /// Exit code that ExecApp treats as failure, and the starting value of result variables
        /// before a call.
        /// </summary>
        private const int CMD_RESULT_FAILED = -1;
        /// <summary>
        /// Win32 message number and command id posted to the helper window by ShowPPopupSetting.
        /// </summary>
        private const int WM_COMMAND = 0x0111;
        private const int IDM_SETUP = 32775;

        // プロパティ
        private bool _bloaded = false;
        /// <summary>
        /// True only when the constructor got a common control and both the control directory and
        /// the helper executable exist; RestoreDefault rolls back only in that case.
        /// </summary>
        public bool LoadedSuccess { get { return _bloaded; } }
        /// <summary>
        /// Set once UserControl_Loaded has built the combo box and the timer; LoadSettings starts
        /// the timer only after this.
        /// </summary>
        private bool _bInitialized = false;

        // メンバ変数
        private Dashboard.ICommonControl _CommonCtrl = null;

        // PPOPUP確認用タイマー
        System.Windows.Threading.DispatcherTimer _timerCheckPPopup = null;

        // レジストリ設定値
        public bool GetRegistryValue(string strRegName, ref ushort nValue)
        {
            // Opens the key under HKEY_CURRENT_USER, creating it if absent, and copies the named
            // value into nValue only when it exists and fits a ushort; otherwise nValue keeps the
            // caller's default. A stored DWORD above 65535 makes Convert.ToUInt16 throw
            // OverflowException, which is caught, so the result is false and nValue is untouched.
            bool bret = false;
            Microsoft.Win32.RegistryKey reg_tb = null;

            try
            {
                reg_tb = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(PPOPUP_REG_KEY);
                if (reg_tb == null)
                {
                    return bret;
                }

                // GetValue returns null for a missing name, which is how the caller's default
                // survives.
                Object oValue = reg_tb.GetValue(strRegName);
                if (oValue != null)
                {
                    bret = true;
                    nValue = Convert.ToUInt16(oValue);
                }
            }
            catch (System.Exception exp)
            {
                bret = false;
            }

            reg_tb.Close();
            return bret;
        }

        /// <summary>
        /// Writes nValue as a REG_DWORD, so a ushort of 5 is stored as the 32-bit 5; returns false
        /// if the key cannot be opened or SetValue throws.
        /// </summary>
        public bool SetRegistryValue(string strRegName, ref ushort nValue)
        {
            bool bret = false;
            Microsoft.Win32.RegistryKey reg_tb = null;

            try
            {
                reg_tb = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(PPOPUP_REG_KEY);
                if (reg_tb == null)
                {
                    return bret;
                }

                reg_tb.SetValue(strRegName, nValue, RegistryValueKind.DWord);
                bret = true;
            }
            catch (System.Exception exp)
            {
                bret = false;
            }

            reg_tb.Close();
            return bret;
        }

        /// <summary>
        /// Each setting property reads or writes the registry on every access, so repeated reads
        /// within one method each hit the registry again.
        /// </summary>
        public bool NotifyModeMiniPopup
        {
            get
            {
                // The default is seeded as 0 or 1 and replaced only if the registry holds the
                // value; any nonzero stored number reads as true, e.g. a stored 2 gives true.
                ushort nOnOff = Convert.ToUInt16(DEFAULT_MINIPOPUP);
                GetRegistryValue(PPOPUP_REG_NOTIFY_MINIPOPUP, ref nOnOff);
                return Convert.ToBoolean(nOnOff);
            }
            set
            {
                // Stored as 1 for true and 0 for false.
                ushort nOnOff = Convert.ToUInt16(value);
                SetRegistryValue(PPOPUP_REG_NOTIFY_MINIPOPUP, ref nOnOff);
            }
        }

        /// <summary>
        /// Popup display time as a combo-box item Time value, 0 to 5 in the list built at load; the
        /// default is 3.
        /// </summary>
        public ushort NotifyModeMiniPopupTime
        {
            get
            {
                ushort nTime = Convert.ToUInt16(DEFAULT_MINIPOPUP_TIME);
                GetRegistryValue(PPOPUP_REG_NOTIFY_MINIPOPUP_TIME, ref nTime);
                return nTime;
            }
            set
            {
                // value goes by ref only because SetRegistryValue takes ref; the write does not
                // change it.
                SetRegistryValue(PPOPUP_REG_NOTIFY_MINIPOPUP_TIME, ref value);
            }
        }

        public bool NotifyModeFlashIcon
        {
            get
            {
                ushort nOnOff = Convert.ToUInt16(DEFAULT_FLASHICON);
                GetRegistryValue(PPOPUP_REG_NOTIFY_FLASHICON, ref nOnOff);
                return Convert.ToBoolean(nOnOff);
            }
            set
            {
                ushort nOnOff = Convert.ToUInt16(value);
                SetRegistryValue(PPOPUP_REG_NOTIFY_FLASHICON, ref nOnOff);
            }
        }

        public bool NotifyModeBeepSound
        {
            get
            {
                ushort nOnOff = Convert.ToUInt16(DEFAULT_BEEPSOUND);
                GetRegistryValue(PPOPUP_REG_NOTIFY_BEEPSOUND, ref nOnOff);
                return Convert.ToBoolean(nOnOff);
            }
            set
            {
                ushort nOnOff = Convert.ToUInt16(value);
                SetRegistryValue(PPOPUP_REG_NOTIFY_BEEPSOUND, ref nOnOff);
            }
        }

        /// <summary>
        /// Whether the helper shows its tray icon; this also decides whether the flash-icon
        /// checkbox is enabled.
        /// </summary>
        public bool TaskTrayIcon
        {
            get
            {
                ushort nTaskTrayIcon = Convert.ToUInt16(DEFAULT_TASKTRAYICON);
                GetRegistryValue(PPOPUP_REG_TASKTRAYICON, ref nTaskTrayIcon);
                return Convert.ToBoolean(nTaskTrayIcon);
            }
            set
            {
                ushort nTaskTrayIcon = Convert.ToUInt16(value);
                SetRegistryValue(PPOPUP_REG_TASKTRAYICON, ref nTaskTrayIcon);
            }
        }

        // PPOPUP制御関連
        protected long MakeWParam(int l, int h)
        {
            // Builds the wParam for PostMessage from a command id and a high part; with h of 0, as
            // ShowPPopupSetting passes, the result equals l, e.g. IDM_SETUP 32775 stays 32775.
            return MakeLong(l, h);
        }

        protected int MakeLong(int a, int b)
        {
            // Keeps the low 16 bits of a and ORs in b masked with 0x0fff0000 without shifting it,
            // so b contributes only bits it already has in that range.
            return (a & 0xffff) | (b & 0x0fff0000);
        }

        /// <summary>
        /// Reports whether the control directory and the helper executable in it both exist;
        /// _CommonCtrl must be a Dashboard.CommonControl, since the cast to that class otherwise
        /// throws InvalidCastException.
        /// </summary>
        public bool IsExsistControlFiles()
        {
            if (!Directory.Exists(((Dashboard.CommonControl)_CommonCtrl).DllControlPath()))
            {
                return false;
            }
            if (!File.Exists(GetExecAppFilePath()))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the helper path by joining DllControlPath and the executable name with a
        /// backslash.
        /// </summary>
        public string GetExecAppFilePath()
        {
            return string.Format(@"{0}\{1}", ((Dashboard.CommonControl)_CommonCtrl).DllControlPath(), EXEC_APP_FILE_NAME);
        }

        /// <summary>
        /// Runs the helper with strCmd as its arguments and waits up to EXEC_APP_WAIT ms. It fails
        /// if the process cannot start, is still running after the wait, exits with -1, or throws,
        /// for instance when the file is missing. Otherwise nResult gets the exit code, so callers
        /// can read counts such as the web-menu count from it.
        /// </summary>
        private bool ExecApp(string strCmd, ref int nResult)
        {
            try
            {
                using (System.Diagnostics.Process newProcess = new System.Diagnostics.Process())
                {
                    newProcess.StartInfo.FileName  = GetExecAppFilePath();
                    newProcess.StartInfo.Arguments = strCmd;
                    if (!newProcess.Start())
                    {
                        return false;
                    }

                    // WaitForExit returns after the timeout even if the helper still runs;
                    // HasExited tells that case apart, and reading ExitCode before exit would
                    // throw.
                    newProcess.WaitForExit(EXEC_APP_WAIT);
                    if (!newProcess.HasExited)
                    {
                        return false;
                    }
                    if (newProcess.ExitCode == CMD_RESULT_FAILED)
                    {
                        return false;
                    }

                    // Any exit code other than -1 counts as success, including 0.
                    nResult = newProcess.ExitCode;
                }
            }
            catch (System.Exception exp)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Thin wrappers that send one switch each and report only success; their exit codes are
        /// discarded.
        /// </summary>
        private bool ShowPPopupTaskTrayIcon()
        {
            int nResult = CMD_RESULT_FAILED;
            return ExecApp(CMD_ICON_ON, ref nResult);
        }

        private bool HidePPopupTaskTrayIcon()
        {
            int nResult = CMD_RESULT_FAILED;
            return ExecApp(CMD_ICON_OFF, ref nResult);
        }

        private bool RefreshNotifyMode()
        {
            int nResult = CMD_RESULT_FAILED;
            return ExecApp(CMD_NOTIFY_RFRESH, ref nResult);
        }

        /// <summary>
        /// The count comes back as the helper's exit code; on failure nResult stays -1.
        /// </summary>
        private bool GetTaskTrayMenuWebCount(ref int nResult)
        {
            nResult = CMD_RESULT_FAILED;
            return ExecApp(CMD_MENU_WEBCOUNT, ref nResult);
        }

        /// <summary>
        /// Makes sure the helper window exists, launching the helper with no arguments when it does
        /// not. It then posts WM_COMMAND with IDM_SETUP to that window and brings it to the
        /// foreground.
        /// </summary>
        private bool ShowPPopupSetting()
        {
            int nResult = CMD_RESULT_FAILED;
            IntPtr hPPopupWnd = IntPtr.Zero;
            int nCount = 0;

            try
            {
                // Trace: with nCount at 0 through 5, each failed lookup launches the helper once,
                // so up to six launches occur, each waiting up to 10 s; on the seventh failed
                // lookup nCount is 6 and the method returns false. Only FindWindow decides
                // success, not ExecApp's result.
                while (true)
                {
                    hPPopupWnd = NativeMethods.FindWindow( PPOPUP_WCLASS, null );
                    if (hPPopupWnd != IntPtr.Zero)
                    {
                        break;
                    }

                    if (nCount > 5)
                    {
                        return false;
                    }
                    ExecApp("", ref nResult);
                    nCount++;
                }

                // PostMessage queues the command without waiting for the helper to handle it.
                nResult = NativeMethods.PostMessage(hPPopupWnd, WM_COMMAND, (IntPtr)MakeWParam(IDM_SETUP, 0), IntPtr.Zero);
                NativeMethods.SetForegroundWindow(hPPopupWnd);
                return true;
            }
            catch (System.Exception exp)
            {
                return false;
            }
        }

        private bool CheckPPopupInformation()
        {
            int nResult = CMD_RESULT_FAILED;
            return ExecApp(CMD_CHECK, ref nResult);
        }

        private bool CheckPPopupDownload()
        {
            int nResult = CMD_RESULT_FAILED;
            return ExecApp(CMD_DOWNLOAD, ref nResult);
        }

        private bool ShowPPopupHistory()
        {
            int nResult = CMD_RESULT_FAILED;
            return ExecApp(CMD_HISTORY, ref nResult);
        }

        /// <summary>
        /// Shows the web-information panel only when the helper runs successfully and returns a
        /// positive count; a failure or a count of 0 hides it.
        /// </summary>
        private bool IsShowWebInformationButton()
        {
            int nCount = 0;
            if (!GetTaskTrayMenuWebCount(ref nCount))
            {
                return false;
            }
            if (nCount > 0)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region プロパティ
        #endregion

        #region イベント定義
        /// <summary>
        /// Single listener set through SetSettingChangedEvent and raised after each successful
        /// change; a later call replaces the earlier listener.
        /// </summary>
        private event Dashboard.SettingChangedEventHandler _SettingChangedEvent = null;
        #endregion

        #region 公開メソッド
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UserControlUI(Dashboard.ICommonControl aCommonCtrl)
        {
            // InitializeComponent runs first so the named controls exist before the data context
            // is set.
            InitializeComponent();

            // With a null aCommonCtrl nothing else is set and LoadedSuccess stays false.
            if (aCommonCtrl != null)
            {
                _CommonCtrl = aCommonCtrl;
                this.DataContext = _CommonCtrl.GetDashboardDataContext();

                // If the control directory or the helper is missing, the data context is still set
                // but LoadedSuccess stays false.
                if (!IsExsistControlFiles())
                {
                    return;
                }
                _bloaded = true;
            } 
        }

        /// <summary>
        /// UserControlUI_Loaded
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control is re-added to the visual tree; the flag
            // keeps labels, items, the timer and handlers from being built twice.
            if (_bInitialized)
            {
                return;
            }

            // Labels come from resource strings rather than XAML.
            this.lblNotifyMode.Content = Properties.Resources.NOTIFY_SUB_TITLE_MODE;
            this.lblMiniPopupTime.Content = Properties.Resources.MINIPOPUP_TIME_LABEL;
            this.checkNotifyPopup.Content = Properties.Resources.NOTIFY_MODE_POPUP;
            this.checkDispTaskTray.Content = Properties.Resources.DISP_TASKTRAY;
            this.checkNotifyFlashIcon.Content = Properties.Resources.NOTIFY_MODE_FLASH_ICON;
            this.checkNotifySound.Content = Properties.Resources.NOTIFY_MODE_SOUND;
            this.lblNotifyContent.Content = Properties.Resources.NOTIFY_SUB_TITLE_CONTENT;
            this.btnSetting.Content = Dashboard.Properties.Resources.ADVANCED;
            this.lblNotifyConfirm.Content = Properties.Resources.NOTIFY_SUB_TITLE_CONFIRM;
            this.btnCheck.Content = Properties.Resources.CONFIRM_INFORMATION;
            this.btnHistory.Content = Properties.Resources.CONFIRM_HISTORY;
            this.btnDownload.Content = Properties.Resources.CONFIRM_DOWNLOAD;
            this.btnRestoreDefault.Content = Dashboard.Properties.Resources.RESTORE_DEFAULT;

            // The handler is detached while the list is rebuilt, because Clear and setting
            // SelectedIndex raise SelectionChanged, which would otherwise write the time to the
            // registry and run the helper.
            cmbboxMinipopupTimer.SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler(cmbboxMinipopupTimer_SelectionChanged);
            cmbboxMinipopupTimer.Items.Clear();
            // Item Time values are the stored registry numbers: 0 and 1 have their own labels, and
            // 2 to 5 use a format string with the number, e.g. Time 4 is formatted from
            // MINIPOPUP_TIME_SCALE with 4.
            cmbboxMinipopupTimer.Items.Add(new UserControlUI.MiniPopupTimerComboBoxItem(0, Properties.Resources.MINIPOPUP_TIME_INFINITY));
            cmbboxMinipopupTimer.Items.Add(new UserControlUI.MiniPopupTimerComboBoxItem(1, Properties.Resources.MINIPOPUP_TIME_SCALE_1));
            for (int i = 2; i < MINIPOPUP_TIMER_COUNT; ++i)
            {
                UserControlUI.MiniPopupTimerComboBoxItem item = new UserControlUI.MiniPopupTimerComboBoxItem(Convert.ToUInt16(i), string.Format(Properties.Resources.MINIPOPUP_TIME_SCALE, i));
                cmbboxMinipopupTimer.Items.Add(item);
            }
            // Index 0 only holds the place until LoadSettings selects the stored time.
            cmbboxMinipopupTimer.SelectedIndex = 0;

            // The web panel stays hidden until LoadSettings gets a positive count from the helper.
            panelWebUpdate.Visibility = Visibility.Collapsed;

            // Created here but not started; LoadSettings starts it when the helper window is
            // missing, and it ticks every 3 seconds.
            _timerCheckPPopup = new System.Windows.Threading.DispatcherTimer(System.Windows.Threading.DispatcherPriority.Normal);
            _timerCheckPPopup.Interval = new System.TimeSpan(0, 0, 0, 3, 0);
            _timerCheckPPopup.Tick += new EventHandler(PPopupExeWaitTimer_Tick);

            // Reattached last so that only user changes after setup reach the handler.
            cmbboxMinipopupTimer.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler( cmbboxMinipopupTimer_SelectionChanged );

            _bInitialized = true;
        }

        /// <summary>
        /// Each tick checks for the helper window; once it is found, the timer stops, controls are
        /// enabled and LoadSettings runs, which will not restart the timer because the window now
        /// exists.
        /// </summary>
        private void PPopupExeWaitTimer_Tick(object sender, EventArgs e)
        {
            if ( IsRunnningPPopup() )
            {
                _timerCheckPPopup.Stop();
                EnableControls(true);
                LoadSettings();
            }
        }

        /// <summary>
        /// True when a top-level window of class PPOPUP exists, matched by class name alone.
        /// </summary>
        private bool IsRunnningPPopup()
        {
            IntPtr hPPopupWnd = IntPtr.Zero;
            hPPopupWnd = NativeMethods.FindWindow( PPOPUP_WCLASS, null );
            if (hPPopupWnd == IntPtr.Zero)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Switches the listed setting controls together; LoadSettings disables the flash-icon
        /// checkbox again afterwards when the tray icon is off.
        /// </summary>
        public void EnableControls(bool bEnable)
        {
            this.lblMiniPopupTime.IsEnabled = bEnable;
            this.checkNotifyPopup.IsEnabled = bEnable;
            this.checkDispTaskTray.IsEnabled = bEnable;
            this.checkNotifyFlashIcon.IsEnabled = bEnable;
            this.checkNotifySound.IsEnabled = bEnable;
            this.cmbboxMinipopupTimer.IsEnabled = bEnable;
            this.btnRestoreDefault.IsEnabled = bEnable;
            this.btnSetting.IsEnabled = bEnable;
            this.btnCheck.IsEnabled = bEnable;
            this.btnHistory.IsEnabled = bEnable;
            this.btnDownload.IsEnabled = bEnable;
        }

        /// <summary>
        /// Fills the controls from the registry when the helper window exists and returns true.
        /// Otherwise it disables the controls, starts the polling timer if Loaded has run, and
        /// returns false; before Loaded finishes the timer is still null, so the _bInitialized
        /// check guards it.
        /// </summary>
        public bool LoadSettings()
        {
            if (!IsRunnningPPopup())
            {
                EnableControls(false);
                if (_bInitialized)
                {
                    _timerCheckPPopup.Start();
                }
                return false;
            }

            // 初期化中にイベントハンドラが発動することを防ぐ
            this.checkNotifyPopup.Click -= new System.Windows.RoutedEventHandler(checkNotifyPopup_Click);
            // Handlers are detached while the controls are filled; the SelectedIndex change below
            // would otherwise raise SelectionChanged, write the time back and rerun the helper.
            this.checkNotifySound.Click -= new System.Windows.RoutedEventHandler(checkNotifySound_Click);
            this.checkDispTaskTray.Click -= new System.Windows.RoutedEventHandler(checkDispTaskTray_Click);
            this.checkNotifyFlashIcon.Click -= new System.Windows.RoutedEventHandler(checkNotifyFlashIcon_Click);
            cmbboxMinipopupTimer.SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler(cmbboxMinipopupTimer_SelectionChanged);

            // Each property is a fresh registry read.
            this.checkNotifyPopup.IsChecked = NotifyModeMiniPopup;
            this.checkNotifyFlashIcon.IsChecked = NotifyModeFlashIcon;
            this.checkNotifySound.IsChecked = NotifyModeBeepSound;
            this.checkDispTaskTray.IsChecked = TaskTrayIcon;
            // The flash-icon option is only usable with the tray icon on; when the tray icon is
            // on, this method leaves that checkbox's enabled state as it was.
            if ( (checkDispTaskTray.IsChecked == false) )
            {
                checkNotifyFlashIcon.IsEnabled = false;
            }

            // 通知モード表示時間選択用のコンボボックス
            ushort nTime = NotifyModeMiniPopupTime;
            // Selects the item whose Time equals the stored value; a stored value outside 0 to 5
            // leaves the current selection unchanged.
            for( int index = 0; index < cmbboxMinipopupTimer.Items.Count; index++ )
            {
                if( (cmbboxMinipopupTimer.Items.GetItemAt(index) as MiniPopupTimerComboBoxItem).Time == nTime )
                {
                    cmbboxMinipopupTimer.SelectedIndex = index;
                    break;
                }
            }

            // Reattached only after every control holds its stored value.
            this.checkNotifyPopup.Click += new System.Windows.RoutedEventHandler(checkNotifyPopup_Click);
            this.checkNotifySound.Click += new System.Windows.RoutedEventHandler(checkNotifySound_Click);
            this.checkDispTaskTray.Click += new System.Windows.RoutedEventHandler(checkDispTaskTray_Click);
            this.checkNotifyFlashIcon.Click += new System.Windows.RoutedEventHandler(checkNotifyFlashIcon_Click);
            cmbboxMinipopupTimer.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(cmbboxMinipopupTimer_SelectionChanged);

            // Collapsed first so that a count that drops to 0 on a later reload hides a panel
            // shown earlier; getting the count runs the helper and may wait up to 10 s.
            this.panelWebUpdate.Visibility = Visibility.Collapsed;
            if (IsShowWebInformationButton())
            {
                this.panelWebUpdate.Visibility = Visibility.Visible;
            }

            RefreshDefaultButton();
            return true;
        }

        /// <summary>
        /// Reloads each time the panel becomes visible; BeginInvoke defers LoadSettings to a later
        /// dispatcher pass instead of running it inside the visibility change.
        /// </summary>
        private void StackPanel_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == true)
            {
                this.Dispatcher.BeginInvoke((Action)(() => { LoadSettings(); }));
            }
        }

        public void SetSettingChangedEvent(Dashboard.SettingChangedEventHandler aSettingChangedEvent)
        {
            this._SettingChangedEvent = aSettingChangedEvent;
        }

        /// <summary>
        /// Runs the helper with the icon-on or icon-off switch; bDispError chooses whether this
        /// method shows its own message, and checkDispTaskTray_Click passes false and shows a
        /// different one.
        /// </summary>
        private bool UpdateTaskTrayIcon(bool bDispMode,bool bDispError)
        {
            {
                if (bDispMode)
                {
                    if (!ShowPPopupTaskTrayIcon())
                    {
                        if (bDispError)
                        {
                            MessageBox.Show(string.Format(Dashboard.Properties.Resources.ERROR_SETTING_SET_FAILED, checkDispTaskTray.Content.ToString()), Dashboard.Properties.Resources.APP_NAME, MessageBoxButton.OK);
                        }
                        return false;
                    }
                }
                else
                {
                    if (!HidePPopupTaskTrayIcon())
                    {
                        if (bDispError)
                        {
                            MessageBox.Show(string.Format(Dashboard.Properties.Resources.ERROR_SETTING_SET_FAILED, checkDispTaskTray.Content.ToString()), Dashboard.Properties.Resources.APP_NAME, MessageBoxButton.OK);
                        }
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Disables the restore-default button when all five stored values equal their defaults.
        /// </summary>
        public void RefreshDefaultButton()
        {
            if (IsDefault())
            {
                btnRestoreDefault.IsEnabled = false;
                return;
            }
            btnRestoreDefault.IsEnabled = true;
        }

        /// <summary>
        /// Snapshots the five stored values, then writes the defaults and asks the helper to
        /// refresh only if its window exists. A missing window and a failed refresh both throw into
        /// the catch. There, when LoadedSuccess is true, a message is shown unless the dashboard is
        /// in restore-default mode, and the snapshot is written back. When LoadedSuccess is false,
        /// the method returns false without writing the snapshot back.
        /// </summary>
        public bool RestoreDefault()
        {
            bool bNotifyModeMiniPopup = NotifyModeMiniPopup;
            bool bNotifyModeFlashIcon = NotifyModeFlashIcon;
            bool bNotifyModeBeepSound = NotifyModeBeepSound;
            bool bTaskTrayIcon = TaskTrayIcon;
            ushort nNotifyModeMiniPopupTime = NotifyModeMiniPopupTime;

            try
            {
                if (IsRunnningPPopup())
                {
                    NotifyModeMiniPopup = DEFAULT_MINIPOPUP;
                    NotifyModeFlashIcon = DEFAULT_FLASHICON;
                    NotifyModeBeepSound = DEFAULT_BEEPSOUND;
                    NotifyModeMiniPopupTime = DEFAULT_MINIPOPUP_TIME;
                    TaskTrayIcon = DEFAULT_TASKTRAYICON;
                    if (!RefreshNotifyMode())
                    {
                        throw new Exception();
                    }

                    // Reloads so the checkboxes and combo box show the defaults; handlers stay
                    // detached during the reload, so nothing is written again.
                    LoadSettings();

                    if (_SettingChangedEvent != null)
                    {
                        // null is passed as the event args because no UI event triggered this
                        // change.
                        this._SettingChangedEvent(this, null);
                    }
                }
                else
                {
                    throw new Exception();
                }
            }
            catch (System.Exception exp)
            {
                if (_bloaded)
                {
                    // With RestoreDefaultMode set on the dashboard data context, only the message
                    // is skipped; the rollback still happens.
                    if (!_CommonCtrl.GetDashboardDataContext().RestoreDefaultMode)
                    {
                        MessageBox.Show(string.Format(Dashboard.Properties.Resources.ERROR_SETTING_SET_FAILED, Ui0038.Properties.Resources.ItemName), Dashboard.Properties.Resources.APP_NAME, MessageBoxButton.OK);
                    }
                    NotifyModeMiniPopup = bNotifyModeMiniPopup;
                    NotifyModeFlashIcon = bNotifyModeFlashIcon;
                    NotifyModeBeepSound = bNotifyModeBeepSound;
                    NotifyModeMiniPopupTime = nNotifyModeMiniPopupTime;
                    TaskTrayIcon = bTaskTrayIcon;
                    return false;
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Compares all five stored values with their defaults, reading each from the registry; a
        /// missing value reads as its default and so counts as default.
        /// </summary>
        public bool IsDefault()
        {
            if (NotifyModeMiniPopup == DEFAULT_MINIPOPUP &&
                NotifyModeFlashIcon == DEFAULT_FLASHICON &&
                NotifyModeBeepSound == DEFAULT_BEEPSOUND &&
                NotifyModeMiniPopupTime == DEFAULT_MINIPOPUP_TIME &&
                TaskTrayIcon == DEFAULT_TASKTRAYICON)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The new value is the negation of the stored value, not of the checkbox state. The
        /// registry is written before the helper refresh, and on failure both the checkbox and the
        /// registry are set back.
        /// </summary>
        private void checkNotifyPopup_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            CheckBox cbx = (CheckBox)sender;
            bool bOrg = NotifyModeMiniPopup;
            NotifyModeMiniPopup = !NotifyModeMiniPopup;
            if (!RefreshNotifyMode())
            {
                MessageBox.Show(string.Format(Dashboard.Properties.Resources.ERROR_SETTING_SET_FAILED, Ui0038.Properties.Resources.ItemName), Dashboard.Properties.Resources.APP_NAME, MessageBoxButton.OK);
                cbx.IsChecked = bOrg;
                NotifyModeMiniPopup = bOrg;
                return;
            }

            // Listeners are told only after the helper accepted the change.
            if (_SettingChangedEvent != null)
            {
                this._SettingChangedEvent(this, e);
            }

            RefreshDefaultButton();
        }

        /// <summary>
        /// Same toggle, refresh and rollback steps as checkNotifyPopup_Click, applied to the
        /// flash-icon value.
        /// </summary>
        private void checkNotifyFlashIcon_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cbx = (CheckBox)sender;
            bool bOrg = NotifyModeFlashIcon;
            NotifyModeFlashIcon = !NotifyModeFlashIcon;
            if (!RefreshNotifyMode())
            {
                MessageBox.Show(string.Format(Dashboard.Properties.Resources.ERROR_SETTING_SET_FAILED, Ui0038.Properties.Resources.ItemName), Dashboard.Properties.Resources.APP_NAME, MessageBoxButton.OK);
                cbx.IsChecked = bOrg;
                NotifyModeFlashIcon = bOrg;
                return;
            }

            if (_SettingChangedEvent != null)
            {
                this._SettingChangedEvent(this, e);
            }

            RefreshDefaultButton();
        }

        /// <summary>
        /// Same toggle, refresh and rollback steps, applied to the beep-sound value.
        /// </summary>
        private void checkNotifySound_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cbx = (CheckBox)sender;
            bool bOrg = NotifyModeBeepSound;
            NotifyModeBeepSound = !NotifyModeBeepSound;
            if (!RefreshNotifyMode())
            {
                MessageBox.Show(string.Format(Dashboard.Properties.Resources.ERROR_SETTING_SET_FAILED, Ui0038.Properties.Resources.ItemName), Dashboard.Properties.Resources.APP_NAME, MessageBoxButton.OK);
                cbx.IsChecked = bOrg;
                NotifyModeBeepSound = bOrg;
                return;
            }

            if (_SettingChangedEvent != null)
            {
                this._SettingChangedEvent(this, e);
            }

            RefreshDefaultButton();
        }


        /// <summary>
        /// Writes the negated stored value, then shows or hides the tray icon through the helper
        /// instead of a refresh; on failure the checkbox and the registry go back to the old value.
        /// </summary>
        private void checkDispTaskTray_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cbx = (CheckBox)sender;
            bool bOrg = TaskTrayIcon;
            bool bNext = !bOrg;
            TaskTrayIcon = bNext;

            if (!UpdateTaskTrayIcon(bNext, false))
            {
                MessageBox.Show(string.Format(Dashboard.Properties.Resources.ERROR_SETTING_SET_FAILED, Ui0038.Properties.Resources.ItemName), Dashboard.Properties.Resources.APP_NAME, MessageBoxButton.OK);
                cbx.IsChecked = bOrg;
                TaskTrayIcon = bOrg;
                return;
            }

            // Set explicitly to the new value so the checkbox matches the registry even if the
            // click left it out of step.
            checkDispTaskTray.IsChecked = !bOrg;

            // The flash-icon option follows the tray checkbox, e.g. turning the tray icon off
            // disables it.
            checkNotifyFlashIcon.IsEnabled = cbx.IsChecked.Value;

            if (_SettingChangedEvent != null)
            {
                this._SettingChangedEvent(this, e);
            }

            RefreshDefaultButton();
        }

        /// <summary>
        /// Opens the helper's settings window, launching the helper if needed; any failure gives
        /// the same launch-failed message.
        /// </summary>
        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
            if (!ShowPPopupSetting())
            {
                MessageBox.Show(Dashboard.Properties.Resources.ERROR_APP_LAUNCH_FAILED, Dashboard.Properties.Resources.APP_NAME, MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Each of these buttons runs the helper once with its switch and shows the launch-failed
        /// message whenever ExecApp reports failure, including a timeout.
        /// </summary>
        private void btnCheck_Click(object sender, RoutedEventArgs e)
        {
            if (!CheckPPopupInformation())
            {
                MessageBox.Show(Dashboard.Properties.Resources.ERROR_APP_LAUNCH_FAILED, Dashboard.Properties.Resources.APP_NAME, MessageBoxButton.OK);
            }
        }

        private void btnDownload_Click(object sender, RoutedEventArgs e)
        {
            if (!CheckPPopupDownload())
            {
                MessageBox.Show(Dashboard.Properties.Resources.ERROR_APP_LAUNCH_FAILED, Dashboard.Properties.Resources.APP_NAME, MessageBoxButton.OK);
            }
        }

        private void btnHistory_Click(object sender, RoutedEventArgs e)
        {
            if (!ShowPPopupHistory())
            {
                MessageBox.Show(Dashboard.Properties.Resources.ERROR_APP_LAUNCH_FAILED, Dashboard.Properties.Resources.APP_NAME, MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// ミニポップアップ表示時間の選択場所が変更された際に呼ばれるイベント
        /// </summary>
        private void cmbboxMinipopupTimer_SelectionChanged( object sender, System.Windows.Controls.SelectionChangedEventArgs e )
        {
            // Writes the chosen item's Time to the registry and refreshes the helper. On failure
            // it restores the previous time and reselects that time's item with the handler
            // detached, so the reselection does not re-enter this method; any exception is
            // swallowed.
            try
            {
                ComboBox cbx = (ComboBox)sender;
                // SelectedIndex is -1 while the list is cleared or nothing is selected, so there
                // is nothing to store.
                if( cbx.SelectedIndex == -1 )
                {
                    return;
                }

                // Saved before the write so it can be restored if the helper refresh fails.
                ushort time = NotifyModeMiniPopupTime;
                MiniPopupTimerComboBoxItem comboBoxItem = null;

                comboBoxItem = (MiniPopupTimerComboBoxItem)cbx.Items.GetItemAt( cbx.SelectedIndex );
                if( comboBoxItem != null )
                {
                    NotifyModeMiniPopupTime = comboBoxItem.Time;
                }

                if( !RefreshNotifyMode() )
                {
                    MessageBox.Show( string.Format( Dashboard.Properties.Resources.ERROR_SETTING_SET_FAILED, Ui0038.Properties.Resources.ItemName ), Dashboard.Properties.Resources.APP_NAME, MessageBoxButton.OK );
                    NotifyModeMiniPopupTime = time;

                    cmbboxMinipopupTimer.SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler( cmbboxMinipopupTimer_SelectionChanged );

                    ushort nTime = NotifyModeMiniPopupTime;
                    for( int index = 0; index < cmbboxMinipopupTimer.Items.Count; index++ )
                    {
                        if( (cmbboxMinipopupTimer.Items.GetItemAt( index ) as MiniPopupTimerComboBoxItem).Time == nTime )
                        {
                            cmbboxMinipopupTimer.SelectedIndex = index;
                            break;
                        }
                    }

                    cmbboxMinipopupTimer.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler( cmbboxMinipopupTimer_SelectionChanged );

                    RefreshDefaultButton();
                    return;
                }

                // Listeners are told only after the helper accepted the new time.
                if( _SettingChangedEvent != null )
                {
                    this._SettingChangedEvent( this, e );
                }

                RefreshDefaultButton();
            }
            catch
            {
            }
        }

        /// <summary>
        /// 状態を既定値に戻す (btnRestoreDefault_Click)
        /// </summary>
        private void btnRestoreDefault_Click(object sender, RoutedEventArgs e)
        {
            // On success RestoreDefault's reload already refreshes the button; calling
            // RefreshDefaultButton here also covers the failure path, where values were rolled
            // back.
            RestoreDefault();
            RefreshDefaultButton();
        }

        /// <summary>
        /// 外部からのインポート指示時に処理を行う
        /// </summary>
        /// <param name="targetResource"></param>
        /// <returns></returns>
        public bool ImportSettings(object targetResource)
        {
            return false;
        }

        /// <summary>
        /// 外部へのエクスポート指示時に処理を行う
        /// </summary>
        /// <param name="targetResource"></param>
        /// <returns></returns>
        public bool ExportSettings(object targetResource)
        {
            return false;
        }

        /// <summary>
        /// ミニポップアップ表示時間コンボボックス用クラス
        /// </summary>
        public class MiniPopupTimerComboBoxItem
        {
            /// <summary>
            /// Time is the number written to the registry and Name is the label shown in the combo
            /// box.
            /// </summary>
            private ushort m_time = 0;
            private string m_name = "";

            public MiniPopupTimerComboBoxItem( ushort time, string name )
            {
                m_time = time;
                m_name = name;
            }

            public ushort Time
            {
                get { return m_time; }
            }

            public string Name
            {
                get { return m_name; }
            }

            /// <summary>
            /// A ComboBox shows ToString for items without a template, so the label appears in the
            /// list.
            /// </summary>
            public override string ToString()
            {
                return m_name;
            }
        }

        // PPOPUP制御
        internal static class NativeMethods {
            /// <summary>
            /// FindWindow matches on class name only, with null for the window name; ANSI
            /// marshalling with ThrowOnUnmappableChar throws for characters that cannot be
            /// converted.
            /// </summary>
            [DllImport("user32.dll", CharSet = CharSet.Ansi, SetLastError = true, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern IntPtr FindWindow([MarshalAs(UnmanagedType.LPStr)]String lpClassName, [MarshalAs(UnmanagedType.LPStr)]String lpWindowName);

            [DllImport("user32.dll", SetLastError = true)]
            internal static extern bool SetForegroundWindow(IntPtr hWnd);

            /// <summary>
            /// PostMessage returns nonzero on success and does not wait for the window to process
            /// the message.
            /// </summary>
            [DllImport("user32.dll", SetLastError = true)]
            internal static extern int PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);
        }

        #endregion
    }
}
