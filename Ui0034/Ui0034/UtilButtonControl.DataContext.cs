/*
 * Binding data for a launcher button. UtilButtonControlContext pairs the shared dashboard context
 * with a per-button LocalDataContext. LocalDataContext holds the button's skin images, shield,
 * image path and title, and raises PropertyChanged on each property set so that bound UI
 * refreshes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;

namespace Ui0034
{
    public partial class UtilButtonControl
    {
        // DataContext for UtilButton
        public class UtilButtonControlContext
        {
            public UtilButtonControlContext()
            {
                // local is created here and has a private setter, so it is never null and stays
                // the same object for the life of a context; callers fill in its properties.
                local = new LocalDataContext();
            }

            public LocalDataContext local { get; private set; }
            public Dashboard.DashboardDateContext dashboard { get; set; }
        }

        public class LocalDataContext : INotifyPropertyChanged
        {
            private List<ImageSource> imgList;
            private ImageSource shieldSource;
            private string source;
            private string _title;

            public List<ImageSource> ImgList
            {
                get { return imgList; }
                set
                {
                    imgList = value;
                    // Each setter passes its property name as a literal, and that text must match
                    // the property name for bindings to update.
                    NotifyPropertyChanged("ImgList");
                }
            }

            public ImageSource ShieldSource
            {
                get { return shieldSource; }
                set
                {
                    shieldSource = value;
                    NotifyPropertyChanged("ShieldSource");
                }
            }

            public string Source
            {
                get { return source; }
                set
                {
                    source = value;
                    NotifyPropertyChanged("Source");
                }
            }

            public string Title
            {
                get { return _title; }
                set
                {
                    _title = value;
                    NotifyPropertyChanged("Title");
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Setters call this without comparing old and new values, so assigning the same value
            /// again still notifies.
            /// </summary>
            private void NotifyPropertyChanged(string info)
            {
                if (null != PropertyChanged)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(info));
                }
            }
        }
    }
}
