/*
 * Shows one selectable mode as a tile with a title label, detail text, an icon and a radio button.
 * Four dependency properties push their values into the named child elements through static change
 * callbacks. Mode, ModeBit and ConfirmMsg are plain properties with no change notification.
 * SupportModes decides whether the tile is visible, and CurrentMode checks the radio button when
 * it equals Mode. Checking the radio button writes Mode back into CurrentMode and then calls
 * Selected, so Mode and ModeBit should be assigned before the dependency properties they are
 * compared with.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Media;

namespace Ui0048.ModeSelector
{
	/// <summary>
    /// ModeSelectorControl.xaml に対するインタラクション ロジック
    /// </summary>
	public partial class ModeSelectorControl : UserControl
	{
        /// <summary>
        /// WPF runs the callback only when the value actually changes, so assigning the default
        /// string "Title" leaves labelTitle untouched.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(ModeSelectorControl),
            new FrameworkPropertyMetadata("Title", OnTitleChanged));

        public static readonly DependencyProperty DetailProperty =
            DependencyProperty.Register("Detail", typeof(string), typeof(ModeSelectorControl),
            new FrameworkPropertyMetadata("Detail", OnDetailChanged));

        public static readonly DependencyProperty SupportModesProperty =
            DependencyProperty.Register("SupportModes", typeof(uint), typeof(ModeSelectorControl),
            new FrameworkPropertyMetadata((uint)0x00, OnSupportModesChanged));

        /// <summary>
        /// Defaults to 0, and the callback does not run for the initial default, so a tile whose
        /// Mode is 0 stays unchecked until CurrentMode changes.
        /// </summary>
        public static readonly DependencyProperty CurrentModeProperty =
            DependencyProperty.Register("CurrentMode", typeof(uint), typeof(ModeSelectorControl),
            new FrameworkPropertyMetadata((uint)0x00, OnCurrentModeChanged));

        /// <summary>
        /// A public delegate field rather than an event, so outside code can replace or clear it;
        /// it is invoked with this control as sender and null event arguments.
        /// </summary>
        public RoutedEventHandler Selected;

        

        public string Title
        {
            get
            {
                return (string)this.GetValue(TitleProperty);
            }
            set
            {
                this.SetValue(TitleProperty, value);
            }
        }
        public string Detail
        {
            get
            {
                return (string)this.GetValue(DetailProperty);
            }
            set
            {
                this.SetValue(DetailProperty, value);
            }
        }

        public uint SupportModes
        {
            get
            {
                return (uint)this.GetValue(SupportModesProperty);
            }
            set
            {
                this.SetValue(SupportModesProperty, value);
            }
        }

        public uint CurrentMode
        {
            get
            {
                return (uint)this.GetValue(CurrentModeProperty);
            }
            set
            {
                this.SetValue(CurrentModeProperty, value);
            }
        }

        /// <summary>
        /// The value this tile stands for; it is compared with CurrentMode and copied into it on
        /// check, and changing it does not re-evaluate the radio button.
        /// </summary>
        public uint Mode
        {
            get;
            set;
        }

        /// <summary>
        /// Bit mask ANDed with SupportModes to decide visibility.
        /// </summary>
        public uint ModeBit
        {
            get;
            set;
        }

        public string ConfirmMsg
        {
            get;
            set;
        }

        /// <summary>
        /// The getter returns the string form of the current icon source, i.e. the full pack URI,
        /// not the bare file name given to the setter.
        /// </summary>
        public String ImgFile
        {
            get { return imgIcon.Source.ToString(); }
            set
            {
                setSkinImageList(value);
            }
        }
        

        static void OnTitleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ModeSelectorControl objInstance = obj as ModeSelectorControl;
            if (objInstance != null)
            {
                objInstance.labelTitle.Content = objInstance.Title;
            }
        }
        static void OnDetailChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ModeSelectorControl objInstance = obj as ModeSelectorControl;
            if (objInstance != null)
            {
                objInstance.textDetile.Text = objInstance.Detail;
            }
        }
        static void OnSupportModesChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ModeSelectorControl objInstance = obj as ModeSelectorControl;
            if (objInstance == null)
            {
                return;
            }
            // Hides the tile when SupportModes has no bit in common with ModeBit, e.g.
            // SupportModes 0x05 and ModeBit 0x02 gives 0, and shows it again when a later value
            // includes its bit. ModeBit is read at change time, so it must be set before
            // SupportModes for the test to use it.
            if ((objInstance.SupportModes & objInstance.ModeBit) == 0x00)
            {
                // モードをサポートしていないコンポーネントは
                // 画面に表示しない
                objInstance.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                objInstance.Visibility = System.Windows.Visibility.Visible;
            }
        }
        static void OnCurrentModeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ModeSelectorControl objInstance = obj as ModeSelectorControl;
            if (objInstance == null)
            {
                return;
            }
            // Only CurrentMode changes trigger this comparison, so the radio button follows
            // whichever tile's Mode matches the new value.
            if (objInstance.Mode == objInstance.CurrentMode)
            {
                objInstance.radioBtn.IsChecked = true;
            }
            else
            {
                objInstance.radioBtn.IsChecked = false;
            }
        }


		public ModeSelectorControl()
		{
			this.InitializeComponent();
		}
        private void setSkinImageList(string imageFileName)
        {
            // アセンブリ名を取得する
            string strAssyName = this.GetType().ToString().Split('.')[0];
            //スキンリストを作成する
            var Images = new List<ImageSource>(){
                new ImageSourceConverter().ConvertFromString(string.Format("pack://application:,,,/{0};component/Images/Business/{1}", strAssyName, imageFileName)) as ImageSource,
                new ImageSourceConverter().ConvertFromString(string.Format("pack://application:,,,/{0};component/Images/Field/{1}", strAssyName, imageFileName)) as ImageSource,
            };

            imgIcon.ImageList = Images;
            imgIcon.Source = Images[(int)imgIcon.Skin];
        }

        private void OnCheckedChanged(object sender, RoutedEventArgs e)
        {
            RadioButton radioBtn = sender as RadioButton;
            if (radioBtn == null)
            {
                return;
            }
            // With no Selected handler attached nothing happens at all, so CurrentMode is not
            // updated either.
            if (this.Selected != null)
            {
                // Unchecking also arrives here, but only the newly checked tile acts.
                if (radioBtn.IsChecked == true)
                {
                    // CurrentMode is set before Selected is invoked so the handler reads the new
                    // mode; if it already equals Mode, no change callback runs.
                    this.CurrentMode = this.Mode;
                    this.Selected.Invoke(this, null);
                }
            }
        }
	}
}
