using System.Reflection;

using Ui0026;

namespace Dashboard
{
    /// <summary>
    /// ユーザーインターフェイス操作の具象クラス
    /// </summary>
    public class CommonControl : ICommonControl
    {
        /// <summary>
        /// このDLLのファイルパスを格納するメンバ変数
        /// </summary>
        private string _DllFilePath;

        /// <summary>
        /// このDLLの略称を格納するメンバ変数
        /// </summary>
        private string _ItemName;

        /// <summary>
        /// DLLのフルパスを格納するメンバ変数
        /// </summary>
        private string _DllControlPath;

        /// <summary>
        /// グローバルデータクラス
        /// </summary>
        private ItemButtonDataCotext _ItemButtonBinding;

        /// <summary>
        /// ダッシュボード情報クラス
        /// </summary>
        private DashboardDateContext _DashboardDataContext;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CommonControl()
        {
        }

        /// <summary>
        /// 初期化処理を行うメソッド
        /// </summary>
        /// <param name="aDllFilePath">DLLのファイルパス</param>
        /// <param name="aDashboardDataContext">ダッシュボード情報クラス</param>
        /// <returns>初期化の成否 true:成功 false:失敗</returns>
        public bool Load(string aDllFilePath, ref DashboardDateContext aDashboardDataContext)
        {
            // Stores the shared context by reference, so later changes made by the dashboard, such
            // as Skin, are visible through GetDashboardDataContext.
            _DllFilePath = aDllFilePath;
            _DashboardDataContext = aDashboardDataContext;
            _ItemName = Ui0026.Properties.Resources.ItemName;
            // Joined with no separator, so ControlFolderPath must already end with one.
            // GetCallingAssembly returns the assembly that called Load, here the one containing
            // PluginDLL, not PDboard.
            _DllControlPath = string.Format(@"{0}{1}", _DashboardDataContext.ControlFolderPath, Assembly.GetCallingAssembly().GetName().Name);
            // Never fails; PluginDLL still checks the result before building the panel.
            return true;
        }

        #region ICommonControl メンバ

        /// <summary>
        /// DLLのファイルパスを返すメソッド
        /// </summary>
        /// <returns>DLLのファイルパス</returns>
        public string DllFilePath()
        {
            return _DllFilePath;
        }

        /// <summary>
        /// アイテムの略称を返すメソッド
        /// </summary>
        /// <returns>アイテムの略称</returns>
        public string ItemName()
        {
            return _ItemName;
        }

        /// <summary>
        /// Dllファイルのフルパスを返すメソッド
        /// </summary>
        /// <returns>Dllのフルパス</returns>
        public string DllControlPath()
        {
            return _DllControlPath;
        }

        /// <summary>
        /// ダッシュボード情報クラスを返すメソッド
        /// </summary>
        /// <returns>ダッシュボード情報クラス</returns>
        public DashboardDateContext GetDashboardDataContext()
        {
            return _DashboardDataContext;
        }

        /// <summary>
        /// グローバルデータクラスを返すメソッド
        /// </summary>
        /// <returns>グローバルデータクラス</returns>
        public ItemButtonDataCotext GetItemButtonDataContext()
        {
            // Returns whatever _ItemButtonBinding holds; this class never assigns it, so it stays
            // null.
            return _ItemButtonBinding;
        }
        #endregion
    }
}
