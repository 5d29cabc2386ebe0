/*
 * Holds the shared settings that a dashboard plugin gives to its user control. Load stores the DLL
 * path and the dashboard data context, reads the display name from resources, and builds a control
 * folder from the context's folder path plus the calling assembly's name. Load must run before the
 * getters, which return null until then. PluginDLL creates this object and passes it to
 * UserControlUI, which looks in the control folder for its command-line tool.
 */
using System.Reflection;
using System.Windows;
using Dashboard;

namespace Dashboard {
	/// <summary>
	/// 各プラグインコントロール【DLL】内の各UserControl【共通コントロール-貸出】
	/// </summary>
	public class CommonControl : ICommonControl {	
		private string _DllFilePath;
		private string _ItemName;
		private string _DllControlPath;

		private ItemButtonDataCotext _ItemButtonBinding;
		private DashboardDateContext _DashboardDataContext;
		
		/// <summary>
		/// CONSTRUCTOR
		/// </summary>
		public CommonControl() {
		}

		/// <summary>
		/// 共通情報設定
		/// </summary>
		public bool Load(string aDllFilePath, ref DashboardDateContext aDashboardDataContext) {
			_DllFilePath = aDllFilePath;
			_DashboardDataContext = aDashboardDataContext;
 			_ItemName = Ui0046.Properties.Resources.ItemName;
			// GetCallingAssembly names the assembly whose code called Load. That name is appended
			// with no separator, so ControlFolderPath must end in one: a folder "C:\Ctrl\" and
			// assembly "Ui0046" give "C:\Ctrl\Ui0046".
			Assembly ThisAppAssembly = Assembly.GetCallingAssembly();
			string ThisAppAssemblyName = ThisAppAssembly.GetName().Name;
			_DllControlPath = string.Format("{0}{1}", _DashboardDataContext.ControlFolderPath, ThisAppAssemblyName);
            // Always returns true; anything that fails above surfaces as an exception, not as
            // false.
            return true;
        }
        
        /// <summary>
        /// DLLファイルパス取得
        /// </summary>
		/// <returns>DLLファイルパス</returns>
		public string DllFilePath() {
			return _DllFilePath;
		}

		/// <summary>
		/// 表示名取得
		/// </summary>
		/// <returns>表示名</returns>
		public string ItemName() {
			return _ItemName;
		}

		/// <summary>
		/// DLL格納フォルダ取得
		/// </summary>
		/// <returns>DLL格納フォルダ</returns>
		public string DllControlPath() {
			return _DllControlPath;
		}

		/// <summary>
		/// ダッシュボードデータ取得
		/// </summary>
		/// <returns>ダッシュボードデータ</returns>
		public DashboardDateContext GetDashboardDataContext() {
			return _DashboardDataContext;
		}

		/// <summary>
		/// パネルボタン取得
		/// </summary>
		/// <returns>パネルボタン</returns>
		public ItemButtonDataCotext GetItemButtonDataContext() {
			return _ItemButtonBinding;
		}
	}
}
