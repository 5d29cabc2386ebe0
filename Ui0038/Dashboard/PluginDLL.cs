/*
 * Adapts the Ui0038 item to the dashboard plugin interface. The constructor fills an ItemDLLInfo,
 * runs CommonControl.Load, and on success builds a UserControlUI from that CommonControl, exposing
 * it as the panel only if the control reports a successful load. The restore, default-check,
 * export and import members forward straight to that control. The settings-changed event keeps its
 * handler list here and hands the whole list to the control each time the list changes.
 */
using Ui0038;
using System;

namespace Dashboard
{
    /// <summary>
    /// Dashboardプラグイン用DLLクラス
    /// </summary>
    public class PluginDLL : IPlugin
    {
        #region フィールド
        private ItemDLLInfo _DLLInfo;
        private UserControlUI _Control = null;
        #endregion //フィールド

        #region プライベート
        /// <summary>
        /// Holds the combined handlers, and every add or remove replaces the control's copy with
        /// this whole delegate.
        /// </summary>
        private event SettingChangedEventHandler _SettingChangedEvent;
        private Object objectLock = new Object();
        #endregion //プライベート

        #region パブリック イベント
        /// <summary>
        /// Custom accessors are needed because delegates are immutable: += and -= build a new
        /// combined delegate, which must be passed to the control again or it would keep firing the
        /// old list. The lock makes the change and the hand-off one step when subscribers change on
        /// several threads.
        /// </summary>
        public event SettingChangedEventHandler SettingChangedEvent
        {
            add
            {
                lock (objectLock)
                {
                    this._SettingChangedEvent += value;
                    if (this._Control != null)
                    {
                        this._Control.SetSettingChangedEvent(_SettingChangedEvent);
                    }
                }
            }
            remove
            {
                lock (objectLock)
                {
                    this._SettingChangedEvent -= value;
                    if (this._Control != null)
                    {
                        // After the last handler is removed the delegate is null, and the control
                        // receives that null.
                        this._Control.SetSettingChangedEvent(_SettingChangedEvent);
                    }
                }
            }
        }
        #endregion //パブリック イベント

        #region コンストラクタ
        public PluginDLL(string DllFilePath, ref DashboardDateContext GlobalDataContext)
        {
            this._DLLInfo = new ItemDLLInfo();
            this._DLLInfo.DisplayHelpIcon = true;
            this._DLLInfo.HelpLink = Ui0038.Properties.Resources.HelpLink;
            CommonControl commonContol = new CommonControl();
            // The shown Load returns true on every call, so this branch runs unless Load throws.
            this._DLLInfo.Initialized = commonContol.Load(DllFilePath, ref GlobalDataContext);
            if(this._DLLInfo.Initialized)
            {
                this._DLLInfo.ItemName = commonContol.ItemName();
                this._Control = new UserControlUI(commonContol);
                // When the control reports a failed load, Panel stays unset but _Control is still
                // kept, so the IPlugin members below still forward to it.
                if (this._Control.LoadedSuccess == true)
                {
                    this._DLLInfo.Panel = this._Control;
                }
            }
        }
        #endregion //コンストラクタ

        #region IPlugin メンバ
        /// <summary>
        /// DLL情報
        /// </summary>
        public ItemDLLInfo DLLInfo
        {
            get { return this._DLLInfo; }
        }
        /// <summary>
        /// 設定情報を初期状態に戻す
        /// </summary>
        /// <returns></returns>
        public bool RestoreDefault()
        {
            return _Control.RestoreDefault();
        }
        /// <summary>
        /// 設定情報が初期状態かどうか
        /// </summary>
        /// <returns></returns>
        public bool IsDefault()
        {
            return _Control.IsDefault();
        }
        /// <summary>
        /// 設定情報のエクスポート
        /// </summary>
        /// <param name="targetResource">エクスポート先リソース　ファイルパスなど</param>
        /// <returns>成功ならTrue</returns>
        public bool ExportSettings(object targetResource)
        {
            return _Control.ExportSettings(targetResource);
        }
        /// <summary>
        /// 設定情報のインポート
        /// </summary>
        /// <param name="targetResource">インポート先リソース　ファイルパスなど</param>
        /// <returns>成功ならTrue</returns>
        public bool ImportSettings(object targetResource)
        {
            return _Control.ImportSettings(targetResource);
        }
        #endregion //IPlugin メンバ
    }
}
