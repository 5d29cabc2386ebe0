/*
 * Image control that shows one of several pictures chosen by skin. A change of Skin sets Source to
 * the ImageList entry at the skin's integer value, so the list must be ordered by SkinType value.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dashboard
{
    public class ImagePerSkin : Image
    {
        public static readonly DependencyProperty ImageListProperty;
        public static readonly DependencyProperty SkinProperty;

        static ImagePerSkin()
        {
            ImageListProperty = DependencyProperty.Register("ImageList",
                typeof(List<ImageSource>), typeof(ImagePerSkin),
                new UIPropertyMetadata(null)
                );

            // Only Skin has a change callback. Assigning ImageList afterwards, or leaving Skin at
            // its default SKIN_BUSINESS, does not set Source.
            SkinProperty = DependencyProperty.Register("Skin"
                , typeof(SkinType), typeof(ImagePerSkin),
                new UIPropertyMetadata(SkinType.SKIN_BUSINESS, OnSourceChanged)
                );
        }

        public List<ImageSource> ImageList
        {
            get { return (List<ImageSource>)GetValue(ImageListProperty); }
            set { SetValue(ImageListProperty, value); }
        }
        public SkinType Skin
        {
            get { return (SkinType)GetValue(SkinProperty); }
            set { SetValue(SkinProperty, value); }
        }

        private static void OnSourceChanged(DependencyObject d,
                DependencyPropertyChangedEventArgs e)
        {
            ImagePerSkin targetImage = d as ImagePerSkin;
            SkinType newValue = (SkinType)e.NewValue;

            if (targetImage.ImageList!=null)
            {
                // For example, a skin whose enum value is 2 shows ImageList[2].
                targetImage.Source = targetImage.ImageList[(int)newValue];
            }
        }
    }
}
