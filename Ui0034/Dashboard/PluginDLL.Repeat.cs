/*
 * Plugin entry object for the dashboard. Its constructor fills an ItemDLLInfo with fixed display
 * flags and runs CommonControl.Load; when that succeeds, it creates the UserControlUI and
 * publishes it as the panel only if the control reports that it loaded. The setting-changed event
 * keeps its own delegate and, under a lock, sends the whole combined delegate to the control on
 * every add or remove. The settings methods forward directly to the control.
 */
namespace Dashboard
{
    /// <summary>
    /// DLL情報インスタンスクラス
    /// </summary>
    public class PluginDLL : IPlugin
    {
        #region メンバー変数、プロパティ
        private ItemDLLInfo _DLLInfo;
        private event SettingChangedEventHandler _SettingChangedEvent;
        public event SettingChangedEventHandler SettingChangedEvent
        {
            add
            {
                // Locking makes combining the delegate and handing it to the control a single step
                // with respect to concurrent adds and removes.
                lock (objectLock)
                {
                    _SettingChangedEvent += value;
                    if (null != _Control)
                    {
                        // The combined delegate is passed, not only the new handler, because
                        // SetSettingChangedEvent replaces the control's stored delegate instead of
                        // adding to it.
                        _Control.SetSettingChangedEvent(_SettingChangedEvent);
                    }
                }
            }
            remove
            {
                lock (objectLock)
                {
                    _SettingChangedEvent -= value;
                    if (null != _Control)
                    {
                        _Control.SetSettingChangedEvent(_SettingChangedEvent);
                    }
                }
            }
        }

        private object objectLock = new object();
        #endregion
        private Ui0034.UserControlUI _Control;

        #region コンストラクタ
        /// <summary>
        /// ユーザーコントロール情報クラスのデフォルトコンストラクタを表します｡
        /// </summary>
        public PluginDLL(string DllFilePath, ref DashboardDateContext GlobalDataContext)
        {
            _DLLInfo = new ItemDLLInfo();

            _DLLInfo.DisplayHelpIcon = false;
            _DLLInfo.HelpLink = null;

            _DLLInfo.DisplayRestoreButton = false;

            CommonControl CommonCtrl = new CommonControl();
            // The Load result decides whether any control is built at all.
            _DLLInfo.Initialized = CommonCtrl.Load(DllFilePath, ref GlobalDataContext);
            if (_DLLInfo.Initialized)
            {
                _DLLInfo.ItemName = null;

                _Control = new Ui0034.UserControlUI(CommonCtrl);
                // LoadedSuccess is true only when at least one button was created, so with no
                // usable app entries Panel stays unset while _Control is still kept for the
                // forwarding methods.
                if (_Control.LoadedSuccess)
                {
                    _DLLInfo.Panel = _Control;
                }
            }
        }

        #endregion

        #region I/Fクラスオーバーライド

        /// <summary>
        /// DLL情報プロパティを取得します。
        /// </summary>
        public ItemDLLInfo DLLInfo
        {
            // get
            get
            {
                return _DLLInfo;
            }
        }

        /// <summary>
        /// 初期値設定
        /// </summary>
        /// <returns>成功：TRUE 失敗：FALSE</returns>
        public bool RestoreDefault()
        {
            // This and the other forwarding methods need a constructed control; when Initialized
            // is false, _Control is null.
            return _Control.RestoreDefault();
        }

        /// <summary>
        /// 初期値比較
        /// </summary>
        /// <returns>成功：TRUE 失敗：FALSE</returns>
        public bool IsDefault()
        {
            return _Control.IsDefault();
        }

        /// <summary>
        /// 設定保存
        /// </summary>
        /// <returns>成功：TRUE 失敗：FALSE</returns>
        public bool ExportSettings(object targetResource)
        {
            return _Control.ExportSettings(targetResource);
        }

        /// <summary>
        /// 設定取得
        /// </summary>
        /// <returns>成功：TRUE 失敗：FALSE</returns>
        public bool ImportSettings(object targetResource)
        {
            return _Control.ImportSettings(targetResource);
        }

        #endregion
    }
}
