/*
 * Click handler that launches one configured app with its parameters. When elevation is required
 * it goes through the shell with the runas verb; otherwise it uses a plain Process.Start. It shows
 * an error message box when the start fails.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Dashboard;
using System.Diagnostics;

namespace Ui0034
{
    class UtilButtonClickHandler
    {
        public string FileName { get; private set; }
        public string Parameter { get; private set; }
        public bool AdministratorPrivilege { get; private set; }

        public UtilButtonClickHandler(string file, string param, bool adminPrivilege)
        {
            FileName = file;
            Parameter = param;
            AdministratorPrivilege = adminPrivilege;
        }

        public void OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (AdministratorPrivilege)
                {
                    // The runas verb only takes effect with UseShellExecute, so that flag is set
                    // explicitly; the working directory is the process's current directory at the
                    // time of the click.
                    var psi = new ProcessStartInfo();
                    psi.UseShellExecute = true;
                    psi.WorkingDirectory = Environment.CurrentDirectory;
                    psi.FileName = FileName;
                    psi.Verb = "runas";
                    psi.Arguments = Parameter;
                    Process.Start(psi);
                }
                else
                {
                    Process.Start(FileName, Parameter);
                }
            }
            catch (Exception)
            {
                // Every launch failure ends here, including a declined elevation prompt, which
                // makes Process.Start throw.
                MessageBox.Show(Dashboard.Properties.Resources.ERROR_APP_LAUNCH_FAILED, Dashboard.Properties.Resources.APP_NAME, MessageBoxButton.OK);
            }
        }
    }
}
