using System.ComponentModel;
using System.Windows;

namespace Ui0048
{
    /// <summary>
    /// Visibility of the "please wait" overlay that LoadingMessageControl binds to; it starts
    /// hidden and is shown while a mode switch runs.
    /// </summary>
    public class LoadingViewModel : INotifyPropertyChanged
    {
        private Visibility _visibility = Visibility.Collapsed;

        public Visibility visibility
        {
            get { return _visibility; }
            set
            {
                _visibility = value;
                OnPropertyChanged("visibility");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
