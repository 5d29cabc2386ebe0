/*
 * Turns the installer's command-line arguments into the run mode at startup. A single pass over
 * the arguments sets one flag per switch, and /i arms xFlagSet so that the next argument is read
 * as an XML file path. After the loop, a chain of checks maps the exact flag combination to
 * AppSettings.CommonSettings.InstallType and, for an XML install, stores the path.
 */
using System.IO;
using System.Linq;
using System.Windows;

namespace DashboardInstaller
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            bool silentInstall = false;
            bool guiModify = false;
            bool uninstall = false;

            // Set only by /s, /m, /r or an accepted XML path. If it stays false (no arguments,
            // only /e, or /i followed by a missing file), InstallType keeps its existing value.
            bool flagsSet = false;
            
            // xFlagSet means the previous argument was /i, so the next argument is taken as a
            // path. iFlagSet means such a path was accepted.
            bool iFlagSet = false;
            bool xFlagSet = false;
            string strPath = "";          //コマンドライン引数でこの文字列を置き換える

            foreach (string str in e.Args)
            {
                switch (str)
                {
                    //silent_install
                    case "/s":
                        flagsSet = true;
                        // Clearing xFlagSet cancels a pending /i. With "/i /s a.xml", a.xml falls
                        // through as an unrecognised argument instead of being read as a path.
                        xFlagSet = false;

                        silentInstall = true;
                        break;

                    //modify (= install) from Dashboard
                    case "/m":
                        flagsSet = true;
                        xFlagSet = false;

                        guiModify = true;
                        break;

                    //uninstall from Dashboard
                    case "/r":
                        flagsSet = true;
                        xFlagSet = false;

                        uninstall = true;
                        break;

                    //xml_install
                    case "/i":
                        xFlagSet = true;
                        // A repeated /i drops the accepted path, but strPath and flagsSet stay
                        // set. "/i a.xml /i" therefore ends with no mode flags and selects _PARAM.
                        iFlagSet = false;
                        break;

                    //Export xml_data
                    case "/e":
                        xFlagSet = false;
                        AppSettings.CommonSettings.ExportButtonEnable = true;
                        break;

                    //others-上記以外も出てきた時はfileNameにstring型として値を入れる
                    default:
                        if (xFlagSet)
                        {
                            xFlagSet = false;

                            // A path that does not exist is ignored and still uses up the pending
                            // /i.
                            if (File.Exists(str))
                            {
                                flagsSet = true;
                                strPath = str;
                                iFlagSet = true;
                            }
                        }

                        break;
                }
            }

            if (flagsSet)
            {
                // Each check needs one exact combination of flags. Other mixes, such as /s with /m
                // or /m with /r, match none of them and set no type.
                if (!silentInstall && !guiModify && !uninstall && !iFlagSet)
                {
                    //Dashboard New
                    AppSettings.CommonSettings.InstallType = AppSettings.INSTALL_TYPE._PARAM;
                }
                if (!silentInstall && guiModify && !uninstall && !iFlagSet)
                {
                    //Dashboard Modify(Install)
                    AppSettings.CommonSettings.InstallType = AppSettings.INSTALL_TYPE.GUI_MODIFY;
                }
                if (!silentInstall && !guiModify && uninstall && !iFlagSet)
                {
                    //Dashboard Uninstall
                    AppSettings.CommonSettings.InstallType = AppSettings.INSTALL_TYPE.GUI_UNINSTALL;
                }
                if (silentInstall && !guiModify && !uninstall && !iFlagSet)
                {
                    //silent installation
                    AppSettings.CommonSettings.InstallType = AppSettings.INSTALL_TYPE.SILENT_INSTALL;
                }
                if (silentInstall && !guiModify && uninstall && !iFlagSet)
                {
                    //Silent Uninstall
                    AppSettings.CommonSettings.InstallType = AppSettings.INSTALL_TYPE.SILENT_UNINSTALL;
                }
                // This check runs last, so "/s /i a.xml" ends as XML_INSTALL. Adding /r blocks it
                // and every check above it.
                if (!uninstall && iFlagSet)
                {
                    //silent installation by XML file or GUI
                    AppSettings.InstallSettings.XMLPath = strPath;
                    AppSettings.CommonSettings.InstallType = AppSettings.INSTALL_TYPE.XML_INSTALL;
                }
            }
        }
    }
}
