/*
 * Hosts five mode selector controls, fills in their title, detail and confirmation texts to suit
 * the model, and reports which mode the user picks. Setting ModelId picks a message table by
 * matching the model against a regex and pushes that table's texts into each selector. Modes
 * missing from the chosen table keep their existing text. Selecting a selector raises
 * ModeChangedEvent with that selector's mode number. Callers can show the mode's confirmation
 * dialogs through ShowConfirmMessage. CustomDataContext groups a dashboard context and three view
 * models.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace Ui0048
{
    /// <summary>
    /// Mode numbers that serve both as keys in the message tables and as the values compared with
    /// each selector's Mode.
    /// </summary>
    public static class Modes
    {
        public static uint Touch = 1;
        public static uint Pen = 2;
        public static uint PenTouch = 3;
        public static uint Glove = 4;
        public static uint Water = 5;
    }

    /// <summary>
    /// TouchModeSelectorControl.xaml の相互作用ロジック
    /// </summary>
    public partial class TouchModeSelectorControl : UserControl
    {
        /// <summary>
        /// The default value is the literal "ModelId". WPF does not run the change callback for a
        /// default, so the selectors keep their markup text until ModelId is set to a different
        /// value.
        /// </summary>
        public static readonly DependencyProperty ModelIdProperty = DependencyProperty.Register(
            "ModelId", typeof(string), typeof(TouchModeSelectorControl), new FrameworkPropertyMetadata("ModelId",
                new System.Windows.PropertyChangedCallback(OnModelIdChanged)));

        public string ModelId
        {
            get { return (string)GetValue(ModelIdProperty); }
            set { SetValue(ModelIdProperty, value); }
        }

        /// <summary>
        /// Runs on every ModelId change and rewrites all five selectors from the table chosen for
        /// the new model.
        /// </summary>
        private static void OnModelIdChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            TouchModeSelectorControl tmsc = obj as TouchModeSelectorControl;
            if (tmsc == null)
            {
                return;
            }
            CMessageInfo info = tmsc.GetMessageInfo();
            if (info == null)
            {
                return;
            }
            tmsc.SetMessage(ref tmsc.PenMode, info);
            tmsc.SetMessage(ref tmsc.PenTouchMode, info);
            tmsc.SetMessage(ref tmsc.TouchMode, info);
            tmsc.SetMessage(ref tmsc.GloveMode, info);
            tmsc.SetMessage(ref tmsc.WaterMode, info);
        }

        public TouchModeSelectorControl()
        {
            InitializeComponent();
            // This list fixes the search order for GetModeObject, and each selector's Selected
            // event is forwarded through OnModeChange.
            _modeControls = new List<ModeSelector.ModeSelectorControl>() { PenMode, PenTouchMode, TouchMode, GloveMode, WaterMode };
            foreach (var e in _modeControls)
            {
                e.Selected += OnModeChange;
            }
        }

        /// <summary>
        /// A new table is built on each call. Only the CFXZ table is tested against ModelId. The
        /// anchored pattern "^CFXZ" matches any ModelId that starts with CFXZ, such as "CFXZ01".
        /// Regex.IsMatch throws on a null input, so ModelId must not be null here.
        /// </summary>
        private CMessageInfo GetMessageInfo()
        {
            // The CFXZ table covers only Touch, Glove and Pen. PenTouch and Water selectors
            // therefore keep their prior text for these models. Pen uses the _CFXZ strings, and
            // Touch uses the _CFRZ confirmation.
            var cfxzInfo = new CMessageInfo("^CFXZ", new Dictionary<uint, CMessageInfo.CMessages>(){
                {
                    Modes.Touch,
                    new CMessageInfo.CMessages(
                        Properties.Resources.TouchMode,
                        Properties.Resources.TouchModeDetile,
                        Properties.Resources.TouchModeConfirm_CFRZ
                    )
                },
                {
                    Modes.Glove,
                    new CMessageInfo.CMessages(
                        Properties.Resources.GloveMode,
                        Properties.Resources.GloveModeDetile,
                        Properties.Resources.GloveModeConfirm
                    )
                },
                {
                    Modes.Pen,
                    new CMessageInfo.CMessages(
                        Properties.Resources.PenMode_CFXZ,
                        Properties.Resources.PenModeDetile_CFXZ,
                        Properties.Resources.PenModeConfirm_CFXZ
                    )
                }
            });
            var masterInfoList = new CMessageInfo[] { cfxzInfo };
            foreach(var e in masterInfoList)
            {
                if(Regex.IsMatch(ModelId, e.modelRegex))
                {
                    return e;
                }
            }
            // Fallback for models that match no pattern. It covers all five modes. Its empty regex
            // is never tested, because it is returned directly.
            return new CMessageInfo("", new Dictionary<uint, CMessageInfo.CMessages>(){
                {
                    Modes.Touch,
                    new CMessageInfo.CMessages(
                        Properties.Resources.TouchMode,
                        Properties.Resources.TouchModeDetile,
                        Properties.Resources.TouchModeConfirm
                    )
                },
                {
                    Modes.Pen,
                    new CMessageInfo.CMessages(
                        Properties.Resources.PenMode,
                        Properties.Resources.PenModeDetile,
                        Properties.Resources.PenModeConfirm
                    )
                },
                {
                    Modes.PenTouch,
                    new CMessageInfo.CMessages(
                        Properties.Resources.PenTouchMode,
                        Properties.Resources.PenTouchModeDetile,
                        Properties.Resources.PenTouchModeConfirm
                    )
                },
                {
                    Modes.Glove,
                    new CMessageInfo.CMessages(
                        Properties.Resources.GloveMode,
                        Properties.Resources.GloveModeDetile,
                        Properties.Resources.GloveModeConfirm
                    )
                },
                {
                    Modes.Water,
                    new CMessageInfo.CMessages(
                        Properties.Resources.WaterMode,
                        Properties.Resources.WaterModeDetile,
                        Properties.Resources.WaterModeConfirm
                    )
                }
            });
        }

        /// <summary>
        /// A model pattern paired with per-mode texts, keyed by the Modes values.
        /// </summary>
        private class CMessageInfo
        {
            public Dictionary<uint, CMessages> msgDic { get; private set; }
            public string modelRegex;

            public CMessageInfo(string modelRegex, Dictionary<uint, CMessages> dic)
            {
                this.modelRegex = modelRegex;
                msgDic = dic;
            }

            public class CMessages
            {
                public CMessages(string title, string detail, string confirm)
                {
                    this.title = title;
                    this.detail = detail;
                    this.confirm = confirm;
                }
                public string title { get; private set; }
                public string detail { get; private set; }
                public string confirm { get; private set; }
            }
        }

        /// <summary>
        /// If the table has no entry for ctrl.Mode, the first lookup throws KeyNotFoundException
        /// before any property is assigned. The catch then leaves all three original texts on the
        /// control.
        /// </summary>
        private void SetMessage(ref ModeSelector.ModeSelectorControl ctrl, CMessageInfo msgInfo)
        {
            try
            {
                ctrl.Title = msgInfo.msgDic[ctrl.Mode].title;
                ctrl.Detail = msgInfo.msgDic[ctrl.Mode].detail;
                ctrl.ConfirmMsg = msgInfo.msgDic[ctrl.Mode].confirm;
            }
            catch
            {
                // ディクショナリに無かった場合は元々の文言
            }
        }

        /// <summary>
        /// Linear search that returns the first selector whose Mode equals the argument, or null if
        /// no selector has that mode.
        /// </summary>
        public ModeSelector.ModeSelectorControl GetModeObject(uint mode)
        {
            foreach (var e in _modeControls)
            {
                if (mode == e.Mode)
                {
                    return e;
                }
            }
            return null;
        }

        /// <summary>
        /// The mode must belong to one of the five selectors, since ConfirmMsg is read from the
        /// GetModeObject result without a check. Both dialogs default to the No button. Pen
        /// requires a second Yes to a further confirmation, whatever the model. Any No returns
        /// MessageBoxResult.No straight away.
        /// </summary>
        public MessageBoxResult ShowConfirmMessage(uint mode)
        {
            if(System.Windows.Forms.DialogResult.Yes != System.Windows.Forms.MessageBox.Show(GetModeObject(mode).ConfirmMsg, Ui0048.Properties.Resources.ItemName, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.None, System.Windows.Forms.MessageBoxDefaultButton.Button2))
            {
                return MessageBoxResult.No;
            }
            if(Modes.Pen == mode)
            {
                if(System.Windows.Forms.DialogResult.Yes != System.Windows.Forms.MessageBox.Show(Ui0048.Properties.Resources.PenModeConfirm2_CFXZ, Ui0048.Properties.Resources.ItemName, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.None, System.Windows.Forms.MessageBoxDefaultButton.Button2))
                {
                    return MessageBoxResult.No;
                }
            }
            return MessageBoxResult.Yes;
        }

        /// <summary>
        /// Only ModeSelectorControl senders are forwarded.
        /// </summary>
        private void OnModeChange(object sender, RoutedEventArgs e)
        {
            var ctrl = sender as ModeSelector.ModeSelectorControl;
            if (ctrl == null)
            {
                return;
            }

            // The event is invoked without a null check, so a handler must be attached before any
            // selector can be selected.
            ModeChangedEvent(ctrl.Mode);
        }


        /// <summary>
        /// Receives the mode number of the selector that raised Selected.
        /// </summary>
        public delegate void ModeChangedEventHandler(uint mode);
        public event ModeChangedEventHandler ModeChangedEvent;

        private List<ModeSelector.ModeSelectorControl> _modeControls;
    }

    /// <summary>
    /// The dashboard context comes from the caller, while the touch, disable and loading view
    /// models are created fresh for each instance. Every setter is private, so each reference stays
    /// fixed after construction.
    /// </summary>
    public class CustomDataContext
    {
        public CustomDataContext(Dashboard.DashboardDateContext context)
        {
            _dashboard = context;
        }

        private Dashboard.DashboardDateContext _dashboard;
        public Dashboard.DashboardDateContext dashboard
        {
            get { return _dashboard; }
            private set { _dashboard = value; }
        }

        private TouchViewModel _touchpanel = new TouchViewModel();
        public TouchViewModel touchpanel
        {
            get { return _touchpanel; }
            private set { _touchpanel = value; }
        }
        private DisableTouchViewModel _disableFunction = new DisableTouchViewModel();
        public DisableTouchViewModel disableFunction
        {
            get { return _disableFunction; }
            private set { _disableFunction = value; }
        }
        private LoadingViewModel _loading = new LoadingViewModel();
        public LoadingViewModel loading
        {
            get { return _loading; }
            private set { _loading = value; }
        }
    }
}
