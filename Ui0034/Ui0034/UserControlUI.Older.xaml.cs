/*
 * WPF panel that shows one launcher button for each app entry found in XML files next to this
 * assembly. The constructor takes the dashboard data context as its binding source and loads the
 * entries through XmlUtilData. It wraps each entry in a UtilButtonControl whose click starts the
 * app through UtilButtonClickHandler, and it marks itself loaded only when at least one button
 * exists. The shell's stock shield icon is fetched once and shown on entries that need
 * administrator rights. The grid's column count follows the primary screen's orientation and is
 * recomputed on load and on display changes.
 */
using System;
using System.Runtime.InteropServices;
using Dashboard;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Reflection;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace Ui0034
{
    /// <summary>
    /// UserControlUI.xaml の相互作用ロジック
    /// </summary>
    public partial class UserControlUI : System.Windows.Controls.UserControl
    {
        private event SettingChangedEventHandler _SettingChangedEvent;
        private bool _bloaded = false;
        private ICommonControl _CommonCtrl = null;

        public bool LoadedSuccess
        {
            get { return _bloaded; }
        }

        public UserControlUI(ICommonControl aCommonCtrl)
        {
            InitializeComponent();

            // With a null context the panel stays empty and LoadedSuccess remains false.
            if (null == aCommonCtrl)
            {
                return;
            }
            _CommonCtrl = aCommonCtrl;

            DataContext = _CommonCtrl.GetDashboardDataContext();

            RestoreDefault();

            // create buttons
            List<UtilButtonControl> buttons = ParseXmlUtilData();
            foreach (var button in buttons)
            {
                ButtonFrame.Children.Add(button);
            }

            // event hander
            SystemEvents.DisplaySettingsChanged += new EventHandler(OnDisplayChanged);
            // Layout is not computed here; it waits for Loaded, after the buttons have been added,
            // and is redone whenever display settings change.
            this.Loaded += new RoutedEventHandler(this.OnLoaded);

            // A panel with no buttons reports itself as not loaded, and PluginDLL then does not
            // expose it as its panel.
            if (0 < buttons.Count)
            {
                _bloaded = true;
            }
        }

        /// <summary>
        /// Display changes such as a rotation can swap screen width and height, which changes the
        /// column count.
        /// </summary>
        public void OnDisplayChanged(object sender, EventArgs e)
        {
            UpdateButtonLayout();
        }

        public void OnLoaded(object sender, RoutedEventArgs e)
        {
            UpdateButtonLayout();
        }

        /// <summary>
        /// P/Invoke declarations used to fetch the shell's stock shield icon and to free its handle
        /// afterwards.
        /// </summary>
        public class NativeMethod
        {
            [DllImport("shell32.dll", SetLastError = false, CharSet = CharSet.Unicode)]
            public static extern void SHGetStockIconInfo(uint siid, uint uFlags, ref SHSTOCKICONINFO sii);

            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            public struct SHSTOCKICONINFO
            {
                /// <summary>
                /// The caller must fill cbSize with the structure's marshaled size before the call;
                /// here it comes from Marshal.SizeOf.
                /// </summary>
                public int cbSize;
                public IntPtr hIcon;
                public int iSysImageIndex;
                public int iIcon;
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)] // MAX_PATH
                public string szPath;
            }

            public const uint SIID_SHIELD = 77;
            public const uint SHGSI_ICON = 0x000000100;
            public const uint SHGSI_SMALLICON = 0x000000001;

            [DllImport("user32.dll")]
            public static extern bool DestroyIcon(IntPtr hIcon);
        }

        private List<UtilButtonControl> ParseXmlUtilData()
        {
            // get shield icon
            System.Windows.Media.ImageSource shieldBitmap = null;
            NativeMethod.SHSTOCKICONINFO sii = new NativeMethod.SHSTOCKICONINFO();
            sii.cbSize = Marshal.SizeOf(sii);
            // Only SHGSI_ICON is passed, not SHGSI_SMALLICON, so hIcon receives the default-size
            // shield icon.
            NativeMethod.SHGetStockIconInfo(NativeMethod.SIID_SHIELD, NativeMethod.SHGSI_ICON, ref sii);
            // If no icon handle comes back, shieldBitmap stays null and admin buttons show no
            // shield.
            if (IntPtr.Zero != sii.hIcon)
            {
                Icon icon = Icon.FromHandle(sii.hIcon);
                try
                {
                    // A conversion failure is swallowed and leaves shieldBitmap null.
                    shieldBitmap = Imaging.CreateBitmapSourceFromHIcon(icon.Handle, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                }
                catch (Exception) { }
                // The shell hands over the icon; the bitmap above is a copy of it.
                NativeMethod.DestroyIcon(sii.hIcon);
            }

            List<UtilButtonControl> buttons = new List<UtilButtonControl>();
            try
            {
                XmlUtilData data = new XmlUtilData();
                // The XML files are searched in the folder that holds the executing assembly's
                // file.
                data.LoadData(Assembly.GetExecutingAssembly().Location);

                // Entries arrive sorted by Priority, so button order follows it; an entry that
                // throws while its button is built is skipped, and the remaining entries still
                // appear.
                data._appsInfo.ForEach(x =>
                {
                    try
                    {
                        // create controller
                        UtilButtonControl.UtilButtonControlContext context = new UtilButtonControl.UtilButtonControlContext();
                        context.dashboard = _CommonCtrl.GetDashboardDataContext();
                        // Source is the image path for the current skin, and it is null when the
                        // entry has no image of that type.
                        context.local.Source = x.GetImage(context.dashboard.Skin);
                        if (x.Administrator)
                        {
                            context.local.ShieldSource = shieldBitmap;
                        }
                        context.local.ImgList = new List<System.Windows.Media.ImageSource>();
                        // ImgList gets one image per SkinType value, in enum order; any exception
                        // here, such as a null path for some skin, drops the whole entry.
                        foreach (var skin in Enum.GetValues(typeof(SkinType)))
                        {
                            context.local.ImgList.Add(new BitmapImage(new Uri(x.GetImage((SkinType)skin), UriKind.RelativeOrAbsolute)));
                        }
                        // The title follows the resource language and falls back to the entry's
                        // untagged title (see GetTitle).
                        context.local.Title = x.GetTitle(Properties.Resources.lang);
                        UtilButtonControl button = new UtilButtonControl(context);
                        // Each button gets its own handler instance, which holds that entry's
                        // file, parameters and elevation flag.
                        UtilButtonClickHandler handler = new UtilButtonClickHandler(x.ExecuteFile, x.ExecuteParams, x.Administrator);
                        button.Clicked += new RoutedEventHandler(handler.OnClick);
                        buttons.Add(button);
                    }
                    catch
                    {
                    }
                });
            }
            catch
            {
            }
            // Buttons built before a failure are still returned; an empty list means no entry
            // produced a button.
            return buttons;
        }

        /// <summary>
        /// This replaces the stored delegate instead of combining it; PluginDLL passes the full
        /// combined delegate every time.
        /// </summary>
        public void SetSettingChangedEvent(SettingChangedEventHandler aSettingChangedEvent)
        {
            _SettingChangedEvent = aSettingChangedEvent;
        }

        public bool RestoreDefault()
        {
            return true;
        }

        public bool IsDefault()
        {
            return false;
        }

        /// <summary>
        /// Both check-box handlers raise the setting-changed delegate with this control as sender,
        /// and raise nothing when no delegate is set.
        /// </summary>
        private void ChkBox_Custom_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (null != _SettingChangedEvent)
            {
                _SettingChangedEvent(this, e);
            }
        }

        private void ChkBox_Custom_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (null != _SettingChangedEvent)
            {
                _SettingChangedEvent(this, e);
            }
        }

        private void UpdateButtonLayout()
        {
            // A landscape primary screen (width greater than height) uses 3 columns; a square or
            // portrait screen uses 2.
            if (SystemParameters.PrimaryScreenWidth > SystemParameters.PrimaryScreenHeight)
            { ButtonFrame.Columns = 3; }
            else
            { ButtonFrame.Columns = 2; }
            // Rows are rounded up. For example, 7 buttons on a landscape screen give 7 / 3 = 2
            // rows, and the remainder of 1 adds a third; portrait gives 2 columns and 4 rows.
            ButtonFrame.Rows = ButtonFrame.Children.Count / ButtonFrame.Columns;
            if (0 < ButtonFrame.Children.Count % ButtonFrame.Columns)
                ButtonFrame.Rows++;
        }

        public bool ImportSettings(object targetResource)
        {
            return false;
        }

        public bool ExportSettings(object targetResource)
        {
            return false;
        }
    }
}
