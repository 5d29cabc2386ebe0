using System.Windows;
using System.Windows.Controls;

namespace Ui0048
{
    /// <summary>
    /// The Dock and Display touch disable options. The check boxes follow DisableTouchViewModel
    /// both ways, and every change of a box raises its event with the new checked state, whether
    /// the user clicked it or the view model changed (a restore of the defaults reaches the
    /// library this way, as a mode restore does through the selectors' Checked event).
    /// </summary>
    public partial class TouchDisableControl : UserControl
    {
        public TouchDisableControl()
        {
            InitializeComponent();
        }

        private void OnDockChanged(object sender, RoutedEventArgs e)
        {
            if (DockSettingChangedEvent != null)
            {
                DockSettingChangedEvent(checkDisableWithDock.IsChecked == true);
            }
        }

        private void OnDisplayChanged(object sender, RoutedEventArgs e)
        {
            if (DisplaySettingChangedEvent != null)
            {
                DisplaySettingChangedEvent(checkDisableWithDisplay.IsChecked == true);
            }
        }

        public delegate void DisableSettingChangedEventHandler(bool enable);
        public event DisableSettingChangedEventHandler DockSettingChangedEvent;
        public event DisableSettingChangedEventHandler DisplaySettingChangedEvent;
    }
}
