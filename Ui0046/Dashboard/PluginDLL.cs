/*
 * Exposes this plugin to the dashboard through an ItemDLLInfo. The constructor loads a
 * CommonControl, builds the UserControlUI from it, and fills in the help, restore-button and name
 * settings. The panel is published only when the control reports LoadedSuccess, so a missing
 * control folder or tool leaves Panel unset while Initialized stays true. RestoreDefault,
 * IsDefault, ExportSettings and ImportSettings all forward to the control.
 */
using System.Windows;
using Dashboard;

namespace Dashboard {

	public class PluginDLL :IPlugin {
		ItemDLLInfo _DLLInfo;
		public ItemDLLInfo DLLInfo { 
			get { return _DLLInfo; }
		}

		Ui0046.UserControlUI _Control = null;

		private event SettingChangedEventHandler _SettingChangedEvent = null;

		/// <summary>
		/// These accessors keep the control's copy of the handler chain in step with this one.
		/// After each add or remove, the whole combined delegate is pushed to the control, whose
		/// SetSettingChangedEvent replaces its field instead of adding to it.
		/// </summary>
		public event SettingChangedEventHandler SettingChangedEvent {
			add {
				lock (objectLock) {
					_SettingChangedEvent += value;
					if (_Control != null) {
						_Control.SetSettingChangedEvent(_SettingChangedEvent);
					}
				}
			}
			remove {
				lock (objectLock) {
					_SettingChangedEvent -= value;
					if (_Control != null) {
						_Control.SetSettingChangedEvent(_SettingChangedEvent);
					}
				}
			}
		}

        private object objectLock = new object();

        /// <summary>
		/// CONSTRUCTOR
		/// </summary>
        /// <param name="DllFilePath">拡張分岐DLLの有無と格納フォルダ探索に採用</param>
		public PluginDLL(string DllFilePath, ref DashboardDateContext GlobalDataContext) {

			_DLLInfo = new ItemDLLInfo();
			_DLLInfo.DisplayHelpIcon = true;                    // ヘルプアイコン表示
			_DLLInfo.HelpLink = Ui0046.Properties.Resources.HelpLink;                 // ヘルプリンク
			_DLLInfo.DisplayRestoreButton = true;               // デフォルト戻すアイコン表示
			CommonControl commonCtrl = new CommonControl();
			// Load returns true, so Initialized is true whenever construction reaches this point.
			_DLLInfo.Initialized = commonCtrl.Load(DllFilePath, ref GlobalDataContext);

			if ((_DLLInfo.Initialized)) {
				_DLLInfo.ItemName = commonCtrl.ItemName();
				
				_Control = new Ui0046.UserControlUI(commonCtrl);
				if (_Control.LoadedSuccess) { // 制御ファイルパスがない場合は、正常に起動していない扱いで無視(省く)
					// 予め存在しない場合はスキップする設計方針
					_DLLInfo.Panel = _Control;
				}
			}
		}

		/// <summary>
		/// 初期値に戻す。成功ならtrue。
		/// </summary>
		public bool RestoreDefault() {
			return _Control.RestoreDefault();
		}

		/// <summary>
		/// 現在の値が初期値ならばtrue。
		/// </summary>
		public bool IsDefault() {
			return _Control.IsDefault();
		}

		/// <summary>
		/// 設定のエクスポート
		/// </summary>
		public bool ExportSettings(object targetResource) {
			return _Control.ExportSettings(targetResource);
		}

		/// <summary>
		/// 設定のインポート
		/// </summary>
		public bool ImportSettings(object targetResource) {
			return _Control.ImportSettings(targetResource);
		}

	}
}
