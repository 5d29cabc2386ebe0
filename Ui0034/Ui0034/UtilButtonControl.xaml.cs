/*
 * Touch-aware launcher button. It captures a touch device on touch-down, releases it on touch-up,
 * and captures it again if capture is lost while a touch is still tracked, so the button keeps
 * receiving that touch. The data constructor sets the binding context before the XAML loads, and
 * on Loaded it picks a style from the dashboard skin; clicks on the inner button are re-raised as
 * Clicked.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Dashboard;

namespace Ui0034
{
    /// <summary>
    /// UtilButtonControl.xaml の相互作用ロジック
    /// </summary>
    public partial class UtilButtonControl : UserControl
    {
        private TouchDevice currentDevice;

        protected override void OnPreviewTouchDown(TouchEventArgs e)
        {
            // A new touch first drops any earlier capture, so only one device is held at a time.
            ReleaseCurrentDevice();
            CaptureCurrentDevice(e);
        }

        protected override void OnPreviewTouchUp(TouchEventArgs e)
        {
            ReleaseCurrentDevice();
        }

        protected override void OnLostTouchCapture(TouchEventArgs e)
        {
            // Capture is retaken only while a touch is still being tracked.
            if (currentDevice != null)
            {
                CaptureCurrentDevice(e);
            }
        }

        private void ReleaseCurrentDevice()
        {
            if (currentDevice != null)
            {
                var oldDevice = currentDevice;
                // The field is cleared before ReleaseTouchCapture, so the LostTouchCapture raised
                // by that release sees null and does not capture again.
                currentDevice = null;

                ReleaseTouchCapture(oldDevice);
            }
        }

        private void CaptureCurrentDevice(TouchEventArgs e)
        {
            // currentDevice is set only when the capture succeeds.
            if (CaptureTouch(e.TouchDevice))
            {
                currentDevice = e.TouchDevice;
            }
        }

        public event RoutedEventHandler Clicked;

        public UtilButtonControl()
        {
            InitializeComponent();
        }

        public UtilButtonControl(UtilButtonControlContext data)
        {
            // The context is assigned before InitializeComponent, so bindings resolve against it
            // as the XAML is built.
            _datacontext = data;
            DataContext = _datacontext;

            InitializeComponent();
            Loaded += new RoutedEventHandler(OnLoaded);
        }

        public void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Skins other than these two keep the style defined in the XAML.
            if (SkinType.SKIN_BUSINESS == _datacontext.dashboard.Skin)
            {
                UtilButton.Style = (Style)Resources["UtilButtonStyleBussiness"];
            }
            else if (SkinType.SKIN_FIELD == _datacontext.dashboard.Skin)
            {
                UtilButton.Style = (Style)Resources["UtilButtonStyleField"];
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The inner button is passed on as sender, not this control.
            if (Clicked != null)
                Clicked(sender, e);
        }

        private UtilButtonControlContext _datacontext;
    }
}
