/*
 * Builds the settings panel from a shared DashboardDateContext. The constructor mirrors the
 * current skin into two radio buttons, shows or hides the admin-setting area, and fills a version
 * grid read from the 64-bit view of HKEY_LOCAL_MACHINE. The skin handlers change the context and
 * immediately rewrite the user settings XML. The admin button saves those settings and restarts
 * the same executable elevated with App.ADMIN_MODE. Export and import hand the context to
 * AdminSettingXML, and import keeps a copy of the UI visibility list so it can be put back when
 * reading the chosen file fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Diagnostics;
using System.Text.RegularExpressions;

using Dashboard.Common;

namespace Dashboard
{
    /// <summary>
    /// UserControlSettings.xaml の相互作用ロジック
    /// </summary>
    public partial class UserControlSettings : UserControl
    {
        /// <summary>
        /// Registry paths under HKEY_LOCAL_MACHINE, read through the 64-bit view. The module key
        /// holds one value per module, and MainName names the module listed first.
        /// </summary>
        private const string REG_PDBOARD_MAIN_VERSION = @"Software\Lorvolin";
        private const string REG_PDBOARD_MODULE_VERSION = @"Software\Lorvolin\PDboard\Version";
        protected const string REG_PDBOARD_MAINNAME_TREE = @"Software\Lorvolin\PDboard";
        protected const string REG_PDBOARD_MAINNAME_VALUE = @"MainName";
        /// <summary>
        /// Takes the version token at the very start of a string, e.g. V1.02L10A from "V1.02L10A
        /// build". Text not starting that way gives no match.
        /// </summary>
        protected const string REGEX_VERSION = @"^V\d+\.\d+L\d+[A-Z]?";

        /// <summary>
        /// Stays null when the constructor receives null.
        /// </summary>
        private DashboardDateContext _DashboardDataContext;

        /// <summary>
        /// UserControlSetttings
        /// 【I】dashboardDataContext：DashboardDataContext
        /// 【R】void
        /// </summary>
        public UserControlSettings(ref DashboardDateContext dashboardDataContext)
        {
            InitializeComponent();

            // A null context leaves the control with no data context, skin selection or version
            // rows.
            if (dashboardDataContext == null) return;

            // リソースを取得
            _DashboardDataContext = dashboardDataContext;
            // Must be set before DiplayVersionInfo runs, since the version labels bind to this
            // object as their source.
            this.DataContext = _DashboardDataContext;

            if (_DashboardDataContext.Skin == SkinType.SKIN_BUSINESS)
            {
                RadioSkinBusiness.IsChecked = true;
                RadioSkinField.IsChecked = false;
            }
            else if (_DashboardDataContext.Skin == SkinType.SKIN_FIELD)
            {
                RadioSkinBusiness.IsChecked = false;
                RadioSkinField.IsChecked = true;
            }

            // When true, the elevation button is disabled and an explanatory message shown;
            // otherwise the whole admin block is collapsed.
            if (_DashboardDataContext.DisplayAdminSetting)
            {
                AdminSetButton.IsEnabled = false;
                AdminSetMessage.Visibility = Visibility.Visible;
                AdminSetStack.Visibility = Visibility.Visible;
            }
            else
            {
                AdminSetStack.Visibility = Visibility.Collapsed;
            }

            // Display Version Info
            DiplayVersionInfo();

        }

        // レジストリ情報取得
        //
        //    regKey：パスを"Software\\sample"のように指定
        //   regData：データNAME
        //     value：取得した値
        // 戻り値 true：取得成功    false：失敗
        //
        bool RegGetString(string regKey, string regData, ref string value)
        {
            // Opens the key read-only through the 64-bit view, so the same location is read from a
            // 32-bit or 64-bit process. Returns true only for a present, non-empty value. A
            // missing key or value, or any exception, returns false and leaves value unchanged.
            try
            {
                RegistryKey regkey = RegistryKey.
                    OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).
                    OpenSubKey(regKey, false);

                if (regkey != null)
                {
                    object data = regkey.GetValue(regData);

                    if ((data != null) && (data.ToString() != ""))
                    {
                        value = data.ToString();
                        regkey.Close();
                        return (true);
                    }
                    else
                    {
                        regkey.Close();
                        return (false);
                    }
                }
            }
            catch (Exception e)
            {
                ;
            }
            return (false);
        }

        /// <summary>
        /// DiplayVersionInfo
        /// 【I】無し
        /// 【R】無し
        /// </summary>
        void DiplayVersionInfo()
        {
            bool ret = false;
            string strRegValue = "";
            string strMatchVersion = "";

            // Two-step lookup: PackageName gives a value name, and that name's value under the
            // parent key holds the version text, of which only the leading token is kept.
            if (RegGetString(@"Software\Lorvolin\PDboard\", "PackageName", ref strRegValue))
            {
                if (RegGetString(@"Software\Lorvolin\", strRegValue, ref strMatchVersion))
                {
                    if (strMatchVersion != "")
                    {
                        MatchCollection mCol = null;
                        try
                        {
                            mCol = Regex.Matches(strMatchVersion, REGEX_VERSION);
                            // With no match, mCol[0] throws and the catch leaves ret false, so the
                            // whole version area is hidden.
                            strMatchVersion = mCol[0].Value;
                            ret = true;
                        }
                        catch (Exception e)
                        {
                            ;
                        }
                    }
                }
            }

            if (!ret)
            {
                VesrionStack.Visibility = Visibility.Collapsed;
                VersionBorder.Visibility = Visibility.Collapsed;
                return;
            }

            // Row 0 holds the package name and its version in the normal font size; module rows
            // follow from row 1.
            int rowNumber = 0;

            Label itemLabel1 = new Label();
            Label itemLabel2 = new Label();

            itemLabel1.Content = strRegValue;

            itemLabel2.Content = strMatchVersion;

            itemLabel1.HorizontalAlignment = HorizontalAlignment.Left;
            itemLabel2.HorizontalAlignment = HorizontalAlignment.Left;

            itemLabel1.FontWeight = FontWeights.SemiBold;
            itemLabel2.FontWeight = FontWeights.SemiBold;

            // One-way bindings to the context let the labels follow later font-size and style
            // changes without rebuilding the grid.
            System.Windows.Data.Binding myBinding = new Binding();
            myBinding.Source = _DashboardDataContext;
            myBinding.Path = new PropertyPath("StyleTextFontSizeNormal");
            myBinding.Mode = System.Windows.Data.BindingMode.OneWay;
            myBinding.UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged;
            BindingOperations.SetBinding(itemLabel1, FontSizeProperty, myBinding);
            BindingOperations.SetBinding(itemLabel2, FontSizeProperty, myBinding);

            System.Windows.Data.Binding myBinding1 = new Binding();
            myBinding1.Source = _DashboardDataContext;
            myBinding1.Path = new PropertyPath("StyleLabelMainColor");
            myBinding1.Mode = System.Windows.Data.BindingMode.OneWay;
            myBinding1.UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged;
            BindingOperations.SetBinding(itemLabel1, StyleProperty, myBinding1);
            BindingOperations.SetBinding(itemLabel2, StyleProperty, myBinding1);

            RowDefinition rowDefinition = new RowDefinition();
            VersionGrid.RowDefinitions.Add(rowDefinition);
            // Names go in column 0 and versions in column 2.
            Grid.SetRow(itemLabel1, rowNumber);
            Grid.SetColumn(itemLabel1, 0);
            Grid.SetRow(itemLabel2, rowNumber);
            Grid.SetColumn(itemLabel2, 2);

            VersionGrid.Children.Add(itemLabel1);
            VersionGrid.Children.Add(itemLabel2);

            rowNumber++;

            RegistryKey regkey = RegistryKey.
                OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).
                OpenSubKey(REG_PDBOARD_MODULE_VERSION, false);

            // A missing module key leaves only the package row.
            if (regkey != null)
            {
                // The unnamed default value, if present, appears here as an empty name.
                string[] pdboardModuleArray = regkey.GetValueNames();

                try
                {
                    string valueDefault;
                    // If the tree key or the MainName value is missing, the resulting exception
                    // skips all reordering below, and the array keeps its registry order with the
                    // empty name included.
                    using (RegistryKey regkeyMainTree = RegistryKey.
                        OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).
                        OpenSubKey(REG_PDBOARD_MAINNAME_TREE, false))
                    {
                        valueDefault = regkeyMainTree.GetValue(REG_PDBOARD_MAINNAME_VALUE).ToString();
                    }

                    List<string> pdboardModuleList = new List<string>(pdboardModuleArray);
                    int idx = 0;
                    // Only the first empty name is dropped.
                    idx = pdboardModuleList.FindIndex(delegate(string x)
                    {
                        return (x.Length == 0);
                    });
                    if (idx >= 0)
                    {
                        pdboardModuleList.RemoveAt(idx);
                    }
                    idx = pdboardModuleList.FindIndex(delegate(string x)
                    {
                        return (x.Equals(valueDefault));
                    });
                    // The test is idx > 0 rather than >= 0 because a MainName already first needs
                    // no move and -1 means it is absent. For example, [A, B, Main] becomes [Main,
                    // A, B].
                    if (idx > 0)
                    {
                        pdboardModuleList.RemoveAt(idx);
                        pdboardModuleList.Insert(0, valueDefault);
                    }
                    pdboardModuleArray = pdboardModuleList.ToArray();
                }
                catch (Exception e)
                {
                    ;
                }

                // Modules whose value is missing or has no version token are skipped. rowNumber
                // only advances for shown rows, so no empty rows appear.
                foreach (string pdboardModule in pdboardModuleArray)
                {
                    string matchVersion = null;
                    try
                    {
                        matchVersion = regkey.GetValue(pdboardModule).ToString();
                        MatchCollection mCol = Regex.Matches(matchVersion, REGEX_VERSION);
                        matchVersion = mCol[0].Value;
                    }
                    catch (Exception e)
                    {
                        continue;
                    }

                    itemLabel1 = new Label();
                    itemLabel2 = new Label();

                    // Shows only the text between the first "(" and the last ")"; e.g. "Core
                    // (Viewer)" gives "Viewer". A name without that pair is shown whole.
                    int nameStart = pdboardModule.IndexOf("(") + 1;
                    int nameEnd = pdboardModule.LastIndexOf(")");
                    itemLabel1.Content = "    " + (nameStart > 0 && nameEnd >= nameStart ? pdboardModule.Substring(nameStart, nameEnd - nameStart) : pdboardModule);
                    
                    itemLabel2.Content = matchVersion;

                    itemLabel1.HorizontalAlignment = HorizontalAlignment.Left;
                    itemLabel2.HorizontalAlignment = HorizontalAlignment.Left;

                    // Module rows use the small font size, unlike the package row.
                    myBinding = new Binding();
                    myBinding.Source = _DashboardDataContext;
                    myBinding.Path = new PropertyPath("StyleTextFontSizeSmall");
                    myBinding.Mode = System.Windows.Data.BindingMode.OneWay;
                    myBinding.UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged;
                    BindingOperations.SetBinding(itemLabel1, FontSizeProperty, myBinding);
                    BindingOperations.SetBinding(itemLabel2, FontSizeProperty, myBinding);

                    myBinding1 = new Binding();
                    myBinding1.Source = _DashboardDataContext;
                    myBinding1.Path = new PropertyPath("StyleLabelMainColor");
                    myBinding1.Mode = System.Windows.Data.BindingMode.OneWay;
                    myBinding1.UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged;
                    BindingOperations.SetBinding(itemLabel1, StyleProperty, myBinding1);
                    BindingOperations.SetBinding(itemLabel2, StyleProperty, myBinding1);

                    rowDefinition = new RowDefinition();
                    VersionGrid.RowDefinitions.Add(rowDefinition);
                    Grid.SetRow(itemLabel1, rowNumber);
                    Grid.SetColumn(itemLabel1, 0);
                    Grid.SetRow(itemLabel2, rowNumber);
                    Grid.SetColumn(itemLabel2, 2);

                    VersionGrid.Children.Add(itemLabel1);
                    VersionGrid.Children.Add(itemLabel2);

                    rowNumber++;
                }

                // Closed only after the loop, which still reads values from this key.
                regkey.Close();
            }
        }

        // For biz/field select
        private void RadioSkinBusiness_Checked(object sender, RoutedEventArgs e)
        {
            // The other button is cleared explicitly, and the choice is written to the user
            // settings file at once.
            _DashboardDataContext.Skin = SkinType.SKIN_BUSINESS;
            RadioSkinField.IsChecked = false;

            UserSettingXML settingXML = new UserSettingXML();
            settingXML.MakeXMLFile(_DashboardDataContext);
        }

        private void RadioSkinField_Checked(object sender, RoutedEventArgs e)
        {
            _DashboardDataContext.Skin = SkinType.SKIN_FIELD;
            RadioSkinBusiness.IsChecked = false;

            UserSettingXML settingXML = new UserSettingXML();
            settingXML.MakeXMLFile(_DashboardDataContext);
        }

        private void AdminSetting_Click(object sender, RoutedEventArgs e)
        {
            // User settings are saved first because this process exits right after the elevated
            // copy starts.
            UserSettingXML settingXML = new UserSettingXML();
            settingXML.MakeXMLFile(_DashboardDataContext);

            ProcessStartInfo psInfo = new ProcessStartInfo();

            // UseShellExecute with the runas verb asks Windows to start this same executable
            // elevated. App.OnStartup then sees an elevated process with /AdminMode.
            psInfo.UseShellExecute = true;
            psInfo.WorkingDirectory = Environment.CurrentDirectory;
            psInfo.FileName = System.Reflection.Assembly.GetExecutingAssembly().Location;
            psInfo.Verb = "runas";
            psInfo.Arguments = App.ADMIN_MODE;

            // When Process.Start throws, for example because elevation was declined, this instance
            // keeps running.
            try
            {
                Process.Start(psInfo);
            }
            catch
            { // Cancel button is pressed.
                return;
            }

            _DashboardDataContext.DieSoon = true;
            Environment.Exit(0);
        }

        private void ExportButton_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog sDialog = new SaveFileDialog();      

            sDialog.OverwritePrompt = true;  
            sDialog.FileName = "";
            sDialog.FilterIndex = 1;
            sDialog.Filter = "Xml Files (.xml)|*.xml";

            // Cancelling the dialog returns without writing anything.
            if (!(bool)sDialog.ShowDialog()) return; 

            string fileName = sDialog.FileName;

            // Set xml file
            AdminSettingXML adminSettingXmlCurrent = new AdminSettingXML();
            bool ret = false;
            // Writes the admin settings to the chosen path, and the returned flag picks the
            // success or error message.
            ret = adminSettingXmlCurrent.MakeXMLFile(_DashboardDataContext, fileName);

            if (ret)
            {
                System.Windows.MessageBox.Show(
                    Dashboard.Properties.Resources.SUCCESS_EXPORT,
                    Dashboard.Properties.Resources.APP_NAME);
            }
            else
            {
                System.Windows.MessageBox.Show(
                    Dashboard.Properties.Resources.ERROR_EXPORT,
                    Dashboard.Properties.Resources.APP_NAME);
            }
        }

        private void ImportButton_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog importDialog = new OpenFileDialog();
            importDialog.FileName = "";
            importDialog.FilterIndex = 1;
            importDialog.Filter = "Xml Files (.xml)|*.XML";

            if (!(bool)importDialog.ShowDialog()) return;

            // Snapshot of the visibility list, taken before the list is cleared, so the import
            // fills an empty list and a failed read can be undone.
            List<UIItemVisibilityInfo> uiItemVisibilityInfoList = new List<UIItemVisibilityInfo>(_DashboardDataContext._UIItemVisibilityInfoList);

            _DashboardDataContext._UIItemVisibilityInfoList.Clear();

            AdminSettingXML adminSettingXml = new AdminSettingXML();

            bool isImport = false;

            isImport = adminSettingXml.RestoreDataFromXML(ref _DashboardDataContext, importDialog.FileName);

            if (!isImport)
            {
                // On a failed import the old entries are put back in their original order, and
                // AdminSettings.xml is rewritten from the restored context.
                foreach (UIItemVisibilityInfo uiItemVisibilityInfo in uiItemVisibilityInfoList)
                {
                    _DashboardDataContext._UIItemVisibilityInfoList.Add(uiItemVisibilityInfo);
                }

                adminSettingXml.MakeXMLFile(_DashboardDataContext, "AdminSettings.xml");
            }

            uiItemVisibilityInfoList.Clear();
            uiItemVisibilityInfoList = null;

            if (!isImport)
            {
                System.Windows.MessageBox.Show(
                    Dashboard.Properties.Resources.ERROR_IMPORT,
                    Dashboard.Properties.Resources.APP_NAME);
                return;
            }

            // ImportSetting is true only for this write and is reset after it.
            _DashboardDataContext.ImportSetting = true;
            
            isImport = false;
            // The success message depends on this write's result, after the read has already
            // succeeded.
            isImport = adminSettingXml.MakeXMLFile(_DashboardDataContext, "AdminSettings.xml");  
            
            if (isImport)
            {
                System.Windows.MessageBox.Show(
                    Dashboard.Properties.Resources.SUCCESS_IMPORT,
                    Dashboard.Properties.Resources.APP_NAME);
            }
            else
            {
                System.Windows.MessageBox.Show(
                    Dashboard.Properties.Resources.ERROR_IMPORT,
                    Dashboard.Properties.Resources.APP_NAME);
            }

            _DashboardDataContext.ImportSetting = false;
        }

        private void ButtonHelp_Clicked(object sender, RoutedEventArgs e)
        {
            // Each help button passes its own help-link resource to the context's OpenHelpFile.
            _DashboardDataContext.OpenHelpFile(Dashboard.Properties.Resources.HELPLINK_SETTINGS);
        }

        private void ButtonVersion_Clicked(object sender, RoutedEventArgs e)
        {
            _DashboardDataContext.OpenHelpFile(Dashboard.Properties.Resources.HELPLINK_VERSION);
        }


    }
}
