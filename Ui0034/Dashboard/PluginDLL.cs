/*
 * Builds the plug-in object that the dashboard host talks to. The constructor loads a
 * CommonControl from the given path and shared context. Only if that load succeeds does it create
 * the UserControlUI, and the control becomes the panel only when it reports a successful load.
 * Settings and restore calls are passed straight to the control. Settings-changed subscribers are
 * kept here and handed down to the control as one combined delegate whenever the subscriber list
 * changes.
 */
namespace Dashboard
{
    using global::Ui0034;
    public class PluginDLL : IPlugin
    {
        #region メソッド：PluginDLL（公開）
        /// <summary>
        /// DLLと通信するためのコンストラクター
        /// </summary>
        /// <param name="DllFilePath">本体へのパス</param>
        /// <param name="GlobalDataContext">ダッシュボードの共通情報集合体</param>
        public PluginDLL(string DllFilePath, ref DashboardDateContext GlobalDataContext)
        {
            // DLLInfo is filled in before anything can fail, so the host always gets an object,
            // even when Initialized ends up false and Panel stays unset.
            _DLLInfo = new ItemDLLInfo();

            //ヘルプリンクをなしにする場合は false
            _DLLInfo.DisplayHelpIcon = false;
            _DLLInfo.HelpLink = null;

            //規定設定復元をなしにする場合は false
            _DLLInfo.DisplayRestoreButton = false;

            // 共通情報の作成
            CommonControl LocalCommon = new CommonControl();
            // 共通情報の読込状態
            _DLLInfo.Initialized = LocalCommon.Load(DllFilePath, ref GlobalDataContext);

            // When loading fails, _Control stays null, and the forwarding methods below need it to
            // be set.
            if(true == _DLLInfo.Initialized)
            {
                // アイテム名の作成
                _DLLInfo.ItemName = null;
                //表示コントロールの作成
                _Control = new UserControlUI(LocalCommon);
                // LoadedSuccess is true only when at least one tool button was built, so a control
                // with no usable tools is never shown as the panel, but it is still kept for
                // forwarding.
                if(_Control.LoadedSuccess)
                {
                    _DLLInfo.Panel = _Control;
                }
            }
        } //public PluginDLL(string DllFilePath, ref DashboardDateContext GlobalDataContext)
        #endregion メソッド：PluginDLL（公開）

        #region プロパティ：DLLInfo（公開）
        /// <summary>
        /// DLL情報をとりだします。
        /// </summary>
        public ItemDLLInfo DLLInfo
        {
            get
            {
                return _DLLInfo;
            } 
        } //DLLInfo
        #endregion プロパティ：DLLInfo

        #region メソッド：SettingChangedEvent（公開）
        /// <summary>
        /// イベント定義
        /// </summary>
        public event SettingChangedEventHandler SettingChangedEvent
        {
            add
            {
                // The lock makes the combine and the hand-down to the control one step, so two
                // threads subscribing at once cannot leave the control holding an older delegate.
                lock(objectLock)
                {
                    _SettingChangedEvent += value;
                    // When the control was never created, subscribers are only stored here.
                    if(null != _Control)
                    {
                        // SetSettingChangedEvent replaces the control's delegate rather than
                        // adding to it, so the whole combined delegate is passed each time and the
                        // control holds exactly the current subscribers.
                        _Control.SetSettingChangedEvent(_SettingChangedEvent);
                    }
                }
            }
            remove
            {
                lock(objectLock)
                {
                    _SettingChangedEvent -= value;
                    if(null != _Control)
                    {
                        // After the last subscriber is removed the combined delegate is null, and
                        // handing down null leaves the control raising nothing.
                        _Control.SetSettingChangedEvent(_SettingChangedEvent);
                    }
                }
            }
        } //public event SettingChangedEventHandler SettingChangedEvent
        #endregion メソッド：SettingChangedEvent

        #region メソッド：RestoreDefault（公開）
        /// <summary>
        /// 規定状態に復元
        /// </summary>
        /// <returns>true:成功</returns>
        public bool RestoreDefault()
        {
            // The control answers true without changing any state.
            return _Control.RestoreDefault();
        } //public bool RestoreDefault()
        #endregion メソッド：RestoreDefault

        #region メソッド：IsDefault（公開）
        /// <summary>
        /// デフォルト設定状態の確認
        /// </summary>
        /// <returns>true:規定値のままである / false:規定値から変更されている</returns>
        public bool IsDefault()
        {
            // The control always answers false, so the host sees the settings as changed from
            // default.
            return _Control.IsDefault();
        } //public bool IsDefault()
        #endregion メソッド：IsDefault

        #region メソッド：ExportSettings（公開）
        /// <summary>
        /// 設定値を設定ファイルに保存が必要な場合
        /// </summary>
        /// <param name="targetResource">設定保存先</param>
        /// <returns>true:成功</returns>
        public bool ExportSettings(object targetResource)
        {
            // The control returns false, reporting that nothing was written.
            return _Control.ExportSettings(targetResource);
        } //public bool ExportSettings(object targetResource)
        #endregion メソッド：ExportSettings

        #region メソッド：ImportSettings（公開）
        /// <summary>
        /// 設定ファイルを読み込む
        /// </summary>
        /// <param name="targetResource">設定読み込み元</param>
        /// <returns>true:成功</returns>
        public bool ImportSettings(object targetResource)
        {
            // The control returns false, reporting that nothing was read.
            return _Control.ImportSettings(targetResource);
        } //public bool ImportSettings(object targetResource)
        #endregion メソッド：ImportSettings

        #region メンバー変数：DLLInfo（非公開）
        /// <summary>
        /// DLLの情報（プロパティでinstanceをかえす）
        /// </summary>
        private ItemDLLInfo _DLLInfo;
        #endregion メンバー変数：DLLInfo
        #region メンバー変数：_SettingChangedEvent（非公開）
        /// <summary>
        /// 設定が変更があったときのイベント定義
        /// </summary>		
        private event SettingChangedEventHandler _SettingChangedEvent;
        #endregion メンバー変数：_SettingChangedEvent
        #region メンバー変数：objectLock（非公開）
        /// <summary>
        /// マルチスレッド時の複数の参照を防ぐために使用
        /// </summary>
        private object objectLock = new object();
        #endregion メンバー変数：objectLock
        #region メンバー変数：_Control（非公開）
        /// <summary>
        /// プラグインコントロール本体
        /// </summary>
        private UserControlUI _Control;
        #endregion メンバー変数：_Control
    }
}// namespace Dashboard
