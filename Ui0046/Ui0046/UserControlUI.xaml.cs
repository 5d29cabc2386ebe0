/*
 * Settings panel that turns a touch-operation support feature on or off and opens its settings by
 * running a command-line tool from the plugin's control folder. The constructor checks that the
 * folder and tool exist, binds DieSoon to the dashboard data context and registers a native
 * window-message callback; only after all three is LoadedSuccess true. When the panel becomes
 * visible or a change-setting message arrives, LoadData asks the tool for the current state, but
 * only if a window of the boot application's class exists. Otherwise the controls are disabled and
 * a three-second timer polls until that window appears. Each change raises the handler chain
 * supplied by PluginDLL, and a change of DieSoon removes the message registration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Dashboard;
using System.Diagnostics;
using Microsoft.Win32;
using System.Windows.Threading;

namespace Ui0046 {
	/// <summary>
	/// UserControlUI.xaml の相互作用ロジック
	/// </summary>
	public partial class UserControlUI : UserControl {
        // ============================
        // 簡易操作Boot画面アプリ
        // ============================
        private const string APP_BOOT_WINDOW_NAME_32   = "Lorvolin Touch Operation Help Utility Boot WClass";
        /// <summary>
        /// GetExecAppFilePath looks for this tool inside the control folder.
        /// </summary>
        private const string EXEC_APP_FILE_NAME        = "tophcmd.exe";
        /// <summary>
        /// In milliseconds: each call to the command-line tool can block the UI thread for up
        /// to 10 seconds.
        /// </summary>
        private const int EXEC_APP_WAIT                = 10000;
        private const bool DEFAULT_SUPPORT             = true;
        /// <summary>
        /// These arguments are passed to the tool by ExecApp; for /get, the tool's exit code
        /// carries the status.
        /// </summary>
        private const string CMD_STATUS_GET            = "/get";
        private const string CMD_STATUS_ENABLE         = "/enable";
        private const string CMD_STATUS_DISABLE        = "/disable";
        private const string CMD_DEFAULT               = "/default";
        private const string CMD_SETTING               = "/setting";
        /// <summary>
        /// A key under HKEY_CURRENT_USER that only IsDefault reads; nothing in this class writes to
        /// it.
        /// </summary>
        private const string REG_APPKEY                = @"Software\Lorvolin\PDboard\Control\Ui0046";
        private const string REG_VALUE_ENABLE_APP      = "EnableApp";
        private const string REG_VALUE_SCALE		   = "Scale";
        private const string REG_VALUE_HIDE_INSIDE	   = "HideInsideAction";
        private const bool INIT_ENABLE_APP             = true;
        private const double INIT_SCALE                = 2.0;
        /// <summary>
        /// Scale is compared after multiplying by this factor, so the default 2.0 matches a stored
        /// value of 2000.
        /// </summary>
        private const double MATH_SCALE                = 1000.0;
        private const bool HIDE_APP_INSIDE             = false;
        /// <summary>
        /// ExecApp treats this exit code as failure, and the callers use it as the initial value of
        /// their result.
        /// </summary>
        private const int CMD_RESULT_FAILED			   = -1;

        // ============================
        // 簡易操作ダッシュボード(親）
        // ============================
        private const string APP_DASHBOARD_UI0046_WINDOW_NAME = "Lorvolin.Dashboard.Ui0046.Window.Class";
        private const int WM_APP                = 0x8000;
        /// <summary>
        /// 0x8000 + 859 = 0x835B, the only message that OnNotify acts on.
        /// </summary>
        private const int WM_NOTIFY_CHANGE_SETTING = WM_APP + 859;

        /// <summary>
        /// Keeps the callback delegate from being collected while native code holds it;
        /// UnRegistWMsg frees it.
        /// </summary>
        private GCHandle _functionNotify = new GCHandle();
        private FunctionNotify _func;
        private IntPtr _hWndNotify;
		/// <summary>
		/// Set only at the end of the constructor, after every check has passed; LoadedSuccess
		/// reports it.
		/// </summary>
		private bool _bloaded = false;
        /// <summary>
        /// Set by the first Loaded event, which also creates the timer, so it guards each use of
        /// _timerCheckTouchOph.
        /// </summary>
        private bool _bInitialized = false;

        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr FindWindow(
        string lpClassName,
        string lpWindowName);

        /// <summary>
        /// Stays null until UserControl_Loaded runs.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _timerCheckTouchOph = null;

        private ICommonControl _CommonCtrl = null;
        /// <summary>
        /// 画面破棄
        /// </summary>
        public bool DieSoon {
            get { return (bool)GetValue(DieSoonProperty); }
            set { SetValue(DieSoonProperty, value); }
        }
        /// <summary>
        /// Fed one way from the data context's DieSoon by the binding in the constructor; OnDieSoon
        /// runs on each change.
        /// </summary>
        public static readonly DependencyProperty DieSoonProperty = DependencyProperty.Register("DieSoon", typeof(bool), typeof(UserControlUI),
		new UIPropertyMetadata(false, OnDieSoon));
    
        /// <summary>
        /// ロード完了
        /// </summary>
        public bool LoadedSuccess {
            get { return _bloaded;}
        }

        /// <summary>
        /// Skin対応CLASS設定
        /// </summary>
        /// <param name="imgCtrl">skin対応class</param>
        /// <returns></returns>
        private void setSkinImageList(ref ImagePerSkin imgCtrl) {
            // Takes the last segment of the image URI, e.g. ".../Images/Icon.png" gives
            // "Icon.png", and rebuilds it under each skin's folder.
            string[] sImagefilelist = imgCtrl.Source.ToString().Split('/');
            string sImageFilename = sImagefilelist[sImagefilelist.Count() - 1];

            Assembly ThisAppAssembly = System.Reflection.Assembly.GetCallingAssembly();
            string ThisAppAssemblyName = ThisAppAssembly.GetName().Name;

            var userInterfaceImages = new List<ImageSource>();
            userInterfaceImages.Add((ImageSource)new ImageSourceConverter().ConvertFromString(
                string.Format("pack://application:,,,/{0};component/Images/Business/{1}",ThisAppAssemblyName,sImageFilename)));
            userInterfaceImages.Add((ImageSource)new ImageSourceConverter().ConvertFromString(
                string.Format("pack://application:,,,/{0};component/Images/Field/{1}",ThisAppAssemblyName,sImageFilename)));
            imgCtrl.ImageList = userInterfaceImages;
            // The numeric Skin value is the list index: 0 selects the Business image and 1 the
            // Field image.
            imgCtrl.Source = userInterfaceImages[(int)_CommonCtrl.GetDashboardDataContext().Skin];
        }

        /************************************************************************************/
        /* Constractor                                                                      */
        /************************************************************************************/
        #region Constractor
        /// <summary>
        /// CONSTRUCTOR
        /// </summary>
        /// <param name="aCommonCtrl">共通コントロール</param>
        public UserControlUI(ICommonControl aCommonCtrl)
        {
            this.InitializeComponent();
            #region 共通処理

			// With no common control, the constructor stops here, so _bloaded stays false and
			// PluginDLL does not publish the panel.
			if (null == aCommonCtrl) {
				return;
			}
			_CommonCtrl = aCommonCtrl;

            DataContext = _CommonCtrl.GetDashboardDataContext();
            #endregion

            #region 個別処理
            // exec app exsist check
            if (false == IsExsistControlFiles()) {
                return;
            }

            Binding _DieSoonBinding = new Binding();
            _DieSoonBinding.Source = _CommonCtrl.GetDashboardDataContext();
            _DieSoonBinding.Path = new PropertyPath("DieSoon");
            _DieSoonBinding.Mode = BindingMode.OneWay;
            _DieSoonBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            // Lets the dashboard's DieSoon flag reach this control, where OnDieSoon removes the
            // message registration.
            BindingOperations.SetBinding(this, DieSoonProperty, _DieSoonBinding);

            RegistWMsg();

            // The state shown before the first LoadData replaces it.
            checkBoxSupport.IsChecked = DEFAULT_SUPPORT;

			_bloaded = true;
            #endregion
        }
        #endregion  // COTRACTOR

        /************************************************************************************/
        /* メッセージ通知（外部→本コントローラ）                                           */
        /************************************************************************************/
        private delegate void FunctionNotify(UIntPtr wnd, UInt32 msg, UIntPtr wp, UIntPtr lp);
        /// <summary>
        /// Native code calls this. BeginInvoke queues LoadData on the control's dispatcher instead
        /// of running it inside the callback, and false suppresses the error box.
        /// </summary>
        void OnNotify(UIntPtr wnd, UInt32 msg, UIntPtr wp, UIntPtr lp)
        {
            switch (msg)
            {
                case (uint)WM_NOTIFY_CHANGE_SETTING:
                    this.Dispatcher.BeginInvoke(new Action(() => { LoadData(false); }), null);
                    break;
            }
        }

        public void RegistWMsg()
        {
            // Storing the delegate in a field and allocating a GCHandle keeps the pointer handed
            // to Regist valid until UnRegistWMsg.
            _func = OnNotify;
            _functionNotify = GCHandle.Alloc(_func);
            Marshal.GetFunctionPointerForDelegate(_func);
            // The returned handle is kept for Unregist; UnRegistWMsg skips the call when it is
            // zero.
            _hWndNotify = NativeMethods.Regist(APP_DASHBOARD_UI0046_WINDOW_NAME, _func);
        }

        public void UnRegistWMsg()
        {
            if (_hWndNotify != IntPtr.Zero)
                NativeMethods.Unregist(_hWndNotify);
            // Resetting the handle stops a later call from passing the same handle to Unregist
            // again.
            _hWndNotify = IntPtr.Zero;
            _functionNotify.Free();
        }

        private static class NativeMethods
        {
            [DllImport("WMsgDll.dll", EntryPoint = "Unregist", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
            public static extern void Unregist(IntPtr hWnd);

            [DllImport("WMsgDll.dll", EntryPoint = "Regist", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr Regist(string className, [MarshalAs(UnmanagedType.FunctionPtr)] FunctionNotify callback);
        }


        /// <summary>
        /// 制御用ファイル有無チェック
        /// </summary>
        public bool IsExsistControlFiles()
        {
            // Casting to CommonControl reaches DllControlPath; any other ICommonControl
            // implementation throws InvalidCastException here.
            if (System.IO.Directory.Exists(((CommonControl)_CommonCtrl).DllControlPath()) == false)
            {
                return false;
            }
            if ( System.IO.File.Exists(GetExecAppFilePath()) == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 実行アプリファイルパス取得
        /// </summary>
        public string GetExecAppFilePath()
        {
            // The path is the control folder plus the tool name, e.g. "C:\Ctrl\Ui0046" becomes
            // "C:\Ctrl\Ui0046\tophcmd.exe".
            return string.Format("{0}\\{1}", ((CommonControl)_CommonCtrl).DllControlPath() , EXEC_APP_FILE_NAME);
        }

        /// <summary>
        /// 簡易操作拡張UI起動
        /// </summary>
        private bool ExecApp(string strCmd, ref int nResult)
        {
            // Runs the tool synchronously on the calling thread, waiting at most EXEC_APP_WAIT. It
            // returns false if the tool fails to start, is still running after the wait, or exits
            // with -1. Otherwise it writes the exit code to nResult and returns true.
            try {
                using (System.Diagnostics.Process eapp = new Process()) {
                    eapp.StartInfo.FileName = GetExecAppFilePath();
                    eapp.StartInfo.Arguments = strCmd;
                    eapp.Start();
                    eapp.WaitForExit( EXEC_APP_WAIT);
                    if (eapp.HasExited != true) {
                        return false;
                    }
                    if (eapp.ExitCode == CMD_RESULT_FAILED) {
                        return false;
                    }
                    nResult = eapp.ExitCode;
                }
            } catch (Exception) {
                return false;
            }
        	return true;
        }

        /// <summary>
        /// 簡易操作画面答アプリ起動
        /// </summary>
        private bool ShowTouchSupportSetting()
        {
            int nResult = CMD_RESULT_FAILED;
            // Only success matters here; the exit code put in nResult is not used.
            return ExecApp(CMD_SETTING, ref nResult);
        }

        /// <summary>
        /// 簡易操作設定クリア
        /// </summary>
        private bool SetDefaultTouchSupportSetting()
        {
            int nResult = CMD_RESULT_FAILED;
            return ExecApp(CMD_DEFAULT, ref nResult);
        }

        /// <summary>
        /// 簡易操作対応設定値取得
        /// </summary>
        private bool GetTouchSupportStatus(ref bool bStatus)
        {
            int nGetStatus = CMD_RESULT_FAILED;
            if (ExecApp(CMD_STATUS_GET, ref nGetStatus) != true)
            {
                return false;
            }
            try {
                // Any nonzero exit code means enabled and 0 means disabled, e.g. 1 gives true.
                bStatus = Convert.ToBoolean(nGetStatus);
            } catch (System.Exception) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 簡易操作対応設定値設定
        /// </summary>
        private bool SetTouchSupportStatus(bool bStatus)
        {
            int nGetStatus = CMD_RESULT_FAILED;
            // The exit code is ignored; success means the tool finished within the wait without
            // returning -1.
            return ExecApp(bStatus ? CMD_STATUS_ENABLE : CMD_STATUS_DISABLE, ref nGetStatus);
        }

        /// <summary>
        /// 簡易操作起動中チェック
        /// </summary>
        private bool IsRunnningTouchOph()
        {
            IntPtr hBootWnd = IntPtr.Zero;
            // A null window name matches any title, so any window of this class counts as running.
            hBootWnd = FindWindow(APP_BOOT_WINDOW_NAME_32, null);
            if (hBootWnd == IntPtr.Zero) {
                return false;
            }
            return true;
        }

        // *********************************************
        // 設定変更イベント処理
        // *********************************************
        private event SettingChangedEventHandler _SettingChangedEvent = null;

		/// <summary>
		/// 設定変更イベント登録
		/// </summary>
		public void SetSettingChangedEvent(SettingChangedEventHandler aSettingChangedEvent)
		{
			// Replaces the stored chain rather than adding to it; PluginDLL always passes its full
			// combined delegate.
			_SettingChangedEvent = aSettingChangedEvent;
		}
        // *********************************************
        // 設定処理
        // *********************************************
        /// <summary>
        /// 初期化
        /// </summary>
		public bool RestoreDefault()
		{
            // Remembers the current check state so it can be put back if the restore fails.
            bool bDefault = (bool)checkBoxSupport.IsChecked;

            try
            {
                // If the boot application is not running, the controls are disabled, polling
                // starts once the timer exists, and the throw sends control to the shared failure
                // path.
                if (IsRunnningTouchOph() == false)
                {
                    EnableControls(false);
                    if(_bInitialized)
                    {
                        _timerCheckTouchOph.Start();
                    }
                    throw new Exception();
                }

                if (SetDefaultTouchSupportSetting() == false)
                {
                    throw new Exception();
                }
                // After a successful /default, the box shows DEFAULT_SUPPORT and the settings
                // button follows it.
                checkBoxSupport.IsChecked = DEFAULT_SUPPORT;
                btnSetting.IsEnabled = (bool)checkBoxSupport.IsChecked;

                if (_SettingChangedEvent != null)
                {
                    _SettingChangedEvent(this, null);
                }
                return true;
            }
            catch (System.Exception )
            {
                // On a panel that never finished loading, failure is reported only through the
                // return value.
                if (_bloaded == true) {
                    // While the dashboard's RestoreDefaultMode is true, no message box is shown;
                    // the check state is still rolled back.
                    if (_CommonCtrl.GetDashboardDataContext().RestoreDefaultMode == false) {
                        MessageBox.Show(string.Format(Dashboard.Properties.Resources.ERROR_SETTING_SET_FAILED, _CommonCtrl.ItemName()), Dashboard.Properties.Resources.APP_NAME, MessageBoxButton.OK);
                    }
                    checkBoxSupport.IsChecked = bDefault;
                }
                return false;
            }
		}

        /// <summary>
        /// 簡易操作設定値取得
        /// </summary>
        /// <returns>初期値かどうか(true:初期値　false:初期値以外)</returns>
        public bool IsDefault ()
        {
            try {
                // A missing key counts as not default. A missing value falls back to its default
                // and counts as default. Any read or conversion error returns false.
                using (RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_APPKEY)) {
                    if (key == null) {
                        // 未設定の場合は 初期値以外として扱う
                        return false;
                    }

                    if (Convert.ToBoolean(key.GetValue(REG_VALUE_ENABLE_APP, INIT_ENABLE_APP)) != INIT_ENABLE_APP) {
                        return false;
                    }

                    // Exact comparison of doubles: a stored 2000 matches 2.0 × 1000, while 1999 or
                    // 2500 does not.
                    if (Convert.ToDouble(key.GetValue(REG_VALUE_SCALE, INIT_SCALE * MATH_SCALE)) != INIT_SCALE * MATH_SCALE) {
                        return false;
                    }

                    if (Convert.ToBoolean(key.GetValue(REG_VALUE_HIDE_INSIDE, HIDE_APP_INSIDE)) != HIDE_APP_INSIDE) {
                        return false;
                    }

                    // IsChecked is a nullable bool, so a null state also counts as not default.
                    if (checkBoxSupport.IsChecked != DEFAULT_SUPPORT) {
                        return false;
                    }
                }
            } catch (Exception) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// データ取得
        /// </summary>
        public bool LoadData( bool bDispErr = true)
        {
            // When the boot application is absent, the controls are disabled and polling starts
            // (once initialized), yet the method still raises the change event and returns true.
            if ( IsRunnningTouchOph() != true)
            {
                EnableControls(false);
                if (_bInitialized) {
                    _timerCheckTouchOph.Start();
                }
            } else {
                bool bStatus = false;
                // If the status cannot be read, the method returns false and no change event is
                // raised.
                if (GetTouchSupportStatus( ref bStatus) != true) {
                    if ( bDispErr) {
                        MessageBox.Show(string.Format(Dashboard.Properties.Resources.ERROR_SETTING_GET_FAILED, _CommonCtrl.ItemName()), Dashboard.Properties.Resources.APP_NAME, MessageBoxButton.OK);
                    }
                    return false;
                }
                checkBoxSupport.IsChecked = bStatus;
                // Only the button's enabled state follows the status here; the checkbox and label
                // are re-enabled only by the timer tick.
                btnSetting.IsEnabled = (bool)checkBoxSupport.IsChecked;
            }
            // Raised after either branch, so listeners can re-query IsDefault.
            if (_SettingChangedEvent != null) {
                _SettingChangedEvent(this, null);
            }
            return true;
        }

        // *********************************************
        // 入出力設定処理
        // *********************************************
        public bool ImportSettings(object targetResource) {
            // Both import and export report false and touch no setting.
            return false;
        }

        public bool ExportSettings(object targetResource) {
            return false;
        }

		/// <summary>
		/// 画面破棄時のメッセージ登録解除
		/// </summary>
		private static void OnDieSoon(DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			// Runs on every change of DieSoon, whatever its new value, and removes the message
			// registration.
			UserControlUI ui = d as UserControlUI;
			if (ui != null)
			{
                ui.UnRegistWMsg();
			}
        }

		/// <summary>
		/// プロパティ画面表示切替
		/// </summary>
		private void StackPanel_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Each time the panel becomes visible, a silent LoadData is queued so the display
			// reflects the tool's current state.
			bool bVisibled = (bool)e.NewValue;
			if (bVisibled)
            {
                // 表示状態になったら
                this.Dispatcher.BeginInvoke(new Action(() => { LoadData(false); }), null);
            }
		}

		/// <summary>
		/// 「簡易操作画面の設定」ボタンクリック
		/// </summary>
		private void BtnSetting_Click(object sender, RoutedEventArgs e)
		{
			// Opens the tool's settings screen; the UI thread can wait up to EXEC_APP_WAIT for the
			// tool to exit.
			if (true != ShowTouchSupportSetting())
            {
                MessageBox.Show(Dashboard.Properties.Resources.ERROR_APP_LAUNCH_FAILED, Dashboard.Properties.Resources.APP_NAME,
                                    MessageBoxButton.OK);
            }
		}

		/// <summary>
		/// 「簡易操作対応機能を有効にする」チェック切替
		/// </summary>
		private void checkBoxSupport_Click(object sender, RoutedEventArgs e)
		{
			CheckBox ctrl = (System.Windows.Controls.CheckBox)sender;
			// The click has already toggled IsChecked, so the new value is sent. On failure the
			// toggle is undone and no change event is raised.
			if (true != SetTouchSupportStatus(((bool)ctrl.IsChecked)))
            {
                MessageBox.Show(string.Format(Dashboard.Properties.Resources.ERROR_SETTING_SET_FAILED, _CommonCtrl.ItemName()), Dashboard.Properties.Resources.APP_NAME,
                                    MessageBoxButton.OK);
                ctrl.IsChecked = !(bool)ctrl.IsChecked;
            } else {
                if (_SettingChangedEvent != null)
                {
					_SettingChangedEvent(this, e);
                }
			}

            // The settings button follows the final check state, including after a rollback.
            btnSetting.IsEnabled = (bool)ctrl.IsChecked;
		}

        /// <summary>
        /// UserConrol 対応画面MasterContent への Loaded イベントハンドラー
        /// 画面を起こした時に 常に呼ばれます。
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again each time the control is shown; this guard keeps the setup
            // below to the first time.
            if (_bInitialized == true) {
                return;
            }

            btnSetting.Content = Dashboard.Properties.Resources.ADVANCED;
            checkBoxSupport.Content = Ui0046.Properties.Resources.SupportTouch;
            lblDescription.Content = Ui0046.Properties.Resources.Description;
            setSkinImageList(ref imgTouchSupport);

            _timerCheckTouchOph = new DispatcherTimer(DispatcherPriority.Normal);
            // Polls every three seconds for the boot application's window.
            _timerCheckTouchOph.Interval = new TimeSpan(0, 0, 0, 3, 0);
            _timerCheckTouchOph.Tick += new EventHandler(TouchOphExeWaitTimer_Tick);

            _bInitialized = true;
        }

        private void TouchOphExeWaitTimer_Tick(object sender, EventArgs e)
        {
            // Once the window exists, polling stops, the controls are re-enabled and the state is
            // reloaded silently; until then the timer keeps ticking.
            if (IsRunnningTouchOph() == true) {
                _timerCheckTouchOph.Stop();
                EnableControls(true);
                LoadData(false);
            }
        }
        /// <summary>
        /// Control Set Enable
        /// </summary>
        public void EnableControls(bool bEnable)
        {
            // The label is disabled together with both inputs, so the whole panel greys out while
            // the boot application is absent.
            checkBoxSupport.IsEnabled = bEnable;
            btnSetting.IsEnabled = bEnable;
            lblDescription.IsEnabled = bEnable;
        }
    }
}
