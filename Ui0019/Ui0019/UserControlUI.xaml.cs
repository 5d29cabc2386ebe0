/*
 * Shows checkboxes and a bar-position combo box that edit integer settings under a per-user
 * registry key, and notifies an external hotkey window of each change. The constructor stops early
 * if the common control is null, if a helper executable exits with code 1, or if a machine-wide
 * uninstall registry key is absent. It then looks for the hotkey window, and if the window is
 * missing it disables the grid and starts a three-second poll. Next it loads the skin icons, reads
 * the stored values into the controls and sets LoadedSuccess. The four specific checkbox handlers
 * and the combo box handler each write the registry, send a window message and raise the
 * setting-changed delegate supplied by the plugin.
 */
using Dashboard;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Windows.Threading;

namespace Ui0019
{
    /// <summary>
    /// UserControlUI.xaml の相互作用ロジック
    /// </summary>
    public partial class UserControlUI : UserControl
    {
        /// <summary>
        /// Per-user key holding the five integer values named below; RestoreSettings and
        /// SetRegistryValue both open it with CreateSubKey, so it is created if missing.
        /// </summary>
        private const string SUBKEYHOTKEY = @"Software\Lorvolin\Hotkey";
        private const string LOCKFN = "LockFn";
        private const string MAKESOUNDS = "MakeSounds";
        private const string SHOWICON = "ShowIcon";
        private const string SHOWBAR = "ShowBar";
        private const string BARPOS = "BarPos";
        /// <summary>
        /// Uninstall entry under HKLM; its presence, checked in the 32-bit registry view, counts as
        /// SIM being installed.
        /// </summary>
        private const string SIMGUID = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{943622A3-F5E9-464F-A025-90D02F3B8ACE}";

        /// <summary>
        /// Set only at the very end of the constructor, so any early return leaves it false.
        /// </summary>
        private bool _bloaded = false;
        private ICommonControl _CommonCtrl = null;

        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);   //指定したクラスとウインドウ名を持つトップレベルウィンドウを探す

        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);   //指定したウィンドウにメッセージを送信する

        private event SettingChangedEventHandler _SettingChangedEvent;
        /// <summary>
        /// False while the hotkey window has not been seen; IsDefault then reports true whatever
        /// the checkboxes show.
        /// </summary>
        private bool bFoundSIMWindow;
        /// <summary>
        /// Created only when the install check passes; it polls every three seconds until the
        /// window appears and then stops.
        /// </summary>
        DispatcherTimer SIMWaitTimer;

        public bool LoadedSuccess
        {
            get
            {
                return _bloaded;
            }
        }

        public UserControlUI(ICommonControl aCommonCtrl)
        {
            InitializeComponent();

            // Check whether the model is supported
            if (aCommonCtrl == null)
            {
                // With no common control the constructor stops right after InitializeComponent,
                // leaving _CommonCtrl null and the control unloaded.
                return;
            }
            using (Process processExe = new Process())
            {
                // This is a relative path, so it resolves against the process working directory;
                // the constructor blocks in WaitForExit until the helper finishes.
                processExe.StartInfo.FileName = "Control\\Ui0019\\Lidcheck.exe";
                processExe.StartInfo.CreateNoWindow = true;
                processExe.StartInfo.UseShellExecute = false;
                try
                {
                    processExe.Start();
                    processExe.WaitForExit();

                    // Only exit code 1 rejects the model and every other exit code lets loading
                    // continue, while a failure to start the helper is caught below and also ends
                    // loading.
                    if (processExe.ExitCode == 1)
                    {
                        return;
                    }
                }
                catch (Exception e)
                {
                    return;
                }
            }

            // Check SIM is installed
            if (!IsInstalledSIM())
            {
                return;
            }
            
            SIMWaitTimer = new System.Windows.Threading.DispatcherTimer(System.Windows.Threading.DispatcherPriority.Normal);
            SIMWaitTimer.Interval = new TimeSpan(0, 0, 0, 3, 0);  // every 3 seconds
            SIMWaitTimer.Tick += new EventHandler(SIMWaitTimer_Tick);
            // When the window is missing the grid stays disabled until SIMWaitTimer_Tick finds it.
            // The constructor still continues, so the control loads and reports success either
            // way.
            if (IsExistSIM())
            {
                bFoundSIMWindow = true;
            }
            else
            {
                bFoundSIMWindow = false;
                ControlGrid.IsEnabled = false;
                SIMWaitTimer.Start();
            }
            
            //----------------------
            // Store CommonControl and get GlobalDataContext
            //----------------------
            _CommonCtrl = aCommonCtrl;

            //----------------------
            // Load Image
            //----------------------
            List<ImageSource> imageList = new List<ImageSource>();
            imageList.Add(new ImageSourceConverter().ConvertFromString("pack://application:,,,/Ui0019;component/Images/b_ex_settings_icon_btn_key_fn_key.png") as ImageSource);  // for blue background
            imageList.Add(new ImageSourceConverter().ConvertFromString("pack://application:,,,/Ui0019;component/Images/f_ex_settings_icon_btn_key_fn_key.png") as ImageSource);  // for white background
            ImageIcon.ImageList = imageList;
            // Skin must convert to 0 or 1, which picks the blue-background or white-background
            // image in the order they were added above.
            ImageIcon.Source = imageList[(int)_CommonCtrl.GetDashboardDataContext().Skin];
            DataContext = _CommonCtrl.GetDashboardDataContext();

            
            RestoreSettings();

            _bloaded = true;
        }

        // Check whether the registry exists or not.
        private bool RegKeyExist(string regKey)
        {
            try
            {
                // Opens HKLM in the 32-bit view even on a 64-bit system, so entries that exist
                // only in the 64-bit view are not seen.
                var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                RegistryKey sub = baseKey.OpenSubKey(regKey, /*writable=*/false);
                if (sub != null)
                {
                    sub.Close();
                    return true;
                }
            }
            catch (Exception exc)
            {
            }

            return false;
        }

        //The function checks whether SIM is installed.
        private bool IsInstalledSIM()
        {
            if (RegKeyExist(SIMGUID))
            {
                return true;
            }

            return false;

        }

        //The function checks whether the Hotkey Manager window exists.
        private bool IsExistSIM()
        {
            // Looks up a top-level window by exact class and title; a zero handle means it is not
            // running.
            if(FindWindow("Hotkey", "Lorvolin Hotkey Manager") ==  IntPtr.Zero)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs on the dispatcher thread every three seconds. On the first tick that finds the
        /// window, it stops the timer, enables the grid and raises the setting-changed delegate
        /// with null arguments. From then on IsDefault depends on the checkboxes instead of always
        /// returning true.
        /// </summary>
        void SIMWaitTimer_Tick(object sender, EventArgs e)
        {
            if (IsExistSIM())
            {
                SIMWaitTimer.Stop();
                bFoundSIMWindow = true;
                ControlGrid.IsEnabled = true;

                if (_SettingChangedEvent != null)
                {
                    _SettingChangedEvent(this, null);
                }
            }
        }

        //----------------------------
        // ICommonControl SetSettingChangedEvent()
        //----------------------------
        public void SetSettingChangedEvent(SettingChangedEventHandler aSettingChangedEvent)
        {
            // Replaces rather than adds: the plugin passes its whole combined delegate each time,
            // and null clears it.
            _SettingChangedEvent = aSettingChangedEvent;
        }

        //----------------------------
        // Restore Settings
        //----------------------------
        public bool RestoreSettings()
        {
            // CreateSubKey opens the key or creates it empty, so on a first run none of the values
            // below are found.
            RegistryKey hotKey = Registry.CurrentUser.CreateSubKey(SUBKEYHOTKEY);
            int iLockFn = -1;
            int iMakeSounds = -1;
            int iShowIcon = -1;
            int iShowBar = -1;
            int iBarPos = -1;

            try
            {
                // A missing value makes GetValue return null and the cast throw, and a value that
                // is not a DWORD also fails the cast. Either way the catch keeps -1, which the
                // checks below treat like disabled.
                iLockFn = (int)hotKey.GetValue(LOCKFN);
            }
            catch
            {
            }

            try
            {
                iMakeSounds = (int)hotKey.GetValue(MAKESOUNDS);
            }
            catch
            {
            }

            try
            {
                iShowIcon = (int)hotKey.GetValue(SHOWICON);
            }
            catch
            {
            }

            try
            {
                iShowBar = (int)hotKey.GetValue(SHOWBAR);
            }
            catch
            {
            }

            try
            {
                iBarPos = (int)hotKey.GetValue(BARPOS);
            }
            catch
            {
            }
            hotKey.Close();

            // Any value other than 1, including the -1 sentinel, unchecks Fn lock and disables its
            // two dependent checkboxes; CheckBox_UseFnLock_Checked enables them again.
            if (iLockFn == 1) //1:Enable
            {
                CheckBox_UseFnLock.IsChecked = true;
            }
            else //0:Not found, 2:Disable
            {
                CheckBox_UseFnLock.IsChecked = false;
                CheckBox_MakeSound.IsEnabled = false; 
                CheckBox_ShowIcon.IsEnabled = false;  
            }

            if (iMakeSounds == 1)
            {
                CheckBox_MakeSound.IsChecked = true;
            }
            else //0:Not found, 2:Disable
            {
                CheckBox_MakeSound.IsChecked = false;
            }

            if (iShowIcon == 1) //1:Enable
            {
                CheckBox_ShowIcon.IsChecked = true;
            }
            else //0:Not found, 2:Disable
            {
                CheckBox_ShowIcon.IsChecked = false;
            }

            // Only 1 enables the position combo box; otherwise its enabled state is left as it
            // was.
            if (iShowBar == 1) //1:Enable
            {
                CheckBox_StatusBar.IsChecked = true;
                ComboBox_BarPos.IsEnabled = true;
            }
            else //0:Not found, 2:Disable
            {
                CheckBox_StatusBar.IsChecked = false;
            }

            // Index 0 means top and 1 means bottom; -1 or any other stored value falls back to
            // top, so a stored 5 selects index 0.
            if (iBarPos == 1) //1:Bottom
            {
                ComboBox_BarPos.SelectedIndex = 1;
            }
            else if (iBarPos == 0) //0:Top
            {
                ComboBox_BarPos.SelectedIndex = 0;
            }
            else //other
            {
                ComboBox_BarPos.SelectedIndex = 0;
            }

            return true;
        }

        //----------------------------
        // Restore Default Settings
        //----------------------------
        public bool RestoreDefault()
        {
            // Change UI
            CheckBox_UseFnLock.IsChecked = false;
            // Together with the line above, this clears all four checkboxes; the combo box
            // selection is left unchanged and nothing is written to the registry directly here.
            CheckBox_MakeSound.IsChecked = false; 
            CheckBox_ShowIcon.IsChecked = false;  
            CheckBox_StatusBar.IsChecked = false;

            return true;
        }

        //----------------------------
        // Is Default Settings
        //----------------------------
        public bool IsDefault()
        {
            // Before the hotkey window is found the grid is disabled, and the control always
            // counts as default.
            if (bFoundSIMWindow != true)
            {
                return true;
            }
            // Check GUI settings
            if (CheckBox_UseFnLock.IsChecked != true &&
                CheckBox_MakeSound.IsChecked != true &&
                CheckBox_ShowIcon.IsChecked != true &&
                CheckBox_StatusBar.IsChecked != true)
            {
                // Default means no checkbox is checked; != true counts a null IsChecked as
                // unchecked, and the bar position is not considered.
                return true;
            }

            return false;
        }

        //---------------------------
        //-- UI Event Handler
        //---------------------------
        private void ChkBox_Custom_Checked(object sender, RoutedEventArgs e)
        {
            // The generic handlers only forward the event and write nothing to the registry.
            if (_SettingChangedEvent != null)
            {
                _SettingChangedEvent(this, e);
            }
        }

        private void ChkBox_Custom_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_SettingChangedEvent != null)
            {
                _SettingChangedEvent(this, e);
            }
        }

        private void CheckBox_UseFnLock_Checked(object sender, RoutedEventArgs e)
        {
            // Handles both check and uncheck: it stores 1 when checked and 0 when unchecked, and
            // RestoreSettings reads anything but 1 as disabled.
            int iLockFn = 0;

            if (CheckBox_UseFnLock.IsChecked == true)
            {
                iLockFn = 1;
                CheckBox_MakeSound.IsEnabled = true;
                CheckBox_ShowIcon.IsEnabled = true;
            }
            else
            {
                // Clearing the dependents here keeps them from showing as checked while disabled.
                CheckBox_MakeSound.IsEnabled = false;
                CheckBox_ShowIcon.IsEnabled = false;
                CheckBox_MakeSound.IsChecked = false;
                CheckBox_ShowIcon.IsChecked = false;
            }

            //----------------------
            // Write into Registry
            //----------------------
            SetRegistryValue(LOCKFN, iLockFn);

            //--------------------------------------------------
            // Send a SIM_NOTIFY_WINDOW_MESSAGE to HotkeyManager
            //--------------------------------------------------
            SendMessageToHotkeyManager();

            //----------------------
            // Apply Setting
            //----------------------
            if (_SettingChangedEvent != null)
            {
                // Subscribers are told last, after the registry value is written and the hotkey
                // window has been messaged.
                _SettingChangedEvent(this, e);
            }
        }

        private void CheckBox_MakeSound_Checked(object sender, RoutedEventArgs e)
        {
            // Same pattern as Fn lock: 1 when checked and 0 when unchecked, then write, notify and
            // raise.
            int iMakeSounds = 0;

            if (CheckBox_MakeSound.IsChecked == true)
            {
                iMakeSounds = 1;
            }

            //----------------------
            // Write into Registry
            //----------------------
            SetRegistryValue(MAKESOUNDS, iMakeSounds);

            //--------------------------------------------------
            // Send a SIM_NOTIFY_WINDOW_MESSAGE to HotkeyManager
            //--------------------------------------------------
            SendMessageToHotkeyManager();

            //----------------------
            // Apply Setting
            //----------------------
            if (_SettingChangedEvent != null)
            {
                _SettingChangedEvent(this, e);
            }
        }

        private void CheckBox_ShowIcon_Checked(object sender, RoutedEventArgs e)
        {
            int iShowIcon = 0;

            if (CheckBox_ShowIcon.IsChecked == true)
            {
                iShowIcon = 1;
            }

            //----------------------
            // Write into Registry
            //----------------------
            SetRegistryValue(SHOWICON, iShowIcon);

            //--------------------------------------------------
            // Send a SIM_NOTIFY_WINDOW_MESSAGE to HotkeyManager
            //--------------------------------------------------
            SendMessageToHotkeyManager();

            //----------------------
            // Apply Setting
            //----------------------
            if (_SettingChangedEvent != null)
            {
                _SettingChangedEvent(this, e);
            }
        }

        private void CheckBox_StatusBar_Checked(object sender, RoutedEventArgs e)
        {
            int iShowBar = 0;

            if (CheckBox_StatusBar.IsChecked == true)
            {
                iShowBar = 1;
                // The position combo box is usable only while the status bar is shown.
                ComboBox_BarPos.IsEnabled = true;
            }
            else
            {
                ComboBox_BarPos.IsEnabled = false;
            }

            //----------------------
            // Write into Registry
            //----------------------
            SetRegistryValue(SHOWBAR, iShowBar);

            //--------------------------------------------------
            // Send a SIM_NOTIFY_WINDOW_MESSAGE to HotkeyManager
            //--------------------------------------------------
            SendMessageToHotkeyManager();

            //----------------------
            // Apply Setting
            //----------------------
            if (_SettingChangedEvent != null)
            {
                _SettingChangedEvent(this, e);
            }
        }

        private bool SetRegistryValue(string name, int value)
        {
            // Opens or creates the per-user key on each call and closes it right away. Exceptions
            // from CreateSubKey or SetValue are not caught, so whenever the method returns it
            // returns true.
            RegistryKey hotKey = Registry.CurrentUser.CreateSubKey(SUBKEYHOTKEY);
            hotKey.SetValue(name, value);
            hotKey.Close();

            return true;
        }

        private bool SendMessageToHotkeyManager()
        {
            IntPtr ptr = FindWindow("Hotkey", "Lorvolin Hotkey Manager");
            // The message value is fixed and carries no parameters, and the result of SendMessage
            // is ignored.
            SendMessage(ptr, 0x80CC, 0, 0);

            return true;
        }

        private void ComboBox_BarPos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is stored as it is, so 0 stores top, 1 stores bottom, and -1 is stored
            // when nothing is selected.
            int iPos = ComboBox_BarPos.SelectedIndex;

            //---------------------------
            // write into Registry
            //---------------------------
            SetRegistryValue(BARPOS,iPos);

            //------------------------------
            //send a SIM_NOTIFY_WINDOW_MSG to HotkeyManager
            //------------------------------
            SendMessageToHotkeyManager();

            //----------------------
            // Apply Setting
            //----------------------
            if (_SettingChangedEvent != null)
            {
                _SettingChangedEvent(this, e);
            }
        }

        //-----------------------------------------------
        // Import/Export settings are not supported
        //-----------------------------------------------
        public bool ImportSettings(object targetResource)
        {
            // Import and export always report failure, and PluginDLL passes that result back
            // unchanged.
            return false;
        }

        public bool ExportSettings(object targetResource)
        {
            return false;
        }
    }
}
