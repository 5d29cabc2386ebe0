/*
 * Shows and edits the capture device's volume and mute state in a dashboard panel through native
 * calls into MixerCtl.dll. The constructor registers two native callbacks, activates the capture
 * device, and reads its level and mute into the slider and check box. The finalizer unregisters
 * the callbacks and frees their handles. Native volume and device-change notifications only
 * schedule the dispatcher timer, whose single tick re-reads the device state into the controls and
 * then stops. User edits raise the dashboard's settings-changed handler and write to the device
 * only when the new value differs from what the device reports.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Dashboard;
using Ui0003.Properties;
using System.Runtime.InteropServices;
using System.Windows.Threading;

namespace Ui0003
{
    /// <summary>
    /// UserControlUI.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UserControlUI : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Passed to every native call; the code only ever uses eCapture, so the panel always acts
        /// on the recording side.
        /// </summary>
        private enum EDataFlow
        {
            eRender,
            eCapture,
        };

        /// <summary>
        /// False until the constructor reaches its end; PluginDLL reads it through LoadedSuccess to
        /// decide whether the panel is shown.
        /// </summary>
        private bool _bloaded;
        private ICommonControl _CommonCtrl;
        private DispatcherTimer dispatcherTimer;
        /// <summary>
        /// Each callback delegate is held by a GCHandle while registered, so the garbage collector
        /// keeps it alive while native code still holds its function pointer; the handles are freed
        /// in the finalizer.
        /// </summary>
        private GCHandle _functionVolumeNotifyGCHandle;
        private FunctionNotify _functionVolumeNotify;
        private GCHandle _functionDeviceNotifyGCHandle;
        private FunctionNotify _functionDeviceNotify;
        /// <summary>
        /// Set by a default-device change so the next timer tick re-activates the capture device
        /// before reading it; cleared only after activation succeeds.
        /// </summary>
        private bool _requestActive;

        /// <summary>
        /// Index 0 holds the business-skin image and index 1 the field-skin image, matching the
        /// integer value of the context's Skin.
        /// </summary>
        List<ImageSource> imgEnableList = new List<ImageSource>();
        List<ImageSource> imgDisableList = new List<ImageSource>();
        public UserControlUI(ICommonControl aCommonCtrl)
        {
            this.imgEnableList.Add(new BitmapImage(new Uri("pack://application:,,,/Ui0003;component/Images/business/status_icon_mic_normal.png")));
            this.imgEnableList.Add(new BitmapImage(new Uri("pack://application:,,,/Ui0003;component/Images/field/status_icon_mic_normal.png")));
            this.imgDisableList.Add(new BitmapImage(new Uri("pack://application:,,,/Ui0003;component/Images/business/status_icon_mic_disable.png")));
            this.imgDisableList.Add(new BitmapImage(new Uri("pack://application:,,,/Ui0003;component/Images/field/status_icon_mic_disable.png")));

            InitializeComponent();
            // With no common control the constructor stops here, leaving _bloaded false and no
            // callbacks registered.
            if (aCommonCtrl == null)
            {
                return;
            }
            _CommonCtrl = aCommonCtrl;
            this.DataContext = _CommonCtrl.GetDashboardDataContext();
            ChkBox_Mute.Content = Properties.Resources.Mute;

            int nLevel = 0;
            bool bMute = false;
            try
            {
                dispatcherTimer = new DispatcherTimer(DispatcherPriority.Normal);
                dispatcherTimer.Tick += new EventHandler(this.TimerTick);

                _functionDeviceNotify = new FunctionNotify(OnDeviceNotify);
                _functionDeviceNotifyGCHandle = GCHandle.Alloc(_functionDeviceNotify);
                IntPtr ptr = Marshal.GetFunctionPointerForDelegate(_functionDeviceNotify);
                _functionVolumeNotify = new FunctionNotify(OnNotify);
                _functionVolumeNotifyGCHandle = GCHandle.Alloc(_functionVolumeNotify);
                IntPtr ptrVolumeNotify = Marshal.GetFunctionPointerForDelegate(_functionVolumeNotify);

                // Registration happens before the first device read, so a change during setup
                // still schedules a refresh.
                NativeMethods.RegistDefaultDeviceChanged(_functionDeviceNotify);
                NativeMethods.RegistEndpointVolumeChanged(_functionVolumeNotify);
            }
            catch (Exception except)
            {
                // Without its notifications the panel is not attached.
                _bloaded = false;
                return;
            }
            // If activation or either read fails, the controls are zeroed and disabled, but the
            // panel still counts as loaded.
            try
            {
                NativeMethods.Active(EDataFlow.eCapture);
                NativeMethods.GetVolume(EDataFlow.eCapture, ref nLevel);
                Slider_MicLevel.Value = nLevel;
                NativeMethods.GetMute(EDataFlow.eCapture, ref bMute);
                ChkBox_Mute.IsChecked = bMute;
            }
            catch
            {
                Slider_MicLevel.Value = 0;
                Slider_MicLevel.IsEnabled = false;
                ChkBox_Mute.IsChecked = false;
                ChkBox_Mute.IsEnabled = false;
            }
            UpdateIconImage();
            _bloaded = true;
        }
        /// <summary>
        /// Both callbacks are unregistered before their handles are freed, so native code stops
        /// calling them before the delegates can be collected.
        /// </summary>
        ~UserControlUI()
        {
            NativeMethods.UnregistEndpointVolumeChanged(_functionVolumeNotify);
            NativeMethods.UnregistDefaultDeviceChanged(_functionDeviceNotify);

            _functionDeviceNotifyGCHandle.Free();
            _functionVolumeNotifyGCHandle.Free();
        }
        public bool LoadedSuccess
        {
            get { return _bloaded; }
        }
        /// <summary>
        /// The icon counts as enabled only when the slider is nonzero and mute is off; a level of 0
        /// with mute off still shows the disabled image.
        /// </summary>
        bool IsEnableVolume()
        {
            if(Slider_MicLevel.Value == 0)
            {
                return false;
            }
            if(ChkBox_Mute.IsChecked == true)
            {
                return false;
            }
            return true;
        }
        void UpdateIconImage()
        {
            if(IsEnableVolume() == true)
            {
                IconImg.ImageList = imgEnableList;
            }
            else
            {
                IconImg.ImageList = imgDisableList;
            }
            // The Skin value picks the business or field variant, so a Skin of 1 selects the
            // second image of the chosen list.
            IconImg.Source = IconImg.ImageList[(int)_CommonCtrl.GetDashboardDataContext().Skin];
        }
        /// <summary>
        /// Dashboard에서 설정이 변경된 경우, Dashboard에 알리기 위해 사용하는 이벤트
        /// </summary>
        private event SettingChangedEventHandler _SettingChangedEvent;
        /// <summary>
        /// Replaces rather than adds, because PluginDLL always passes its full combined delegate.
        /// </summary>
        public void SetSettingChangedEvent(SettingChangedEventHandler aSettingChangedEvent)
        {
            _SettingChangedEvent = aSettingChangedEvent;
        }
        /// <summary>
        /// Control을 Default값으로 Setting
        /// </summary>
        /// <returns>성공여부</returns>
        public bool RestoreDefault()
        {
            return false;
        }
        /// <summary>
        /// 현재 Control의 Setting상황을 확인하여, 값이 Default값이면 true를 리턴
        /// </summary>
        /// <returns>Default 값 여부</returns>
        public bool IsDefault()
        {
            return true;
        }


        delegate void FunctionNotify();
        static class NativeMethods
        {
            // 인식된 오디오 디바이스의 활성화를 함.
            [DllImport("MixerCtl.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, PreserveSig = false)]
            public static extern int Active(EDataFlow flow);

            // 음량 Level 조회
            [DllImport("MixerCtl.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, PreserveSig = false)]
            public static extern int GetVolume(EDataFlow flow, ref int pVolume);

            // 음량을 조절
            [DllImport("MixerCtl.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, PreserveSig = false)]
            public static extern int SetVolume(EDataFlow flow, int pVolume);

            [DllImport("MixerCtl.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, PreserveSig = false)]
            public static extern int GetMute(EDataFlow flow, ref bool pbMute);

            [DllImport("MixerCtl.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, PreserveSig = false)]
            public static extern int SetMute(EDataFlow flow, bool bMute);

            [DllImport("MixerCtl.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
            public static extern void RegistEndpointVolumeChanged([MarshalAs(UnmanagedType.FunctionPtr)] FunctionNotify callback);

            [DllImport("MixerCtl.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
            public static extern void UnregistEndpointVolumeChanged(FunctionNotify callback);

            [DllImport("MixerCtl.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
            public static extern void RegistDefaultDeviceChanged([MarshalAs(UnmanagedType.FunctionPtr)] FunctionNotify callback);

            [DllImport("MixerCtl.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
            public static extern void UnregistDefaultDeviceChanged(FunctionNotify callback);
        }
        /// <summary>
        /// Each volume notification restarts a 100 ms countdown, so a burst of changes produces one
        /// refresh 100 ms after the last one.
        /// </summary>
        private void OnNotify()
        {
            if (dispatcherTimer.IsEnabled)
            {
                dispatcherTimer.Stop();
            }
            dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);
            dispatcherTimer.Start();
        }
        /// <summary>
        /// Schedules a tick after 1 ms with the re-activation flag set, so the new default device
        /// is activated before it is read.
        /// </summary>
        private void OnDeviceNotify()
        {
            _requestActive = true;
            dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 1);
            dispatcherTimer.Start();
        }
        /// <summary>
        /// Raises the settings-changed handler on every value change, including changes made by
        /// TimerTick. The slider value is rounded, so 42.6 becomes 43, and SetVolume is called only
        /// when that differs from the device level. Refreshes from the device therefore do not
        /// write the same level back. Failures are ignored.
        /// </summary>
        private void Slider_MicLevel_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (_SettingChangedEvent != null)
            {
                _SettingChangedEvent(this, e);
            }
            Slider slider = sender as Slider;
            if (slider != null)
            {
                int nLevel = 0;
                try
                {
                    NativeMethods.GetVolume(EDataFlow.eCapture, ref nLevel);
                    int curLevel = (int)(Math.Round(slider.Value));
                    if (curLevel != nLevel)
                    {
                        NativeMethods.SetVolume(EDataFlow.eCapture, curLevel);
                    }
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Like the slider, this also fires when TimerTick sets IsChecked from the device; the
        /// comparison in ChangeMute then avoids a redundant SetMute.
        /// </summary>
        private void ChkBox_Mute_Checked(object sender, RoutedEventArgs e)
        {
            if (_SettingChangedEvent != null)
            {
                _SettingChangedEvent(this, e);
            }
            ChangeMute(true);
        }
        private void ChkBox_Mute_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_SettingChangedEvent != null)
            {
                _SettingChangedEvent(this, e);
            }
            ChangeMute(false);
        }
        /// <summary>
        /// Reads the current mute state first and writes only when it differs; any native failure
        /// is ignored, so the check box can stay out of step until the next refresh.
        /// </summary>
        void ChangeMute(bool mute)
        {
            bool bMute = false;
            try
            {
                NativeMethods.GetMute(EDataFlow.eCapture, ref bMute);
                if (mute != bMute)
                {
                    NativeMethods.SetMute(EDataFlow.eCapture, mute);
                }
            }
            catch (Exception except)
            {
            }
        }
        /// <summary>
        /// Runs once per scheduled refresh and stops the timer at the end. Because the imports use
        /// PreserveSig false, a failing result throws, and a nonzero return also throws, so any
        /// failure lands in the catch. The catch zeroes and disables both controls until a later
        /// successful tick re-enables them.
        /// </summary>
        private void TimerTick(object sender, EventArgs e)
        {
            int nLevel = 0;
            bool bMute = false;
            try
            {
                if(_requestActive)
                {
                    if(NativeMethods.Active(EDataFlow.eCapture) != 0)
                    {
                        throw new InvalidOperationException();
                    }
                    _requestActive = false;
                }
                if (NativeMethods.GetVolume(EDataFlow.eCapture, ref nLevel) != 0)
                {
                    throw new InvalidOperationException();
                }
                // Compares rounded values so the slider is written only on a real change, which
                // avoids a needless ValueChanged round trip.
                if ((int)Math.Round(Slider_MicLevel.Value) != nLevel)
                {
                    Slider_MicLevel.Value = nLevel;
                }
                Slider_MicLevel.IsEnabled = true;

                if (NativeMethods.GetMute(EDataFlow.eCapture, ref bMute) != 0)
                {
                    throw new InvalidOperationException();
                }
                ChkBox_Mute.IsChecked = bMute;
                ChkBox_Mute.IsEnabled = true;
            }
            catch
            {
                Slider_MicLevel.Value = 0;
                Slider_MicLevel.IsEnabled = false;
                ChkBox_Mute.IsChecked = false;
                ChkBox_Mute.IsEnabled = false;
            }
            // Runs after either path so the icon reflects the new level, mute or disabled state.
            UpdateIconImage();
            dispatcherTimer.Stop();
        }
        /// <summary>
        /// Export and import report failure here, and PluginDLL passes that result straight back to
        /// its caller.
        /// </summary>
        public bool ImportSettings(Object targetResource)
        {
            return false;
        }

        public bool ExportSettings(Object targetResource)
        {
            return false;
        }
    }
}
