/*
 * Sets up one dashboard plug-in item for the touch-screen mode panel. PluginDLL builds the item's
 * ItemDLLInfo and lets CommonControl capture the DLL path, the shared dashboard data context and
 * the localized item name. It then hands that CommonControl to the UserControlUI it creates. The
 * panel is attached only when both Load and the control's own loading succeed, and the
 * setting-changed event and settings methods forward to that control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;

namespace Dashboard
{
	#region PluginDLL_I interface
	/// <summary>
	/// Stores what Load receives and hands it back through getters; until Load runs, each getter
	/// returns null.
	/// </summary>
	public class CommonControl:ICommonControl
	{
		private string _DllFilePath;
		private string _ItemName;
		private string _DllControlPath;
		private ItemButtonDataCotext _ItemButtonBinding;
		private DashboardDateContext _DashboardDataContext;

		/// <summary>
		/// 建構子
		/// </summary>
		public CommonControl()
		{
		}

		public bool Load(string aDllFilePath,ref DashboardDateContext aDashboardDataContext)
		{
			_DllFilePath = aDllFilePath;
            _DashboardDataContext = aDashboardDataContext;
			_ItemName = Ui0014.Properties.Resources.ItemName;
			// Joins the control folder path and the calling assembly's simple name with no
			// separator, so a folder of "Controls\" and an assembly named Ui0014 give
			// "Controls\Ui0014".
			_DllControlPath = (string.Format("{0}{1}", _DashboardDataContext.ControlFolderPath, System.Reflection.Assembly.GetCallingAssembly().GetName().Name));
			// Load has no failure path, so it returns true whenever it completes.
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

		public Dashboard.ItemButtonDataCotext GetItemButtonDataContext()
		{
			return _ItemButtonBinding;
		}

    }
    public class PluginDLL : Dashboard.IPlugin
    {
        private Dashboard.ItemDLLInfo _DLLInfo;

        private Ui0014.UserControlUI _Control;

        /// <summary>
        /// Holds every subscriber combined; the control is handed this whole delegate, not single
        /// handlers.
        /// </summary>
        private event Dashboard.SettingChangedEventHandler _SettingChangedEvent;

        private object objectLock = new object();

        public event Dashboard.SettingChangedEventHandler SettingChangedEvent
        {
            add
            {
                // The lock keeps the combine and the push to the control together, so concurrent
                // subscribers cannot push a delegate missing one of them.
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
                    // Removing the last subscriber pushes null, which the control's null checks
                    // treat as no listener.
                    _SettingChangedEvent -= value;
                    if (_Control != null)
                    {
                        _Control.SetSettingChangedEvent(_SettingChangedEvent);
                    }
                }
            }
        }

        /// <summary>
        /// 建構子
        /// </summary>
        public PluginDLL(string DllFilePath, ref DashboardDateContext GlobalDataContext)
        {
            _DLLInfo = new ItemDLLInfo();
            _DLLInfo.DisplayHelpIcon = true;
            _DLLInfo.HelpLink = Ui0014.Properties.Resources.HelpLink;
            _DLLInfo.DisplayRestoreButton = true;

            Dashboard.CommonControl commonControl = new Dashboard.CommonControl();

            _DLLInfo.Initialized = commonControl.Load(DllFilePath, ref GlobalDataContext);
            if (_DLLInfo.Initialized == true)
            {
                _DLLInfo.ItemName = commonControl.ItemName();

                //itemInfo.Panel如果是使用者自定義的Control，則需要在建構子內部正確地實作
                _Control = new Ui0014.UserControlUI(commonControl);
                // If the control failed to load, Panel stays unset, but _Control is kept and the
                // forwarding methods below still reach it.
                if (_Control.LoadedSuccess)
                {
                    _DLLInfo.Panel = _Control; 
                }
            }
        }

        public ItemDLLInfo DLLInfo { get { return _DLLInfo; } }

        /// <summary>
        /// Forwards to the control, which returns false only when its firmware request is refused.
        /// </summary>
        public bool RestoreDefault()
        {
            //UserControlUI實作的函式
            return _Control.RestoreDefault();
        }

        public bool IsDefault()
        {
            //UserControlUI實作的函式            
            return _Control.IsDefault();
        }

        public bool ExportSettings(object targetResource)
        {
            // The control's import and export both return false.
            return _Control.ExportSettings(targetResource);
        }

        public bool ImportSettings(object targetResource)
        {
            return _Control.ImportSettings(targetResource);
        }
    }
	#endregion
	
}
