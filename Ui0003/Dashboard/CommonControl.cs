/*
 * Supplies the plugin entry point for a dashboard item. PluginDLL loads a CommonControl with the
 * DLL path and the shared dashboard context, then builds the mic-level UserControlUI from it. The
 * control is exposed as the item's panel only when its load succeeds. CommonControl holds the path
 * strings and the context, which the control reads back through getters. PluginDLL forwards
 * settings export and import to the control and keeps its own settings-changed subscribers in step
 * with the control's.
 */
using System;
using Dashboard;

namespace Dashboard
{
    public class CommonControl : ICommonControl
    {
        private string _DllFilePath;
        private string _ItemName;
        private string _DllControlPath;
        private ItemButtonDataCotext _ItemButtonBinding;
        private DashboardDateContext _DashboardDataContext;
        public CommonControl()
        {
        }
        /// <summary>
        /// Load must run before any getter, because every field stays null until it does; it always
        /// returns true. The control path joins ControlFolderPath and the executing assembly's
        /// title with no separator, so a folder of "Controls\" and a title of "T" give
        /// "Controls\T". Indexing [0] throws if the assembly has no title attribute.
        /// </summary>
        public bool Load(string aDllFilePath,ref DashboardDateContext aDashboardDataContext)
        {
            _DllFilePath = aDllFilePath;
            _DashboardDataContext = aDashboardDataContext;
            _ItemName = Ui0003.Properties.Resources.ItemName;
            var titleAttribute = (System.Reflection.AssemblyTitleAttribute)System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyTitleAttribute), false)[0];
            _DllControlPath = String.Format("{0}{1}", _DashboardDataContext.ControlFolderPath,titleAttribute.Title);
            return true;
        }

        public string DllFilePath()
        {
            return _DllFilePath;
        }

        public string ItemName()
        {
            return _ItemName;
        }

        public string DllControlPath()
        {
            return _DllControlPath;
        }

        public DashboardDateContext GetDashboardDataContext()
        {
            return _DashboardDataContext;
        }

        public ItemButtonDataCotext GetItemButtonDataContext()
        {
            return _ItemButtonBinding;
        }
    }
    public class PluginDLL : IPlugin
    {
        private ItemDLLInfo _DLLInfo = new ItemDLLInfo();
        private Ui0003.UserControlUI _Control;

        private object objectLock = new object();	// For thread-safe.
        private event SettingChangedEventHandler _SettingChangedEvent;	//Pacakge가 발생하는 이벤트를 수신하는 Handler.
        /// <summary>
        /// Each add or remove updates the stored multicast delegate under the lock, then hands the
        /// whole combined delegate to the control, so the control always raises the current set of
        /// handlers. If the control was never created, handlers are only stored.
        /// </summary>
        public event SettingChangedEventHandler SettingChangedEvent     // Handler를 등록.
        {
            add
            {
                lock (objectLock)
                {
                    _SettingChangedEvent += value;
                    if (_Control != null)
                    {
                        _Control.SetSettingChangedEvent(_SettingChangedEvent);
                    }
                }
            }
            remove
            {
                lock (objectLock)
                {
                    _SettingChangedEvent -= value;
                    if (_Control != null)
                    {
                        _Control.SetSettingChangedEvent(_SettingChangedEvent);
                    }
                }
            }
        }
        /// <summary>
        /// The control is built only when Load reports success, and Panel is set only when the
        /// control reports LoadedSuccess. A failed native setup therefore leaves Panel unset while
        /// ItemName is still filled.
        /// </summary>
        public PluginDLL(string DllFilePath,ref DashboardDateContext GlobalDataContext)
        {
            CommonControl common = new CommonControl();
            _DLLInfo.Initialized = common.Load(DllFilePath,ref GlobalDataContext);
            if(_DLLInfo.Initialized == true)
            {
                _DLLInfo.ItemName = common.ItemName();
                _Control = new Ui0003.UserControlUI(common);
                if(_Control.LoadedSuccess == true)
                {
                    _DLLInfo.Panel = _Control;
                }
            }
        }
        public ItemDLLInfo DLLInfo
        {
            get { return _DLLInfo; }
        }

        public bool RestoreDefault()
        {
            return false;   // Not supports;
        }

        public bool IsDefault()
        {
            return false;   // Not supports;
        }
        public bool ExportSettings(Object targetResource)
        {
            return _Control.ExportSettings(targetResource);
        }
        public bool ImportSettings(Object targetResource)
        {
            return _Control.ImportSettings(targetResource);
        }
    }
}
