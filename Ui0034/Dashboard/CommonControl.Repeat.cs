/*
 * Holds the per-plugin context that the dashboard passes to the user control. Load stores the
 * plugin file path and the dashboard data context, reads the item name from the resources, and
 * builds the control path from the context's control folder and this assembly's title attribute.
 * The accessor methods return those stored values, so they only mean something after Load has run.
 * Selected and MouseOver accept notifications but do nothing with them.
 */
using System;
using System.Reflection;

namespace Dashboard
{
    /// <summary>
    /// ユーザーコントロール処理インスタンスクラス
    /// </summary>
    public class CommonControl : ICommonControl
    {
        #region メンバー変数、プロパティ
        private string _DllFilePath;
        private string _ItemName;
        private string _DllControlPath;
        private ItemButtonDataCotext _ItemButtonBinding;
        private DashboardDateContext _DashboardDataContext;

        #endregion

        #region コンストラクタ
        /// <summary>
        /// ユーザーコントロールクラスのデフォルトコンストラクタを表します｡
        /// </summary>
        public CommonControl() : base()
        {
        }

        #endregion

        #region I/Fクラスオーバーライド

        /// <summary>
        /// DLL毎に処理を行います。
        /// </summary>
        /// <param name="aDllFilePath">[IN] DLLファイルパス</param> 
        /// <param name="aDashboardDataContext">[IN/OUT] Dashboardデータコンテキスト</param>
        /// <returns>true = 成功、false = 失敗</returns>
        public bool Load(string aDllFilePath, ref DashboardDateContext aDashboardDataContext)
        {
            // Load returns true whenever it completes, and PluginDLL stores that result as its
            // Initialized flag.
            _DllFilePath = aDllFilePath;
            _DashboardDataContext = aDashboardDataContext;
            _ItemName = Ui0034.Properties.Resources.ItemName;

            // The title is read from the assembly that holds this code, and it must carry an
            // AssemblyTitleAttribute because the next line reads Title from the result.
            AssemblyTitleAttribute FileName = (AssemblyTitleAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(System.Reflection.AssemblyTitleAttribute));
            // Plain concatenation with no separator added, so ControlFolderPath must already end
            // with a directory separator; for example a folder ending in "\Controls\" and a title
            // "Util" give "...\Controls\Util".
            _DllControlPath = string.Format("{0}{1}", _DashboardDataContext.ControlFolderPath, FileName.Title);

            return true;
        }

        /// <summary>
        /// DLLファイルパス取得
        /// </summary>
        /// <returns>DLLファイルパス</returns>
        public string DllFilePath()
        {
            return _DllFilePath;
        }

        /// <summary>
        /// アイテム名を取得します。
        /// </summary>
        /// <returns>アイテム名</returns>
        public string ItemName()
        {
            return _ItemName;
        }

        /// <summary>
        /// UserControlファイルパスを返します。
        /// </summary>
        /// <returns>UserControlファイルパス
        /// </returns>
        public string DllControlPath()
        {
            return _DllControlPath;
        }

        /// <summary>
        /// Dashboardデータコンテキストを返します。
        /// </summary>
        /// <returns>Dashboardデータコンテキスト
        /// </returns>
        public DashboardDateContext GetDashboardDataContext()
        {
            return _DashboardDataContext;
        }

        /// <summary>
        /// ボタンバインディングデータを返します。
        /// </summary>
        /// <returns>ボタンバインディングデータ
        /// </returns>
        public ItemButtonDataCotext GetItemButtonDataContext()
        {
            return _ItemButtonBinding;
        }

        /// <summary>
        /// 選択状態の通知
        /// </summary>
        /// <param name="selected">選択：true 非選択：false</param>
        public void Selected(bool selected)
        {
        }

        /// <summary>
        /// マウスオーバー状態の通知
        /// </summary>
        /// <param name="state">オーバー：true アウト：false</param>
        public void MouseOver(bool state)
        {
        }

        #endregion
    }
}
