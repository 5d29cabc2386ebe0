/*
 * Shows the item tree as check boxes and runs the bundled setup.exe elevated, either with the
 * chosen UI items or with the uninstall switches. The constructor reads the install type from
 * AppSettings, sets the shared UiItemTree's selection to match, builds one box per node and then
 * waits for Next or starts RunSetup itself. Each box carries its Node in Tag, so clicks change
 * that tree, and RunSetup and the export button read it. ShowResult ends a run and turns Next into
 * a Finish button that closes the window.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace DashboardInstaller
{
    /// <summary>
    /// Interaction logic for SelectFeatureWindow.xaml
    /// </summary>
    public partial class SelectFeatureWindow : Window
    {
        /// <summary>
        /// Set by ShowResult; from then on Next closes the window instead of running setup a second
        /// time.
        /// </summary>
        private bool bFinished = false;

        /// <summary>
        /// Opens at top, left, as MainWindow does. Custom install and modify wait for
        /// Next; the other types run setup at once, the silent ones without showing the window.
        /// </summary>
        public SelectFeatureWindow(double top, double left)
        {
            InitializeComponent();

            Top  = top;
            Left = left;

            txtTitle.Content = String.Format(Properties.Resources.IDC_TEXT_INSTALL_OPTION, Title);
            btnExport.Visibility = AppSettings.CommonSettings.ExportButtonEnable ? Visibility.Visible : Visibility.Collapsed;

            AppSettings.Node tree = AppSettings.CommonSettings.UiItemTree;
            bool bAsk  = false;
            bool bShow = true;
            bool bLoaded = true;
            // Modify starts from what is installed, the XML types from the saved file and the rest
            // from all items; only the bAsk types leave the tree editable and wait for Next.
            switch (AppSettings.CommonSettings.InstallType)
            {
                case AppSettings.INSTALL_TYPE.GUI_MODIFY:
                    tree.SelectInstalled();
                    bAsk = true;
                    break;

                case AppSettings.INSTALL_TYPE.GUI_UNINSTALL:
                    tree.Select(true);
                    break;

                case AppSettings.INSTALL_TYPE.SILENT_INSTALL:
                case AppSettings.INSTALL_TYPE.SILENT_UNINSTALL:
                    tree.Select(true);
                    bShow = false;
                    break;

                case AppSettings.INSTALL_TYPE.XML_INSTALL:
                case AppSettings.INSTALL_TYPE.XML_MODIFY:
                    // A missing or unreadable file leaves bLoaded false, so the window shows the
                    // failure result instead of running setup.
                    try
                    {
                        tree.LoadSelection(AppSettings.InstallSettings.XMLPath);
                    }
                    catch (Exception /*e*/)
                    {
                        bLoaded = false;
                    }
                    break;

                // Custom install and any type not listed above: everything checked, left for the
                // user to change.
                default:
                    tree.Select(true);
                    bAsk = true;
                    break;
            }

            // The boxes are built only after the selection is set, because each takes its first
            // state from node.Selected.
            foreach (AppSettings.Node node in tree.Children)
            {
                AddTreeItem(treeFeatures.Items, node);
            }
            treeFeatures.IsEnabled = bAsk;

            // Showing before RunSetup matters: RunSetup closes a window that is not visible
            // without showing a result, which only the silent types want.
            if (bShow)
            {
                Show();
                Activate();
            }

            if (!bLoaded)
            {
                ShowResult(false);
            }
            else if (!bAsk)
            {
                RunSetup();
            }
        }

        private void AddTreeItem(ItemCollection items, AppSettings.Node node)
        {
            // The Node in Tag ties the box back to the tree for CheckBox_Click and RefreshChecks.
            CheckBox checkBox = new CheckBox();
            checkBox.Content   = node.Name;
            checkBox.IsChecked = node.Selected;
            checkBox.Tag       = node;
            checkBox.Click    += CheckBox_Click;

            TreeViewItem item = new TreeViewItem();
            item.Header     = checkBox;
            item.IsExpanded = true;
            items.Add(item);

            foreach (AppSettings.Node child in node.Children)
            {
                AddTreeItem(item.Items, child);
            }
        }

        // A main or sub item's box checks or clears everything under it.
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = (CheckBox)sender;
            ((AppSettings.Node)checkBox.Tag).Select(checkBox.IsChecked == true);
            // Select changes only the clicked node and its descendants, so every box is rewritten
            // from the tree; boxes above the clicked one keep their state.
            RefreshChecks(treeFeatures.Items);
        }

        private void RefreshChecks(ItemCollection items)
        {
            foreach (TreeViewItem item in items)
            {
                CheckBox checkBox = (CheckBox)item.Header;
                checkBox.IsChecked = ((AppSettings.Node)checkBox.Tag).Selected;
                RefreshChecks(item.Items);
            }
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (bFinished)
            {
                Close();
                return;
            }
            RunSetup();
        }

        /// <summary>
        /// Runs Main\setup.exe elevated: "-s -f1&lt;uninst.iss&gt;" to remove, else
        /// "-s -UiItem &lt;selected UI items&gt;".
        /// </summary>
        private async void RunSetup()
        {
            // Only the two uninstall types remove; every other type, modify included, installs the
            // selected UI items.
            bool bRemove = (AppSettings.CommonSettings.InstallType == AppSettings.INSTALL_TYPE.GUI_UNINSTALL)
                        || (AppSettings.CommonSettings.InstallType == AppSettings.INSTALL_TYPE.SILENT_UNINSTALL);

            // These stay disabled until ShowResult, so no second run can start while setup.exe is
            // running.
            treeFeatures.IsEnabled = false;
            btnNext.IsEnabled      = false;
            btnExport.IsEnabled    = false;
            txtTitle.Content = bRemove ? Properties.Resources.IDC_TEXT_REMOVING : Properties.Resources.IDC_TEXT_INSTALLING;

            string strMainPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, CommonConstant.FILEPATH_MAIN);
            ProcessStartInfo startInfo = new ProcessStartInfo(strMainPath + CommonConstant.FILENAME_SETUP);
            // The runas verb only takes effect through the shell, hence UseShellExecute.
            startInfo.UseShellExecute  = true;
            startInfo.Verb             = CommonConstant.INSTALL_VERB_RUNAS;
            startInfo.WorkingDirectory = strMainPath;
            // For example, with UI items A and B selected an install gets "-s -UiItem A,B", while
            // a removal passes the response file's full path in quotes.
            startInfo.Arguments = bRemove
                ? CommonConstant.INSTALL_ARGUMENTS_SILENT_UNINST + "\"" + strMainPath + CommonConstant.FILENAME_SILENT_UNINSTALL + "\""
                : CommonConstant.INSTALL_ARGUMENTS_SILENT + " " + CommonConstant.INSTALL_ARGUMENTS_UIITEM + " " + AppSettings.CommonSettings.UiItemTree.SelectedUiItems();

            bool bSuccess;
            try
            {
                using (Process process = Process.Start(startInfo))
                {
                    // Waiting on a worker thread keeps the window responsive, and the await
                    // resumes on the UI thread so the controls can be updated; exit code 0 counts
                    // as success.
                    await Task.Run(() => process.WaitForExit());
                    bSuccess = (process.ExitCode == 0);
                }
            }
            catch (Exception /*e*/)
            {
                // setup.exe missing or elevation refused
                bSuccess = false;
            }

            // The silent types never showed the window, so they end here without a result.
            if (!IsVisible)
            {
                Close();
                return;
            }
            ShowResult(bSuccess);
        }

        private void ShowResult(bool bSuccess)
        {
            // Next becomes Finish and is enabled again; bFinished sends its next click to Close.
            txtTitle.Content  = bSuccess ? Properties.Resources.IDC_TEXT_FINISHED : Properties.Resources.IDC_TEXT_FAILED;
            btnNext.Content   = Properties.Resources.IDC_BUTTON_FINISH;
            btnNext.IsEnabled = true;
            bFinished = true;
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog();
            dialog.FileName = CommonConstant.XML_FILENAME_INFO;
            dialog.Filter   = "XML (*.xml)|*.xml";
            if (dialog.ShowDialog(this) != true)
            {
                return;
            }

            try
            {
                // The file nests the selected UI items in their main and sub items, which
                // LoadSelection reads back for the XML types.
                AppSettings.CommonSettings.UiItemTree.SaveSelection(dialog.FileName);
            }
            catch (Exception /*e*/)
            {
                MessageBox.Show(this, Properties.Resources.IDC_TEXT_FAILED, Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
