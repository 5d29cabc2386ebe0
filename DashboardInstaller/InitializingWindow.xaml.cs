using System;
using System.Windows;

namespace DashboardInstaller
{
    /// <summary>
    /// Interaction logic for InitializingWindow.xaml
    /// </summary>
    public partial class InitializingWindow : Window
    {
        public InitializingWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads the item tree beside the setup once the text is on screen, then hands over to
        /// MainWindow, which shows, hides or closes itself.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (!AppSettings.CommonSettings.UiItemTree.Load(AppDomain.CurrentDomain.BaseDirectory, AppSettings.InstalledFolder()))
            {
                MessageBox.Show(this, Properties.Resources.IDC_ERROR_LOAD_FAILED, Title, MessageBoxButton.OK, MessageBoxImage.Error);
                Close();
                return;
            }

            // MainWindow is created before this one closes, as MainWindow does with the next window.
            MainWindow mainWindow = new MainWindow(Top, Left);
            Close();
        }
    }
}
