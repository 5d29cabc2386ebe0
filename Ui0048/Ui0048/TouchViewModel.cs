/*
 * Both mode fields start at 0 and input starts enabled; each setter stores the value and raises
 * PropertyChanged with its own name every time, whether or not the value changed.
 */
using System.ComponentModel;

namespace Ui0048
{
    /// <summary>
    /// Touchscreen mode state that TouchModeSelectorControl binds to: the support mask, the mode
    /// in effect, and whether the selectors accept input.
    /// </summary>
    public class TouchViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// With 0 no mode bit is set, so nothing counts as supported until the real mask is
        /// assigned.
        /// </summary>
        private uint _supportMode = 0;
        private uint _currentMode = 0;
        private bool _enable = true;

        public uint supportMode
        {
            get { return _supportMode; }
            set
            {
                _supportMode = value;
                OnPropertyChanged("supportMode");
            }
        }

        public uint currentMode
        {
            get { return _currentMode; }
            set
            {
                _currentMode = value;
                OnPropertyChanged("currentMode");
            }
        }

        public bool enable
        {
            get { return _enable; }
            set
            {
                _enable = value;
                OnPropertyChanged("enable");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // The local copy keeps the null check and the call on the same delegate even if a
            // handler unsubscribes meanwhile.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
