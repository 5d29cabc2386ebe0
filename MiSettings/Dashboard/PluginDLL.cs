using System;
using System.Windows;

namespace Dashboard
{
    /// <summary>
    /// Wraps one module file; DLLInfo is always non-null after construction, even when loading
    /// fails.
    /// </summary>
    public class PluginDLL : IPlugin
    {
        ItemDLLInfo _DLLInfo;

        private UserControlMainItem _Control;

        private event SettingChangedEventHandler _SettingChangedEvent;

        public event SettingChangedEventHandler SettingChangedEvent
       {
           add
           {
               // Field initializers run before any constructor, so objectLock is set before a
               // handler can be added.
               lock (objectLock)
               {
                   _SettingChangedEvent += value;
               }
           }
           remove
           {
               lock (objectLock)
               {
                   _SettingChangedEvent -= value;
               }
           }
       }

        private Object objectLock = new Object();

        public PluginDLL(string DllFilePath, ref DashboardDateContext GlobalDataContext)
        {
            _DLLInfo = new ItemDLLInfo();

            CommonControl ctrl = new CommonControl(); 
            // ItemName and Panel are filled only when Load reports success; otherwise they stay at
            // their defaults.
            _DLLInfo.Initialized = ctrl.Load(DllFilePath,ref GlobalDataContext);
            if (_DLLInfo.Initialized)
            {
                _DLLInfo.ItemName = ctrl.ItemName();
                _Control = new UserControlMainItem(ctrl);
                // A module that loads but whose control does not load keeps its name but gets no
                // Panel.
                if (_Control.LoadedSuccess)
                {
                    _DLLInfo.Panel = _Control;
                }
            }
        }

        public ItemDLLInfo DLLInfo
        {
            get { return _DLLInfo; }
        }
        /// <summary>
        /// Khôi phục cấu hình mặt định
        /// </summary>
        public bool RestoreDefault()
        {
            // Nothing is reset here, yet success is always reported.
            return true;
        }
        /// <summary>
        /// Kiểm tra cấu hình này có phải là cấu hình mặt định hay không
        /// </summary>
        public bool IsDefault()
        {
            // Always reports a non-default configuration.
            return false;
        }



        /// <summary>
        /// Export cấu hình thời gian thực
        /// </summary>
        public bool ExportSettings(object targetResource)
        {
            // Always reports failure; targetResource is not used.
            return false;

        }

        /// <summary>
        /// Imort cấu hình thời gian thực
        /// </summary>
        public bool ImportSettings(object targetResource)
        {
            return false;            
        }

    }
}
