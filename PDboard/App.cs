/*
 * Decides at startup whether this process may run, using named single-instance guards whose set
 * depends on elevation and the /AdminMode switch, then opens the top page. Command-line switches
 * are parsed first into the public mode flags, which are passed on to TopPage. An elevated start
 * can ask an existing instance to close. A start that loses a guard sends an application-defined
 * message and exits instead. The guards are kept in fields so that OnExit can release them.
 */
using System;
using System.Windows;
using System.Threading;
using System.Windows.Threading;
using Dashboard.Common;

namespace Dashboard
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Standard Windows message numbers: WM_CLOSE asks a window to close, and numbers from
        /// WM_APP upward are free for application-defined messages.
        /// </summary>
        private const uint WM_CLOSE = 0x0010;
        internal const uint WM_APP = 0x8000;

        // 2重起動防止
        private MultipleInstancePreventer preventer;
        /// <summary>
        /// Each guard is tied to one fixed name, and a false result from its Prevent or
        /// PreventAndRelease call is treated as that name being held elsewhere.
        /// </summary>
        private MultipleInstancePreventer preventerAdmin;
        private MultipleInstancePreventer preventerAdminMode;

        public const string DEBUG_MODE = "/DebugMode";
        public const string ADMIN_MODE = "/AdminMode";
        public const string RESTORE_DEFAULT_MODE = "/RestoreDefault:";
        public string RestoreDefaultTarget = "";

        bool bRunAsAdmin;
        /// <summary>
        /// AdminMode is only honoured when the process is elevated.
        /// </summary>
        public bool AdminMode, DebugMode, RestoreDefaultMode;

        private void OnStartup(object sender, StartupEventArgs e)
        {
            new Dashboard.Common.ForegroundWindow();

            bool ret = false;

            bRunAsAdmin = CheckAdmin.IsRunAsAdmin();

            bool displayRunningMessage = false;

            foreach (string arg in e.Args)
            {
                if (arg == DEBUG_MODE) DebugMode = true;
                if ((arg.IndexOf(RESTORE_DEFAULT_MODE)) == 0)
                {
                    RestoreDefaultTarget = arg.Substring(RESTORE_DEFAULT_MODE.Length);
                    if (RestoreDefaultTarget != "")
                    {
                        // Only ALL or a six-character target starting with Ui enables the mode.
                        // For example, /RestoreDefault:Ui0001 gives target Ui0001 of length 6,
                        // while Ui01 is kept as the target but does not set the flag.
                        if (RestoreDefaultTarget == "ALL" ||
                            (RestoreDefaultTarget.IndexOf("Ui") == 0 &&
                            RestoreDefaultTarget.Length == 6))
                        {
                            RestoreDefaultMode = true;
                        }
                    }
                }
            }

            if (bRunAsAdmin)
            {
                // /AdminMode is read only here, so a non-elevated process never enters admin mode.
                foreach (string arg in e.Args)
                {
                    if (arg == ADMIN_MODE) AdminMode = true;
                }

                // Admin Mode running
                if (AdminMode)
                {
                    // Normal Mode Run...
                    preventer = new MultipleInstancePreventer("LorvolinDashboard");
                    ret = preventer.PreventAndRelease();

                    if (!ret)
                    {
                        displayRunningMessage = true;
                    }

                    // Admin Mode Run...
                    preventerAdmin = new MultipleInstancePreventer("LorvolinDashboardAdmin");
                    ret = preventerAdmin.PreventAndRelease();
                    if (!ret)
                    {
                        displayRunningMessage = true;
                    }

                    // Admin Mode Run... Just Running flag...
                    preventerAdminMode = new MultipleInstancePreventer("LorvolinDashboardAdminMode");
                    // In admin mode, this third guard's result alone decides whether startup
                    // continues.
                    ret = preventerAdminMode.Prevent();
                }
                else
                {
                    // Normal Mode Run...
                    preventer = new MultipleInstancePreventer("LorvolinDashboard");
                    ret = preventer.PreventAndRelease();

                    if (!ret)
                    {
                        displayRunningMessage = true;
                    }

                    // Admin Mode Run...
                    preventerAdmin = new MultipleInstancePreventer("LorvolinDashboardAdmin");
                    // Elevated without /AdminMode: the admin-mode guard is checked only if this
                    // one succeeds.
                    ret = preventerAdmin.Prevent();

                    if (ret)
                    {
                        preventerAdminMode = new MultipleInstancePreventer("LorvolinDashboardAdminMode");
                        ret = preventerAdminMode.PreventAndRelease();
                    }
                }
            }
            else
            {
                // Restoring defaults needs elevation, so a non-elevated request ends here after
                // the message.
                if (RestoreDefaultMode)
                {
                    MessageBox.Show(
                        Dashboard.Properties.Resources.ERROR_RESTORE_DEFAULT,
                        Dashboard.Properties.Resources.APP_NAME,
                        MessageBoxButton.OK,
                        MessageBoxImage.Information);
                    Environment.Exit(0);
                }

                // Normal Mode Run...
                preventer = new MultipleInstancePreventer("LorvolinDashboard");
                // Each later check runs only while every earlier one succeeded, and the first
                // false carries on to the exit path below.
                ret = preventer.Prevent();

                if (ret)
                {
                    // Admin Mode Run... Just Running flag...
                    preventerAdminMode = new MultipleInstancePreventer("LorvolinDashboardAdminMode");
                    ret = preventerAdminMode.PreventAndRelease();
                }

                if (ret)
                {
                    // Admin Mode Run...
                    preventerAdmin = new MultipleInstancePreventer("LorvolinDashboardAdmin");
                    ret = preventerAdmin.PreventAndRelease();
                }
            }

            if (displayRunningMessage)
            {
                // Ask the running instance to close and wait for it
                MessageSendMySelf closeMessage = new MessageSendMySelf();
                // Sends WM_CLOSE while SendMessage keeps returning true, at most ten times. After
                // the tenth true result this process exits, having slept 500 ms nine times, about
                // 4.5 seconds.
                int retryCount = 10;
                while (closeMessage.SendMessage(WM_CLOSE))
                {
                    retryCount--;
                    if (retryCount <= 0)
                    {
                        Environment.Exit(0);
                        return;
                    }
                    Thread.Sleep(500);
                }
            }

            // ret holds the result of the last guard call made in the branch taken above.
            if (!ret)
            {
                if (!RestoreDefaultMode)
                {
                    MessageSendMySelf sendMessage = new MessageSendMySelf();
                    sendMessage.SendMessage(WM_APP + 10);
                }
                else
                {
                    System.Windows.MessageBox.Show(
                        Dashboard.Properties.Resources.ERROR_RESTORE_DEFAULT2,
                        Dashboard.Properties.Resources.APP_NAME,
                        MessageBoxButton.OK,
                        MessageBoxImage.Information);
                }

                Environment.Exit(0);
            }

            // 最上位ページ生成
            TopPage topPage = new TopPage(AdminMode, DebugMode, RestoreDefaultMode, RestoreDefaultTarget);
            topPage.Show();
        }

        private void OnExit(object sender, ExitEventArgs e)
        {
            // The null checks cover branches that never created a given guard.
            if (preventer != null) preventer.Release();
            if (preventerAdmin != null) preventerAdmin.Release();
        }
    }
}
