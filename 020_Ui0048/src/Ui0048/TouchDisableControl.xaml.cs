using System.Windows;
using System.Windows.Controls;

namespace Ui0048
{
    /// <summary>
    /// The Dock and Display touch disable options. The check boxes follow DisableTouchViewModel,
    /// and only a click by the user raises the events, with the new checked state.
    /// </summary>
    public partial class TouchDisableControl : UserControl
    {
        public TouchDisableControl()
        {
            InitializeComponent();
        }

        private void OnDockClick(object sender, RoutedEventArgs e)
        {
            if (DockSettingChangedEvent != null)
            {
                DockSettingChangedEvent(checkDisableWithDock.IsChecked == true);
            }
        }

        private void OnDisplayClick(object sender, RoutedEventArgs e)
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
