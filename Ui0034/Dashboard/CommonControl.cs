namespace Dashboard
{
    using System;

    /// <summary>
    /// Shared state that PluginDLL fills through Load and hands to UserControlUI: the dashboard
    /// data context, the item name and the plug-in paths.
    /// </summary>
    public class CommonControl : ICommonControl
    {
        #region コンストラクタ：CommonControl（公開）
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CommonControl()
        {
            //処理無し。
        } //public CommonControl()
        #endregion コンストラクタ：CommonControl（公開）

        #region メソッド：Load（公開）
        /// <summary>
        /// 初期化を行う 
        /// </summary>
        /// <param name="aDllFilePath">本体へのパス</param>
        /// <param name="aDashboardDataContext">ダッシュボードの共通情報集合体</param>
        /// <returns>true:成功</returns>
        public bool Load(string aDllFilePath, ref DashboardDateContext aDashboardDataContext)
        {
            // Load only stores values and always returns true. Until it runs, every accessor here
            // returns null.
            _DllFilePath = aDllFilePath;
            _DashboardDataContext = aDashboardDataContext;
            // Read from this assembly's ItemName resource in the current resource culture.
            _ItemName = Ui0034.Properties.Resources.ItemName;

            //コントロールフルパスの作成
            System.Reflection.AssemblyTitleAttribute LocalAssemblyTitle = (System.Reflection.AssemblyTitleAttribute)System.Attribute.GetCustomAttribute(
                System.Reflection.Assembly.GetExecutingAssembly(), typeof(System.Reflection.AssemblyTitleAttribute));
            // The assembly title is appended directly with no separator, so ControlFolderPath must
            // end with one, for example "Ctl\" + "Ui0034" gives "Ctl\Ui0034". This throws if the
            // assembly has no AssemblyTitle attribute.
            _DllControlPath = string.Format("{0}{1}", _DashboardDataContext.ControlFolderPath,
                                                      LocalAssemblyTitle.Title);

            return true;
        } //public bool Load(string aDllFilePath, ref DashboardDateContext aDashboardDataContext)
        #endregion メソッド：Load（公開）

        #region メソッド：DllFilePath（公開）
        /// <summary>
        /// プラグインのファイルパスを返す
        /// </summary>
        /// <returns>プラグインのファイルパス</returns>
        public string DllFilePath()
        {
            return _DllFilePath;
        } //public string DllFilePath()
        #endregion メソッド：DllFilePath（公開）
        #region メソッド：ItemName（公開）
        /// <summary>
        /// アイテム名称を返す
        /// </summary>
        /// <returns>アイテム名称</returns>
        public string ItemName()
        {
            return _ItemName;
        } //public string ItemName()
        #endregion メソッド：ItemName（公開）
        #region メソッド：DllControlPath
        /// <summary>
        /// フルパスファイル名を返す
        /// </summary>
        /// <returns>コントロールのフルパス</returns>
        public string DllControlPath()
        {
            return _DllControlPath;
        } //public string DllControlPath()
        #endregion メソッド：DllControlPath

        #region メソッド：GetDashboardDataContext（公開）
        /// <summary>
        /// ダッシュボードのデータバインド
        /// </summary>
        /// <returns>ダッシュボードのデータバインド</returns>
        public DashboardDateContext GetDashboardDataContext()
        {
            // UserControlUI uses this both as its DataContext and as each button's dashboard
            // context.
            return _DashboardDataContext;
        } //public DashboardDateContext GetDashboardDataContext()
        #endregion メソッド：GetDashboardDataContext

        #region メソッド：GetItemButtonDataContext（公開）
        /// <summary>
        /// アイテムボタンのデータバインド
        /// </summary>
        /// <returns>アイテムボタンのデータバインド</returns>
        public ItemButtonDataCotext GetItemButtonDataContext()
        {
            return _ItemButtonBinding;
        } //public ItemButtonDataCotext GetItemButtonDataContext()
        #endregion メソッド：GetItemButtonDataContext

        #region メソッド：Selected（公開）
        /// <summary>
        /// シンボルありが選択状態になった
        /// </summary>
        /// <param name="selected">シンボルをクリックした状態</param>
        public void Selected(bool selected)
        {
        } //public void Selected(bool selected)
        #endregion メソッド：Selected

        #region メソッド：MouseOver（公開）
        /// <summary>
        /// ダッシュボード上のマウスカーソルを確認
        /// </summary>
        public void MouseOver(bool state)
        {
        } //public void MouseOver(bool state)
        #endregion メソッド：MouseOver

        #region メンバー変数：_DllFilePath（非公開）
        /// <summary>
        /// 起動DLLのフルパスファイル名
        /// </summary>
        string _DllFilePath;
        #endregion メンバー変数：_DllFilePath
        #region メンバー変数：_ItemName（非公開）
        /// <summary>
        /// 共通情報：アイテム名（リソースファイルから読み込む）
        /// </summary>
        string _ItemName;
        #endregion メンバー変数：_ItemName
        #region メンバー変数：_DllControlPath（非公開）
        /// <summary>
        /// WPFのトップコントロールのフルパス
        /// </summary>
        string _DllControlPath;
        #endregion メンバー変数：_DllControlPath
        #region メンバー変数：_ItemButtonBinding（非公開）
        /// <summary>
        /// 共通情報：アイテムボタンのバインディング
        /// </summary>		
        ItemButtonDataCotext _ItemButtonBinding;
        #endregion メンバー変数：_ItemButtonBinding
        #region メンバー変数：_DashboardDataContext（非公開）
        /// <summary>
        /// 共通情報：ダッシュボードのバインディング
        /// </summary>
        DashboardDateContext _DashboardDataContext;
        #endregion メンバー変数：_DashboardDataContext
    }
}// namespace Dashboard
