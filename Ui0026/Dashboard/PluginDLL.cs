/*
 * Exposes the item to the dashboard as a plugin. The constructor fills an ItemDLLInfo with the
 * help and restore flags and loads a CommonControl. If that load succeeds, it builds the
 * UserControlUI and publishes it as the panel only when the control reports LoadedSuccess.
 * Restore, default-check, import and export calls are all forwarded to that control.
 * Setting-change subscribers are kept here, and the combined delegate is pushed down to the
 * control on each add or remove.
 */
using Ui0026;

namespace Dashboard
{
    /// <summary>
    /// プラグインインターフェイス操作の具象クラス
    /// </summary>
    public class PluginDLL : IPlugin
    {

        #region メンバ変数
        /// <summary>
        /// DLL情報を格納するメンバ変数
        /// </summary>
        private ItemDLLInfo _DLLInfo;

        /// <summary>
        /// ロジックを実装しているユーザーコントロールへの参照
        /// </summary>
        private UserControlUI _Control = null;
        #endregion

        #region プロパティ

        /// <summary>
        /// 設定が変更されたことを通知するイベント
        /// </summary>
        private event SettingChangedEventHandler _SettingChangedEvent;

        /// <summary>
        /// 設定が変更されたことを通知するイベント
        /// </summary>
        public event SettingChangedEventHandler SettingChangedEvent
        {
            add
            {
                lock (objectLock)
                {
                    // The control holds a single delegate rather than an event, so after combining
                    // here the whole invocation list is handed over again, replacing what the
                    // control held before.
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
                    // Removal is mirrored the same way; when the last handler goes the list
                    // becomes null, and the control then raises nothing.
                    _SettingChangedEvent -= value;
                    if (_Control != null)
                    {
                        _Control.SetSettingChangedEvent(_SettingChangedEvent);
                    }
                }
            }

        }

        /// <summary>
        /// ロック制御用のオブジェクト
        /// </summary>
        object objectLock = new object();
        #endregion
        
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="DllFilePath">Dllファイルパス</param>
        /// <param name="GlobalDataContext">ダッシュボード情報クラス</param>
        public PluginDLL(string DllFilePath, ref DashboardDateContext GlobalDataContext)
        {
            _DLLInfo = new ItemDLLInfo();
            _DLLInfo.DisplayHelpIcon = true;
            _DLLInfo.HelpLink = Ui0026.Properties.Resources.HelpLink;
            _DLLInfo.DisplayRestoreButton = true;

            CommonControl commonCtrl = new CommonControl();

            // Initialized mirrors the Load result, and the UI is built only after Load has stored
            // the dashboard context, since UserControlUI reads that context from the common
            // control in its constructor.
            _DLLInfo.Initialized = commonCtrl.Load(DllFilePath, ref GlobalDataContext);
            if (_DLLInfo.Initialized == true)
            {
                _DLLInfo.ItemName = commonCtrl.ItemName();
                _Control = new UserControlUI(commonCtrl);
                // A control whose constructor stopped early reports false, and Panel is then left
                // unset.
                if (_Control.LoadedSuccess == true)
                {
                    _DLLInfo.Panel = _Control;
                }
            }
        }
        #endregion

        #region IPlugin メンバ

        /// <summary>
        /// DLL情報を取得するプロパティ
        /// </summary>
        public ItemDLLInfo DLLInfo
        {
            get { return _DLLInfo; }
        }

        /// <summary>
        /// 設定を、リストア情報に戻すメソッド
        /// </summary>
        /// <returns>リストアの処理成否、true:成功 ,false:失敗</returns>
        public bool RestoreDefault()
        {
            return _Control.RestoreDefault();
        }

        /// <summary>
        /// デフォルト設定と比較する
        /// </summary>
        /// <returns>true:設定がデフォルト, false:設定がデフォルトと異なる</returns>
        public bool IsDefault()
        {
            return _Control.IsDefault();
        }

        public bool ExportSettings(object targetResource)
        {
            return _Control.ExportSettings(targetResource);
        }

        /// <summary>
        /// UserControlUI returns false for both import and export, so these calls report failure.
        /// </summary>
        public bool ImportSettings(object targetResource)
        {
            return _Control.ImportSettings(targetResource);
        }

        #endregion
    }
}
