/*
 * Lets the user switch the touch-screen input mode through HModeDllWrapper. The constructor labels
 * five ModeSelectorControl items from a per-model message table, then initializes the library,
 * registers a change callback pinned by a GCHandle, and passes the supported-mode mask and current
 * mode to each control; LoadedSuccess turns true only if all of that succeeds. Selecting another
 * mode asks for confirmation, stores the target in _changeMode, starts a one-minute timer and
 * sends the request. The driver callback completes the switch once the reported mode equals the
 * target, while the timer, a refused request or a failed query ends it in ErrorModeSettingChange;
 * both paths hide the Loading overlay, re-enable the panel and raise the setting-changed event.
 * Any change of DieSoon unregisters the callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Dashboard;
using System.Runtime.InteropServices;
using Dashboard.HModeDll;
using System.Windows.Input;
using System.Windows.Threading;
using Ui0014.Properties;

namespace Ui0014
{
    /// <summary>
    /// UserControlUI.xaml 的互動邏輯
    /// </summary>
    public partial class UserControlUI : UserControl
    {
        /// <summary>
        /// control是否可以安全卸載
        /// </summary>
        public bool DieSoon
        {
            // Bound one way to the dashboard context's DieSoon in the constructor; any change runs
            // OnDieSoon.
            get { return (bool)GetValue(DieSoonProperty); }
            set { SetValue(DieSoonProperty, value); }
        }
        // Using a DependencyProperty as the backing store for DieSoon.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DieSoonProperty =
            DependencyProperty.Register(
                "DieSoon",
                typeof(bool),
                typeof(UserControlUI),
                new UIPropertyMetadata(false, new PropertyChangedCallback(OnDieSoon)));

        /// <summary>
        /// Load是否成功
        /// </summary>
        public bool LoadedSuccess
        {
            get
            {
                // True only after the constructor's whole library setup finishes without an early
                // return or exception.
                return _bloaded;
            }
        }
        bool _bloaded = false;

        //Dashboard Object
        ICommonControl _CommonCtrl = null;
        /// <summary>
        /// Created in the constructor's try block; it stays null if the constructor returns before
        /// then.
        /// </summary>
        HModeDllWrapper _hmodeDll;
        /// <summary>
        /// Pins the callback delegate handed to native code so it is not collected while
        /// registered; OnDieSoon unregisters it and frees the handle.
        /// </summary>
        GCHandle _changeHandler;
        List<ModeSelectorControl> _modeControls;

        /// <summary>
        /// The library's default mode, compared by RestoreDefault and IsDefault.
        /// </summary>
        uint _defMode;
        /// <summary>
        /// Zero means no switch is pending; otherwise it is the mode requested and awaited, which
        /// the callback, the timer and the error path all read or clear.
        /// </summary>
        uint _changeMode = 0;
        //value from TouchScreenMode.h
        const uint TOUCHMODE = 0x01;
        const uint PENMODE = 0x02;
        const uint PENTOUCHMODE = 0x03;
        const uint GLOVEMODE = 0x04;
        const uint WATERMODE = 0x05;

        /// <summary>
        /// 從server端，設定到client端
        /// </summary>
        /// <param name="imgCtrl"></param>
        private void setSkinImageList(ref ImagePerSkin imgCtrl)
        {
            // Takes the file name from the last URI segment and the assembly name from the first
            // segment of this type's full name, so a source ending in /mode_pen.png on this class
            // gives Ui0014 and mode_pen.png.
            var uriParts = imgCtrl.Source.ToString().Split('/');
            string imgPath = uriParts[uriParts.Count() - 1];
            string assemblyFolder = GetType().ToString().Split('.')[0];
            List<ImageSource> imgList = new List<ImageSource>();

            //Business skin
            imgList.Add((ImageSource)new ImageSourceConverter().ConvertFromString(
                string.Format("pack://application:,,,/{0};component/Images/Business/{1}",
                    assemblyFolder, imgPath)));

            //Field skin
            imgList.Add((ImageSource)new ImageSourceConverter().ConvertFromString(
                string.Format("pack://application:,,,/{0};component/Images/Field/{1}",
                    assemblyFolder, imgPath)));

            imgCtrl.ImageList = imgList;
            // Index 0 is the Business image and 1 the Field image, so Skin must convert to 0 or 1
            // or the indexing throws.
            imgCtrl.Source = imgList[(int)this._CommonCtrl.GetDashboardDataContext().Skin];
        }

        private void ErrorModeSettingChange()
        {
            // Cleared first so callbacks arriving after a failure are ignored by the handler's
            // _changeMode check.
            _changeMode = 0;
            // Queued with BeginInvoke so the method can be called from any thread, including the
            // driver callback.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                Loading.Visibility = Visibility.Collapsed;
                MessageBox.Show(Ui0014.Properties.Resources.Msg_ChangeModeFail, Ui0014.Properties.Resources.ItemName, MessageBoxButton.OK);
                panelTouchScreenMode.IsEnabled = true;
                if (_SettingChangedEvent != null)
                {
                    _SettingChangedEvent(this, new RoutedEventArgs());
                }

                //Restore
                uint mode = 0;
                // Points _lastMode at the control matching the mode the library now reports, the
                // last match winning, so later clicks are judged against the real mode.
                if (_hmodeDll.GetLastMode(ref mode))
                {
                    foreach (var ctrl in _modeControls)
                    {
                        if (ctrl.IsEnableMode(mode) == true)
                            _lastMode = ctrl;
                    }
                }
            }), null);
        }

        //callback
        private void OnHModeSettingChangeHandler()
        {
            // Callbacks with no switch pending are ignored.
            if (_changeMode == 0)
            {
                return;
            }

            uint requestMode = 0;
            if (!_hmodeDll.GetRequestMode(ref requestMode))
            {
                _dispatcherTimer.Stop();
                ErrorModeSettingChange();
                return;
            }

            // A non-zero request mode leaves the switch pending, still timed, until a later
            // callback or the timeout.
            if (requestMode != 0)
            {
                return;
            }

            Thread.Sleep(500);
            // The switch completes only when the reported mode equals _changeMode; with target 2
            // and current 1 the handler just returns and keeps waiting.
            uint current = 0;
            if (!_hmodeDll.GetLastMode(ref current))
            {
                _dispatcherTimer.Stop();
                ErrorModeSettingChange();
                return;
            }

            //change wait 
            if (_changeMode == current)
            {
                // Clears the pending state and stops the timer before hiding the overlay,
                // re-enabling the panel and raising the setting-changed event on the UI thread.
                _changeMode = 0;
                _dispatcherTimer.Stop();
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Loading.Visibility = Visibility.Collapsed;
                    panelTouchScreenMode.IsEnabled = true;
                    if (_SettingChangedEvent != null)
                    {
                        _SettingChangedEvent(this, new RoutedEventArgs());
                    }
                }), null);
            }
        }

        private void TimerTick(object sender, EventArgs e)
        {
            // Runs when a minute passes with no completion; the switch is reported as failed.
            _dispatcherTimer.Stop();
            ErrorModeSettingChange();
        }

        /// <summary>
        /// Pairs a regex on the model id with the title, detail and confirmation text for each mode
        /// value.
        /// </summary>
        class CMessageInfo
        {
            public class CMessages
            {
                public string title { get; private set; }
                public string detail { get; private set; }
                public string confirm { get; private set; }
                public CMessages(string title, string detail, string confirm)
                {
                    this.title = title;
                    this.detail = detail;
                    this.confirm = confirm;
                }
            }

            public string modelRegex;
            public Dictionary<uint, CMessages> msgDic { get; private set; }
            public CMessageInfo(string modelRegex, Dictionary<uint, CMessages> dic)
            {
                this.modelRegex = modelRegex;
                msgDic = dic;
            }
        }
        /// <summary>
        /// Returns the first table whose regex matches ModelId, else a fallback; the CFMX table
        /// lacks water mode, the CFRZ table lacks pen and water, and only the fallback covers all
        /// five modes.
        /// </summary>
        private CMessageInfo GetMessageInfo()
        {
            CMessageInfo[] list = new CMessageInfo[]{
                new CMessageInfo("^CFMX", new Dictionary<uint, CMessageInfo.CMessages>(){
                    {TOUCHMODE, new CMessageInfo.CMessages(Ui0014.Properties.Resources.TouchMode, Ui0014.Properties.Resources.TouchModeDetile, Ui0014.Properties.Resources.TouchModeConfirm_CFMX)},
                    {PENMODE, new CMessageInfo.CMessages(Ui0014.Properties.Resources.PenMode, Ui0014.Properties.Resources.PenModeDetile, Ui0014.Properties.Resources.PenModeConfirm)},
                    {PENTOUCHMODE, new CMessageInfo.CMessages(Ui0014.Properties.Resources.PenTouchMode, Ui0014.Properties.Resources.PenTouchModeDetile_CFMX, Ui0014.Properties.Resources.PenTouchModeConfirm_CFMX)},
                    {GLOVEMODE, new CMessageInfo.CMessages(Ui0014.Properties.Resources.GloveMode, Ui0014.Properties.Resources.GloveModeDetile, Ui0014.Properties.Resources.GloveModeConfirm)}
                }),
                new CMessageInfo("^CFRZ", new Dictionary<uint, CMessageInfo.CMessages>(){
                    {TOUCHMODE, new CMessageInfo.CMessages(Ui0014.Properties.Resources.TouchMode, Ui0014.Properties.Resources.TouchModeDetile, Ui0014.Properties.Resources.TouchModeConfirm_CFRZ)},                    
                    {PENTOUCHMODE, new CMessageInfo.CMessages(Ui0014.Properties.Resources.PenTouchMode, Ui0014.Properties.Resources.PenTouchModeDetile_CFRZ, Ui0014.Properties.Resources.PenTouchModeConfirm_CFRZ)},
                    {GLOVEMODE, new CMessageInfo.CMessages(Ui0014.Properties.Resources.GloveMode, Ui0014.Properties.Resources.GloveModeDetile, Ui0014.Properties.Resources.GloveModeConfirm)}
                }),
            };

            foreach (var info in list)
            {
                // A null ModelId makes Regex.IsMatch throw ArgumentNullException.
                if (Regex.IsMatch(_CommonCtrl.GetDashboardDataContext().ModelId, info.modelRegex))
                {
                    return info;
                }
            }

            return new CMessageInfo("", new Dictionary<uint, CMessageInfo.CMessages>(){
                    {TOUCHMODE, new CMessageInfo.CMessages(Ui0014.Properties.Resources.TouchMode, Ui0014.Properties.Resources.TouchModeDetile, Ui0014.Properties.Resources.TouchModeConfirm)},
                    {PENMODE, new CMessageInfo.CMessages(Ui0014.Properties.Resources.PenMode, Ui0014.Properties.Resources.PenModeDetile, Ui0014.Properties.Resources.PenModeConfirm)},
                    {PENTOUCHMODE, new CMessageInfo.CMessages(Ui0014.Properties.Resources.PenTouchMode, Ui0014.Properties.Resources.PenTouchModeDetile, Ui0014.Properties.Resources.PenTouchModeConfirm)},
                    {GLOVEMODE, new CMessageInfo.CMessages(Ui0014.Properties.Resources.GloveMode, Ui0014.Properties.Resources.GloveModeDetile, Ui0014.Properties.Resources.GloveModeConfirm)},
                    {WATERMODE, new CMessageInfo.CMessages(Ui0014.Properties.Resources.WaterMode, Ui0014.Properties.Resources.WaterModeDetile, Ui0014.Properties.Resources.WaterModeConfirm)}
                });
        }
        /// <summary>
        /// A mode missing from the table throws on the first lookup and the catch swallows it, so
        /// that control keeps whatever texts it had, as pen mode does on CFRZ models.
        /// </summary>
        private void SetMessage(ref ModeSelectorControl ctrl, CMessageInfo msgInfo)
        {
            try
            {
                ctrl.Title = msgInfo.msgDic[ctrl.Mode].title;
                ctrl.Detail = msgInfo.msgDic[ctrl.Mode].detail;
                ctrl.ConfirmMsg = msgInfo.msgDic[ctrl.Mode].confirm;
            }
            catch
            {
            }
        }

        /// <summary>
        /// 建構子
        /// </summary>
        public UserControlUI(ICommonControl aCommonCtrl)
        {
            InitializeComponent();
            // Without a common control the panel stays empty: fields stay null and LoadedSuccess
            // stays false.
            if (aCommonCtrl == null)
            {
                return;
            }

            _CommonCtrl = aCommonCtrl;
            this.DataContext = _CommonCtrl.GetDashboardDataContext();
            Binding binding = new Binding();
            binding.Source = _CommonCtrl.GetDashboardDataContext();
            binding.Path = new PropertyPath("DieSoon");
            binding.Mode = BindingMode.OneWay;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            // If the context's DieSoon is already true here, OnDieSoon runs before the handle
            // exists and its IsAllocated check skips it.
            BindingOperations.SetBinding(this, UserControlUI.DieSoonProperty, binding);

            CMessageInfo msg = GetMessageInfo();
            if (msg == null)
            {
                return;
            }

            // This order sets the iteration order of every loop over the controls.
            _modeControls = new List<ModeSelectorControl>() { PenMode, PenTouchMode, TouchMode, GloveMode, WaterMode };
            //PEN MODE
            PenMode.Mode = PENMODE;
            // Each SupportMode is one bit, 1 shifted left by the mode value: touch 1 gives 2, pen
            // 2 gives 4, pen-and-touch 3 gives 8, glove 4 gives 16, water 5 gives 32.
            PenMode.SupportMode = 4;
            PenMode.ImgFile = "ex_settings_icon_touch_screen_touch_panel_mode_pen.png";
            PenMode.Clicked += RadioBtn_Mode_Checked;
            // Runs after Mode is set, since SetMessage looks the texts up by Mode.
            SetMessage(ref PenMode, msg);

            //PEN&Touch MODE
            PenTouchMode.Mode = PENTOUCHMODE;
            PenTouchMode.SupportMode = 8;
            PenTouchMode.ImgFile = "ex_settings_icon_touch_screen_touch_panel_mode_pen_and_touch.png";
            PenTouchMode.Clicked += RadioBtn_Mode_Checked;
            SetMessage(ref PenTouchMode, msg);

            //Touch Mode
            TouchMode.Mode = TOUCHMODE;
            TouchMode.SupportMode = 2;
            TouchMode.ImgFile = "ex_settings_icon_touch_screen_touch_panel_mode_touch.png";
            TouchMode.Clicked += RadioBtn_Mode_Checked;
            SetMessage(ref TouchMode, msg);

            //Glove Mode
            GloveMode.Mode = GLOVEMODE;
            GloveMode.SupportMode = 16;
            GloveMode.ImgFile = "ex_settings_icon_touch_screen_touch_panel_mode_touch_gloves.png";
            GloveMode.Clicked += RadioBtn_Mode_Checked;
            SetMessage(ref GloveMode, msg);

            //Water Mode
            WaterMode.Mode = WATERMODE;
            WaterMode.SupportMode = 32;
            WaterMode.ImgFile = "ex_settings_icon_touch_screen_touch_panel_mode_touch_droplet.png";
            WaterMode.Clicked += RadioBtn_Mode_Checked;
            SetMessage(ref WaterMode, msg);

            //Skin Setting
            UpdateScreenInputIcon();

            try
            {
                // Created before the library so the timer exists for every later Start and Stop
                // once loading succeeds; 0,0,0,60 is days, hours, minutes and seconds, i.e. one
                // minute.
                _dispatcherTimer = new DispatcherTimer(DispatcherPriority.Normal);
                _dispatcherTimer.Tick += TimerTick;
                _dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 60);

                //初始化當前支援的模式
                _hmodeDll = new HModeDllWrapper();
                // A non-zero result is failure; this and each early return below leave
                // LoadedSuccess false, so PluginDLL does not attach the panel.
                if (_hmodeDll.DllInitialize() != 0)
                {
                    return;
                }

                // A Normal handle keeps the delegate reachable; if registration then fails, the
                // handle stays allocated until OnDieSoon unregisters and frees it.
                _changeHandler = GCHandle.Alloc(new HModeDllWrapper.TSMgrSettingChangeHandler(OnHModeSettingChangeHandler), GCHandleType.Normal);
                if (_hmodeDll.RegistTSMgrSettingChange((HModeDllWrapper.TSMgrSettingChangeHandler)_changeHandler.Target) != 0)
                {
                    return;
                }

                if (!_hmodeDll.GetDefaultMode(ref _defMode))
                {
                    return;
                }

                uint supportMode = 0;
                if (!_hmodeDll.GetSupportMode(ref supportMode))
                {
                    return;
                }
                // A zero mask means no mode is supported, which also fails the load.
                if (supportMode == 0)
                {
                    return;
                }

                uint currentMode = 0;
                if (!_hmodeDll.GetLastMode(ref currentMode))
                {
                    return;
                }

                // Each control gets the support mask first, then the current mode.
                foreach (var ctrl in _modeControls)
                {
                    ctrl.IsSupportMode(supportMode);
                }

                foreach (var ctrl in _modeControls)
                {
                    ctrl.IsEnableMode(currentMode);
                }

                // Only reached after every check; an exception anywhere in this block is swallowed
                // by the catch, leaving LoadedSuccess false.
                _bloaded = true;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Null when the constructor returns before the try block.
        /// </summary>
        DispatcherTimer _dispatcherTimer;

        /// <summary>
        /// The control last accepted as selected. It is null until the first Checked event, which
        /// only records it; the load raises that event for the control of the current mode.
        /// </summary>
        object _lastMode = null;
        /// <summary>
        /// Replaced whole by SetSettingChangedEvent; raised after each switch completes or fails.
        /// </summary>
        event SettingChangedEventHandler _SettingChangedEvent;

        /// <summary>
        /// <para>設定變更時通知的事件</para>
        /// </summary>
        /// <param name="aSettingChangedEvent"></param>
        public void SetSettingChangedEvent(SettingChangedEventHandler aSettingChangedEvent)
        {
            // Replaces rather than adds, so PluginDLL passes the full combined delegate, or null
            // when no one listens.
            _SettingChangedEvent = aSettingChangedEvent;
        }

        /// <summary>
        /// <para>進行使用者的還原到預設值 </para>
        /// </summary>
        public bool RestoreDefault()
        {
            //apply from FW
            if (_CommonCtrl.GetDashboardDataContext().RestoreDefaultMode)
            {
                // With RestoreDefaultMode set, the default is requested from the library directly,
                // without confirmation, overlay, timer or _changeMode tracking.
                if (!_hmodeDll.SetRequestMode(_defMode))
                {
                    return false;
                }
            }
            else
            {
                // Otherwise only the matching control is checked; if none matches _defMode,
                // nothing changes and true is still returned.
                foreach (var ctrl in _modeControls)
                {
                    if (_defMode == ctrl.Mode)
                    {
                        ctrl.IsChecked = true;
                        break;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// <para>檢查使用者是否是default value</para>
        /// </summary>
        public bool IsDefault()
        {
            // Compares the mode the library reports, not the selected control; a failed query
            // counts as not default.
            uint current = 0;
            if (!_hmodeDll.GetLastMode(ref current))
            {
                return false;
            }

            if (_defMode != current)
            {
                return false;
            }

            return true;
        }
        #region Implement

        #region static fields and method
        /// <summary>
        /// Runs on any DieSoon change, to true or false. The callback is unregistered and its
        /// handle freed; the IsAllocated check keeps a second change from doing it twice.
        /// </summary>
        private static void OnDieSoon(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var c = d as UserControlUI;
            if (c != null && c._changeHandler.IsAllocated)
            {
                // The driver must drop the callback before its delegate may be collected.
                c._hmodeDll.UnregistTSMgrSettingChange((HModeDllWrapper.TSMgrSettingChangeHandler)c._changeHandler.Target);
                c._changeHandler.Free();
            }
        }
        #endregion

        //把圖示移到相對應的位置
        private void UpdateScreenInputIcon()
        {
            //notebook
            panelTouchScreenMode.Visibility = Visibility.Visible;
        }

        //切換觸控螢幕模式
        private void RadioBtn_Mode_Checked(object sender, RoutedEventArgs e)
        {
            ModeSelectorControl modeCtrl = sender as ModeSelectorControl;
            if (modeCtrl == null)
            {
                return;
            }

            // Clicks on the control already accepted do nothing.
            if (_lastMode != null)
            {
                //RadioButton same, do nothing
                if (sender.Equals(_lastMode))
                {
                    return;
                }
            }
            else
            {
                _lastMode = sender;
                return;
            }

            //New Thread    
            Thread newWindowThread = new Thread(new ThreadStart(() =>
            {
                //UI Thread
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // Runs on the UI thread through Invoke from a new thread, so the click handler
                    // returns before the confirmation box appears.
                    uint current = 0U;
                    if (!_hmodeDll.GetLastMode(ref current))
                    {
                        return;
                    }

                    // Already in the requested mode: nothing to do, and _lastMode is left as it
                    // was.
                    if (current == modeCtrl.Mode)
                    {
                        return;
                    }

                    // Yes starts the switch; No checks the previously accepted control again so
                    // the selection shows the unchanged mode.
                    if (MessageBoxResult.Yes == MessageBox.Show(modeCtrl.ConfirmMsg, Ui0014.Properties.Resources.ItemName, MessageBoxButton.YesNo))
                    {
                        Loading.Visibility = Visibility.Visible;
                        panelTouchScreenMode.IsEnabled = false;

                        foreach (var ctrl in _modeControls)
                        {
                            // Only the clicked control matches, so one request is sent.
                            if (ctrl.Equals(sender))
                            {
                                // Set before the request so that a callback fired during
                                // SetRequestMode is not dropped by the _changeMode == 0 check,
                                // and the timer runs before a completion can stop it.
                                // Completion in the driver callback or expiry of this timer
                                // hides the overlay and re-enables the panel.
                                _changeMode = ctrl.Mode;
                                _dispatcherTimer.Start();
                                if (!_hmodeDll.SetRequestMode(ctrl.Mode))
                                {
                                    // A refused request ends the switch as failed at once.
                                    _dispatcherTimer.Stop();
                                    ErrorModeSettingChange();
                                    return;
                                }
                            }
                        }

                        // Reached only when the request was accepted; a refusal returns above and
                        // ErrorModeSettingChange resets _lastMode.
                        _lastMode = sender;
                    }
                    else
                    {
                        ModeSelectorControl ctrl = _lastMode as ModeSelectorControl;
                        if (ctrl != null)
                        {
                            ctrl.IsChecked = true;
                        }
                    }
                }));
            }));
            // Start the thread
            newWindowThread.Start();

        }
        #endregion

        #region for Import/Export setting(No need to implement anymore.)

        #region Implement
        /// <summary>
        /// Import setting
        /// </summary>
        /// <param name="targetResource">import setting target resource, MemoryStream or FileStream</param>
        /// <returns>true:success,false:fail</returns>
        public bool ImportSettings(object targetResource)
        {
            // Always reports failure, as does ExportSettings.
            return false;
        }

        /// <summary>
        /// Export setting
        /// </summary>
        /// <param name="targetResource">import setting target resource, MemoryStream or FileStream</param>
        /// <returns>true:success,false:fail</returns>
        public bool ExportSettings(object targetResource)
        {
            return false;
        }
        #endregion

        #endregion
    }
}
