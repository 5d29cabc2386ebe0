/*
 * Drives a WPF plugin page for power settings. The constructor binds two dashboard flags to
 * dependency properties, creates a PwrManager and starts a one-shot timer. That timer's tick loads
 * power data and the UI settings from the registry, then builds and fills the page. A main slider
 * maps its positions to a fixed set of plan GUIDs that depends on which plans exist, a combo box
 * lists every plan for custom mode, and the detail sliders write values into the active plan's
 * extended settings. UIRegData holds the page mode and the notification choice and is saved
 * through SetUISettings when they change. When extended data is missing or a write fails, the grid
 * is disabled and a 3-second timer polls until the data is back.
 */
using System;
using System.Windows;
using System.Text;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Runtime.InteropServices;
using System.Windows.Resources;
using Dashboard;
using Ui0004.Properties;
using System.Windows.Threading;
using NSPdBoardDLL.MainSetting;
using NSPdBoardDLL.Shared;

namespace Ui0004
{
    //
    // 電源設定
    //
    //--------------------------------------------------------------------------

    /// <summary>
    /// UserControlUI.xaml の相互作用ロジック
    /// </summary>
    public partial class UserControlUI : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Becomes true only at the end of a constructor call that received a non-null aCommonCtrl;
        /// LoadedSuccess reports it.
        /// </summary>
        private bool _bloaded = false;

        #region プラグイン拡張パス
        /// <summary>
        /// Relative paths of extension DLLs for the fan, display, video, screen saver and Aero
        /// sections sit under plugin; the return-plan one sits under PluginEx.
        /// </summary>
        private static string DLL_FAN_PATH = @"plugin\PPlanEx_Fan.dll";

        private static string DLL_DISPLAY_PATH = @"plugin\PPlanEx_Display.dll";

        private static string DLL_VIDEO_PATH = @"plugin\PPlanEx_Video.dll";

        private static string DLL_SCRSAVER_PATH = @"plugin\PPlanEx_Scrsaver.dll";

        private static string DLL_AERO_PATH = @"plugin\PPlanEx_Aero.dll";

        private static string DLL_RETPLAN_PATH = @"PluginEx\PPlanEx_RetPlan.dll";
        #endregion

        #region データ変更通知用プロパティ
        /// <summary>
        /// NH終了直前通知
        /// </summary>
        public static readonly DependencyProperty DieSoonProperty =
            DependencyProperty.Register("DieSoon", typeof(bool), typeof(UserControlUI),
                new UIPropertyMetadata(false, new PropertyChangedCallback(OnDieSoon)));

        /// <summary>
        /// NH終了直前通知（本プロパティが終了直前通知要求）
        /// </summary>
        public bool DieSoon
        {
            get { return (bool)GetValue(DieSoonProperty); }
            set { SetValue(DieSoonProperty, value); }
        }

        /// <summary>
        /// NHがトップページ表示済通知プロパティ
        /// </summary>
        public static readonly DependencyProperty TopPageLoadedProperty =
            DependencyProperty.Register("TopPageLoaded", typeof(bool), typeof(UserControlUI),
                new UIPropertyMetadata(false, new PropertyChangedCallback(OnTopPageLoaded)));

        /// <summary>
        /// NHがトップページ表示済通知
        /// </summary>
        public bool TopPageLoaded
        {
            get { return (bool)GetValue(TopPageLoadedProperty); }
            set { SetValue(TopPageLoadedProperty, value); }
        }

        #region データ変更通知用メソッド
        /// <summary>
        /// NH終了直前通知の変更を検知して呼び出されるメソッド
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnDieSoon(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Runs on every change of the bound DieSoon value, to true or to false alike. It
            // unregisters only while registration is complete, so a repeated notice does not
            // unregister a second time. _PwrMng stays null until the end of the constructor, and
            // the null check covers that window.
            var self = d as UserControlUI;
            if (self._PwrMng != null && self._PwrMng.CompletedRegisterPowerSettingNotification)
            {
                self._PwrMng.UnregisterPowerEvent();
            }
        }

        /// <summary>
        /// NHトップページ表示済通知の変更を検知して呼び出されるメソッド
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnTopPageLoaded(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Registers power events against the dashboard's top-page window handle once it is
            // known. The registration flag prevents a second registration when
            // InitializeTimer_Tick has already registered because the handle was non-zero at that
            // point.
            var self = d as UserControlUI;
            if (self._PwrMng != null && !self._PwrMng.CompletedRegisterPowerSettingNotification)
            { 
                self._PwrMng.RegisterPowerEvent(self._CommonCtrl.GetDashboardDataContext().hWndTopPage);
            }
        }
        #endregion

        #endregion データ変更通知用プロパティ

        #region データ構造
        //--------------------------------------------------------------------------
        //
        // 定義
        //
        //--------------------------------------------------------------------------

        #region メンバ変数

        /// <summary>
		/// 共通系OCXの参照オブジェクト
		/// </summary>
		private ICommonControl _CommonCtrl;

        /// <summary>
        /// 電源設定マネージャ
        /// </summary>
        private PwrManager _PwrMng;

        /// <summary>
        /// Both events hold a single delegate. _PwrPlanChangedEventHandler is handed to PwrManager
        /// when it is built, and _SettingChangedEvent is replaced as a whole by
        /// SetSettingChangedEvent.
        /// </summary>
        private event PwrManager.PowerPlanChangedEventHandler _PwrPlanChangedEventHandler;
        private event SettingChangedEventHandler _SettingChangedEvent;

        /// <summary>
        /// プラグインUI0004の画面のパネル表示モード
        /// </summary>
        private MAIN_SLIDER_MODE MainSliderMode = MAIN_SLIDER_MODE.LIGHT_MODE;

        /// <summary>
        /// プラグインUI0004のコンボボックスに表示する電源プランの文字数制限
        /// </summary>
        private const int MAX_LENGTH_POWER_PLAN_2BYTE = 41;
        /// <summary>
        /// Combo box names are cut at 66 characters when every character encodes to one Shift_JIS
        /// byte, and at 41 otherwise (see UpdateComboBoxUI).
        /// </summary>
        private const int MAX_LENGTH_POWER_PLAN = 66;

        /// <summary>
        /// Only InitializeFanUI sets these fan level flags. They stay false when the fan section is
        /// unsupported, and both fan slider handlers use them to convert between slider positions
        /// and uFan values.
        /// </summary>
        private bool bSupportHIGH = false;
        private bool bSupportLOW = false;
        private bool bSupportStd = false;

        /// <summary>
        /// InitializeTimer runs the deferred start-up once. PPlanExWaitTimer polls for extended
        /// data after start-up, or after a failed write, and re-enables the grid when the data
        /// appears.
        /// </summary>
        DispatcherTimer InitializeTimer = null;
        DispatcherTimer PPlanExWaitTimer = null;

        #endregion

        #region 構造体変数
        /// <summary>
        /// Starts empty. InitializeTimer_Tick fills it, and the mode and notification handlers
        /// change it and save it back.
        /// </summary>
        private UI0004REGDATA UIRegData = new UI0004REGDATA(0);

        /// <summary>
        /// Filled by InitializeUI and used to decide which detail sections stay visible.
        /// </summary>
        private PWRSCHME_EX_SETTINGS_SUPPPORT PwrExSupport = new PWRSCHME_EX_SETTINGS_SUPPPORT(false);
        #endregion

        #endregion

        #region 外部プロセッサ

        /// <summary>
        /// Lets the host check whether the constructor got past the null check on its control
        /// argument.
        /// </summary>
        public bool LoadedSuccess
        {
            get
            {
                return _bloaded;
            }
        }

        /// <summary>
        /// オブジェクトの初期化
        /// </summary>
        public UserControlUI(ICommonControl aCommonCtrl)
        {
            // The XAML tree is built before the null check, so named controls exist even when
            // construction stops early. In that case there are no bindings, no timers, no
            // PwrManager, and LoadedSuccess stays false.
            InitializeComponent();


            if (aCommonCtrl == null)
            {
   
                return;
            }

            // NH直接呼び出し用
            this._CommonCtrl = aCommonCtrl;
            // データバインディグ用コンテキスト
            this.DataContext = this._CommonCtrl.GetDashboardDataContext();

            // データバインディング
            Binding bindingDieSoon = new Binding();
            // The OneWay binding copies DieSoon from the dashboard data context into this
            // control's own property, so OnDieSoon runs whenever the dashboard changes the flag.
            bindingDieSoon.Source = this._CommonCtrl.GetDashboardDataContext();
            bindingDieSoon.Path = new PropertyPath("DieSoon");
            bindingDieSoon.Mode = BindingMode.OneWay;
            bindingDieSoon.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            BindingOperations.SetBinding(this, DieSoonProperty, bindingDieSoon);

            // データバインディング
            Binding bindingTopPageLoaded = new Binding();
            // Same pattern for TopPageLoaded, which feeds OnTopPageLoaded.
            bindingTopPageLoaded.Source = this._CommonCtrl.GetDashboardDataContext();
            bindingTopPageLoaded.Path = new PropertyPath("TopPageLoaded");
            bindingTopPageLoaded.Mode = BindingMode.OneWay;
            bindingTopPageLoaded.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            BindingOperations.SetBinding(this, TopPageLoadedProperty, bindingTopPageLoaded);

            // NHの初期化
            InitializeTimer = new DispatcherTimer(DispatcherPriority.Normal);
            // A 1 ms interval moves the real start-up onto a later dispatcher pass, after the
            // constructor has returned. The tick stops the timer, so the start-up runs once.
            InitializeTimer.Interval = new TimeSpan(0, 0, 0, 0, 1);
            InitializeTimer.Tick += InitializeTimer_Tick;
            InitializeTimer.Start();

            PPlanExWaitTimer = new DispatcherTimer(DispatcherPriority.Normal);
            // Created with a 3-second interval but not started here. Only a missing extended data
            // set or a failed SetPwrExData starts it.
            PPlanExWaitTimer.Interval = new TimeSpan(0, 0, 0, 3, 0);
            PPlanExWaitTimer.Tick += PPlanExWaitTimer_Tick;

            // The handler must be attached before PwrManager is built, because the constructor
            // receives the delegate value at call time. Handlers added afterwards would not reach
            // the manager.
            this._PwrPlanChangedEventHandler += new PwrManager.PowerPlanChangedEventHandler(UserControlUI__PwrPlanChangedEventHandler);
            // 電源管理クラスの初期化
            this._PwrMng = new PwrManager(this._PwrPlanChangedEventHandler, ref _CommonCtrl.GetDashboardDataContext().MiscDLL);
            // Set last, so a true value means every step above completed.
            this._bloaded = true;
        }

        #region 内部メソッド

        void InitializeTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first keeps this start-up from running more than once.
            InitializeTimer.Stop();
            // The handle may still be zero here. In that case OnTopPageLoaded registers later,
            // when the dashboard reports the top page.
            if (this._CommonCtrl.GetDashboardDataContext().hWndTopPage != System.IntPtr.Zero)
            {
                this._PwrMng.RegisterPowerEvent(this._CommonCtrl.GetDashboardDataContext().hWndTopPage);
            }
            
            // 電源管理構造体を取得
            _PwrMng.RefreshPwrData();

            //レジストリ値を取得
            _PwrMng.GetUISettings(ref UIRegData, REG_TYPE.DEFAULT);
            // Both reads fill the same struct, so the values read from CURRENT land on top of
            // those read from DEFAULT.
            _PwrMng.GetUISettings(ref UIRegData, REG_TYPE.CURRENT);

            //画面初期化
            InitializeUI();
            // InitializeUI must run first, because InitializeFanUI sets the fan support flags and
            // the slider Maximum that UpdateUI relies on when it positions the fan slider.
            UpdateUI();

            // Without extended data the whole grid stays disabled, and the poll timer re-enables
            // it once IsExistPPlanEx reports the data.
            if (this._PwrMng.IsExistPPlanEx() == false)
            {
                //構造体が取得できていない場合は拡張機能を無効
                this.Ui0004Grid.IsEnabled = false;
                this.PPlanExWaitTimer.Start();
            }

            // Tells the host once that the page has loaded its state.
            if (this._SettingChangedEvent != null)
            {
                this._SettingChangedEvent(this, null);
            }
        }

        void PPlanExWaitTimer_Tick(object sender, EventArgs e)
        {
            // Keeps ticking every 3 seconds, with no limit, until the extended data exists. Only
            // then does it stop and enable the grid.
            if (this._PwrMng.IsExistPPlanEx() == true)
            {
                //拡張構造体が更新された場合、WAITを停止してUIを有効
                this.PPlanExWaitTimer.Stop();
                this.Ui0004Grid.IsEnabled = true;
            }
        }


        /// <summary>
        /// 本プラグインの画面表示構成のみを初期化する
        /// </summary>
        public void InitializeUI()
        {
            // Asks the manager which extended sections are supported, then collapses the label,
            // grid and border of each unsupported section. The method only hides sections and
            // never shows one again, so calling it again cannot bring back a collapsed section.
            this._PwrMng.GetExSettingSupportedInfo(ref this.PwrExSupport, ((CommonControl)_CommonCtrl).DllControlPath(), ref this._CommonCtrl.GetDashboardDataContext().MiscDLL);

            if (this.PwrExSupport.bFan == true)
            {
                // A supported fan section is still checked level by level and can be hidden there.
                InitializeFanUI();
            }
            else
            {
                this.FanLabel.Visibility = Visibility.Collapsed;
                this.FanGrid.Visibility = Visibility.Collapsed;
                this.FanGridBorder.Visibility = Visibility.Collapsed;
            }

            if (this.PwrExSupport.bDisplay == false)
            {
                this.DisplayLabel.Visibility = Visibility.Collapsed;
                this.DisplayGrid.Visibility = Visibility.Collapsed;
                this.DisplayGridBorder.Visibility = Visibility.Collapsed;
            }
            if (this.PwrExSupport.bVideo == false)
            {
                this.IntelVideoLabel.Visibility = Visibility.Collapsed;
                this.IntelVideoGrid.Visibility = Visibility.Collapsed;
                this.IntelVideoGridBorder.Visibility = Visibility.Collapsed;
            }
            OperatingSystem OSInfo = Environment.OSVersion;
            // Version 6.1 is Windows 7. On every other version the Aero section is collapsed
            // whatever bAero says.
            if (OSInfo.Version.Major == 6 && OSInfo.Version.Minor == 1)
            {
                // Windows7のみ
                // グラフィック選択
                if (this.PwrExSupport.bAero == false)
                {
                    this.AeroLabel.Visibility = Visibility.Collapsed;
                    this.AeroGrid.Visibility = Visibility.Collapsed;
                    this.AeroGridBorder.Visibility = Visibility.Collapsed;
                }
            }
            else
            { 
                // Windows7以外
                this.AeroLabel.Visibility = Visibility.Collapsed;
                this.AeroGrid.Visibility = Visibility.Collapsed;
                this.AeroGridBorder.Visibility = Visibility.Collapsed;
            }
            if (this.PwrExSupport.bScrSaver == false)
            {
                this.ScrSaverLabel.Visibility = Visibility.Collapsed;
                this.ScrSaverGrid.Visibility = Visibility.Collapsed;
                this.ScrSaverGridBorder.Visibility = Visibility.Collapsed;
            }
            if (this.PwrExSupport.bRetPlan == false)
            {
                this.RetPlanLabel.Visibility = Visibility.Collapsed;
                this.RetPlanGrid.Visibility = Visibility.Collapsed;
                this.RetPlanGridBorder.Visibility = Visibility.Collapsed;
            }
        }

        #region フィールド
        public void InitializeFanUI()
        {
            // When MiscDLL is null nothing here runs, the support flags stay false, and the fan
            // section keeps its XAML state.
            Lorvolin.Misc.CMiscDLL Misc = _CommonCtrl.GetDashboardDataContext().MiscDLL;
            if (Misc != null)
            { 
                ushort wFanLowMask = (ushort)(ETMSETTING.ETM_USE_FAN_LOW);
                ushort wFanStdMask = (ushort)(ETMSETTING.ETM_USE_FAN_STD);
                ushort wFanHighMask = (ushort)(ETMSETTING.ETM_USE_FAN_HIGH);
                byte bMultipleSettings = 0;
                // Asks in one call for both the permission and the supported-settings information.
                ushort wSupportSettingsFlag = (ushort)(ETMSETTING.ETM_GET_PERMISSION | ETMSETTING.ETM_GET_SUPPORT_SETTINGS);
                ushort wSupportedSettingsInfo = 0;
                ushort wPermission = 0;
                ushort wCurrentSettings = 0;
                ushort wDefaultSettings = 0;
                // Any result other than MISC_SUCCESS hides the whole fan section (else branch
                // below).
                if (Misc.GetETMSettings(ref bMultipleSettings, wSupportSettingsFlag, 0, ref wSupportedSettingsInfo,
                    ref wPermission, ref wCurrentSettings, ref wDefaultSettings) == Lorvolin.Misc.MiscError.MISC_SUCCESS)
                {
                    // Only a single-setting answer is handled. A non-zero bMultipleSettings leaves
                    // the labels, flags and slider untouched.
                    if (bMultipleSettings == 0)
                    {
                        // A level counts as supported only when all bits of its mask are set in
                        // wSupportedSettingsInfo.
                        if ((wSupportedSettingsInfo & wFanLowMask) == wFanLowMask)
                        {
                            this.FanLowLabel.Visibility = Visibility.Visible;
                            this.bSupportLOW = true;
                        }

                        if ((wSupportedSettingsInfo & wFanStdMask) == wFanStdMask)
                        {
                            this.FanStdLabel.Visibility = Visibility.Visible;
                            this.bSupportStd = true;
                        }

                        if ((wSupportedSettingsInfo & wFanHighMask) == wFanHighMask)
                        {
                            this.FanHighLabel.Visibility = Visibility.Visible;
                            this.bSupportHIGH = true;
                        }
                        // Three levels give slider range 0..2. Std with Low, or Std with High,
                        // gives 0..1, and the Std label moves to the left or right end to match.
                        // Any other combination, for example Std alone or Low with High but no
                        // Std, hides the section.
                        if (this.bSupportHIGH && this.bSupportStd && this.bSupportLOW)
                        {
                            this.FanControlSlider.Maximum = 2;
                        }
                        else if (this.bSupportStd && this.bSupportLOW)
                        {
                            this.FanControlSlider.Maximum = 1;
                            this.FanStdLabel.HorizontalAlignment = HorizontalAlignment.Left;
                        }
                        else if (this.bSupportStd && this.bSupportHIGH)
                        {
                            this.FanControlSlider.Maximum = 1;
                            this.FanStdLabel.HorizontalAlignment = HorizontalAlignment.Right;
                        }
                        else
                        {
                            this.FanLabel.Visibility = Visibility.Collapsed;
                            this.FanGrid.Visibility = Visibility.Collapsed;
                            this.FanGridBorder.Visibility = Visibility.Collapsed;
                        }
                    }
                }
                else
                {
                    // The ETM query failed, so the fan section is hidden.
                    this.FanLabel.Visibility = Visibility.Collapsed;
                    this.FanGrid.Visibility = Visibility.Collapsed;
                    this.FanGridBorder.Visibility = Visibility.Collapsed;
                }
            }
        }

        #region イベント
        /// <summary>
        /// 電源プラン変更時のイベントハンドラ
        /// </summary>
        void UserControlUI__PwrPlanChangedEventHandler(object sender)
        {
            // 電源管理構造体を取得
            this._PwrMng.RefreshPwrData();
            // Reloads the manager's data before redrawing, so the slider and combo box reflect the
            // plan the system now reports.
            this.UpdateUI();
            if (this._SettingChangedEvent != null)
            {
                // The host is notified of external plan changes only in EASY_MODE.
                if (this.UIRegData.PwrSettingMode == PWRSETTING_MODE.EASY_MODE)
                {
                    this._SettingChangedEvent(this, null);
                }
            }
        }


        #endregion


        /// <summary>
        /// 電源プランスライダーの制御
        /// </summary>
        private bool UpdateSliderUI()
        {
            // Tests the installed plans in a fixed order: all dedicated plans, then part of them,
            // then the instant-go set, and otherwise it forces custom mode. Returns false only in
            // the forced custom case. It also returns true when _PwrMng is null and nothing is
            // changed.
            if (this._PwrMng != null)
            {
                // 存在する電源プランの構成に応じてスライダーのモードを決定する
                if (this._PwrMng.AreIncludedAllLorvolinPowerPlans())
                {
                    this.MainSliderMode = MAIN_SLIDER_MODE.LIGHT_MODE;
                    // プレゼンモードをサポート
                    // ヒートロスモードをサポート
                    this.PowerSlider.Minimum = 0;
                    // In LIGHT_MODE the five positions select, in order, the Windows performance
                    // plan, presentation, standard, heat loss and power save. This is the same
                    // mapping PowerSlider_ValueChanged uses.
                    this.PowerSlider.Maximum = 4;
                    this.PrezenLabel.Visibility = Visibility.Visible;
                    this.HeatLossLabel.Visibility = Visibility.Visible;
                    Grid.SetColumnSpan(this.PowerSlider, 16);
                    Grid.SetColumnSpan(this.HighPeformanceLabelViewBox, 5);
                    Grid.SetColumn(this.PowerSaveLabelViewBox, 11);
                    Grid.SetColumnSpan(this.PowerSaveLabelViewBox, 5);
                }
                else if (this._PwrMng.AreIncludedPartOfLorvolinPowerPlans())
                {
                    this.MainSliderMode = MAIN_SLIDER_MODE.TOUGH_MODE;
                    // プレゼンモードはサポートしない
                    // ヒートロスはサポートしない
                    this.PowerSlider.Minimum = 0;
                    // In TOUGH_MODE, positions 0, 1 and 2 select performance, standard and power
                    // save. The presentation and heat-loss labels stay hidden but keep their
                    // layout space.
                    this.PowerSlider.Maximum = 2;
                    this.PrezenLabel.Visibility = Visibility.Hidden;
                    this.HeatLossLabel.Visibility = Visibility.Hidden;
                    Grid.SetColumnSpan(this.PowerSlider, 16);
                    Grid.SetColumnSpan(this.HighPeformanceLabelViewBox, 5);
                    Grid.SetColumn(this.PowerSaveLabelViewBox, 11);
                    Grid.SetColumnSpan(this.PowerSaveLabelViewBox, 5);
                }
                else if (this._PwrMng.AreIncludedInstantGoPlansOfLorvolinPowerPlans())
                {
                    this.MainSliderMode = MAIN_SLIDER_MODE.INSTANG_GO;
                    // プレゼンモードはサポートしない
                    // ヒートロスはサポートしない
                    this.PowerSlider.Minimum = 0;
                    // In INSTANG_GO, position 0 is standard and 1 is power save. The left label
                    // takes the standard label's text, and the slider and its labels are squeezed
                    // into 8 columns.
                    this.PowerSlider.Maximum = 1;
                    this.HighPeformanceLabel.Content = this.StdLabel.Content;
                    this.StdLabel.Visibility = Visibility.Hidden;
                    this.PrezenLabel.Visibility = Visibility.Hidden;
                    this.HeatLossLabel.Visibility = Visibility.Hidden;
                    Grid.SetColumnSpan(this.PowerSlider, 8);
                    Grid.SetColumnSpan(this.HighPeformanceLabelViewBox, 4);
                    Grid.SetColumn(this.PowerSaveLabelViewBox, 4);
                    Grid.SetColumnSpan(this.PowerSaveLabelViewBox, 4);
                }
                else
                {
                    // それ以外ならば強制カスタムモードにする
                    this.UIRegData.PwrSettingMode = PWRSETTING_MODE.FORCED_CUSTOM_MODE;
                    // The forced custom mode is saved, the slider section is collapsed and the
                    // custom grid is always enabled. Returning here skips the thumb placement
                    // below and leaves MainSliderMode at its earlier value.
                    this._PwrMng.SetUISettings(this.UIRegData);
                    this.PowerSlider.IsEnabled = false;
                    this.PowerPlanListBoxStack.IsEnabled = true;
                    this.PwrSiderGrid.Visibility = Visibility.Collapsed;
                    this.CustomChekBox.Visibility = Visibility.Collapsed;
                    this.CustomGrid.Visibility = Visibility.Visible;
                    this.CustomGrid.IsEnabled = true;
                    return false;
                }

                // Undoes a collapse left by an earlier forced custom pass.
                this.PwrSiderGrid.Visibility = Visibility.Visible;
                this.CustomChekBox.Visibility = Visibility.Visible;

                // The thumb is shown unless the active plan turns out to have no slider position
                // (last branch).
                this.PowerSlider.HideThumb = false;

                // Finds the thumb position for the active plan. The same GUID maps to different
                // positions per mode: standard is 2 in LIGHT_MODE, 1 in TOUGH_MODE and 0 in
                // INSTANG_GO.
                if (this._PwrMng.ActivePwrPlan.PwrPlanGuid == PwrManager.GUID_PWRPLAN_WINDOWS_PERFORMANCE)
                {
                    this.PowerSlider.Value = 0;
                }
                else if (this._PwrMng.ActivePwrPlan.PwrPlanGuid == PwrManager.GUID_PWRPLAN_LORVOLIN_PRESENTATION)
                {
                    this.PowerSlider.Value = 1;

                }
                else if (this._PwrMng.ActivePwrPlan.PwrPlanGuid == PwrManager.GUID_PWRPLAN_LORVOLIN_STANDARD)
                {
                    if (this.MainSliderMode == MAIN_SLIDER_MODE.LIGHT_MODE)
                    {
                        this.PowerSlider.Value = 2;
                    }
                    else if (this.MainSliderMode == MAIN_SLIDER_MODE.TOUGH_MODE)
                    {
                        this.PowerSlider.Value = 1;
                    }
                    else if (this.MainSliderMode == MAIN_SLIDER_MODE.INSTANG_GO)
                    {
                        this.PowerSlider.Value = 0;
                    }
                }
                else if (this._PwrMng.ActivePwrPlan.PwrPlanGuid == PwrManager.GUID_PWRPLAN_LORVOLIN_HEATLOSS)
                {
                    this.PowerSlider.Value = 3;
                }
                else if (this._PwrMng.ActivePwrPlan.PwrPlanGuid == PwrManager.GUID_PWRPLAN_LORVOLIN_PWR_SAVE)
                {
                    if (this.MainSliderMode == MAIN_SLIDER_MODE.LIGHT_MODE)
                    {
                        this.PowerSlider.Value = 4;
                    }
                    else if (this.MainSliderMode == MAIN_SLIDER_MODE.TOUGH_MODE)
                    {
                        this.PowerSlider.Value = 2;
                    }
                    else if (this.MainSliderMode == MAIN_SLIDER_MODE.INSTANG_GO)
                    {
                        this.PowerSlider.Value = 1;
                    }
                }
                else
                {
                    // The active plan has no slider position, so the thumb is hidden, CUSTOM_MODE
                    // is saved and the slider rests on the standard position. The mode changes
                    // first, so any ValueChanged raised by the assignments below finds CUSTOM_MODE
                    // and switches no plan.
                    this.PowerSlider.HideThumb = true;
                    this.UIRegData.PwrSettingMode = PWRSETTING_MODE.CUSTOM_MODE;
                    this._PwrMng.SetUISettings(this.UIRegData);
                    if (this.MainSliderMode == MAIN_SLIDER_MODE.LIGHT_MODE)
                    {
                        this.PowerSlider.Value = 2;
                    }
                    else if (this.MainSliderMode == MAIN_SLIDER_MODE.TOUGH_MODE)
                    {
                        this.PowerSlider.Value = 1;
                    }
                    else if (this.MainSliderMode == MAIN_SLIDER_MODE.INSTANG_GO)
                    {
                        this.PowerSlider.Value = 0;
                    }
                }
                // Non-forced cases report true so that the caller keeps its normal custom/easy
                // handling.
                return true;
            }
            else
            {
                return true;
            }
        }


        private bool isOneByteChar(string str)
        {
            // Shift_JIS uses one byte for ASCII and half-width characters and two for most others.
            // The byte count equals the character count only if every character is single-byte.
            // For example, an 8-letter ASCII name gives 8 bytes and returns true, while a name
            // with one kanji gives one extra byte and returns false.
            if (Encoding.GetEncoding("Shift_JIS").GetBytes(str).Length == str.Length)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// コンボボックスの制御
        /// </summary>
        private void UpdateComboBoxUI()
        {
            // Rebuilds the list in PwrPlanList order, so a combo index equals a PwrPlanList index,
            // which PowerPlanComboBox_SelectionChanged relies on. A 70-character ASCII name
            // becomes its first 66 characters plus "...", and a 50-character Japanese name becomes
            // 41 characters plus "...".
            this.PowerPlanComboBox.Items.Clear();
            int iIndex = 0;
            int SelectedIndex = 0;
            foreach (PwrPlanItem Item in this._PwrMng.PwrPlanList)
            {
                string aText = Item.PwrPlanName;
                if (isOneByteChar(aText)){
                    if (aText.Length > MAX_LENGTH_POWER_PLAN)
                    {
                        aText = aText.Substring(0, MAX_LENGTH_POWER_PLAN);
                        aText += "...";
                    }
                }else{
                    if (aText.Length > MAX_LENGTH_POWER_PLAN_2BYTE)
                    {
                        aText = aText.Substring(0, MAX_LENGTH_POWER_PLAN_2BYTE);
                        aText += "...";
                    }
                }
                this.PowerPlanComboBox.Items.Add(aText);
                // アクティブ
                if (Item.PwrPlanGuid == this._PwrMng.ActivePwrPlan.PwrPlanGuid)
                {
                    // Remembers where the active plan lands. If no GUID matches, the first entry
                    // stays selected.
                    SelectedIndex = iIndex;
                }
                iIndex++;
            }
            // This assignment can raise SelectionChanged. The handler ignores it outside custom
            // mode, and inside custom mode it ignores a selection that equals the active plan.
            this.PowerPlanComboBox.SelectedIndex = SelectedIndex;
        }

        /// <summary>
        /// 画面表示を現在の設定で更新する
        /// </summary>
        public void UpdateUI()
        {
            // Runs first because it may switch UIRegData to CUSTOM_MODE or FORCED_CUSTOM_MODE,
            // which the check below reads.
            UpdateSliderUI();

            // カスタムチェックボックスでステータス表示
            // 強制カスタムモードはスルー
            if (this.UIRegData.PwrSettingMode != PWRSETTING_MODE.FORCED_CUSTOM_MODE)
            {
                // CUSTOM_MODE locks the main slider and opens the custom grid and the plan list.
                // Any other non-forced mode does the reverse and hides the grid.
                if (this.UIRegData.PwrSettingMode == PWRSETTING_MODE.CUSTOM_MODE)
                {
                    this.PowerSlider.IsEnabled = false;
                    this.CustomGrid.IsEnabled = true;
                    this.CustomChekBox.IsChecked = true;
                    this.PowerPlanListBoxStack.IsEnabled = true;
                    this.CustomGrid.Visibility = Visibility.Visible;
                }
                else
                {
                    this.CustomGrid.IsEnabled = false;
                    this.PowerSlider.IsEnabled = true;
                    this.CustomChekBox.IsChecked = false;
                    this.PowerPlanListBoxStack.IsEnabled = false;
                    this.CustomGrid.Visibility = Visibility.Collapsed;
                }

            }

            // コンボボックスの制御
            UpdateComboBoxUI();

            // 通知メッセージ
            if (this.UIRegData.Notification == SETTING_CHANGE_NOTIFY.NOTIFY)
            {
                // The checkbox mirrors the stored notification choice.
                this.NotifyCheckBox.IsChecked = true;
            }
            else
            {
                this.NotifyCheckBox.IsChecked = false;
            }

            // The detail sliders are positioned last, from the active plan's current extended
            // values.
            UpdateCustomEachSliderUI();
        }

        public void UpdateCustomEachSliderUI()
        {
            // Maps stored values to slider positions, the reverse of the *_ValueChanged handlers
            // below. Those handlers write only when the value differs, so setting a slider here
            // does not write the same value back. For the fan with all three levels, uFan 2, 1 and
            // 3 become positions 0, 1 and 2. With Std and Low, 1 and 3 become 0 and 1. With Std
            // and High, 2 and 1 become 0 and 1. A value that has no position in the current layout
            // leaves the fan slider where it was.
            EX_SETTINGS ExData = this._PwrMng.ActivePwrPlan.ExData.exCurrent;

            switch (ExData.uFan)
            {
                case 1:
                    if (this.bSupportHIGH && this.bSupportStd && this.bSupportLOW)
                    {
                        this.FanControlSlider.Value = 1;
                    }
                    else if (this.bSupportStd && this.bSupportLOW)
                    {
                        this.FanControlSlider.Value = 0;
                    }
                    else if (this.bSupportStd && this.bSupportHIGH)
                    {
                        this.FanControlSlider.Value = 1;
                    }
                    break;
                case 2:
                    if (this.bSupportHIGH && this.bSupportStd && this.bSupportLOW)
                    {
                        this.FanControlSlider.Value = 0;
                    }
                    else if (this.bSupportStd && this.bSupportHIGH)
                    {
                        this.FanControlSlider.Value = 0;
                    }
                    break;
                case 3:
                    if (this.bSupportHIGH && this.bSupportStd && this.bSupportLOW)
                    {
                        this.FanControlSlider.Value = 2;
                    }
                    else if (this.bSupportStd && this.bSupportLOW)
                    {
                        this.FanControlSlider.Value = 1;
                    }
                    break;
            }
            // These values are stored one-based and the sliders are zero-based, so a stored 1 puts
            // the slider at 0 and a stored 2 puts it at 1.
            this.DisplayPowerSavingSlider.Value = ExData.uDisplay - 1;
            this.IntelDisplayPowerSavingSlider.Value = ExData.uVideo - 1;
            this.ScreenSaverSlider.Value = ExData.uScrSaver - 1;
            // The Aero scale is reversed: stored 1 is position 1 and stored 2 is position 0. Any
            // other value leaves the slider unchanged.
            switch (ExData.uAero)
            {
                case 1:
                    this.AeroSlider.Value = 1;
                    break;
                case 2:
                    this.AeroSlider.Value = 0;
                    break;
            }
            // The return-plan value is used as the slider position without an offset.
            this.RestorePowerPlanSlider.Value = ExData.uRetPlan;
        }
        #endregion

        #endregion

        #region 外部メソッド
        /// <summary>
        /// 設定状態を変更する事を通知するイベントを登録
        /// </summary>
        /// <param name="aSettingChangedEvent"></param>
        public void SetSettingChangedEvent(SettingChangedEventHandler aSettingChangedEvent)
        {
            // Replaces any earlier handler, so only the last caller is notified.
            this._SettingChangedEvent = aSettingChangedEvent;
        }

        #region インターフェイス関数
        /// <summary>
        /// プラグインのリストアコマンド
        /// 全アクティブ電源プラン、レジストリの値を全て工場出荷状態に復帰する。
        /// </summary>
        /// <returns></returns>
        public bool RestoreDefault()
        {
            // Asks for confirmation only when the dashboard is not in its restore-all mode. That
            // mode counts as an automatic OK and also skips the redraw below. The method returns
            // true even when the user cancels.
            MessageBoxResult mret = MessageBoxResult.None;

            var dataContext = this._CommonCtrl.GetDashboardDataContext();
            if (dataContext.RestoreDefaultMode == false)
            {
                // 復帰してよいか確認する
                mret = System.Windows.MessageBox.Show(Properties.Resources.ConFirmRestoreAllPowerPlan, Dashboard.Properties.Resources.APP_NAME, MessageBoxButton.OKCancel);
            }
            else
            {
                mret = MessageBoxResult.OK;
            }

            if (mret == MessageBoxResult.OK)
            {
                // 全電源プラン工場出荷状態復帰
                // 全EXを標準電源プランと同じに復帰
                this._PwrMng.RestoreDefaultAllPowerPlan(((CommonControl)_CommonCtrl).DllControlPath());

                // レジストリをデフォルトに戻す
                this._PwrMng.GetUISettings(ref this.UIRegData, REG_TYPE.DEFAULT);
                // Reads the DEFAULT registry values into UIRegData and saves them as the current
                // settings.
                this._PwrMng.SetUISettings(this.UIRegData);

                // 標準電源プランを有効
                this._PwrMng.SetLorvolinStandardPlan();

                // The page is redrawn only outside restore-all mode.
                if (dataContext.RestoreDefaultMode == false)
                {
                    // 電源管理構造体を最新に
                    this._PwrMng.RefreshPwrData();
                    // 画面を更新
                    UpdateUI();
                }

                // 設定変更通知
                if (this._SettingChangedEvent != null)
                {
                    // The host is notified after every confirmed restore.
                    this._SettingChangedEvent(this, null);
                }
            }

            return true;
        }

        /// <summary>
        /// 設定が工場出荷状態かどうかを返します。
        /// </summary>
        /// <returns></returns>
        public bool IsDefault()
        {
            // Compares the mode and notification settings only when the CURRENT read succeeds. It
            // then requires the standard plan to be active, the dedicated plans to exist, and
            // every plan to match its defaults. The first failing check returns false.
            UI0004REGDATA tmpCur = new UI0004REGDATA(0);
            UI0004REGDATA tmpDef = new UI0004REGDATA(0);

            // 通知はデフォルトの時は「通知する」チェックがON
            if (this._PwrMng.GetUISettings(ref tmpCur, REG_TYPE.CURRENT))
            {
                this._PwrMng.GetUISettings(ref tmpDef, REG_TYPE.DEFAULT);
                if (tmpCur.Notification != tmpDef.Notification)
                {
                    return false;
                }
                if (tmpCur.PwrSettingMode != tmpDef.PwrSettingMode)
                {
                    return false;
                }
            }

            //標準電源プランがアクティブであるかどうかを確認する
            if (this._PwrMng.ActivePwrPlan.PwrPlanGuid != PwrManager.GUID_PWRPLAN_LORVOLIN_STANDARD)
            {
                return false;
            }

            //専用の電源プランが存在するか確認する
            if (this._PwrMng.IsExistLorvolinPowerPlan() == false)
            {
                return false;
            }

            // 電源プランを検証し、工場出荷状態かどうかの確認する
            return (this._PwrMng.IsDefaultAllPowerPlan());
        }

        /// <summary>
        /// プラグインの取り込み用コマンド（取り込みは行わず常にfalseを返す）
        /// </summary>
        public bool ImportSettings(object targetResource)
        {
            return false;
        }

        /// <summary>
        /// プラグインの書き出し用コマンド（書き出しは行わず常にfalseを返す）
        /// </summary>
        public bool ExportSettings(object targetResource)
        {
            return false;
        }
        #endregion

        #endregion		

        #region Ui0004UIイベント

        #region カスタムUI

        /// <summary>
        /// ボトムカスタムイベントハンドラ
        /// </summary>
        private void CustomChekBox_Click(object sender, RoutedEventArgs e)
        {
            // Checked means custom mode: the custom grid and the plan list open, the main slider
            // locks, the mode is saved and the power data is reloaded.
            if (this.CustomChekBox.IsChecked==true)
            {
                this.CustomGrid.IsEnabled = true;
                this.PowerSlider.IsEnabled = false;
                this.PowerPlanListBoxStack.IsEnabled = true;
                this.CustomGrid.Visibility = Visibility.Visible;
                // レジストリ更新
                this.UIRegData.PwrSettingMode = PWRSETTING_MODE.CUSTOM_MODE;
                this._PwrMng.SetUISettings(this.UIRegData);
                this._PwrMng.RefreshPwrData();
            }
            else
            {
                this.CustomGrid.IsEnabled = false;
                this.PowerSlider.IsEnabled = true;
                this.PowerPlanListBoxStack.IsEnabled = false;
                // EASY_MODE is set before the call below because PowerSlider_ValueChanged acts
                // only in EASY_MODE. The call then switches to the plan under the current thumb
                // position.
                this.UIRegData.PwrSettingMode = PWRSETTING_MODE.EASY_MODE;
                this.CustomGrid.Visibility = Visibility.Collapsed;
                // レジストリ更新
                this._PwrMng.SetUISettings(this.UIRegData);
                // Null arguments are fine because the handler never reads sender or e.
                this.PowerSlider_ValueChanged(null, null);
            }
            // 電源プランリストに変更通知がなくても強制更新
            if (this._PwrMng.IsExistLorvolinPowerPlan() == false)
            {
                // Without the dedicated plans, no plan-list change may arrive to redraw the page,
                // so the slider and combo box are rebuilt here directly.
                this.UpdateSliderUI();
                this.UpdateComboBoxUI();
            }
            // 設定変更通知
            if (this._SettingChangedEvent != null)
            {
                // Every click of the checkbox reports a settings change.
                this._SettingChangedEvent(this, null);
            }
        }
        #endregion

        #region イベント                


        /// <summary>
        /// ヘッダースライドイベントハンドラ
        /// </summary>
        private void PowerSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Works only in EASY_MODE, so thumb moves made by UpdateSliderUI in custom modes
            // switch no plan. For example, position 3 selects heat loss, and position 0 selects
            // standard in INSTANG_GO but the Windows performance plan otherwise.
            if (this.UIRegData.PwrSettingMode == PWRSETTING_MODE.EASY_MODE)
            {
                // The refresh makes ActivePwrPlan current before the comparison below.
                this._PwrMng.RefreshPwrData();
                Guid PwrPlanGuid = Guid.Empty;

                if (this.PowerSlider.Value == 0)
                {
                    // スライダーのモードによって割り当てを変更する
                    if (MainSliderMode == MAIN_SLIDER_MODE.INSTANG_GO)
                    {
                        PwrPlanGuid = PwrManager.GUID_PWRPLAN_LORVOLIN_STANDARD;
                    }
                    else
                    {
                        PwrPlanGuid = PwrManager.GUID_PWRPLAN_WINDOWS_PERFORMANCE;
                    }
                }
                else if (this.PowerSlider.Value == 1)
                {
                    // スライダーのモードによって割り当てを変更する
                    if (MainSliderMode == MAIN_SLIDER_MODE.LIGHT_MODE)
                    {
                        PwrPlanGuid = PwrManager.GUID_PWRPLAN_LORVOLIN_PRESENTATION;
                    }
                    else if (MainSliderMode == MAIN_SLIDER_MODE.TOUGH_MODE)
                    {
                        PwrPlanGuid = PwrManager.GUID_PWRPLAN_LORVOLIN_STANDARD;
                    }
                    else if (MainSliderMode == MAIN_SLIDER_MODE.INSTANG_GO)
                    {
                        PwrPlanGuid = PwrManager.GUID_PWRPLAN_LORVOLIN_PWR_SAVE;
                    }
                }
                else if (this.PowerSlider.Value == 2)
                {
                    if (MainSliderMode == MAIN_SLIDER_MODE.LIGHT_MODE)
                    {
                        // スライダーのモードによって割り当てを変更する
                        PwrPlanGuid = PwrManager.GUID_PWRPLAN_LORVOLIN_STANDARD;
                    }
                    else if (MainSliderMode == MAIN_SLIDER_MODE.TOUGH_MODE)
                    {
                        PwrPlanGuid = PwrManager.GUID_PWRPLAN_LORVOLIN_PWR_SAVE;
                    }
                }
                else if (this.PowerSlider.Value == 3)
                {
                    // ヒートロスを有効にする
                    PwrPlanGuid = PwrManager.GUID_PWRPLAN_LORVOLIN_HEATLOSS;
                }
                else if (this.PowerSlider.Value == 4)
                { 
                    PwrPlanGuid = PwrManager.GUID_PWRPLAN_LORVOLIN_PWR_SAVE;
                }

                // Returns early when the plan is already active. This is what happens when
                // UpdateSliderUI moves the thumb to show the active plan.
                if (PwrPlanGuid == this._PwrMng.ActivePwrPlan.PwrPlanGuid)
                {
                    return;
                }

                // A position with no plan in the current mode, such as 2 in INSTANG_GO, leaves
                // Guid.Empty and changes nothing.
                if (PwrPlanGuid != Guid.Empty)
                {
                    // If activation fails, UpdateUI moves the thumb back to the plan that is
                    // really active, and the host is told.
                    if (this._PwrMng.SetActivePowerPlan(ref PwrPlanGuid) == false)
                    {
                        // 失敗したら戻す
                        UpdateUI();
                        if (this._SettingChangedEvent != null)
                        {
                            this._SettingChangedEvent(this, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 特定電源プラン解除のコンボボックスのイベントハンドラ
        /// </summary>
        private void PowerPlanComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Acts only in custom mode: the checkbox is visible, checked and the grid enabled, or
            // the checkbox is collapsed in forced custom mode. Any other time the selection change
            // comes from a redraw and is ignored.
            if ((this.CustomChekBox.Visibility != Visibility.Collapsed && this.CustomChekBox.IsChecked == true && this.CustomGrid.IsEnabled == true) || this.CustomChekBox.Visibility == Visibility.Collapsed)
            {
                // Items.Clear in UpdateComboBoxUI leaves no selection, which this check skips.
                if (this.PowerPlanComboBox.SelectedItem != null && this.PowerPlanComboBox.SelectedIndex != -1)
                {
                    // 電源プランが多くならないと予測
                    if (this.PowerPlanComboBox.SelectedIndex < this._PwrMng.PwrPlanList.Count)
                    {
                        // Plans are told apart by GUID, since two plans may share a name.
                        Guid aSelectedGuid = this._PwrMng.PwrPlanList[this.PowerPlanComboBox.SelectedIndex].PwrPlanGuid;

                        // アクティブでない
                        if (this._PwrMng.ActivePwrPlan.PwrPlanGuid != aSelectedGuid)
                        {
                            // Finds the list entry with the chosen GUID and activates it. If
                            // activation fails, the data is reloaded and the page redrawn, so the
                            // combo box shows the plan that is really active.
                            Guid aPwrPlanGuid = Guid.Empty;
                            // 電源プランGUIDで検索
                            // 電源プラン選択
                            foreach (PwrPlanItem Item in this._PwrMng.PwrPlanList)
                            {
                                // GUIDが一致
                                if (Item.PwrPlanGuid == aSelectedGuid)
                                {
                                    aPwrPlanGuid = Item.PwrPlanGuid;

                                    if (this._PwrMng.SetActivePowerPlan(ref aPwrPlanGuid) == false)
                                    {
                                        // 失敗したら戻す
                                        this._PwrMng.RefreshPwrData();
                                        this.UpdateUI();
                                        return;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // 失敗したら戻す
                        this._PwrMng.RefreshPwrData();
                        // The index is past the end of the list, so the list has changed since the
                        // combo box was filled. Reloading and redrawing brings them back in line.
                        this.UpdateUI();
                    }
                }
            }
        }

        /// <summary>
        /// 特定電源プラン解除の通知チェックボックスのイベントハンドラ
        /// </summary>
        private void NotifyCheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Saves the notification choice immediately, whichever way the box was toggled.
            if (this.NotifyCheckBox.IsChecked==true)
            {
                this.UIRegData.Notification = SETTING_CHANGE_NOTIFY.NOTIFY;
                this._PwrMng.SetUISettings(this.UIRegData);
            }
            else
            {
                this.UIRegData.Notification = SETTING_CHANGE_NOTIFY.UNNOTIFY;
                this._PwrMng.SetUISettings(this.UIRegData);
            }
        }


        #endregion イベント

        #region 電源プラン - 特定電源プラン解除

        /// <summary> 
        /// 電源オプションを開くボタンのイベントハンドラ 
        /// </summary> 
        private void OpenPwrPlanButton_Click(object sender, RoutedEventArgs e) 
        { 
            // Starts control.exe with the power options applet and its argument string, and waits
            // for nothing.
            System.Diagnostics.Process.Start("control.exe", "powercfg.cpl,,3"); 
        }

        /// <summary>
        /// 特定電源プランコントロールの復帰ボタンのイベントハンドラ
        /// </summary>
        private void RestorePowerPlan_Click(object sender, RoutedEventArgs e)
        {
            // 確認ダイアログを表示
            if (this._PwrMng != null )
            {
                // Nothing happens unless the user confirms with OK.
                if (System.Windows.MessageBox.Show(Properties.Resources.ConFirmRestorePowerPlan, Dashboard.Properties.Resources.APP_NAME, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    // The GUID is captured once, so all three steps below act on the same plan
                    // even if the active plan changes during them.
                    Guid aPwrPlan = this._PwrMng.ActivePwrPlan.PwrPlanGuid;
                    // 現在アクティブな電源プランを工場出荷状態に戻す
                    this._PwrMng.RestoreDefaultExData(ref aPwrPlan);

                    // 詳細スライダーの設定を更新
                    this.UpdateCustomEachSliderUI();

                    // 電源プラン工場出荷状態復帰
                    this._PwrMng.RestoreDefaultPowerPlan(ref aPwrPlan, ((CommonControl)this._CommonCtrl).DllControlPath());

                    // 特定電源プランを有効
                    this._PwrMng.SetActivePowerPlan(ref aPwrPlan);
                }
            }
        }
        #endregion 電源プラン - 特定電源プラン解除

        #region 詳細設定

        /// <summary>
        /// ファン設定のイベントハンドラ
        /// </summary>
        private void FanControlSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // 拡張設定構造体を作成
            EX_SETTINGS Data = this._PwrMng.ActivePwrPlan.ExData.exCurrent;
            // Converts the slider position back into a uFan value, the reverse of
            // UpdateCustomEachSliderUI. For example, with all three levels, position 2 gives 3.
            // With Std and Low, position 1 also gives 3, and position 0 gives 1. A position with
            // no mapping keeps the current value, so nothing is written.
            uint uValue = Data.uFan;
            uint uPlan = Data.uFan;

            if (this.FanControlSlider.Value == 0)
            {
                if (this.bSupportHIGH && this.bSupportStd && this.bSupportLOW)
                {
                    uPlan = 2;
                }
                else if (this.bSupportStd && this.bSupportLOW)
                {
                    uPlan = 1;
                }
                else if (this.bSupportStd && this.bSupportHIGH)
                {
                    uPlan = 2;
                }
            }
            else if (this.FanControlSlider.Value == 1)
            {
                if (this.bSupportHIGH && this.bSupportStd && this.bSupportLOW)
                {
                    uPlan = 1;
                }
                else if (this.bSupportStd && this.bSupportLOW)
                {
                    uPlan = 3;
                }
                else if (this.bSupportStd && this.bSupportHIGH)
                {
                    uPlan = 1;
                }
            }
            else if (this.FanControlSlider.Value == 2)
            {
                uPlan = 3;
            }

            // Writes only a real change. The cached ExData of the active plan is read, changed and
            // assigned back, so later reads of exCurrent see the new value before any refresh. If
            // SetPwrExData fails, the grid is disabled and the poll timer re-enables it once
            // IsExistPPlanEx reports data.
            if (uValue != uPlan)
            {
                Data.uFan = uPlan;
                PWRSCHME_EX_SETTINGS ExSet = this._PwrMng.ActivePwrPlan.ExData;
                ExSet.exCurrent.uFan = uPlan;
                this._PwrMng.ActivePwrPlan.ExData = ExSet;
                if (this._PwrMng.SetPwrExData(this._PwrMng.ActivePwrPlan.PwrPlanGuid, Data) == false)
                {
                    this.Ui0004Grid.IsEnabled = false;
                    this.PPlanExWaitTimer.Start();
                }
            }
        }
        /// <summary>
        /// ディスプレイパワーマネージメント設定のイベントハンドラ
        /// </summary>
        private void DisplayPowerSavingSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // 拡張設定構造体を作成
            EX_SETTINGS Data = this._PwrMng.ActivePwrPlan.ExData.exCurrent;
            uint uValue = Data.uDisplay;
            uint uPlan = Data.uDisplay;

            // Position 0 stores 1 and position 1 stores 2. Any other position keeps the current
            // value.
            if (this.DisplayPowerSavingSlider.Value == 0)
            {
                uPlan = 1;
            }
            else if (this.DisplayPowerSavingSlider.Value == 1)
            {
                uPlan = 2;
            }

            // Same write pattern as the fan handler: cached copy first, then SetPwrExData, with
            // grid lockout and polling on failure.
            if (uValue != uPlan)
            {
                Data.uDisplay = uPlan;
                PWRSCHME_EX_SETTINGS ExSet = this._PwrMng.ActivePwrPlan.ExData;
                ExSet.exCurrent.uDisplay = uPlan;
                this._PwrMng.ActivePwrPlan.ExData = ExSet;
                if (this._PwrMng.SetPwrExData(this._PwrMng.ActivePwrPlan.PwrPlanGuid, Data) == false)
                {
                    this.Ui0004Grid.IsEnabled = false;
                    this.PPlanExWaitTimer.Start();
                }
            }
        }

        /// <summary>
        /// インテルディスプレイ省電力テクノロジー設定のイベントハンドラ
        /// </summary>
        private void IntelDisplayPowerSavingSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // 拡張設定構造体を作成
            EX_SETTINGS Data = this._PwrMng.ActivePwrPlan.ExData.exCurrent;
            uint uValue = Data.uVideo;
            uint uPlan = Data.uVideo;
            // Position plus one, so 0 stores 1 and 1 stores 2. The cast drops any fraction of the
            // slider value.
            uPlan = (uint)(this.IntelDisplayPowerSavingSlider.Value) + 1;

            // Same write and failure handling as the other detail sliders.
            if (uValue != uPlan)
            {
                Data.uVideo = uPlan;
                PWRSCHME_EX_SETTINGS ExSet = this._PwrMng.ActivePwrPlan.ExData;
                ExSet.exCurrent.uVideo = uPlan;
                this._PwrMng.ActivePwrPlan.ExData = ExSet;
                if (this._PwrMng.SetPwrExData(this._PwrMng.ActivePwrPlan.PwrPlanGuid, Data) == false)
                {
                    this.Ui0004Grid.IsEnabled = false;
                    this.PPlanExWaitTimer.Start();
                }
            }
        }

        /// <summary>
        /// Aero機能設定のイベントハンドラ
        /// </summary>
        private void AeroSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // 拡張設定構造体を作成
            EX_SETTINGS Data = this._PwrMng.ActivePwrPlan.ExData.exCurrent;
            uint uValue = Data.uAero;
            uint uPlan = Data.uAero;

            // Reversed scale: position 0 stores 2 and position 1 stores 1, matching
            // UpdateCustomEachSliderUI.
            if (this.AeroSlider.Value == 0)
            {
                uPlan = 2;
            }
            else if (this.AeroSlider.Value == 1)
            {
                uPlan = 1;
            }

            // Same write and failure handling as the other detail sliders.
            if (uValue != uPlan)
            {
                Data.uAero = uPlan;
                PWRSCHME_EX_SETTINGS ExSet = this._PwrMng.ActivePwrPlan.ExData;
                ExSet.exCurrent.uAero = uPlan;
                this._PwrMng.ActivePwrPlan.ExData = ExSet;
                if (this._PwrMng.SetPwrExData(this._PwrMng.ActivePwrPlan.PwrPlanGuid, Data) == false)
                {
                    this.Ui0004Grid.IsEnabled = false;
                    this.PPlanExWaitTimer.Start();
                }
            }
        }
        /// <summary>
        /// スクリーンセーバー設定のイベントハンドラ
        /// </summary>
        private void ScreenSaverSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // 拡張設定構造体を作成
            EX_SETTINGS Data = this._PwrMng.ActivePwrPlan.ExData.exCurrent;
            uint uValue = Data.uScrSaver;
            uint uPlan = Data.uScrSaver;
            // Position plus one, the reverse of the minus one in UpdateCustomEachSliderUI.
            uPlan = (uint)(this.ScreenSaverSlider.Value) + 1;

            // Same write and failure handling as the other detail sliders.
            if (uValue != uPlan)
            {
                Data.uScrSaver = uPlan;
                PWRSCHME_EX_SETTINGS ExSet = this._PwrMng.ActivePwrPlan.ExData;
                ExSet.exCurrent.uScrSaver = uPlan;
                this._PwrMng.ActivePwrPlan.ExData = ExSet;
                if (this._PwrMng.SetPwrExData(this._PwrMng.ActivePwrPlan.PwrPlanGuid, Data) == false)
                {
                    this.Ui0004Grid.IsEnabled = false;
                    this.PPlanExWaitTimer.Start();
                }
            }
        }
        /// <summary>
        /// 電源プラン復帰設定のイベントハンドラ
        /// </summary>
        private void RestorePowerPlanSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // 拡張設定構造体を作成
            EX_SETTINGS Data = this._PwrMng.ActivePwrPlan.ExData.exCurrent;
            uint uValue = Data.uRetPlan;
            uint uPlan = Data.uRetPlan;
            // The slider position is stored as it is, matching the direct assignment in
            // UpdateCustomEachSliderUI.
            uPlan = (uint)this.RestorePowerPlanSlider.Value;

            if (uValue != uPlan)
            {
                Data.uRetPlan = uPlan;
                PWRSCHME_EX_SETTINGS ExSet = this._PwrMng.ActivePwrPlan.ExData;
                ExSet.exCurrent.uRetPlan = uPlan;
                this._PwrMng.ActivePwrPlan.ExData = ExSet;
                
                // A failed write disables the grid until the poll timer finds the extended data
                // again.
                if (this._PwrMng.SetPwrExData(this._PwrMng.ActivePwrPlan.PwrPlanGuid, Data) == false)
                {
                    this.Ui0004Grid.IsEnabled = false;
                    this.PPlanExWaitTimer.Start();
                }
            }
        }
        #endregion 詳細設定
        #endregion  Ui0004UIイベント

        #endregion 外部プロセッサ
    }
}
