/*
 * Provides the panel for a dashboard item that launches an external diagnostic executable. The
 * constructor binds the shared dashboard context, and only if the executable exists does it set
 * the button text, load the skin-dependent images and mark itself loaded. The host pushes its
 * combined settings-changed handler in through SetSettingChangedEvent, checkbox toggles raise that
 * handler, and the setting button starts the executable.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System;
using System.Collections.Generic;
using System.Linq;
using Dashboard;

namespace Ui0042
{
    /// <summary>
    /// UserControlUI.xaml の相互作用ロジック
    /// </summary>
    public partial class UserControlUI : UserControl
    {
        #region #### フィールド ####
        private bool _bloaded = false;
        private ICommonControl _CommonCtrl;
        private event SettingChangedEventHandler _SettingChangedEvent;
        #endregion

        #region #### プロパティ ####
        public bool LoadedSuccess { get { return _bloaded; } }
        #endregion

        #region #### プライベートメソッド ####
        /// <summary>
        /// Keeps the file name after the last '/' of the current source, so
        /// '.../Images/Business/diag.png' gives 'diag.png'. It then lists the Business copy at
        /// index 0 and the Field copy at index 1.
        /// </summary>
        private void setSkinImageList(ref ImagePerSkin imgCtrl)
        {
            // ソースの取出し
            var parse = imgCtrl.Source.ToString().Split('/');
            // ファイル名の取り出し
            string fileName = parse[parse.Count() - 1];

            // イメージリストの作成と追加
            List<ImageSource> imageList = new List<ImageSource>();
            imageList.Add((ImageSource)new ImageSourceConverter().ConvertFromString(string.Format("pack://application:,,,/Ui0042;component/Images/Business/{0}", fileName)));
            imageList.Add((ImageSource)new ImageSourceConverter().ConvertFromString(string.Format("pack://application:,,,/Ui0042;component/Images/Field/{0}", fileName)));

            // イメージリストをセットして初期イメージパスをセットしなおす
            imgCtrl.ImageList = imageList;              // イメージリストの登録
            // The skin value, cast to int, picks the entry, so skin 0 shows the Business image and
            // skin 1 shows the Field image.
            imgCtrl.Source = imageList[(int)_CommonCtrl.GetDashboardDataContext().Skin];
            return;
        }
        #endregion

        #region #### コンストラクタ ####
        public UserControlUI(ICommonControl aCommonCtrl)
        {
            // 初期化
            InitializeComponent();
            // With no common control the constructor stops here, leaving DataContext unset and
            // LoadedSuccess false.
            if (aCommonCtrl == null)
            {
                return;
            }
            _CommonCtrl = aCommonCtrl;

            // データバインドの登録
            DataContext = _CommonCtrl.GetDashboardDataContext();

            // wldiag.exeが無い場合は何もせずにリターン
            if (!Ui0042Func.IsExistExecAppFile())
            {
                // A missing executable keeps the bound DataContext but skips the button text and
                // images, and LoadedSuccess stays false, so the plugin leaves its Panel unset.
                return;
            }

            // リソースファイルの登録
            _btnSetting.Content = Ui0042.Properties.Resources.IDS_Diagnostic;

            // イメージの登録
            setSkinImageList(ref imgDiagnostic);
            _bloaded = true;    // 読込み完了
        }
        #endregion

        #region #### パブリックメソッド ####
        public void SetSettingChangedEvent(SettingChangedEventHandler aSettingChangedEvent)
        {
            // Each call replaces the stored handler, so it always holds the host's latest combined
            // subscription.
            _SettingChangedEvent = aSettingChangedEvent;
        }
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
        #endregion

        #region #### イベント ####
        //---------------------------
        // イメージチェックボックスのイベント登録と済みの為イベント呼出しを行う
        // チェックボックスのチェック時のイベント
        private void ChkBox_Custom_Checked(object sender, RoutedEventArgs e)
        {
            // テーマ設定変更のイベントを呼出す
            if (_SettingChangedEvent != null)
            {
                // The control is passed as sender instead of the checkbox, together with the
                // original routed event arguments.
                _SettingChangedEvent(this, e);                  // 本体に対してイベント登録済み
            }
        }
        private void ChkBox_Custom_Unchecked(object sender, RoutedEventArgs e)
        {
            // テーマ設定変更のイベントを呼出す
            if (_SettingChangedEvent != null)
            {
                _SettingChangedEvent(this, e);                  // 本体に対してイベント登録済み
            }
        }

        //---------------------------
        // 設定ボタン起動
        private void BtnSetting_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception from starting the process is caught and ignored, so a failed
                // launch leaves the panel unchanged.
                System.Diagnostics.Process.Start(Ui0042Func.GetExecAppFilePath());
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region #### IPlugin用 ####
        //--------------------------------
        // IPlugin用
        public bool ImportSettings(object targetResource)
        {
            return false;
        }

        public bool ExportSettings(object targetResource)
        {
            return false;
        }
        #endregion
    }
}
