/*
 * Slider that adds a bindable HideThumb flag, false by default. Nothing in this class acts on it,
 * so whatever hides the thumb must read the property.
 */
using System.Windows.Controls;
using System.Windows;

namespace Dashboard
{
    public class PowerSlider : Slider
    {
        public static readonly DependencyProperty HideThumbProperty;

        static PowerSlider()
        {
            HideThumbProperty = DependencyProperty.Register("HideThumb",
                typeof(bool), typeof(PowerSlider),
                new UIPropertyMetadata(false)
                );
        }

        public bool HideThumb
        {
            get { return (bool)GetValue(HideThumbProperty); }
            set { SetValue(HideThumbProperty, value); }
        }
    }
}
