using System;
using System.Windows.Controls;
using System.Windows;
using System.Text;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Reflection;
using System.IO.Pipes;
using NSPdBoardDLL.MainSetting;

using Dashboard;
using Ui0004;
using NSPdBoardDLL.Shared;
namespace Dashboard
{
    public class CommonControl : ICommonControl
    {
        private string _DllFilePath; // This DLL file path.
        private string _ItemName; // This item name define in resource file.
        private string _DllControlPath; // The absolutely DLL control path.
        private ItemButtonDataCotext _ItemButtonBinding;

        private DashboardDateContext _DashboardDataContext;

        public CommonControl()
        {
    
        }
        /// <summary>
        /// Returns true on every path shown here, so the caller never sees a failed load from this
        /// method.
        /// </summary>
        public bool Load(string aDllFilePath, ref DashboardDateContext aDashboardDataContext)
        {
            _DllFilePath = aDllFilePath;

            // The context is stored before the path is built, because the path step reads
            // ControlFolderPath from this field.
            _DashboardDataContext = aDashboardDataContext;

            // The display name comes from the resources, so it follows the resource culture. It is
            // null if the "ItemName" key is missing.
            _ItemName = Ui0004.Properties.Resources.ItemName;
            AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyTitleAttribute));

            // The two parts are joined with no separator, so ControlFolderPath must already end
            // with one. For example, "C:\Ctrl\" and "Ui0004" give "C:\Ctrl\Ui0004".
            _DllControlPath = string.Format("{0}{1}", _DashboardDataContext.ControlFolderPath, Assembly.GetCallingAssembly().GetName().Name);
            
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
        private ItemDLLInfo _DLLInfo;
        private UserControlUI _Control;

        private object objectLock = new object();
        private event SettingChangedEventHandler _SettingChangedEvent;
        public event SettingChangedEventHandler SettingChangedEvent {
            add
            {
                // The lock keeps the stored delegate and the copy handed to the control in step
                // when handlers are added from several threads at once.
                lock (objectLock)
                {
                    // The whole combined delegate is passed on, not just the new handler, so the
                    // control always holds exactly the current subscriber list.
                    this._SettingChangedEvent += value;
                    // If no control was created, handlers are still kept here; they reach a
                    // control only when a later add or remove runs while one exists.
                    if (this._Control != null)
                    {
                        this._Control.SetSettingChangedEvent(this._SettingChangedEvent);
                    }

                }
            }
            remove
            {
                lock (objectLock)
                {
                    // Removing a handler that was never added leaves the list unchanged, and the
                    // control is still refreshed with that list.
                    this._SettingChangedEvent -= value;
                    if (this._Control != null)
                    {
                        this._Control.SetSettingChangedEvent(this._SettingChangedEvent);
                    }
                }
            }
        }

        /// <summary>
        /// Initialized ends up true only when Load succeeds and the control reports LoadedSuccess.
        /// Panel is set only in that case, so callers should check Initialized before using Panel.
        /// </summary>
        public PluginDLL(string DllFilePath, ref DashboardDateContext GlobalDataContext)
        {
            // It must must new it first for not check null and mandatory.
            _DLLInfo = new ItemDLLInfo();
            // These display flags and the help link are set before loading, so they are filled in
            // even when initialization fails.
            _DLLInfo.DisplayHelpIcon = true;
            _DLLInfo.HelpLink = Ui0004.Properties.Resources.HelpLink;
            _DLLInfo.DisplayRestoreButton = true;

            CommonControl commControl = new CommonControl();
            // Load runs before the control is created, because UserControlUI receives the already
            // loaded CommonControl.
            _DLLInfo.Initialized = commControl.Load(DllFilePath, ref GlobalDataContext);
            if (_DLLInfo.Initialized)
            {
                _DLLInfo.ItemName = commControl.ItemName();
                // The control is created only here, after a successful Load. Until then _Control
                // stays null and the event accessors skip forwarding.
                _Control = new UserControlUI(commControl);
                if(_Control.LoadedSuccess)
                {
                    _DLLInfo.Panel = _Control;
                }
                else
                {
                    _DLLInfo.Initialized = false;
                }
            }
        }

        public ItemDLLInfo DLLInfo
        {
            get { return _DLLInfo; }
        }

        /// <summary>
        /// Passes straight to the control and needs _Control to be non-null. Since Load always
        /// returns true, the constructor always creates it.
        /// </summary>
        public bool RestoreDefault()
        {
            return _Control.RestoreDefault();
        }

        /// <summary>
        /// Passes straight to the control, with the same non-null requirement as RestoreDefault.
        /// </summary>
        public bool IsDefault() {

            return _Control.IsDefault();
        }


        /// <summary>
        /// Always returns false, so export is reported as not done for any target.
        /// </summary>
        public bool ExportSettings(object targetResource)
        {
            return false;
        }

        /// <summary>
        /// Always returns false, so import is reported as not done for any target.
        /// </summary>
        public bool ImportSettings(object targetResource)
        {
            return false;
        }
    }
}
namespace Ui0004.Properties
{
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
        public class Resources {
            
            /// <summary>
            /// Created lazily on first use. The null check has no lock, so two threads may each
            /// build a manager, and the last one stored wins.
            /// </summary>
            private static global::System.Resources.ResourceManager resourceMan;
            
            /// <summary>
            /// While this is null, ResourceManager looks strings up with the current UI culture.
            /// </summary>
            private static global::System.Globalization.CultureInfo resourceCulture;
            
            [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            internal Resources() {
            }
            
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
            public static global::System.Resources.ResourceManager ResourceManager {
                get {
                    if ((resourceMan == null)) {
                        // The base name must match the embedded resource name, or every GetString
                        // below returns null.
                        global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ui0004.Properties.Resources", typeof(Resources).Assembly);
                        resourceMan = temp;
                    }
                    return resourceMan;
                }
            }
            
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
            public static global::System.Globalization.CultureInfo Culture {
                get {
                    return resourceCulture;
                }
                set {
                    // Setting this changes the culture for every string property in this class
                    // from then on.
                    resourceCulture = value;
                }
            }
            
            public static string CheckBoxNotification {
                get {
                    // Each property returns null when its key has no entry for the culture or its
                    // fallbacks.
                    return ResourceManager.GetString("CheckBoxNotification", resourceCulture);
                }
            }
            
            public static string ConFirmRestoreAllPowerPlan {
                get {
                    return ResourceManager.GetString("ConFirmRestoreAllPowerPlan", resourceCulture);
                }
            }
            
            public static string ConFirmRestorePowerPlan {
                get {
                    return ResourceManager.GetString("ConFirmRestorePowerPlan", resourceCulture);
                }
            }
            
            public static string CustomSetting {
                get {
                    return ResourceManager.GetString("CustomSetting", resourceCulture);
                }
            }
            
            public static string Disable {
                get {
                    return ResourceManager.GetString("Disable", resourceCulture);
                }
            }
            
            public static string Enable {
                get {
                    return ResourceManager.GetString("Enable", resourceCulture);
                }
            }
            
            public static string FanControl {
                get {
                    return ResourceManager.GetString("FanControl", resourceCulture);
                }
            }
            
            public static string HelpLink {
                get {
                    return ResourceManager.GetString("HelpLink", resourceCulture);
                }
            }
            
            public static string ItelPwrSaveVideo {
                get {
                    return ResourceManager.GetString("ItelPwrSaveVideo", resourceCulture);
                }
            }
            
            public static string ItemName {
                get {
                    return ResourceManager.GetString("ItemName", resourceCulture);
                }
            }
            
            public static string Off {
                get {
                    return ResourceManager.GetString("Off", resourceCulture);
                }
            }
            
            public static string On {
                get {
                    return ResourceManager.GetString("On", resourceCulture);
                }
            }
            
            public static string OpenWindowPwrSetting {
                get {
                    return ResourceManager.GetString("OpenWindowPwrSetting", resourceCulture);
                }
            }
            
            public static string PowerPlan {
                get {
                    return ResourceManager.GetString("PowerPlan", resourceCulture);
                }
            }
            
            public static string PwrSaveVideo {
                get {
                    return ResourceManager.GetString("PwrSaveVideo", resourceCulture);
                }
            }
            
            public static string RestoreDefault {
                get {
                    return ResourceManager.GetString("RestoreDefault", resourceCulture);
                }
            }
            
            public static string RetPwerPlan {
                get {
                    return ResourceManager.GetString("RetPwerPlan", resourceCulture);
                }
            }
            
            public static string ScrSaver {
                get {
                    return ResourceManager.GetString("ScrSaver", resourceCulture);
                }
            }
            
            public static string Tick_FanCtrl_Center {
                get {
                    return ResourceManager.GetString("Tick_FanCtrl_Center", resourceCulture);
                }
            }
            
            public static string Tick_FanCtrl_Left {
                get {
                    return ResourceManager.GetString("Tick_FanCtrl_Left", resourceCulture);
                }
            }
            
            public static string Tick_FanCtrl_Right {
                get {
                    return ResourceManager.GetString("Tick_FanCtrl_Right", resourceCulture);
                }
            }
            
            public static string Tick_Intel_PwrSave_Video_Left {
                get {
                    return ResourceManager.GetString("Tick_Intel_PwrSave_Video_Left", resourceCulture);
                }
            }
            
            public static string Tick_Intel_PwrSave_Video_Right {
                get {
                    return ResourceManager.GetString("Tick_Intel_PwrSave_Video_Right", resourceCulture);
                }
            }
            
            public static string Tick_Main_Center {
                get {
                    return ResourceManager.GetString("Tick_Main_Center", resourceCulture);
                }
            }
            
            public static string Tick_Main_HeatLoss {
                get {
                    return ResourceManager.GetString("Tick_Main_HeatLoss", resourceCulture);
                }
            }
            
            public static string Tick_Main_Left {
                get {
                    return ResourceManager.GetString("Tick_Main_Left", resourceCulture);
                }
            }
            
            public static string Tick_Main_Prezen {
                get {
                    return ResourceManager.GetString("Tick_Main_Prezen", resourceCulture);
                }
            }
            
            public static string Tick_Main_Right {
                get {
                    return ResourceManager.GetString("Tick_Main_Right", resourceCulture);
                }
            }
            
            public static string Tick_ScrSaver_Left {
                get {
                    return ResourceManager.GetString("Tick_ScrSaver_Left", resourceCulture);
                }
            }
            
            public static string Tick_ScrSaver_Right {
                get {
                    return ResourceManager.GetString("Tick_ScrSaver_Right", resourceCulture);
                }
            }
            
            public static string WindowsAero {
                get {
                    return ResourceManager.GetString("WindowsAero", resourceCulture);
                }
            }
        }
}
namespace Ui0004
{
    /// <summary>
    /// The layout must match the native notification structure. Pack 4 keeps the Guid and
    /// DataLength offsets the same as native code expects.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
    public struct POWERBROADCAST_SETTING
    {
        public Guid PowerSetting;
        public uint DataLength;
        /// <summary>
        /// This field marks only the first byte of the payload. The real data is DataLength bytes
        /// long and starts at this offset, so the data has to be read from the native pointer, not
        /// from this struct copy.
        /// </summary>
        public byte Data;
    };

    /// <summary>
    /// The explicit numbers are the values native power APIs take, so entries must not be
    /// renumbered or reordered.
    /// </summary>
    public enum POWER_DATA_ACCESSOR
    {
        ACCESS_AC_POWER_SETTING_INDEX = 0,
        ACCESS_DC_POWER_SETTING_INDEX = 1,
        ACCESS_FRIENDLY_NAME = 2,
        ACCESS_DESCRIPTION = 3,
        ACCESS_POSSIBLE_POWER_SETTING = 4,
        ACCESS_POSSIBLE_POWER_SETTING_FRIENDLY_NAME = 5,
        ACCESS_POSSIBLE_POWER_SETTING_DESCRIPTION = 6,
        ACCESS_DEFAULT_AC_POWER_SETTING = 7,
        ACCESS_DEFAULT_DC_POWER_SETTING = 8,
        ACCESS_POSSIBLE_VALUE_MIN = 9,
        ACCESS_POSSIBLE_VALUE_MAX = 10,
        ACCESS_POSSIBLE_VALUE_INCREMENT = 11,
        ACCESS_POSSIBLE_VALUE_UNITS = 12,
        ACCESS_ICON_RESOURCE = 13,
        ACCESS_DEFAULT_SECURITY_DESCRIPTOR = 14,
        ACCESS_ATTRIBUTES = 15,
        ACCESS_SCHEME = 16,
        ACCESS_SUBGROUP = 17,
        ACCESS_INDIVIDUAL_SETTING = 18,
        ACCESS_ACTIVE_SCHEME = 19,
        ACCESS_CREATE_SCHEME = 20,
        ACCESS_AC_POWER_SETTING_MAX = 21,
        ACCESS_DC_POWER_SETTING_MAX = 22,
        ACCESS_AC_POWER_SETTING_MIN = 23,
        ACCESS_DC_POWER_SETTING_MIN = 24,
    }
    /// <summary>
    /// UNDEFINED is 2 instead of 0, so a zero-initialized value means UNNOTIFY, not undefined.
    /// </summary>
    public enum SETTING_CHANGE_NOTIFY
    {
        UNNOTIFY = 0, // 0x0000
        NOTIFY = 1, // 0x0001
        UNDEFINED = 2, // 0x0002
    }
    /// <summary>
    /// Zero is UNDEFINED, so a default-initialized field reads as no mode chosen.
    /// </summary>
    public enum MAIN_SLIDER_MODE
    {
        UNDEFINED = 0, // 0x0000
        LIGHT_MODE = 1, // 0x0001
        TOUGH_MODE = 2, // 0x0002
        INSTANG_GO = 3, // 0x0003
    }
    /// <summary>
    /// Zero is UNDEFINED here too, which separates an unset mode from EASY_MODE.
    /// </summary>
    public enum PWRSETTING_MODE
    {
        UNDEFINED = 0, // 0x0000
        EASY_MODE = 1, // 0x0001
        CUSTOM_MODE = 2, // 0x0002
        FORCED_CUSTOM_MODE = 3, // 0x0003

    }
    public enum REG_TYPE
    {
        DEFAULT = 0, // 0x0000
        CURRENT = 1, // 0x0001
    }

    /// <summary>
    /// These values are numbered implicitly from 0 in order, so inserting an entry shifts every
    /// later code. DLL_SUCCESS is 0.
    /// </summary>
    public enum PPLANEX_DLL_ERROR
    {
        DLL_SUCCESS, // 0x0000
        DLL_UNKNOWN, // 0x0001
        DLL_INVALID_PARAMETER, // 0x0002
        DLL_UNSUPPORTED_MACHINE, // 0x0003
        DLL_UNSUPPORTED_METHOD // 0x0004
    };
}
