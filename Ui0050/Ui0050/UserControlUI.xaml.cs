/*
 * Settings panel with two check boxes that show and change notification settings held by the
 * external fan and dust helpers through Ui0050Func. On the first Loaded it caches each helper's
 * default value. Each time the stack panel becomes visible, it hides check boxes whose helper is
 * missing and reloads their state from the helpers. Clicks and RestoreDefault write through the
 * helpers and raise the single SettingChangedEvent delegate installed by PluginDLL. Every read or
 * write of a Current or Default property launches a helper process, so each one can block the UI
 * thread for up to the helper wait.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Dashboard;

namespace Ui0050
{
    public partial class UserControlUI : UserControl
    {
        /// <summary>
        /// Bound one-way in the constructor to the data context's DieSoon property.
        /// </summary>
        public static readonly DependencyProperty DieSoonProperty =
                DependencyProperty.Register("DieSoon", typeof(bool), typeof(UserControlUI), new UIPropertyMetadata(false, OnDieSoon));

        public bool DieSoon
        {
            get { return (bool)GetValue(DieSoonProperty); }
            set { SetValue(DieSoonProperty, value); }
        }

        public bool LoadedSuccess
        {
            get { return _bloaded; }
        }

        /// <summary>
        /// Returns true only when -default exits with DEFAULT_VAL_NOTIFY_FAN (1); any other code,
        /// such as 0 or 2, gives false. A failed run falls back to the constant, which converts to
        /// true.
        /// </summary>
        private bool DefaultNotifyFan
        {
            get
            {
                int nRet = Ui0050Func.CMD_RESULT_FAILED;
                if(Ui0050Func.GetDefaultNotifyFan(ref nRet))
                {
                    return (nRet == Ui0050Func.DEFAULT_VAL_NOTIFY_FAN) ? true : false;
                }
                else
                {
                    //guranteed. default value if error
                    return Convert.ToBoolean(Ui0050Func.DEFAULT_VAL_NOTIFY_FAN);
                }
            }
        }
        /// <summary>
        /// Cached default used by RestoreDefault, IsDefault and as the fallback for failed reads.
        /// It holds the constant (true) until UserControl_Loaded replaces it.
        /// </summary>
        private bool _bDefaultNotifyFan = Convert.ToBoolean(Ui0050Func.DEFAULT_VAL_NOTIFY_FAN);

        /// <summary>
        /// The getter returns true only for exit code 1 from -current, and the cached default on
        /// failure. The setter shows an error naming the check box when the write fails. It stays
        /// silent while the context's RestoreDefaultMode is set or when the helper file no longer
        /// exists.
        /// </summary>
        private bool CurrentNotifyFan
        {
            get
            {
                int nRet = Ui0050Func.CMD_RESULT_FAILED;
                if(Ui0050Func.GetCurrentNotifyFan(ref nRet))
                {
                    return (nRet == Ui0050Func.NOTIFY_VALUE_SHOW) ? true : false;
                }
                else
                {
                    return _bDefaultNotifyFan;
                }
            }
            set
            {
                int nRet = Ui0050Func.CMD_RESULT_FAILED;
                if(!(Ui0050Func.SetCurrentNotifyFan(value, ref nRet) && nRet != Ui0050Func.CMD_RESULT_FAILED))
                {
                    if(!_CommonCtrl.GetDashboardDataContext().RestoreDefaultMode &&
                        Ui0050Func.IsExistExecApp_Fan())
                    {
                        MessageBox.Show(string.Format(Dashboard.Properties.Resources.ERROR_SETTING_SET_FAILED, checkNotifyFan.Content.ToString()),
                                        Dashboard.Properties.Resources.APP_NAME,
                                        MessageBoxButton.OK);
                    }
                }
            }
        }

        private bool DefaultNotifyDust
        {
            get
            {
                int nRet = Ui0050Func.CMD_RESULT_FAILED;
                if(Ui0050Func.GetDefaultNotifyDust(ref nRet))
                {
                    return (nRet == Ui0050Func.DEFAULT_VAL_NOTIFY_DUST) ? true : false;
                }
                else
                {
                    //guranteed. default value if error
                    return Convert.ToBoolean(Ui0050Func.DEFAULT_VAL_NOTIFY_DUST);
                }
            }
        }
        private bool _bDefaultNotifyDust = Convert.ToBoolean(Ui0050Func.DEFAULT_VAL_NOTIFY_DUST);

        /// <summary>
        /// Same rules as CurrentNotifyFan, using the dust helper.
        /// </summary>
        private bool CurrentNotifyDust
        {
            get
            {
                int nRet = Ui0050Func.CMD_RESULT_FAILED;
                if(Ui0050Func.GetCurrentNotifyDust(ref nRet))
                {
                    return (nRet == Ui0050Func.NOTIFY_VALUE_SHOW) ? true : false;
                }
                else
                {
                    return _bDefaultNotifyDust;
                }
            }
            set
            {
                int nRet = Ui0050Func.CMD_RESULT_FAILED;
                if(!(Ui0050Func.SetCurrentNotifyDust(value, ref nRet) && nRet != Ui0050Func.CMD_RESULT_FAILED))
                {
                    if(!_CommonCtrl.GetDashboardDataContext().RestoreDefaultMode &&
                        Ui0050Func.IsExistExecApp_Dust())
                    {
                        MessageBox.Show(string.Format(Dashboard.Properties.Resources.ERROR_SETTING_SET_FAILED, checkNotifyDust.Content.ToString()),
                                        Dashboard.Properties.Resources.APP_NAME,
                                        MessageBoxButton.OK);
                    }
                }
            }
        }

        /// <summary>
        /// _bloaded is set only after a non-null common control has been bound. _bInitialized
        /// guards the one-time default read in UserControl_Loaded.
        /// </summary>
        private bool _bloaded;
        private bool _bInitialized;
        private ICommonControl _CommonCtrl;
        /// <summary>
        /// A single delegate that SetSettingChangedEvent replaces wholesale rather than adding to.
        /// </summary>
        private event SettingChangedEventHandler _SettingChangedEvent;


        public UserControlUI(ICommonControl aCommonCtrl)
        {
            InitializeComponent();

            // With a null argument the control stays unloaded, so LoadedSuccess is false and
            // PluginDLL marks the item uninitialized.
            if (aCommonCtrl == null)
            {
                return;
            }

            _CommonCtrl = aCommonCtrl;
            DataContext = _CommonCtrl.GetDashboardDataContext();
            Binding bindingToDieSoon = new Binding();
            bindingToDieSoon.Source = _CommonCtrl.GetDashboardDataContext();
            bindingToDieSoon.Path = new PropertyPath("DieSoon");
            bindingToDieSoon.Mode = BindingMode.OneWay;
            bindingToDieSoon.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            BindingOperations.SetBinding(this, DieSoonProperty, bindingToDieSoon);

            _bloaded = true;
        }

        public void SetSettingChangedEvent(SettingChangedEventHandler aSettingChangedEvent)
        {
            _SettingChangedEvent = aSettingChangedEvent;
        }

        /// <summary>
        /// Writes both cached defaults through the helpers, then sets the check boxes directly,
        /// because writing the property does not refresh them. It returns true even if a helper
        /// write failed.
        /// </summary>
        public bool RestoreDefault()
        {
            CurrentNotifyFan = _bDefaultNotifyFan;
            CurrentNotifyDust = _bDefaultNotifyDust;

            checkNotifyFan.IsChecked = _bDefaultNotifyFan;
            checkNotifyDust.IsChecked = _bDefaultNotifyDust;

            if(_SettingChangedEvent != null)
            {
                _SettingChangedEvent(this, null);
            }
            return true;
        }

        /// <summary>
        /// Launches both -current helpers on every call. A failed read returns the cached default
        /// and therefore counts as matching.
        /// </summary>
        public bool IsDefault()
        {
            if(_bDefaultNotifyFan == CurrentNotifyFan &&
                _bDefaultNotifyDust == CurrentNotifyDust)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private static void OnDieSoon(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        public bool ImportSettings(object targetResource)
        {
            return false;
        }

        public bool ExportSettings(object targetResource)
        {
            return false;
        }

        /// <summary>
        /// Convert.ToBoolean maps NOTIFY_VALUE_SHOW (1) to true and NOTIFY_VALUE_HIDE (0) to false,
        /// so the written value equals the check state. The event is raised even when the write
        /// failed.
        /// </summary>
        private void checkNotifyFan_Click(object sender, RoutedEventArgs e)
        {
            CurrentNotifyFan = (((CheckBox)sender).IsChecked.Value) ? Convert.ToBoolean(Ui0050Func.NOTIFY_VALUE_SHOW) : Convert.ToBoolean(Ui0050Func.NOTIFY_VALUE_HIDE);

            if(_SettingChangedEvent != null)
            {
                _SettingChangedEvent(this, e);
            }
        }

        private void checkNotifyDust_Click(object sender, RoutedEventArgs e)
        {
            CurrentNotifyDust = (((CheckBox)sender).IsChecked.Value) ? Convert.ToBoolean(Ui0050Func.NOTIFY_VALUE_SHOW) : Convert.ToBoolean(Ui0050Func.NOTIFY_VALUE_HIDE);

            if(_SettingChangedEvent != null)
            {
                _SettingChangedEvent(this, e);
            }
        }

        /// <summary>
        /// Loaded can fire again when the control is re-added to the visual tree. The flag limits
        /// the two -default helper runs to the first time.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if(_bInitialized)
            {
                return;
            }

            _bDefaultNotifyFan = DefaultNotifyFan;
            _bDefaultNotifyDust = DefaultNotifyDust;

            _bInitialized = true;
        }

        /// <summary>
        /// Only the change to visible is handled. The refresh is queued on the dispatcher, so it
        /// runs after this notification rather than inside it. The event is then raised with null
        /// arguments.
        /// </summary>
        private void StackPanel_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if((bool)e.NewValue == true)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    checkNotifyFan.Visibility = Ui0050Func.IsExistExecApp_Fan() ? Visibility.Visible : Visibility.Collapsed;
                    checkNotifyDust.Visibility = Ui0050Func.IsExistExecApp_Dust() ? Visibility.Visible : Visibility.Collapsed;

                    checkNotifyFan.IsChecked = CurrentNotifyFan;
                    checkNotifyDust.IsChecked = CurrentNotifyDust;

                    if(_SettingChangedEvent != null)
                    {
                        _SettingChangedEvent(this, null);
                    }
                }));
            }
        }
    }
}
