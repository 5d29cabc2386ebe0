/*
 * Hosts an on/off setting as a check box whose state lives in an Enabled DWORD under a per-user
 * Current registry key, with a machine-wide Default key supplying the fallback. The constructor
 * reads that default, shows the current value and starts a background task that re-reads the
 * Current key every second and posts the result to the check box on the UI thread. Check box
 * events write the new value back through Mode and raise the dashboard's settings-changed
 * callback. A one-way binding to the dashboard's DieSoon value stops that polling task when the
 * value changes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Ui0022
{
    /// <summary>
    /// UserControlUI.xaml の相互作用ロジック
    /// </summary>
    public partial class UserControlUI : UserControl
    {
        public bool DieSoon
        {
            get { return (bool)GetValue(DieSoonProperty); }
            set { SetValue(DieSoonProperty, value); }
        }

        /// <summary>
        /// Any change of DieSoon, in either direction, runs OnDieSoon.
        /// </summary>
        public static readonly DependencyProperty DieSoonProperty =
            DependencyProperty.Register("DieSoon", typeof(bool), typeof(UserControlUI),
            new UIPropertyMetadata(false, new PropertyChangedCallback(OnDieSoon)));

        /// <summary>
        /// True only after the constructor has run to its end with a non-null control.
        /// </summary>
        public bool LoadedSuccess
        {
            get
            {
                return _bloaded;
            }
        }

        /// <summary>
        /// Any stored value whose text is not "0" counts as enabled; a missing key, a missing value
        /// or an exception falls back to _bDefaultMode.
        /// </summary>
        public bool Mode
        {
            get //設定を読み込むプロパティ
            {
                try
                {
                    Microsoft.Win32.RegistryKey OpenKey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.CurrentUser, Microsoft.Win32.RegistryView.Registry64);
                    using (Microsoft.Win32.RegistryKey MyKey = OpenKey.OpenSubKey(_RegPathCurrent, false))
                    {
                        if (MyKey != null)
                        {
                            object tmpObj = MyKey.GetValue(_RegValueEnable);
                            if (tmpObj != null)
                            {
                                return (tmpObj.ToString() != "0") ? true : false;
                            }
                        }
                    }
                }
                catch (System.Exception)
                { }


                return _bDefaultMode;
            }

            // Failures are swallowed, so a write that cannot be made is silently lost.
            set //設定を書き込むプロパティ
            {
                bool bRetry = true;
                while (true)
                {
                    try
                    {
                        Microsoft.Win32.RegistryKey OpenKey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.CurrentUser, Microsoft.Win32.RegistryView.Registry64);
                        Microsoft.Win32.RegistryKey MyKey = OpenKey.OpenSubKey(_RegPathCurrent, true);
                        if (MyKey != null)
                        {

                            if (value == true)
                            {
                                MyKey.SetValue(_RegValueEnable, 1, Microsoft.Win32.RegistryValueKind.DWord);
                            }
                            else
                            {
                                MyKey.SetValue(_RegValueEnable, 0, Microsoft.Win32.RegistryValueKind.DWord);
                            }
                            MyKey.Close();
                        }
                        else if (bRetry == true)
                        {
                            // The key is created at most once per write, so a key that still
                            // cannot be opened ends the loop instead of spinning.
                            bRetry = false;
                            try
                            {
                                OpenKey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.CurrentUser, Microsoft.Win32.RegistryView.Registry64);
                                MyKey = OpenKey.OpenSubKey(_RegPathRoot, true);
                                if (MyKey != null)
                                {
                                    // Creates the Current key path under Software, then continue
                                    // re-runs the outer loop. With no key yet, the first pass
                                    // creates it and the second pass writes 1 or 0.
                                    MyKey.CreateSubKey(_RegRelativeCurrent).Close();
                                    MyKey.Close();
                                    continue;
                                }
                            }
                            catch (System.Exception)
                            { }
                        }
                    }
                    catch (System.Exception)
                    {
                    }
                    finally
                    { }
                    // Reached after a write, after a failed retry or after an exception.
                    break;
                }
            }
        }

        //登録情報
        private const string _RegValueEnable = @"Enabled";
        private const string _RegPathCurrent = @"Software\Lorvolin\PDboard\Ui0022\Current";
        private const string _RegPathDefault = @"Software\Lorvolin\PDboard\Ui0022\Default";

        private const string _RegPathRoot = @"Software";
        private const string _RegRelativeCurrent = @"Lorvolin\PDboard\Ui0022\Current";

        /// <summary>
        /// Static, so it is shared by every instance; the polling loop reads this field again on
        /// each pass.
        /// </summary>
        private static System.Threading.CancellationTokenSource _CancelEvent = null;

        public UserControlUI(Dashboard.ICommonControl aCommonCtrl)
        {
            InitializeComponent();
            // With no control, the constructor returns here, so _bloaded stays false, the check
            // box handlers never write the registry and no polling task starts.
            if (null == aCommonCtrl)
            {
                return;
            }

            _CommonCtrl = aCommonCtrl;


            //Datacontextプロパティ クラスDashboardDataContextをバインディング
            this.DataContext = _CommonCtrl.GetDashboardDataContext();


            // Binds DieSoon one-way from the dashboard context, so changes there reach OnDieSoon.
            System.Windows.Data.Binding binding = new System.Windows.Data.Binding();
            binding.Source = _CommonCtrl.GetDashboardDataContext();
            binding.Path = new PropertyPath("DieSoon");
            binding.Mode = System.Windows.Data.BindingMode.OneWay;
            binding.UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged;
            System.Windows.Data.BindingOperations.SetBinding(this, UserControlUI.DieSoonProperty, binding);

            //アイコンイメージのパス
            List<ImageSource> Images = new List<ImageSource>();
            Images.Add((ImageSource)new ImageSourceConverter().ConvertFromString("pack://application:,,,/Ui0022;component/Image/BusinessImage.png"));
            Images.Add((ImageSource)new ImageSourceConverter().ConvertFromString("pack://application:,,,/Ui0022;component/Image/FieldImage.png"));

            ImageIcon.ImageList = Images;
            // The integer value of Skin indexes the two-entry list: 0 picks the first image and 1
            // the second.
            ImageIcon.Source = Images[(int)(_CommonCtrl.GetDashboardDataContext().Skin)];

            //登録情報の読み込み
            _bDefaultMode = false;
            // Reads the default from the machine hive; it is false unless a value other than "0"
            // is found.
            try
            {
                Microsoft.Win32.RegistryKey OpenKey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64);
                using (Microsoft.Win32.RegistryKey MyKey = OpenKey.OpenSubKey(_RegPathDefault, false))
                {
                    if (MyKey != null)
                    {
                        object tmpObj = MyKey.GetValue(_RegValueEnable);
                        if (tmpObj != null && tmpObj.ToString() != "0")
                        {
                            _bDefaultMode = true;
                        }
                    }
                }
            }
            catch (System.Exception)
            { }
            // _bloaded is still false here, so a Checked or Unchecked handler run by this
            // assignment skips the registry write.
            chkEnable.IsChecked = Mode;

            // Captured on the constructor's thread so the background task can hand check box
            // updates back to it.
            var uiSynchronizationContext = System.Threading.SynchronizationContext.Current;
            _CancelEvent = new System.Threading.CancellationTokenSource();
            // Polls about once a second until cancelled, so changes made to the registry outside
            // this control show up in the check box. If the key or value is missing, the check box
            // is left unchanged.
            Task.Run(() =>
            {
                while (_CancelEvent.Token.IsCancellationRequested == false)
                {
                    try
                    {
                        Microsoft.Win32.RegistryKey OpenKey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.CurrentUser, Microsoft.Win32.RegistryView.Registry64);
                        using (Microsoft.Win32.RegistryKey MyKey = OpenKey.OpenSubKey(_RegPathCurrent, false))
                        {
                            if (MyKey != null)
                            {
                                object tmpObj = MyKey.GetValue(_RegValueEnable);
                                if (tmpObj != null)
                                {
                                    string strVal = tmpObj.ToString();
                                    if (strVal == "0")
                                    {
                                        // Post queues the assignment on the UI thread, because the
                                        // check box cannot be touched from this task's thread.
                                        uiSynchronizationContext.Post(
                                            (events) =>
                                            {
                                                chkEnable.IsChecked = false;
                                            }, null);
                                    }
                                    else
                                    {
                                        uiSynchronizationContext.Post(
                                            (events) =>
                                            {
                                                chkEnable.IsChecked = true;
                                            }, null);
                                    }
                                }
                            }
                        }
                    }
                    catch (System.Exception)
                    { }
                    // Cancellation is only noticed when the loop condition is checked again, so
                    // stopping can take up to a second.
                    Thread.Sleep(1000);
                }
            });

            // Set last, so the registry is written only for check box changes made after
            // construction.
            _bloaded = true;
        }

        public void SetSettingChangedEvent(Dashboard.SettingChangedEventHandler aSettingChangedEvent)
        {
            _SettingChangedEvent = aSettingChangedEvent;
        }

        /// <summary>
        /// Setting the check box lets the usual handlers persist the default and raise the change
        /// event.
        /// </summary>
        public bool RestoreDefault()
        {
            chkEnable.IsChecked = _bDefaultMode;

            return true;
        }

        /// <summary>
        /// IsChecked is a nullable bool, so an indeterminate (null) check box never equals the
        /// default and reports false.
        /// </summary>
        public bool IsDefault()
        {
            if (chkEnable.IsChecked != _bDefaultMode)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Importing and exporting are not supported, and both always return false.
        /// </summary>
        public bool ImportSettings(object targetResource)
        {
            return false;
        }

        public bool ExportSettings(object targetResource)
        {

            return false;
        }

        //チェック状態の変更を検出する
        private void ChkBox_Custom_Checked(object sender, RoutedEventArgs e)
        {

            // The registry is written only after loading, but the change event is raised whether
            // or not the registry was written.
            if (_bloaded == true)
            {
                Mode = true;
            }

            if (_SettingChangedEvent != null)
            {
                _SettingChangedEvent(this, e);
            }
        }

        private void ChkBox_Custom_Unchecked(object sender, RoutedEventArgs e)
        {

            if (_bloaded == true)
            {
                Mode = false;
            }

            if (_SettingChangedEvent != null)
            {
                _SettingChangedEvent(this, e);
            }
        }

        /// <summary>
        /// Static callback, so it cancels the shared token source, not one that belongs to the
        /// instance d.
        /// </summary>
        private static void OnDieSoon(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (_CancelEvent != null)
            {
                _CancelEvent.Cancel();
            }
        }

        /// <summary>
        /// Guards the registry write in the check box handlers.
        /// </summary>
        private bool _bloaded; //初期読み込み

        private Dashboard.ICommonControl _CommonCtrl;

        /// <summary>
        /// Set from the machine-wide Default key in the constructor; read by Mode as its fallback
        /// and by RestoreDefault and IsDefault.
        /// </summary>
        private bool _bDefaultMode;

        /// <summary>
        /// Stays null until SetSettingChangedEvent is called, and the handlers check for null
        /// before raising it.
        /// </summary>
        private event Dashboard.SettingChangedEventHandler _SettingChangedEvent;
    }
}
