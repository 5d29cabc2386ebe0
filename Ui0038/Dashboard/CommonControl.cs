/*
 * Collects the identifying data a dashboard plugin passes to its panel. Load stores the DLL path
 * and the dashboard context, reads the item name from the resources, and builds the control path
 * from the context's folder and the calling assembly's name. The getters only return these stored
 * fields, so they yield null until Load has run.
 */
using System.Windows;
using System.Reflection;

namespace Dashboard
{
	/// <summary>
	/// Common Control
	/// Ver1.0.0
	/// </summary>
	public class CommonControl : ICommonControl
	{
        private string _DllFilePath;
        private string _ItemName;
        private string _DllControlPath;

        /// <summary>
        /// Never assigned, so GetItemButtonDataContext returns null.
        /// </summary>
        private ItemButtonDataCotext _ItemButtonBinding;
        private DashboardDateContext _DashboardDataContext;

		public CommonControl()
		{
		}

        /// <summary>
        /// 初期処理(必須)
        /// </summary>
        /// <param name="aDllFilePath">DLLファイルパス</param>
        /// <param name="aDashboardDataContext">ダッシュボードの状態 参照渡し</param>
        /// <returns>成功:true</returns>
        public bool Load(string aDllFilePath, ref DashboardDateContext aDashboardDataContext)
        {
            _DllFilePath = aDllFilePath;
            // Keeps the value passed at this call, so a later reassignment of the caller's ref
            // variable does not reach this field.
            _DashboardDataContext = aDashboardDataContext;

            _ItemName = Ui0038.Properties.Resources.ItemName;
            // No separator is inserted, so ControlFolderPath must already end with one: a folder
            // "Controls\" and a calling assembly named "Ui0038" give "Controls\Ui0038". The name
            // comes from the assembly whose code called Load, which need not be the one holding
            // this class.
            _DllControlPath = string.Format("{0}{1}", _DashboardDataContext.ControlFolderPath, Assembly.GetCallingAssembly().GetName().Name);
            // Success is reported unconditionally, and PluginDLL uses this value to decide whether
            // to build its panel.
            return true;
        }

        /// <summary>
        /// DLLファイルパスを返却(必須)
        /// </summary>
        /// <returns>DLLファイルパスを文字列にして返却</returns>
        public string DllFilePath()
        {
            return _DllFilePath;
        }

        /// <summary>
        /// 項目名を返却
        /// </summary>
        /// <returns>項目名を文字列にして返却</returns>
        public string ItemName()
        {
            return _ItemName;
        }

        /// <summary>
        /// 本DLLのコントロールパスを返却
        /// </summary>
        /// <returns>本DLLのコントロールパスを文字列にして返却</returns>
        public string DllControlPath()
        {
            return _DllControlPath;
        }

        /// <summary>
        /// ダッシュボードDateContextを返却
        /// </summary>
        /// <returns>ダッシュボードDateContext</returns>
        public DashboardDateContext GetDashboardDataContext()
        {
            return _DashboardDataContext;
        }

        /// <summary>
        /// ButtonDataCotextを返却
        /// </summary>
        /// <returns>ButtonDataCotext</returns>
        public ItemButtonDataCotext GetItemButtonDataContext()
        {
            return _ItemButtonBinding;
        }

	}
}
