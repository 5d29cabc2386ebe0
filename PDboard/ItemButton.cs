using System.Windows.Controls;

namespace Dashboard
{
    /// <summary>
    /// A button that shows an ItemButtonDataCotext: its title, and its normal or selected image
    /// for the current skin. The style is taken from the data context's property named by the
    /// subclass.
    /// </summary>
    public class ItemButton : Button
    {
        private readonly Image _Image = new Image();
        private bool _Selected;

        protected ItemButton(string aStylePropertyName)
        {
            TextBlock title = new TextBlock();
            title.SetBinding(TextBlock.TextProperty, "ItemTitle");
            StackPanel panel = new StackPanel();
            panel.Children.Add(_Image);
            panel.Children.Add(title);
            Content = panel;
            SetBinding(StyleProperty, aStylePropertyName);
            ShowImage();
        }

        public bool Selected
        {
            get { return _Selected; }
            set
            {
                _Selected = value;
                ShowImage();
            }
        }

        protected virtual string ImagePropertyName()
        {
            return _Selected ? "ItemSelectedImage" : "ItemImage";
        }

        protected void ShowImage()
        {
            _Image.SetBinding(Image.SourceProperty, ImagePropertyName());
        }
    }

    /// <summary>
    /// A main item's button.
    /// </summary>
    public class MainItemButton : ItemButton
    {
        public MainItemButton() : base("StyleMainItemButton")
        {
        }
    }

    /// <summary>
    /// A sub item's button, and the sub-item menu button: while Opened it shows the second pair
    /// of images, where its ItemButtonDataCotext has one.
    /// </summary>
    public class SubItemButton : ItemButton
    {
        private bool _Opened;

        public SubItemButton() : base("StyleSubItemButton")
        {
        }

        public bool Opened
        {
            get { return _Opened; }
            set
            {
                _Opened = value;
                ShowImage();
            }
        }

        protected override string ImagePropertyName()
        {
            ItemButtonDataCotext context = DataContext as ItemButtonDataCotext;
            if (_Opened && context != null && context.ItemImage2 != null)
            {
                return Selected ? "ItemSelectedImage2" : "ItemImage2";
            }
            return base.ImagePropertyName();
        }
    }

    /// <summary>
    /// The button that opens the program's own settings page; its look comes from the skin's
    /// setting button style, and it is bold while its page is open.
    /// </summary>
    public class PDboardSettingButton : Button
    {
        private bool _Selected;

        public PDboardSettingButton()
        {
            SetBinding(StyleProperty, "StyleSettingButton");
        }

        public bool Selected
        {
            get { return _Selected; }
            set
            {
                _Selected = value;
                FontWeight = value ? System.Windows.FontWeights.Bold : System.Windows.FontWeights.Normal;
            }
        }
    }
}
