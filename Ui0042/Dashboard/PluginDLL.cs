/*
 * Adapts this item to the dashboard's plugin interface. The constructor runs CommonControl.Load,
 * builds the UserControlUI from it, and exposes that control as the panel only if the control
 * reports it loaded. Subscriptions to SettingChangedEvent are kept here, and the combined handler
 * is pushed into the control, which raises it when its checkbox toggles. Settings import and
 * export are passed straight to the control.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dashboard
{
    public class PluginDLL : IPlugin
    {
        #region #### フィールド ####
        private ItemDLLInfo _DLLInfo;
        private Ui0042.UserControlUI _Control;

        private object objectLock = new object();
        private event SettingChangedEventHandler _SettingChangedEvent;
        #endregion

        #region #### プロパティ ####
        public ItemDLLInfo DLLInfo
        {
            get { return this._DLLInfo; }
        }

        /// <summary>
        /// Delegates are immutable, so each add or remove produces a new combined handler that has
        /// to be copied into the control again. The lock keeps concurrent subscriptions from losing
        /// each other's changes. If the control was never created, handlers are only kept here.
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
                        this._Control.SetSettingChangedEvent(this._SettingChangedEvent);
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
                        this._Control.SetSettingChangedEvent(this._SettingChangedEvent);
                    }
                }
            }
        }

        #endregion

        #region #### コンストラクタ ####
        public PluginDLL(string DllFilePath, ref DashboardDateContext GlobalDataContext)
        {
            this._DLLInfo = new ItemDLLInfo();

            // ヘルプアイコンの表示設定
            this._DLLInfo.DisplayHelpIcon = true;
            this._DLLInfo.HelpLink = Ui0042.Properties.Resources.HelpLink;

            //--------------------------------------------------
            // 共通部
            CommonControl aCommonCtrl = new CommonControl();
            this._DLLInfo.Initialized = aCommonCtrl.Load(DllFilePath, ref GlobalDataContext);
            if (this._DLLInfo.Initialized)
            {
                this._DLLInfo.ItemName = aCommonCtrl.ItemName();
                this._Control = new Ui0042.UserControlUI(aCommonCtrl);
                // LoadedSuccess is false when the diagnostic executable is missing, and in that
                // case Panel stays unset.
                if (this._Control.LoadedSuccess)
                {
                    this._DLLInfo.Panel = this._Control;
                }
            }
        }
        #endregion

        #region #### パブリックメソッド ####
        public bool RestoreDefault()
        {
            // デフォルト復元
            return true;
        }
        public bool IsDefault()
        {
            // デフォルト判定
            return false;
        }

        public bool ExportSettings(object targetResource)
        {
            return _Control.ExportSettings(targetResource);
        }

        public bool ImportSettings(object targetResource)
        {
            return _Control.ImportSettings(targetResource);
        }
        #endregion
    }
}
