/*
 * Shows one selectable mode as a radio-button tile with a title, detail text and a skin-dependent
 * icon. The host sets Mode and the SupportMode bitmask, then calls IsSupportMode to hide
 * unsupported tiles and IsEnableMode to check the tile whose mode is current. A checked radio
 * button is passed on to the host through the Clicked delegate.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Dashboard;

namespace Ui0014
{
    /// <summary>
    /// ModeSelectorControl.xaml の相互作用ロジック
    /// </summary>
    public partial class ModeSelectorControl : UserControl
    {
        public uint Mode { get; set; }
        public uint SupportMode { get; set; }
        public string ConfirmMsg { get; set; }

        public string Title
        {
            set { labelMode.Content = value; }
            get { return labelMode.Content.ToString(); }
        }
        public string Detail
        {
            set { textDetile.Text = value; }
            get { return textDetile.Text.ToString(); }
        }
        public string ImgFile
        {
            set { setSkinImageList(ref imgIcon, value); }
            get { return imgIcon.Source.ToString(); }
        }
        public System.Nullable<Boolean> IsChecked
        {
            get { return radioBtn.IsChecked; }
            set { radioBtn.IsChecked = value; }
        }
        public RoutedEventHandler Clicked;

        public ModeSelectorControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Checks the radio button exactly when the argument equals this tile's Mode, unchecks it
        /// otherwise, and returns the resulting state.
        /// </summary>
        public System.Nullable<Boolean> IsEnableMode(uint mode)
        {
            if (Mode == mode) radioBtn.IsChecked = true;
            else radioBtn.IsChecked = false;
            return radioBtn.IsChecked;
        }
        public Boolean IsSupportMode(uint mode)
        {
            // Bitwise test: with SupportMode 6 and mode 1, 6 & 1 is 0, so the tile collapses. This
            // method never makes a hidden tile visible again.
            if ((SupportMode & mode) == 0)
            {
                this.Visibility = System.Windows.Visibility.Collapsed;
                return false;
            }
            return true;
        }
        private void setSkinImageList(ref ImagePerSkin imgCtrl, string imageFileName)
        {
            ImageSourceConverter isc = new ImageSourceConverter();
            // Takes the first dot-separated segment of the type's full name, so
            // "Ui0014.ModeSelectorControl" gives "Ui0014" for the pack URI.
            String asmname = this.GetType().ToString().Split('.')[0];
            List<ImageSource> list = new List<ImageSource>();
            list.Add((ImageSource)isc.ConvertFromString
                (String.Format("pack://application:,,,/{0};component/Images/Business/{1}",
                    asmname, imageFileName)));
            list.Add((ImageSource)isc.ConvertFromString
                (String.Format("pack://application:,,,/{0};component/Images/Field/{1}",
                    asmname, imageFileName)));
            // Index 0 holds the Business image and index 1 the Field image, in that order.
            imgCtrl.ImageList = list;
            DashboardDateContext dc = this.DataContext as DashboardDateContext;
            // The skin value indexes that list, so the icon is only chosen when a
            // DashboardDateContext is already the DataContext.
            if (dc != null) imgCtrl.Source = list[(int)dc.Skin];
        }

        private void radioBtn_Checked(object sender, RoutedEventArgs e)
        {
            // Hosts that never assign Clicked get no notification.
            if (Clicked != null)
            {
                Clicked(this, e);
            }
        }
    }    
}
