/*
 * Each setter stores its value and raises PropertyChanged with its own property name, even when
 * the value is unchanged, so bindings refresh on every assignment. Both options start unsupported
 * and unchecked, and input starts enabled.
 */
using System.ComponentModel;

namespace Ui0048
{
    /// <summary>
    /// Touch disable state that TouchDisableControl binds to: which of the Dock and Display options
    /// the library supports, their current values, and whether they accept input.
    /// </summary>
    public class DisableTouchViewModel : INotifyPropertyChanged
    {
        private bool _supportDock = false;
        private bool _supportDisplay = false;
        private bool _currentDock = false;
        private bool _currentDisplay = false;
        /// <summary>
        /// Starts true so the options accept input until something sets it false.
        /// </summary>
        private bool _enable = true;

        public bool supportDock
        {
            get { return _supportDock; }
            set
            {
                _supportDock = value;
                // The string must match the property name exactly, or the binding to it never
                // updates.
                OnPropertyChanged("supportDock");
            }
        }

        public bool supportDisplay
        {
            get { return _supportDisplay; }
            set
            {
                _supportDisplay = value;
                OnPropertyChanged("supportDisplay");
            }
        }

        public bool currentDock
        {
            get { return _currentDock; }
            set
            {
                _currentDock = value;
                OnPropertyChanged("currentDock");
            }
        }

        public bool currentDisplay
        {
            get { return _currentDisplay; }
            set
            {
                _currentDisplay = value;
                OnPropertyChanged("currentDisplay");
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
            // Copying the delegate to a local first means a handler removed on another thread
            // between the null check and the call cannot cause a null reference.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
