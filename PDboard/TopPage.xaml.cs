/*
 * Builds the dashboard's main window. It fills a shared DashboardDateContext from settings files
 * and sizes and centres the window from the smallest display work area. After loading, it starts a
 * background task that opens a driver wrapper from an embedded resource and loads the plug-in DLLs
 * listed in MainItems.xml. Each plug-in that loads and initialises adds a main-item panel in its
 * own grid column, and clicks on main and sub items swap the content shown and save the selection
 * back to the user settings. UI changes from the task go through Dispatcher.Invoke, and a lock
 * with an end flag lets either window closing or task ending close the driver. In restore-default
 * mode the plug-ins are created but not shown, and the process exits two seconds after loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Dashboard.Common;
using Dashboard.Properties;
using System.Windows.Interop;
using Lorvolin.Misc;
using System.Runtime.InteropServices;
using System.Windows.Threading;
using System.Threading;
using Microsoft.Win32;
using System.Reflection;
using System.IO;

namespace Dashboard
{
    /// <summary>
    /// TopPage.xaml の相互作用ロジック
    /// </summary>
    public partial class TopPage : Window
    {
/*------------------------------------------------------------------------------*/
/* Class                                                                        */
/*------------------------------------------------------------------------------*/
        private ItemsXML _MainItemsXML = new ItemsXML();
        /// <summary>
        /// Most recently created plug-in; written on the UI thread inside Dispatcher.Invoke and
        /// read on the start task right after, so it only means something within one pass of the
        /// SetMainItems loop.
        /// </summary>
        private IPlugin _TmpPlugin;
        /// <summary>
        /// Shared state for the window's bindings, the settings control and every plug-in, which
        /// each receive it as a constructor argument.
        /// </summary>
        private DashboardDateContext _DashboardDataContext;
        /// <summary>
        /// Driver wrapper built from the embedded resource; static, so it is shared across
        /// instances, and closed only under _DriverLock.
        /// </summary>
        private static CMiscDLL cMiscDLL;
        /// <summary>
        /// Main item whose sub items are shown; null while the settings page is open or before the
        /// first selection.
        /// </summary>
        private UserControlMainItem _SelectedMainItem;
        /// <summary>
        /// Sub item whose content is shown; used to ignore repeated clicks on the same sub item,
        /// and cleared when settings open.
        /// </summary>
        private UserControlSubItem _SelectedSubItem;
        /// <summary>
        /// One-shot timer that moves start-up out of the Loaded handler so the window can draw
        /// first.
        /// </summary>
        private DispatcherTimer SetMainItemTimer;
        /// <summary>
        /// Timer that ends the process two seconds after a restore-default run.
        /// </summary>
        private DispatcherTimer EndRestoreDefaultModeTimer;
        /// <summary>
        /// True while the settings page is shown; OpenSettingWindow and MainItem_Clicked keep it
        /// exclusive with _SelectedMainItem.
        /// </summary>
        private bool _bSelectedSettingButton;
        /// <summary>
        /// Settings control created once in the constructor and re-added to the content grid each
        /// time settings open.
        /// </summary>
        private UserControl _UCSettings;
        /// <summary>
        /// Cancelled in Window_Closing and disposed in Window_Closed; its token tells the start
        /// task that the window is closing.
        /// </summary>
        private CancellationTokenSource _CancelEvent = new CancellationTokenSource();
        /// <summary>
        /// Guards _bDriverTaskEnded and the CloseDriver calls shared between Window_Closing and the
        /// start task.
        /// </summary>
        private readonly object _DriverLock = new object();
        /// <summary>
        /// Set by the start task, under _DriverLock, once it has finished with the driver whatever
        /// the outcome.
        /// </summary>
        private bool _bDriverTaskEnded;
        /// <summary>
        /// Reads the saved user settings at start and writes them back after every selection
        /// change.
        /// </summary>
        private UserSettingXML UserSettingXMLManager = new UserSettingXML();
        /// <summary>
        /// Stored in SelectedMainItemName when the settings page is the selection, so SetMainItems
        /// can reopen settings instead of a plug-in at the next start.
        /// </summary>
        private const string MIPDSETTINGS = "MiPDSettings";

/*------------------------------------------------------------------------------*/
/* Immplement                                                                   */
/*------------------------------------------------------------------------------*/
        public TopPage(bool aAdminMode, bool aDebugMode, bool aRestoreDefaultMode,string aRestoreDefaultTarget)
        {
            InitializeComponent();
            // The progress dots run until the start task stops them and shows either the ready
            // screen or an error text.
            UCProgressDots.Start();

            // Settings reach the context in this order: defaults, user settings, then
            // AdminSettings.xml, each call receiving the same context by reference.
            _DashboardDataContext = new DashboardDateContext(CommonConstant.DEFAULT_SKIN);
            UserSettingXMLManager.ResotreDataFromDafaultSettingsXML(ref _DashboardDataContext);
            UserSettingXMLManager.ResotreDataFromUserSettingsXML(ref _DashboardDataContext);

            // AdminSettings.xmlから管理者情報設定の取得
            AdminSettingXML tAdminSettingXML = new AdminSettingXML();
            tAdminSettingXML.RestoreDataFromXML(ref _DashboardDataContext, "AdminSettings.xml");

            // The control folder is the Control subfolder beside the running assembly, with a
            // trailing backslash.
            _DashboardDataContext.ControlFolderPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Control\\";
            WinVersion tWIN = new WinVersion();
            // OS type and the elevation flag are filled before the context becomes the
            // DataContext, so bindings see them from the first layout.
            _DashboardDataContext.OSType = tWIN.OSType;
            _DashboardDataContext.Administrator = CheckAdmin.IsRunAsAdmin();

            this.DataContext = _DashboardDataContext;
            this.Width = 0;
            this.Height = 0; //DataContextのバインド後にサイズ調整させるため設定しておく
            // Both system events lead back to SetlayoutWindow: display changes through the
            // one-second DisplayChangedTimer, work-area changes directly. SizeChanged recalculates
            // control sizes and margins.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
            SystemParameters.StaticPropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(SystemParameters_StaticPropertyChanged);
            this.SizeChanged += new SizeChangedEventHandler(MainWindow_SizeChanged);

            // These flags only switch features on; a false argument leaves whatever the settings
            // files set.
            if (aAdminMode == true)
            {
                _DashboardDataContext.DisplayAdminSetting = true;
            }
            if (aDebugMode == true)
            {
                _DashboardDataContext.DebugMode = true;
            }

            // Restore-default mode also stores the target in the context and changes the start
            // label at once.
            if (aRestoreDefaultMode == true)
            {
                _DashboardDataContext.RestoreDefaultMode = true;
                _DashboardDataContext.RestoreDefaultTarget = aRestoreDefaultTarget;
                InitializingLabel.Text = Properties.Resources.RESTORING;
            }

            // Created here with the context fully filled, and reused for every later visit to the
            // settings page.
            this._UCSettings = new UserControlSettings(ref _DashboardDataContext);
            // First layout pass; Window_Loaded runs it again once the content has real sizes.
            SetlayoutWindow();

        }

        private void SystemParameters_StaticPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a WorkArea change triggers a relayout, for example when the taskbar moves or
            // resizes; other system parameter changes are ignored.
            if (e.PropertyName == "WorkArea")
            {
                SetlayoutWindow();
            }
        }

        public void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Layout runs again now that the content has been measured, so SetControlSize gets
            // real ActualWidth and ActualHeight values.
            SetlayoutWindow();
            // The window handle exists only once the window is loaded; it is stored in the
            // context, and TopPageLoaded marks this point.
            _DashboardDataContext.hWndTopPage = new WindowInteropHelper(this).Handle;
            _DashboardDataContext.TopPageLoaded = true;

            // 自分宛てのメッセージを受けてウィンドウを前面に出すためのフック登録
            HwndSource.FromHwnd(_DashboardDataContext.hWndTopPage).AddHook(new HwndSourceHook(WndProc));
            MessageSendMySelf tMessageSendMySelf = new MessageSendMySelf();
            tMessageSendMySelf.RegisterMessage(_DashboardDataContext.hWndTopPage);

            // 初期化完了後に遅延起動
            this.SetMainItemTimer = new DispatcherTimer(DispatcherPriority.Normal, this.Dispatcher);
            // A 1 ms interval makes the tick run on a later dispatcher pass at Normal priority,
            // after the Loaded work has returned; the tick stops the timer, so start-up runs once.
            this.SetMainItemTimer.Interval = new System.TimeSpan(0, 0, 0, 0, 1);
            this.SetMainItemTimer.Tick += new System.EventHandler(this.SetMainItemTimer_Tick);
            this.SetMainItemTimer.Start();

            // 画面設定変更時の更新イベントのdelayタイマーセットアップ
            this.DisplayChangedTimer = new DispatcherTimer(DispatcherPriority.Normal, this.Dispatcher);
            // Created but not started: SystemEvents_DisplaySettingsChanged starts it, and its tick
            // applies the relayout one second later.
            this.DisplayChangedTimer.Interval = new System.TimeSpan(0, 0, 0, 1, 0);
            this.DisplayChangedTimer.Tick += new System.EventHandler(this.DisplayChangedTimer_Tick);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (_DashboardDataContext != null)
            {
                _DashboardDataContext.DieSoon = true;
            }

            lock (_DriverLock)
            {
                // Background work is cancelled when the window closes. The driver is closed here
                // once the start task has ended, else by that task when it ends. DieSoon lets
                // other users of the context see the shutdown.
                this._CancelEvent.Cancel();
                // Example: closing during plug-in loading finds _bDriverTaskEnded false, so only
                // Cancel runs; when the task finishes it takes the lock, sees
                // IsCancellationRequested and closes the driver itself.
                if (cMiscDLL != null && _bDriverTaskEnded)
                {
                    cMiscDLL.CloseDriver();
                }
            }
        }
        private void Window_Closed(object sender, System.EventArgs e)
        {
            // リソースの破棄
            this._CancelEvent.Dispose();
        }

        IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // App.WM_APP + 10 is the message this window registers for itself. On receipt the window
            // is brought to the foreground.
            if (msg == App.WM_APP + 10)
            {
                SetForeGround();
                handled = true;
            }
            // Zero is returned for every message; handled is set only for the bring-to-front
            // message, so WPF processing continues for all others.
            return IntPtr.Zero;
        }

        private void SetForeGround()
        {
            // A minimised window is restored to Normal before ForegroundWindow is given its
            // handle.
            if (this.WindowState == System.Windows.WindowState.Minimized)
            {
                this.WindowState = System.Windows.WindowState.Normal;
            }
            // The ForegroundWindow object is created only for the effect of its constructor; no
            // reference is kept.
            new ForegroundWindow(new WindowInteropHelper(this).Handle);
        }

        // TopPage描画完了後に遅延実績するタイマーで起動
        private void SetMainItemTimer_Tick(object sender, System.EventArgs e)
        {
            // Stops at once so this tick runs once; the work then continues on a Task so the UI
            // thread stays free to animate the progress dots.
            this.SetMainItemTimer.Stop();

            // The token is copied now and also passed to the Task constructor; if the window
            // closes before the task is scheduled, the task is cancelled without running.
            System.Threading.CancellationToken token = this._CancelEvent.Token;
            Task t = new Task(() =>
            {
                // Any exception before OpenDriver returns, such as a missing resource or a failure
                // in the wrapper, leaves MISC_NOT_CALLED, which is shown as the invalid-signature
                // message.
                MiscError miscDriverResult = MiscError.MISC_NOT_CALLED;

                try
                {
                    // The whole embedded resource is read into one buffer and handed to the
                    // CMiscDLL constructor.
                    Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Dashboard.Resources.PFunc");
                    byte[] buf = new byte[stream.Length];
                    stream.Read(buf, 0, buf.Length);
                    stream.Close();

                    // Assigned before OpenDriver, so the closing code reaches this instance even
                    // when OpenDriver returns an error code.
                    cMiscDLL = new CMiscDLL(buf);

                    miscDriverResult = cMiscDLL.OpenDriver();

                }
                catch
                {
                    miscDriverResult = MiscError.MISC_NOT_CALLED;
                }

                // Three outcomes: MISC_NOT_CALLED and every other error code leave an error text
                // on the initializing screen; only MISC_SUCCESS goes on to load plug-ins.
                switch (miscDriverResult)
                {
                    case MiscError.MISC_NOT_CALLED:
                        this.Dispatcher.Invoke((Action)(() =>
                        {
                            UCProgressDots.Stop();
                            this.InitializingLabel.Text = Properties.Resources.INVALID_SIGNATURE;
                        }), DispatcherPriority.Normal);
                        break;

                    // The wrapper is stored in the context only on success, so plug-ins created
                    // later receive a context holding an opened driver.
                    case MiscError.MISC_SUCCESS:
                        // PFuncのラッパークラスを保存
                        _DashboardDataContext.MiscDLL = cMiscDLL;

                        // Dashboard用オブジェクトにモデルIDの設定
                        {
                            // Both strings start null and are filled by reference, each read
                            // limited to MAX_MODEL_NO_LENGTH.
                            String modelId = null;
                            String modelName = null;
                            // モデル個別管理番号(製品型番)取得
                            cMiscDLL.GetModelNumber(MiscModelNoType.MODEL_NO_ID, ref modelId, CommonConstant.MAX_MODEL_NO_LENGTH);
                            _DashboardDataContext.ModelId = modelId;
                            // 機種名取得
                            cMiscDLL.GetModelNumber(MiscModelNoType.MODEL_NO_MODEL, ref modelName, CommonConstant.MAX_MODEL_NO_LENGTH);
                            _DashboardDataContext.ModelName = modelName;
                        }
                        // SetMainItems runs on this task thread; false means no panel was placed,
                        // which is shown as a launch failure.
                        if (SetMainItems() == false)
                        {
                            this.Dispatcher.Invoke((Action)(() =>
                            {
                                UCProgressDots.Stop();
                                InitializingLabel.Text = Properties.Resources.ERROR_APP_LAUNCH_FAILED;
                            }), DispatcherPriority.Normal);
                        }
                        // RestoreDefaultの場合は終了
                        else if (_DashboardDataContext.RestoreDefaultMode == false)
                        {   // 初期化中画面のクリア
                            // Only normal mode clears the initializing screen; in restore-default
                            // mode SetMainItems has already put the RESTORED text there, and the
                            // screen stays until the process exits. Render priority is used here,
                            // Normal elsewhere.
                            this.Dispatcher.Invoke((Action)(() =>
                            {
                                UCProgressDots.Stop();
                                InitializingGrid.Visibility = Visibility.Hidden;
                                this.SettingButtonGrid.Visibility = Visibility.Visible;
                            }), DispatcherPriority.Render);
                        }

                        break;

                    default:
                        this.Dispatcher.Invoke((Action)(() =>
                        {
                            UCProgressDots.Stop();
                            InitializingLabel.Text = Properties.Resources.MISC_ERROR;
                        }), DispatcherPriority.Normal);
                        break;
                }

                // Runs after every outcome, errors included, so Window_Closing can close the
                // driver from then on; if the window has already asked to cancel, the driver is
                // closed here instead. cMiscDLL is still null when the resource failed before the
                // wrapper was created.
                lock (_DriverLock)
                {
                    _bDriverTaskEnded = true;
                    if (token.IsCancellationRequested && cMiscDLL != null)
                    {
                        cMiscDLL.CloseDriver();
                    }
                }
            }, token);
            t.Start();

        }

        /// <summary>
        /// Loads and places plug-in panels, then chooses the start selection; it runs on the start
        /// task thread, so every WPF change inside goes through Dispatcher.Invoke.
        /// </summary>
        private Boolean SetMainItems()
        {
            // Plug-in folders and MainItems.xml are looked up beside the running assembly.
            String tDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\";
            int ColumnCount = 0;
            UserControlMainItem FirstMainItem = null;
            UserControlMainItem SelectedMainItem = null;

            // Called once for the whole folder before the loop; each DLL is also checked on its
            // own before it is loaded.
            _DashboardDataContext.VerifyIXRIFENSignatureForAllDLL(tDirectory);

            try
            {
                // If MainItems.xml fails to load, the loop is skipped, ColumnCount stays 0, and
                // the method reports failure outside restore-default mode.
                if (_MainItemsXML.LoadXML(tDirectory + "MainItems.xml"))
                {
                    String DLLFilePath;
                    for (int i = 0; i < _MainItemsXML.ItemsDllNameList.Count; i++)
                    {
                        // An exception from one plug-in, such as a failed load, a missing type or
                        // a failed cast, skips only that entry, and the loop moves on.
                        try
                        {
                            // Each entry names both a folder and the DLL inside it; for an entry
                            // Foo the path is the assembly folder plus Foo\Foo.dll.
                            DLLFilePath = tDirectory + _MainItemsXML.ItemsDllNameList[i] + "\\" + _MainItemsXML.ItemsDllNameList[i] + ".dll";
                            // A DLL that fails the check is skipped without using a column.
                            if (_DashboardDataContext.VerifyIXRIFENSignature(DLLFilePath) == false)
                            {
                                continue;
                            }
                            Assembly asm = Assembly.LoadFrom(DLLFilePath);

                            this.Dispatcher.Invoke((Action)(() =>
                            {
                                // The plug-in is built on the UI thread because it creates WPF
                                // panels; its type must be Dashboard.PluginDLL, with a constructor
                                // taking the DLL path and the shared context. Each created plug-in
                                // advances the progress dots, even one that later reports not
                                // initialised.
                                _TmpPlugin = (IPlugin)asm.CreateInstance("Dashboard.PluginDLL", false, BindingFlags.CreateInstance, null, new Object[] { DLLFilePath, _DashboardDataContext }, null, null);
                                UCProgressDots.CountUp();
                            }), DispatcherPriority.Normal);

                            // Plug-ins that report not initialised get no column. In
                            // restore-default mode every plug-in is created, but none is placed or
                            // wired to the click handlers.
                            if ((_TmpPlugin.DLLInfo.Initialized == true) && (_DashboardDataContext.RestoreDefaultMode == false))
                            {
                                ((UserControlMainItem)_TmpPlugin.DLLInfo.Panel).MainItem_ClickedEvent += new UserControlMainItem.ButtonClickedEventHandler(this.MainItem_Clicked);
                                ((UserControlMainItem)_TmpPlugin.DLLInfo.Panel).SubItem_ClickedEvent += new UserControlMainItem.ButtonClickedEventHandler(this.SubItem_Clicked);

                                // ColumnCount++ runs inside the synchronous Invoke, so the check
                                // below already sees the new count; every panel goes in row 0 and
                                // its column joins the SharedSizeGroup MainItem.
                                this.Dispatcher.Invoke((Action)(() =>
                                {
                                    ColumnDefinition tmpColDef = new ColumnDefinition();
                                    tmpColDef.SharedSizeGroup = "MainItem";
                                    GridMainItem.ColumnDefinitions.Add(tmpColDef);
                                    Grid.SetRow(_TmpPlugin.DLLInfo.Panel, 0);
                                    Grid.SetColumn(_TmpPlugin.DLLInfo.Panel, ColumnCount++);
                                    GridMainItem.Children.Add(_TmpPlugin.DLLInfo.Panel);
                                }), DispatcherPriority.Normal);

                                // A count of 1 after the increment marks the first panel placed,
                                // which becomes the fallback selection.
                                if (ColumnCount == 1)
                                {
                                    FirstMainItem = (UserControlMainItem)_TmpPlugin.DLLInfo.Panel;
                                }

                                // The saved name is compared with each panel's MainItemDllName; if
                                // several panels match, the last one wins.
                                if ((_DashboardDataContext.SelectedMainItemName != null) && (((UserControlMainItem)_TmpPlugin.DLLInfo.Panel).MainItemDllName == _DashboardDataContext.SelectedMainItemName))
                                {
                                    SelectedMainItem = (UserControlMainItem)_TmpPlugin.DLLInfo.Panel;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
                // Selection order: the saved main item if it loaded, else the settings page if
                // MIPDSETTINGS was saved, else the first panel. Example: a saved name that is
                // neither in MainItems.xml nor MIPDSETTINGS leads to FirstMainItem being
                // pseudo-clicked.
                if ((ColumnCount != 0) && (FirstMainItem != null))
                {
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        // Control sizes are recalculated from the window content's current size
                        // and the minimum sizes now that the panels exist.
                        _DashboardDataContext.SetControlSizeForSubItemButtonChanged(((FrameworkElement)this.Content).ActualWidth, ((FrameworkElement)this.Content).ActualHeight, this.MinWidth, this.MinHeight);
                        if (_DashboardDataContext.RestoreDefaultMode == false)
                        {
                            if (SelectedMainItem != null)
                            {
                                SelectedMainItem.MainItemButton_PseudoClicked();
                            }
                            else
                            {
                                if (_DashboardDataContext.SelectedMainItemName == MIPDSETTINGS)
                                {
                                    OpenSettingWindow();
                                }
                                else
                                {
                                    FirstMainItem.MainItemButton_PseudoClicked();
                                }
                            }
                        }
                    }), DispatcherPriority.Normal);
                }
            }
            catch (Exception ex)
            {
                // No item is selected: reported to the caller as a failed start.
                FirstMainItem = null;
            }

            //起動時間計測有りの場合の処理
            if (_DashboardDataContext.DebugMode == true)
            {
                // Builds one line per UiItemDebugInfo entry with its success flag and load time,
                // plus restore-default runs add each entry's bRestoreDefault. Example: entries of
                // 120 ms and 80 ms end with Total(ms) : 200. The box is modal, so the code after
                // it waits for OK.
                if (_DashboardDataContext.UiItemDebugInfo != null)
                {
                    String tmpText = "";
                    double tmpAllTime = 0;
                    foreach (InitializeTime m in _DashboardDataContext.UiItemDebugInfo)
                    {
                        if (_DashboardDataContext.RestoreDefaultMode == true)
                        {
                            tmpText = tmpText + "UiItem : " + m.StrUiName + ", LoadSucess : " + m.bSuccess.ToString() +
                                ", Time(ms) : " + m.Time.TotalMilliseconds.ToString() + ", RestoreDefault : " + m.bRestoreDefault.ToString() + "\n";
                        } else
                        {
                            tmpText = tmpText + "UiItem : " + m.StrUiName + ", Sucess : " + m.bSuccess.ToString() +
                                ", Time(ms) : " + m.Time.TotalMilliseconds.ToString() + "\n";

                        }
                        tmpAllTime = tmpAllTime + m.Time.TotalMilliseconds;
                    }
                    tmpText = tmpText + "Total(ms) : " + tmpAllTime.ToString();
                    MessageBox.Show(tmpText, Properties.Resources.APP_NAME, MessageBoxButton.OK);
                }
            }
         
            // リストアデフォルトモードでは終了続行とする
            if (_DashboardDataContext.RestoreDefaultMode == true)
            {
                // Restore-default mode ends here whether or not any plug-in worked, returning true
                // so the caller keeps the RESTORED text.
                this.Dispatcher.Invoke((Action)(() =>
                {
                    UCProgressDots.Stop();
                    this.InitializingLabel.Text = Properties.Resources.RESTORED;
                }), DispatcherPriority.Normal);

                // Exitを実行してProcessを終了させます。
                this.EndRestoreDefaultModeTimer = new DispatcherTimer(DispatcherPriority.Normal, this.Dispatcher);
                // The timer is bound to the window's dispatcher, so although it is created on the
                // task thread, its tick runs on the UI thread, two seconds later, leaving RESTORED
                // visible until then.
                this.EndRestoreDefaultModeTimer.Interval = new System.TimeSpan(0, 0, 0, 2, 0);
                this.EndRestoreDefaultModeTimer.Tick += new System.EventHandler(this.EndRestoreDefaultModeTimer_Tick);
                this.EndRestoreDefaultModeTimer.Start();
                return true;
            }

            // Returns true only if at least one plug-in panel was added and the selection step
            // did not fail. Restore-default mode already returned true above.
            if ((ColumnCount != 0) && (FirstMainItem != null))
            {
                return true;
            } else
            {
                return false;
            }
        }

        // Exitを実行してProcessを終了させます。
        private void EndRestoreDefaultModeTimer_Tick(object sender, System.EventArgs e)
        {
            this.EndRestoreDefaultModeTimer.Stop();

            // Exit code 0 is used for every restore run, whatever each plug-in's outcome.
            Environment.Exit(0);
        }

        // Occurs when the display settings change.
        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            // Each display change only starts the timer; the relayout happens in its tick one
            // second later.
            DisplayChangedTimer.Start();
        }
        private DispatcherTimer DisplayChangedTimer;
        private void DisplayChangedTimer_Tick(object sender, System.EventArgs e)
        {
            // After relayout, the current selection is replayed. The field is cleared first
            // because MainItem_Clicked returns early for the already selected item, and the flag
            // is cleared because OpenSettingWindow does nothing while it is set. With no
            // selection, only the layout is redone.
            DisplayChangedTimer.Stop();
            SetlayoutWindow();
            if (_SelectedMainItem != null)
            {
                UserControlMainItem mi = _SelectedMainItem;
                _SelectedMainItem = null;
                MainItem_Clicked(mi, null);
            } else if (_bSelectedSettingButton == true)
            {
                _bSelectedSettingButton = false;
                OpenSettingWindow();
            }
        }

        private void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps control sizes in step with the window; margins then follow the same three
            // cases as MainItem_Clicked.
            _DashboardDataContext.SetControlSize(((FrameworkElement)this.Content).ActualWidth, ((FrameworkElement)this.Content).ActualHeight, this.MinWidth, this.MinHeight);
            // No margin change while the settings page is open, since _SelectedMainItem is null
            // then.
            if(_SelectedMainItem != null)
            {
                // With three rows or fewer, both sides get margins. Example: StyleSubItemHeight 60
                // and StyleControlHeight 30 in a landscape work area give left and right 60 +
                // 30/1.5 = 80 and top 15; in portrait the sides are 20.
                if (((UserControlSubItemListView)_SelectedMainItem.SubItemListView).GridSubItem.RowDefinitions.Count <= 3)
                {
                    // 正方形ディスプレイの場合、CenterPosition(Margin)を活用する
                    if (_DashboardDataContext.rMinWorkArea.Width > _DashboardDataContext.rMinWorkArea.Height)
                    {
                        GridSubItem.Margin = new Thickness(_DashboardDataContext.StyleSubItemHeight + (_DashboardDataContext.StyleControlHeight / 1.5), _DashboardDataContext.StyleControlHeight / 2, _DashboardDataContext.StyleSubItemHeight + (_DashboardDataContext.StyleControlHeight / 1.5), 0);
                    }
                    else
                    {
                        GridSubItem.Margin = new Thickness(_DashboardDataContext.StyleControlHeight / 1.5, _DashboardDataContext.StyleControlHeight / 2, _DashboardDataContext.StyleControlHeight / 1.5, 0);
                    }
                }
                else
                {
                    // Longer lists keep only the left and top margins.
                    GridSubItem.Margin = new Thickness(_DashboardDataContext.StyleSubItemHeight + (_DashboardDataContext.StyleControlHeight / 1.5), _DashboardDataContext.StyleControlHeight / 2, 0, 0);
                }
            }
            return;
        }

        /// <summary>
        /// Derives window size, grid proportions and small-display mode from the smallest work area
        /// over all displays, then centres the window on the primary work area. Runs from the
        /// constructor, Window_Loaded, work-area changes and the display-change timer.
        /// </summary>
        private void SetlayoutWindow()
        {
            // Window周辺のサイズ情報も含めた構成の整理(スモールサイズ判定用)
            Rect tMaxWindowRect;
            tMaxWindowRect = new Rect();

            Boolean tSmallDisplay = false;

            // WindowのRectから←↑はみ出ないことを前提とする
            double tWorkAreaWidth = 1920;
            double tWorkAreaHeight = 1080;

            // Width and height start at 1920 by 1080 and are overwritten from the displays when
            // GetDisplays returns any.
            try
            {
                // すべてのDisplayの最小解像度を取得する
                SafeNativeMethods.DisplayInfoCollection displays = SafeNativeMethods.GetDisplays();
                // An empty list, which GetDisplays returns when no monitor passed its queries, is
                // turned into an exception to reach the fallback below.
                if ( 0 < displays.Count )
                {
                    // The i == 0 tests replace the starting values with the first display, so
                    // width, height and diagonal each end as the minimum over all displays, taken
                    // separately. Example: 2560x1400 and 1920x1440 give 1920 by 1400, a size
                    // neither display has.
                    double min_pms = 10;
                    for ( int i = 0; i < displays.Count; ++i )
                    {
                        int Dx = displays[i].Mon.rcWork.Right - displays[i].Mon.rcWork.Left;
                        int Dy = displays[i].Mon.rcWork.Bottom - displays[i].Mon.rcWork.Top;
                        if ( i == 0 || Dx < tWorkAreaWidth )
                        {
                            tWorkAreaWidth = Dx;
                        }
                        if ( i == 0 || Dy < tWorkAreaHeight )
                        {
                            tWorkAreaHeight = Dy;
                        }

                        if ( i == 0 || displays[i].PMS < min_pms )
                        {
                            min_pms = displays[i].PMS;
                        }

                    }
                    tMaxWindowRect = new Rect(new Point(0, 0), new Point(tWorkAreaWidth, tWorkAreaHeight));
                    _DashboardDataContext.rMinWorkArea = tMaxWindowRect;

                    // Small-display mode needs both a diagonal under SMALL_DISPLAY_SIZE and
                    // exactly one display; any second display turns it off.
                    if ( min_pms < CommonConstant.SMALL_DISPLAY_SIZE && 1 == displays.Count )
                    {
                        tSmallDisplay = true;
                        _DashboardDataContext.IsSmallDisplay = true;
                    }
                    else
                    {
                        tSmallDisplay = false;
                        _DashboardDataContext.IsSmallDisplay = false;
                    }
                }
                else
                {
                    throw new Exception();
                }
            }
            catch (Exception exp)
            {
                // DPIを用いた判定が失敗したときには、前回の判定結果を使う
                tSmallDisplay = _DashboardDataContext.IsSmallDisplay;

                // The fallback lowers width and height to the primary work area reported by WPF
                // wherever that is smaller than the current values.
                if ( tWorkAreaWidth > SystemParameters.WorkArea.Width )
                {
                    tWorkAreaWidth = SystemParameters.WorkArea.Width;
                }
                if ( tWorkAreaHeight > SystemParameters.WorkArea.Height )
                {
                    tWorkAreaHeight = SystemParameters.WorkArea.Height;
                }
                tMaxWindowRect = new Rect(new Point(0, 0), new Point(tWorkAreaWidth, tWorkAreaHeight));
                _DashboardDataContext.rMinWorkArea = tMaxWindowRect;
            }

            // Frame allowances: two vertical borders for the width, and the caption plus two
            // horizontal borders for the height.
            double tResizeFrameVerticalBorderWidth = SystemParameters.ResizeFrameVerticalBorderWidth * 2;
            double tResizeFrameHorizontalBorderHeight = SystemParameters.WindowCaptionHeight + (SystemParameters.ResizeFrameHorizontalBorderHeight * 2);

            // Width greater than height counts as landscape; a square work area takes the portrait
            // ratios.
            if (tMaxWindowRect.Width > tMaxWindowRect.Height)  //横長ディスプレイのとき
            {
                this.SpaceAreaLeftWidth.Width = new GridLength(CommonConstant.RATE_SUB_ITEM_WIDTH_LEFT_AREA, GridUnitType.Star);
                this.MainItemAreaWidth.Width = new GridLength(CommonConstant.RATE_SUB_ITEM_WIDTH_CONTENT_AREA, GridUnitType.Star);
                this.SpaceAreaRightWidth.Width = new GridLength(CommonConstant.RATE_SUB_ITEM_WIDTH_RIGHT_AREA, GridUnitType.Star);
                this.SpaceAreaLeftWidth2.Width = new GridLength(CommonConstant.RATE_SUB_ITEM_WIDTH_LEFT_AREA, GridUnitType.Star);
                this.MainItemAreaWidth2.Width = new GridLength(CommonConstant.RATE_SUB_ITEM_WIDTH_CONTENT_AREA, GridUnitType.Star);
                this.SpaceAreaRightWidth2.Width = new GridLength(CommonConstant.RATE_SUB_ITEM_WIDTH_RIGHT_AREA, GridUnitType.Star);

                // A small display gets the whole work area as its minimum size, and the window is
                // maximised further down.
                if (tSmallDisplay == true)
                {
                    this.MainItemAreaHeight.Height = new GridLength(CommonConstant.RATE_MAIN_ITEM_AREA_HEIGHT_FOR_SMALLDISPLAY, GridUnitType.Star);
                    this.ContentAreaHeight.Height = new GridLength(CommonConstant.RATE_CONTENT_AREA_HEIGHT_FOR_SMALLDISPLAY, GridUnitType.Star);
                    this.MinHeight = tMaxWindowRect.Height;
                    this.MinWidth = tMaxWindowRect.Width;
                } else
                {
                    this.MainItemAreaHeight.Height = new GridLength(CommonConstant.RATE_MAIN_ITEM_AREA_HEIGHT, GridUnitType.Star);
                    this.ContentAreaHeight.Height = new GridLength(CommonConstant.RATE_CONTENT_AREA_HEIGHT, GridUnitType.Star);
                    // The client height is scaled by REDUCE_SCALE_LANDSCAPE and the frame added
                    // back; the width follows a 1100:900 ratio of the scaled client height plus
                    // the side borders, capped at the work-area width. Example: height 1040, frame
                    // height 40 and a scale of 0.8 give MinHeight 800 + 40 = 840 and a client
                    // width of 800 × 1100/900 ≈ 977.8 before the borders.
                    this.MinHeight = ((tMaxWindowRect.Height - tResizeFrameHorizontalBorderHeight) * CommonConstant.REDUCE_SCALE_LANDSCAPE) + tResizeFrameHorizontalBorderHeight;
                    double tmpMinWidth = (((tMaxWindowRect.Height - tResizeFrameHorizontalBorderHeight) * CommonConstant.REDUCE_SCALE_LANDSCAPE) * (1100.0 / 900.0)) + tResizeFrameVerticalBorderWidth;
                    if (tmpMinWidth <= tMaxWindowRect.Width)
                    {
                        this.MinWidth = tmpMinWidth;
                    } else {
                        this.MinWidth = tMaxWindowRect.Width;
                    }
                }
            }
            else  //縦長ディスプレイのとき
            {
                this.SpaceAreaLeftWidth.Width = new GridLength(CommonConstant.RATE_SUB_ITEM_WIDTH_LEFT_AREA_PR, GridUnitType.Star);
                this.MainItemAreaWidth.Width = new GridLength(CommonConstant.RATE_SUB_ITEM_WIDTH_CONTENT_AREA_PR, GridUnitType.Star);
                this.SpaceAreaRightWidth.Width = new GridLength(CommonConstant.RATE_SUB_ITEM_WIDTH_RIGHT_AREA_PR, GridUnitType.Star);
                this.SpaceAreaLeftWidth2.Width = new GridLength(CommonConstant.RATE_SUB_ITEM_WIDTH_LEFT_AREA_PR, GridUnitType.Star);
                this.MainItemAreaWidth2.Width = new GridLength(CommonConstant.RATE_SUB_ITEM_WIDTH_CONTENT_AREA_PR, GridUnitType.Star);
                this.SpaceAreaRightWidth2.Width = new GridLength(CommonConstant.RATE_SUB_ITEM_WIDTH_RIGHT_AREA_PR, GridUnitType.Star);

                if (tSmallDisplay == true)
                {
                    this.MainItemAreaHeight.Height = new GridLength(CommonConstant.RATE_MAIN_ITEM_AREA_HEIGHT_PR_FOR_SMALLDISPLAY, GridUnitType.Star);
                    this.ContentAreaHeight.Height = new GridLength(CommonConstant.RATE_CONTENT_AREA_HEIGHT_PR_FOR_SMALLDISPLAY, GridUnitType.Star);
                    this.MinHeight = tMaxWindowRect.Height;
                    this.MinWidth = tMaxWindowRect.Width;
                } else
                {
                    this.MainItemAreaHeight.Height = new GridLength(CommonConstant.RATE_MAIN_ITEM_AREA_HEIGHT_PR, GridUnitType.Star);
                    this.ContentAreaHeight.Height = new GridLength(CommonConstant.RATE_CONTENT_AREA_HEIGHT_PR, GridUnitType.Star);
                    // Portrait works the same way with REDUCE_SCALE_PORTRAIT and a 1300:1920
                    // ratio, capped at the work-area width.
                    this.MinHeight = ((tMaxWindowRect.Height - tResizeFrameHorizontalBorderHeight) * CommonConstant.REDUCE_SCALE_PORTRAIT) + tResizeFrameHorizontalBorderHeight;
                    double tmpMinWidth = (((tMaxWindowRect.Height - tResizeFrameHorizontalBorderHeight) * CommonConstant.REDUCE_SCALE_PORTRAIT) * (1300.0 / 1920.0)) + tResizeFrameVerticalBorderWidth;
                    if (tmpMinWidth <= tMaxWindowRect.Width)
                    {
                        this.MinWidth = tmpMinWidth;
                    } else
                    {
                        this.MinWidth = tMaxWindowRect.Width;
                    }
                }
            }

            // The window is set to its minimum size, so every call resets any size the user gave
            // it.
            this.Width = this.MinWidth;
            this.Height = this.MinHeight;
            if(tSmallDisplay == true)
            {
                this.WindowState = System.Windows.WindowState.Maximized;
            }
            // Centred on the primary work area using the minimum size; for a work area 1040 high
            // starting at 0 and MinHeight 840, Top is (1040 - 840) / 2 = 100.
            this.Top = ((SystemParameters.WorkArea.Height - this.MinHeight) / 2) + SystemParameters.WorkArea.Top;
            this.Left = ((SystemParameters.WorkArea.Width - this.MinWidth) / 2) + SystemParameters.WorkArea.Left;

            // Uses the content's current ActualWidth and ActualHeight, which can still reflect the
            // old size; MainWindow_SizeChanged calls SetControlSize again once the new size
            // applies.
            _DashboardDataContext.SetControlSize(((FrameworkElement)this.Content).ActualWidth, ((FrameworkElement)this.Content).ActualHeight, this.MinWidth, this.MinHeight);
        }

        private void ButtonSettings_Clicked(object sender, RoutedEventArgs e)
        {
            OpenSettingWindow();
        }
        private void ButtonMinimize_Clicked(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        private void ButtonClose_Clicked(object sender, RoutedEventArgs e)
        {
            // Close goes through Window_Closing, which cancels the start task and handles the
            // driver.
            this.Close();
        }

        /// <summary>
        /// Switches the content area to the settings control, and does nothing while settings are
        /// already shown. It deselects the main item and forgets the sub item so that a later click
        /// on either is not ignored as a repeat, then saves MIPDSETTINGS as the selection.
        /// </summary>
        private void OpenSettingWindow()
        {
            if (_bSelectedSettingButton != true)
            {
                if (_SelectedMainItem != null)
                {
                    _SelectedMainItem.Selected(false);
                    _SelectedMainItem = null;
                }
                _SelectedSubItem = null;
                _bSelectedSettingButton = true;
                SettingButton.Selected = true;

                _DashboardDataContext.SelectedMainItemName = MIPDSETTINGS;
                UserSettingXMLManager.MakeXMLFile(_DashboardDataContext);

                SubItemBorder.Visibility = Visibility.Hidden;
                GridSubItemContent.Visibility = Visibility.Visible;
                // The sub-item grid spans all three columns and uses the same margins as the
                // short-list layout.
                Grid.SetColumn(GridSubItem, 0);
                Grid.SetColumnSpan(GridSubItem, 3);
                if (_DashboardDataContext.rMinWorkArea.Width > _DashboardDataContext.rMinWorkArea.Height)
                {
                    GridSubItem.Margin = new Thickness(_DashboardDataContext.StyleSubItemHeight + (_DashboardDataContext.StyleControlHeight / 1.5), _DashboardDataContext.StyleControlHeight / 2, _DashboardDataContext.StyleSubItemHeight + (_DashboardDataContext.StyleControlHeight / 1.5), 0);
                }
                else
                {
                    GridSubItem.Margin = new Thickness(_DashboardDataContext.StyleControlHeight / 1.5, _DashboardDataContext.StyleControlHeight / 2, _DashboardDataContext.StyleControlHeight / 1.5, 0);
                }
                // The settings control is the same instance on every visit, so its state is kept
                // between visits.
                GridSubItemContent.Children.Clear();
                GridSubItemContent.Children.Add(this._UCSettings);
                // Scrolling resets to the top-left for the new page.
                SubScroll.ScrollToTop();
                SubScroll.ScrollToLeftEnd();
            }
        }

        /// <summary>
        /// Selects a main item and lays out its sub-item list; a null sender or a repeat click on
        /// the selected item changes nothing.
        /// </summary>
        private void MainItem_Clicked(object sender, RoutedEventArgs e)
        {
            if (sender != null)
            {
                UserControlMainItem tmpSelectedMainItem = (UserControlMainItem)sender;
                if (_SelectedMainItem == tmpSelectedMainItem)
                {
                    return;
                }
                else
                {
                    if (_SelectedMainItem != null)
                    {
                        _SelectedMainItem.Selected(false);
                    }
                    _SelectedMainItem = tmpSelectedMainItem;
                    _SelectedMainItem.Selected(true);

                    // The new main item's DLL name is saved right away, so SetMainItems can choose
                    // it at the next start.
                    _DashboardDataContext.SelectedMainItemName = _SelectedMainItem.MainItemDllName;
                    UserSettingXMLManager.MakeXMLFile(_DashboardDataContext);

                }
                // Choosing a main item always leaves the settings page, clearing both its flag and
                // its button state.
                if (_bSelectedSettingButton == true)
                {
                    _bSelectedSettingButton = false;
                    SettingButton.Selected = false;
                }
                // The list view goes into SubItemBorder in every case; with three rows or fewer
                // the border is hidden, and the content grid with side margins shows instead.
                SubItemBorder.Child = _SelectedMainItem.SubItemListView;
                UserControlSubItemListView selectedUserControlSubItemListView = (UserControlSubItemListView)_SelectedMainItem.SubItemListView;
                if (selectedUserControlSubItemListView.GridSubItem.RowDefinitions.Count <= 3)
                {
                    SubItemBorder.Visibility = Visibility.Hidden;
                    GridSubItemContent.Visibility = Visibility.Visible;
                    Grid.SetColumn(GridSubItem, 0);
                    Grid.SetColumnSpan(GridSubItem, 3);
                    // 正方形ディスプレイの場合、CenterPosition(Margin)を活用する
                    if (_DashboardDataContext.rMinWorkArea.Width > _DashboardDataContext.rMinWorkArea.Height)
                    {
                        GridSubItem.Margin = new Thickness(_DashboardDataContext.StyleSubItemHeight + (_DashboardDataContext.StyleControlHeight / 1.5), _DashboardDataContext.StyleControlHeight / 2, _DashboardDataContext.StyleSubItemHeight + (_DashboardDataContext.StyleControlHeight / 1.5), 0);
                    }
                    else
                    {
                        GridSubItem.Margin = new Thickness(_DashboardDataContext.StyleControlHeight / 1.5, _DashboardDataContext.StyleControlHeight / 2, _DashboardDataContext.StyleControlHeight / 1.5, 0);
                    }
                }
                else
                {
                    // Longer lists show the border beside the content and use only left and top
                    // margins.
                    SubItemBorder.Visibility = Visibility.Visible;
                    GridSubItem.Visibility = Visibility.Visible;
                    Grid.SetColumn(GridSubItem, 0);
                    Grid.SetColumnSpan(GridSubItem, 3);
                    GridSubItem.Margin = new Thickness(_DashboardDataContext.StyleSubItemHeight + (_DashboardDataContext.StyleControlHeight / 1.5), _DashboardDataContext.StyleControlHeight / 2, 0, 0);
                }
                // The list view's pseudo click runs last, after the border and grid are set up for
                // the new item.
                selectedUserControlSubItemListView.SubItem_PseudoClicked();
            }
        }

        /// <summary>
        /// Shows the clicked sub item's content and saves its name; a repeat click on the current
        /// sub item is ignored. The sender must be a UserControlSubItem.
        /// </summary>
        private void SubItem_Clicked(object sender, RoutedEventArgs e)
        {
            UserControlSubItem tmpSelectedSubItem = (UserControlSubItem)sender;
            if (_SelectedSubItem == tmpSelectedSubItem)
            {
                return;
            }
            else
            {
                // Scrolling resets before the content changes, so each sub item opens at its
                // top-left.
                SubScroll.ScrollToTop();
                SubScroll.ScrollToLeftEnd();
                _SelectedSubItem = tmpSelectedSubItem;
                ViewSelectedItemBody(_SelectedSubItem);

                _DashboardDataContext.SelectedSubItemName = _SelectedSubItem.SubItemDllName;
                UserSettingXMLManager.MakeXMLFile(_DashboardDataContext);
            }
        }

        /// <summary>
        /// A sub item without content leaves the current content in place instead of clearing it.
        /// </summary>
        private void ViewSelectedItemBody(UserControlSubItem subItem)
        {
            if (subItem != null && subItem.SubItemContent != null)
            {
                GridSubItemContent.Children.Clear();
                GridSubItemContent.Children.Add(subItem.SubItemContent);
            }
        }

        /// <summary>
        /// Win32 calls and structures that SetlayoutWindow uses to read each monitor's work area,
        /// effective DPI and raw DPI.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        internal static class SafeNativeMethods
        {
            /// <summary>
            /// With a null device context and a null clip rectangle, every display monitor is
            /// enumerated.
            /// </summary>
            [DllImport("user32.dll", EntryPoint = "EnumDisplayMonitors")]
            internal static extern bool EnumDisplayMonitors(IntPtr hdc, IntPtr lprcClip, MonitorEnumDelegate lpfnEnum, IntPtr dwData);

            [DllImport("user32.dll", EntryPoint = "GetMonitorInfo", CharSet = CharSet.Auto)]
            internal static extern bool GetMonitorInfo(IntPtr hMonitor, ref MONITORINFO lpmi);

            /// <summary>
            /// Returns an HRESULT, compared with IntPtr.Zero for success; dpiX and dpiY are filled
            /// by reference.
            /// </summary>
            [DllImport("Shcore.dll", EntryPoint = "GetDpiForMonitor")]
            internal static extern IntPtr GetDpiForMonitor(IntPtr hMonitor, MONITOR_DPI_TYPE dpiType, ref uint dpiX, ref uint dpiY);

            // 全ディスプレイのワークエリア(96dpi換算)と物理サイズ(インチ)を取得する
            internal static DisplayInfoCollection GetDisplays()
            {
                // A monitor is added only when GetMonitorInfo and both DPI queries succeed; a
                // monitor failing any of them is left out, and if none pass, the list is empty.
                DisplayInfoCollection col = new DisplayInfoCollection();
                EnumDisplayMonitors(IntPtr.Zero, IntPtr.Zero, new MonitorEnumDelegate(
                    (IntPtr hMonitor, IntPtr hdcMonitor, ref Rect lprcMonitor, IntPtr dwData) =>
                    {
                        MONITORINFO mi = new MONITORINFO();
                        // cbSize must hold the structure size before GetMonitorInfo fills the
                        // rest.
                        mi.cbSize = Marshal.SizeOf(typeof(MONITORINFO));
                        if (GetMonitorInfo(hMonitor, ref mi))
                        {
                            DisplayInfo di = new DisplayInfo();
                            di.Mon = mi;
                            di.DPI.X = di.DPI.Y = di.PPI.X = di.PPI.Y = 0;
                            if (GetDpiForMonitor(hMonitor, MONITOR_DPI_TYPE.MDT_EFFECTIVE_DPI, ref di.DPI.X, ref di.DPI.Y) == IntPtr.Zero
                                && GetDpiForMonitor(hMonitor, MONITOR_DPI_TYPE.MDT_RAW_DPI, ref di.PPI.X, ref di.PPI.Y) == IntPtr.Zero)
                            {
                                int w = di.Mon.rcWork.Right - di.Mon.rcWork.Left;
                                int h = di.Mon.rcWork.Bottom - di.Mon.rcWork.Top;
                                // The diagonal in inches uses the work area in physical pixels,
                                // before scaling, divided by the raw DPI. Example: 1920x1080 at 96
                                // raw DPI gives sqrt(20² + 11.25²) ≈ 22.9.
                                di.PMS = Math.Sqrt((double)(w * w) / (double)(di.PPI.X * di.PPI.X) + (double)(h * h) / (double)(di.PPI.Y * di.PPI.Y));
                                // Both rectangles are then converted to 96-dpi units by dividing
                                // by effective DPI over 96, truncated to int. Example: a right
                                // edge of 3840 at 192 DPI becomes 3840 / 2 = 1920.
                                di.Mon.rcWork.Left = (int)(di.Mon.rcWork.Left / (di.DPI.X / 96.0));
                                di.Mon.rcWork.Right = (int)(di.Mon.rcWork.Right / (di.DPI.X / 96.0));
                                di.Mon.rcWork.Bottom = (int)(di.Mon.rcWork.Bottom / (di.DPI.Y / 96.0));
                                di.Mon.rcWork.Top = (int)(di.Mon.rcWork.Top / (di.DPI.Y / 96.0));
                                di.Mon.rcMonitor.Left = (int)(di.Mon.rcMonitor.Left / (di.DPI.X / 96.0));
                                di.Mon.rcMonitor.Right = (int)(di.Mon.rcMonitor.Right / (di.DPI.X / 96.0));
                                di.Mon.rcMonitor.Bottom = (int)(di.Mon.rcMonitor.Bottom / (di.DPI.Y / 96.0));
                                di.Mon.rcMonitor.Top = (int)(di.Mon.rcMonitor.Top / (di.DPI.Y / 96.0));
                                col.Add(di);
                            }
                        }
                        // Returning true keeps the enumeration going to the next monitor.
                        return true;
                    }), IntPtr.Zero);
                return col;
            }

            /// <summary>
            /// DPI holds the effective DPI, PPI the raw DPI, PMS the work-area diagonal, and Mon
            /// the monitor rectangles in 96-dpi units.
            /// </summary>
            internal class DisplayInfo
            {
                public SIZE DPI;
                public SIZE PPI;
                public double PMS;
                public MONITORINFO Mon;
            }

            internal class DisplayInfoCollection : List<DisplayInfo>
            {
            }

            /// <summary>
            /// Field order and types follow the Win32 MONITORINFO layout that GetMonitorInfo fills.
            /// </summary>
            internal struct MONITORINFO
            {
                public int cbSize;
                public RECT rcMonitor;
                public RECT rcWork;
                public uint dwFlags;
            }

            /// <summary>
            /// Values match the Win32 MONITOR_DPI_TYPE numbers; MDT_DEFAULT is another name for the
            /// effective DPI.
            /// </summary>
            [Flags]
            public enum MONITOR_DPI_TYPE : uint
            {
                MDT_EFFECTIVE_DPI = 0,
                MDT_ANGULAR_DPI = 1,
                MDT_RAW_DPI = 2,
                MDT_DEFAULT = MDT_EFFECTIVE_DPI
            }

            internal delegate bool MonitorEnumDelegate(IntPtr hMonitor, IntPtr hdcMonitor, ref Rect lprcMonitor, IntPtr dwData);

            /// <summary>
            /// Four ints in Win32 RECT order: left, top, right, bottom.
            /// </summary>
            internal struct RECT
            {
                public int Left;
                public int Top;
                public int Right;
                public int Bottom;
            }

            /// <summary>
            /// Receives the X and Y DPI values from GetDpiForMonitor.
            /// </summary>
            internal struct SIZE
            {
                public uint X;
                public uint Y;
            }
        }

    }
}
