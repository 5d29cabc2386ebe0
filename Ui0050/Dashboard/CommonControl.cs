/*
 * Connects the Ui0050 panel to the dashboard host as a plugin. PluginDLL's constructor fills an
 * ItemDLLInfo and asks CommonControl.Load to record the DLL path, the shared DashboardDateContext
 * and the item name, and to check that both helper executables exist. Only after that check passes
 * does it build a UserControlUI from the CommonControl. The item counts as initialized only if the
 * check and the control's own load both succeed, and then the control becomes the info's Panel.
 * Settings calls and SettingChangedEvent subscriptions are forwarded to that control.
 */
using System.Reflection;
using System.Windows;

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
        /// All fields are set before the existence check, so a false return still leaves path,
        /// context and item name filled. DllControlPath is plain concatenation. With
        /// ControlFolderPath "C:\Ctl\" and a calling assembly named "Ui0050", it becomes
        /// "C:\Ctl\Ui0050", so the folder path must already end in a separator if one is wanted.
        /// </summary>
        public bool Load(string aDllFilePath, ref DashboardDateContext aDashboardDataContext)
        {
            _DllFilePath = aDllFilePath;
            _DashboardDataContext = aDashboardDataContext;

            _ItemName = Ui0050.Properties.Resources.ItemName;

            _DllControlPath = string.Format("{0}{1}", _DashboardDataContext.ControlFolderPath, Assembly.GetCallingAssembly().GetName().Name);


            // Both the fan and the dust executable paths from Ui0050Func must exist. If either is
            // missing, Load returns false and the plugin never creates its control.
            if(!Ui0050Func.IsExistExecApp_Fan() ||
                !Ui0050Func.IsExistExecApp_Dust())
            {
                return false;
            }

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

        private Ui0050.UserControlUI _Control;

        /// <summary>
        /// Holds the combined subscriber list. The control keeps only one delegate, so each add or
        /// remove re-sends this whole list to it.
        /// </summary>
        private event SettingChangedEventHandler _SettingChangedEvent;

        private object objectLock = new object();

        public PluginDLL(string DllFilePath, ref DashboardDateContext GlobalDataContext)
        {
            _DLLInfo = new ItemDLLInfo();
            _DLLInfo.DisplayHelpIcon = true;
            _DLLInfo.HelpLink = Ui0050.Properties.Resources.HelpLink;
            _DLLInfo.DisplayRestoreButton = true;

            CommonControl CommonCtrl = new CommonControl();
            // When Load returns false, control creation is skipped, so _Control stays null and
            // Panel is left unset.
            _DLLInfo.Initialized =  CommonCtrl.Load(DllFilePath, ref GlobalDataContext);

            if(_DLLInfo.Initialized)
            {
                _DLLInfo.ItemName = CommonCtrl.ItemName();

                _Control = new Ui0050.UserControlUI(CommonCtrl);

                // LoadedSuccess is false when the control received no common control, so the item
                // is then reported as not initialized.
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

        public event SettingChangedEventHandler SettingChangedEvent
        {
            add
            {
                // When _Control is null, handlers are only kept in the local field and reach no
                // control.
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
        /// This and the next three members forward directly to the control.
        /// </summary>
        public bool RestoreDefault()
        {
            return _Control.RestoreDefault();
        }

        public bool IsDefault()
        {
            return _Control.IsDefault();
        }

        public bool ExportSettings(object targetResource)
        {
            return _Control.ExportSettings(targetResource);
        }

        public bool ImportSettings(object targetResource)
        {
            return _Control.ImportSettings(targetResource);
        }
    }
}
