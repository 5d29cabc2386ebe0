/*
 * Decides, from the installed state of the first child of the shared UiItemTree and the requested
 * InstallType, whether to show the install-option choice, pass through it unseen, or close at
 * once. The constructor enables the radio buttons that suit the state, then shows itself or hides
 * and calls Button_Click directly. Each radio handler writes its choice into
 * AppSettings.CommonSettings.InstallType. Button_Click compacts the tree, opens
 * SelectFeatureWindow at the same Top and Left, and closes this window.
 */
using DashboardInstaller.Common;
using DashboardInstaller.Properties;
using System;

using System.Windows;
using System.Windows.Controls;

namespace DashboardInstaller
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Opens at top, left. The next window gets (Top, Left) in that same order.
        /// </summary>
        public MainWindow(double top, double left)
        {
            // Must run first, since the named controls used below exist only once the XAML is
            // loaded.
            InitializeComponent();

            Top  = top;
            Left = left;

            // Puts the window's Title into the resource's format string.
            txtTitle.Content = String.Format(Properties.Resources.IDC_TEXT_CHANGE_INSTALL_OPTION, Title);

            // Children[0] is read with no count check, so the tree must have at least one child.
            // Installed allows only Modify or Uninstall, and not installed allows only Custom. Any
            // other state closes the window, so only these two states reach the code below.
            switch (AppSettings.CommonSettings.UiItemTree.Children[0].UiItemInstalled)
            {
                case AppSettings.Node.UIITEM_INSTALLED.UIITEM_INSTALLED:
                    radioButton_Install.IsEnabled   = false;
                    radioButton_Custom.IsEnabled    = false;
                    radioButton_Modify.IsEnabled    = true;
                    radioButton_Uninstall.IsEnabled = true;
                    break;

                case AppSettings.Node.UIITEM_INSTALLED.UIITEM_NOTINSTALLED:
                    radioButton_Install.IsEnabled   = false;
                    radioButton_Custom.IsEnabled    = true;
                    radioButton_Modify.IsEnabled    = false;
                    radioButton_Uninstall.IsEnabled = false;
                    break;

                default:
                    Close();
                    // Without this return the rest of the constructor would run on a window
                    // already closed.
                    return;
            }

            //////////////////////////////////////////////////////////////////////////
            //show or skip. if Hide/Close, true
            bool      bInstalled = (AppSettings.CommonSettings.UiItemTree.Children[0].UiItemInstalled == AppSettings.Node.UIITEM_INSTALLED.UIITEM_INSTALLED);

            
            //Install Type
            bool      bShow = false;
            // Starting as skip means any type the switch does not handle closes the window.
            bool      bSkip = true;
            switch (AppSettings.CommonSettings.InstallType)
            {
                case AppSettings.INSTALL_TYPE.AUTO:
                    // Only the two states let through by the first switch get here, so one branch
                    // always matches.
                    switch (AppSettings.CommonSettings.UiItemTree.Children[0].UiItemInstalled)
                    {
                        case AppSettings.Node.UIITEM_INSTALLED.UIITEM_INSTALLED:
                            bShow = true;
                            bSkip = false;

                            // Checking a radio button raises its Checked event, so if the handlers
                            // below are attached, InstallType is overwritten here with that
                            // button's type.
                            radioButton_Modify.IsChecked = true;
                            break;

                        case AppSettings.Node.UIITEM_INSTALLED.UIITEM_NOTINSTALLED:
                            bShow = false;
                            bSkip = false;

                            radioButton_Custom.IsChecked = true;
                            break;
                    }
                    break;

                // Install-type cases skip when the item is already installed, while modify and
                // uninstall cases skip when it is not. For example, GUI_MODIFY with bInstalled
                // false gives bSkip true, and the window closes.
                case AppSettings.INSTALL_TYPE.GUI_CUSTOM_INSTALL:
                    bShow = false;
                    bSkip = bInstalled;
                    break;

                case AppSettings.INSTALL_TYPE.GUI_MODIFY:
                    bShow = true;
                    bSkip = !bInstalled;

                    radioButton_Modify.IsChecked = true;
                    break;

                case AppSettings.INSTALL_TYPE.GUI_UNINSTALL:
                    bShow = true;
                    bSkip = !bInstalled;

                    radioButton_Uninstall.IsChecked = true;
                    break;


                case AppSettings.INSTALL_TYPE.SILENT_INSTALL:
                    bShow = false;
                    bSkip = bInstalled;
                    break;

                case AppSettings.INSTALL_TYPE.SILENT_UNINSTALL:
                    bShow = false;
                    bSkip = !bInstalled;
                    break;


                case AppSettings.INSTALL_TYPE.XML_INSTALL:
                case AppSettings.INSTALL_TYPE.XML_MODIFY:
                    bShow = false;
                    bSkip = false;

                    // Both XML types are reset from the real state: XML_INSTALL on an installed
                    // item becomes XML_MODIFY, and XML_MODIFY on an uninstalled one becomes
                    // XML_INSTALL.
                    AppSettings.CommonSettings.InstallType
                        = (bInstalled) ? AppSettings.INSTALL_TYPE.XML_MODIFY : AppSettings.INSTALL_TYPE.XML_INSTALL;
                    break;

                default:
                    bShow = false;
                    bSkip = true;
                    break;
            }

            // Closing here ends this step without opening SelectFeatureWindow.
            if(bSkip)
            {
                Close();
                return;
            }

            if(bShow)
            {
                Show();
                Activate();
            }
            else
            {
                Hide();
                // Null arguments are fine because Button_Click reads neither, so feature selection
                // follows without any user input.
                Button_Click(null, null);
            }
        }


        private void radioButton_Install_Checked(object sender, RoutedEventArgs e)
        {
            AppSettings.CommonSettings.InstallType = AppSettings.INSTALL_TYPE._PARAM;
        }

        private void radioButton_Custom_Checked(object sender, RoutedEventArgs e)
        {
            AppSettings.CommonSettings.InstallType = AppSettings.INSTALL_TYPE.GUI_CUSTOM_INSTALL;
        }

        private void radioButton_Modify_Checked(object sender, RoutedEventArgs e)
        {
            AppSettings.CommonSettings.InstallType = AppSettings.INSTALL_TYPE.GUI_MODIFY;
        }

        private void radioButton_Uninstall_Checked(object sender, RoutedEventArgs e)
        {
            AppSettings.CommonSettings.InstallType = AppSettings.INSTALL_TYPE.GUI_UNINSTALL;
        }


        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Compacts the shared tree before SelectFeatureWindow is constructed.
            AppSettings.CommonSettings.UiItemTree.Compact();

            // Passes this window's Top and Left, so the next window opens at the same spot.
            SelectFeatureWindow subWindow = new SelectFeatureWindow(Top, Left);
            Close();
        }
    }
}
