/*
 * Connects one plugin DLL to the dashboard host. PluginDLL fills the ItemDLLInfo that the host
 * reads, and it uses CommonControl to store the DLL path, the shared dashboard context, the item
 * name from resources and a control path. It then builds the UserControlUI with that
 * CommonControl. The control becomes the Panel only when it reports a successful load. Restore,
 * default checks, import and export all pass straight to the control. Setting-changed subscribers
 * are kept in a private event, and the combined delegate is pushed to the control again on every
 * add or remove.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using System.Reflection;

namespace Dashboard
{
    #region Common Control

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
        /// Load keeps the path and context for the getters below and always returns true, so
        /// PluginDLL always treats the item as initialized.
        /// </summary>
        public bool Load(string aDllFilePath, ref DashboardDateContext aDashboardDataContext)
        {
            _DllFilePath = aDllFilePath;
            _DashboardDataContext = aDashboardDataContext;
            _ItemName = Ui0048.Properties.Resources.ItemName;
            // The calling assembly's name is appended to ControlFolderPath with no separator, so a
            // folder "X\" and a name "A" give "X\A", while "X" gives "XA".
            _DllControlPath = string.Format("{0}{1}", _DashboardDataContext.ControlFolderPath
                                            , System.Reflection.Assembly.GetCallingAssembly().GetName().Name);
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
        public DashboardDateContext GetDashboardDataContext() { return _DashboardDataContext; }
        public ItemButtonDataCotext GetItemButtonDataContext()       { return _ItemButtonBinding; }
    }
    #endregion

    public class PluginDLL : IPlugin
    {
        private ItemDLLInfo _DLLInfo;

        // 改名成我們的使用者介面
        private Ui0048.UserControlUI _Control;

        /// <summary>
        /// A failed load leaves ItemName and Panel unset in _DLLInfo, and the host then gets no
        /// panel for this item.
        /// </summary>
        public PluginDLL(string DllFilePath, ref DashboardDateContext GlobalDataContext)
        {
            _DLLInfo = new ItemDLLInfo();
            _DLLInfo.DisplayHelpIcon = true;
            _DLLInfo.HelpLink = Ui0048.Properties.Resources.HelpLink;
            _DLLInfo.DisplayRestoreButton = true;

            CommonControl _CommonCtrl = new CommonControl();
            // Initialized mirrors the result of Load, which gates whether the control is built at
            // all.
            _DLLInfo.Initialized = _CommonCtrl.Load(DllFilePath, ref GlobalDataContext);
            if (_DLLInfo.Initialized == true)
            {
                _DLLInfo.ItemName = _CommonCtrl.ItemName();

                // If the control's LoadedSuccess is false, the item still has a name but Panel
                // stays unset, so nothing is shown.
                _Control = new Ui0048.UserControlUI(_CommonCtrl);
                // 失敗就不顯示
                if (_Control.LoadedSuccess == true)
                    _DLLInfo.Panel = _Control;
            }
        }

        public ItemDLLInfo DLLInfo{ get{ return _DLLInfo; }}

        /// <summary>
        /// 按下Restore Button的Action
        /// <returns>如果失敗回傳false</returns>
        /// </summary>
        public bool RestoreDefault()
        {
            return _Control.RestoreDefault();
        }

        /// <summary>
        /// 判斷是否同預設值
        /// <returns>功能是否同預設值, true:同/false:不同</returns>
        /// </summary>
        public bool IsDefault()
        {
            return _Control.IsDefault();
        }

        /// <summary>
        /// The control keeps only the delegate handed to it, so every add or remove sends the whole
        /// combined event again. While _Control is null, subscribers are stored only here.
        /// </summary>
        public event SettingChangedEventHandler SettingChangedEvent
        {
            add
            {
                lock (objectLock)
                {
                    _SettingChangedEvent += value;
                    if (_Control != null)
                        _Control.SetSettingChangedEvent(_SettingChangedEvent);
                }
            }
            remove
            {
                lock (objectLock)
                {
                    _SettingChangedEvent -= value;
                    if (_Control != null)
                        _Control.SetSettingChangedEvent(_SettingChangedEvent);
                }
            }
        }

        /// <summary>
        /// This lock serializes event add and remove, so two subscribers cannot interleave the
        /// combine-and-push sequence.
        /// </summary>
        private object objectLock = new Object();
        private event SettingChangedEventHandler _SettingChangedEvent;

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
