/*
 * Hosts the battery charge mode setting as a WPF control with Standard and Slow radio buttons. The
 * constructor asks BattChgCtrl whether the hardware supports the mode, reads the current mode, and
 * records the result in LoadedSuccess. When the mode is supported, a one-shot timer finishes setup
 * by applying any mode stored in the registry. Radio button changes, RestoreDefault and that
 * startup step write the mode to hardware, track it in bCurrentBatteryMode, raise the delegate set
 * by SetSettingChangedEvent and refresh the buttons. A failed hardware write disables
 * BatteryStateStackPanel.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Data;
using Dashboard;
using Lorvolin.Misc;

namespace Ui0043
{
    /// <summary>
    /// User Interface of DLL Item
    /// </summary>
    public partial class UserControlUI : UserControl
    {
        #region Variables
        private bool _bloaded;
        ICommonControl _CommonCtrl;
        BattChgCtrl _BattChgCtrl;

        /// <summary>
        /// True means Standard (btnStandard) and false means Slow (btnSlow), matching how UpdateUI
        /// picks the button.
        /// </summary>
        bool bCurrentBatteryMode;
        /// <summary>
        /// Holds the whole delegate passed to SetSettingChangedEvent; each call replaces it rather
        /// than combining with it.
        /// </summary>
        private event SettingChangedEventHandler _SettingChangedEvent;
        #region Timer
        private System.Windows.Threading.DispatcherTimer InitializeTimer;
        #endregion
        #endregion // Variables

        #region DependencyPROPERTY

        /// <summary>
        /// DieSoon defaults to false and calls OnDieSoon on change. The constructor binds it one
        /// way to the DieSoon property of the dashboard data context.
        /// </summary>
        public static readonly DependencyProperty DieSoonProperty =
            DependencyProperty.Register("DieSoon",
                                        typeof(bool),
                                        typeof(UserControlUI),
                                        new UIPropertyMetadata(false, OnDieSoon
                                            )
                );

        public bool DieSoon
        {
            get { return (bool)GetValue(DieSoonProperty); }
            set { SetValue(DieSoonProperty, value); }
        }

        #endregion

        public bool LoadedSuccess
        {
            get { return _bloaded; }
        }

        /// <summary>
        /// Plugin Constructor
        /// </summary>
        public UserControlUI(ICommonControl aCommonCtrl)
        {
            InitializeComponent();

            // With no common control, construction stops here and LoadedSuccess stays false, so
            // PluginDLL marks the item uninitialized.
            if (aCommonCtrl == null)
                return;

            this._CommonCtrl = aCommonCtrl;

            #region DependencyPROPERTY
            // Data Context
            this.DataContext = this._CommonCtrl.GetDashboardDataContext();
            Binding DieSoonBinding = new Binding();
            DieSoonBinding.Source = this._CommonCtrl.GetDashboardDataContext();
            DieSoonBinding.Path = new PropertyPath("DieSoon");
            DieSoonBinding.Mode = BindingMode.OneWay;
            DieSoonBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            BindingOperations.SetBinding(this, DieSoonProperty, DieSoonBinding);

            #endregion
            //# DependencyPROPERTY

            _BattChgCtrl = new BattChgCtrl();

            // The support check also reads the current mode into bCurrentBatteryMode by ref. Any
            // failure leaves LoadedSuccess false, and no timer is started.
            if(_BattChgCtrl.IsSupportedBatteryMode( ref _CommonCtrl.GetDashboardDataContext().MiscDLL ,ref bCurrentBatteryMode))
            {
                this._bloaded = true;
            }
            else
            {
                this._bloaded = false;
            }

            if (_bloaded)
            {

                InitializeTimer = new System.Windows.Threading.DispatcherTimer(System.Windows.Threading.DispatcherPriority.Normal);
                // A 1 ms interval on the dispatcher runs InitializeTimer_Tick soon after the
                // constructor returns, instead of inside it.
                InitializeTimer.Interval = new TimeSpan(0, 0, 0, 0, 1);
                InitializeTimer.Tick += InitializeTimer_Tick;
                InitializeTimer.Start();
            }
        }

        private void InitializeTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the timer fire only once.
            InitializeTimer.Stop();

            // Registry values replace the defaults of true only where the stored value is exactly
            // 0 or 1.
            _BattChgCtrl.GetBatteryModeReg();
            // The registry's current mode wins over the hardware. For example, if the hardware
            // reads Standard (true) but the registry holds 0, Slow is written. On success
            // bCurrentBatteryMode follows; on failure it keeps the hardware value and the panel is
            // disabled.
            if (bCurrentBatteryMode != _BattChgCtrl.bCurrentBatteryMode)
            // Coming to this branch in case of a first startup exceptionally
            {
                if (_BattChgCtrl.SetBatteryMode(ref _CommonCtrl.GetDashboardDataContext().MiscDLL, _BattChgCtrl.bCurrentBatteryMode))
                {
                    bCurrentBatteryMode = _BattChgCtrl.bCurrentBatteryMode;
                }
                else
                {
                    BatteryStateStackPanel.IsEnabled = false;
                }
            }

            // Subscribers are notified even when no mode was changed.
            if (_SettingChangedEvent != null)
            {
                _SettingChangedEvent(this, null);
            }

            UpdateUI();
        }

        private void UpdateUI()
        {
            if (bCurrentBatteryMode)
            {
                btnStandard.IsChecked = true;
            }
            else
            {
                btnSlow.IsChecked = true;
            }
        }

        public void SetSettingChangedEvent(SettingChangedEventHandler aSettingChangedEvent)
        {
            // Replaces rather than adds, so PluginDLL passes its combined delegate each time a
            // subscriber is added or removed.
            this._SettingChangedEvent = aSettingChangedEvent;
        }

        public bool RestoreDefault()
        {
            // Acts only when the mode differs from the default read from the registry at startup,
            // which is true if none was stored. The return value is true either way.
            if (bCurrentBatteryMode != _BattChgCtrl.bDefaultBatteryMode)
            {
                if (_BattChgCtrl.SetBatteryMode(ref _CommonCtrl.GetDashboardDataContext().MiscDLL, _BattChgCtrl.bDefaultBatteryMode))
                {
                    bCurrentBatteryMode = _BattChgCtrl.bDefaultBatteryMode;
                }
                else
                {
                    BatteryStateStackPanel.IsEnabled = false;
                }

                if (_SettingChangedEvent != null)
                {
                    _SettingChangedEvent(this, null);
                }

                UpdateUI();
            }
            return true;
        }

        public bool IsDefault()
        {
            // Compares the remembered mode, not a fresh hardware read.
            if (bCurrentBatteryMode == _BattChgCtrl.bDefaultBatteryMode)
            {
                return true;
            }
            return false;
        }
        #region DependencyPROPERTY

        private static void OnDieSoon(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        #endregion
        //# DependencyPROPERTY

        #region Events

        #region Radio button
        private void BatteryChargeMode_Checked(object sender, RoutedEventArgs e)
        {
            // The early returns ignore a Checked event whose button already matches
            // bCurrentBatteryMode, such as when UpdateUI checks the button for the current mode.
            // This prevents a repeated hardware write or notification.
            if( btnStandard.IsChecked == true)
            {
                if (bCurrentBatteryMode) { return; }
                bCurrentBatteryMode = true;
            }
            else if (btnSlow.IsChecked == true)
            {
                if (!bCurrentBatteryMode) { return; }
                bCurrentBatteryMode = false;
            }

            if (_SettingChangedEvent != null)
            {
                _SettingChangedEvent(this, null);
            }

            // On success, SetBatteryMode also stores the new mode under the registry's current
            // key. On failure, bCurrentBatteryMode keeps the new value while the panel is
            // disabled.
            if (!_BattChgCtrl.SetBatteryMode(ref _CommonCtrl.GetDashboardDataContext().MiscDLL, bCurrentBatteryMode))
            {
                BatteryStateStackPanel.IsEnabled = false;
            }

            UpdateUI();
        }
        #endregion
        #endregion

        /// <summary>
        /// Import and export are not supported and report false.
        /// </summary>
        public bool ImportSettings(Object targetResource)
        {
            return false;
        }
        public bool ExportSettings(Object targetResource)
        {
            return false;
        }
    }
}
