/*
 * Provides the dashboard panel for one on/off setting, stored as the Enabled value under an HKLM
 * key in the 64-bit registry view. A separate key holds the default, and another holds the path of
 * a companion program. The constructor reads the default, the program path and the current state,
 * then sets the checkbox while _bloaded is still false so that no write happens. Later checkbox
 * changes write the state through the Mode setter, launch the program when checked and raise the
 * setting-changed delegate supplied by PluginDLL. Restore and the default comparison work on the
 * checkbox state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Dashboard;
using Lorvolin.Misc;
using Microsoft.Win32;

namespace Ui0026
{
    /// <summary>
    /// ユーザーインターフェイス ユーザーコントロール
    /// </summary>
    public partial class UserControlUI : UserControl
    {
        #region プロパティ

        /// <summary>
        /// ロード結果を取得するプロパティ
        /// </summary>
        public bool LoadedSuccess
        {
            get { return _bloaded; }
        }

        /// <summary>
        /// Fn LED機能とNumLock LED機能の切り替え情報を取得、設定するプロパティ
        /// 設定値　true : NumLock LED機能
        /// 　　　　false: Fn Led 機能
        /// </summary>
        public bool Mode
        {
            get
            {
                try
                {
                    // Opens the Current key read-only in the 64-bit view; a missing key yields
                    // null and falls through to the default below.
                    using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(_RegPathCurrent, false))
                    {
                        if (key != null)
                        {
                            object keyDt = key.GetValue(_RegValueEnable);
                            // Any stored value other than the text "0" counts as enabled: a stored
                            // 1 reads as "1" and gives true, a stored 0 gives false, and an absent
                            // value inside an existing key also gives false.
                            if (keyDt != null && keyDt.ToString() != "0")
                            {
                                return true;
                            }
                            return false;
                        }
                    }
                }
                catch (Exception)
                {
                }
                // Reached only when the key is missing or reading throws, so the registry default
                // stands in for the current state.
                return _bDefaultMode;
            }
            set
            {
                // Writes go through the dashboard's helper DLL rather than RegistryKey. It takes
                // the path and value by ref, hence the local copies of the constants. A failure
                // is reported and the checkbox goes back to the stored state.
                bool bStored = false;
                try
                {
                    CMiscDLL cMisc = _CommonCtrl.GetDashboardDataContext().MiscDLL;
                    string RegPath = _RegPathCurrent;
                    string RegValue = _RegValueEnable;
                    // The flag is written as 1 for enabled and 0 for disabled, which is what the
                    // getter tests against "0".
                    if (value == true)
                    {
                        bStored = cMisc.Reg_SetValue(ref RegPath, ref RegValue, 1u);
                    }
                    else
                    {
                        bStored = cMisc.Reg_SetValue(ref RegPath, ref RegValue, 0u);
                    }
                }
                catch (Exception)
                {
                }
                if (bStored == false)
                {
                    MessageBox.Show(string.Format(Dashboard.Properties.Resources.ERROR_SETTING_SET_FAILED, Properties.Resources.ItemName), Dashboard.Properties.Resources.APP_NAME, MessageBoxButton.OK);
                    // With _bloaded false the handler raised here writes nothing.
                    _bloaded = false;
                    chkEnable.IsChecked = !value;
                    _bloaded = true;
                }
            }
        }
        #endregion

        #region イベント

        /// <summary>
        /// 設定変更時に通知するイベント
        /// </summary>
        private event SettingChangedEventHandler _SettingChangedEvent;

        /// <summary>
        /// 設定変更を有効化にセットするイベント
        /// </summary>
        /// <param name="aSettingChangedEvent">設定変更イベントハンドラ</param>
        public void SetSettingChangedEvent(SettingChangedEventHandler aSettingChangedEvent)
        {
            // Replaces rather than adds to the delegate; PluginDLL passes its full combined list
            // on every subscribe and unsubscribe.
            _SettingChangedEvent = aSettingChangedEvent;
        }
        #endregion
        #region メソッド

        /// <summary>
        /// ユーザーインターフェイスのリストア処理
        /// </summary>
        /// <returns>true(固定)</returns>
        public bool RestoreDefault()
        {
            // Changing IsChecked fires the Checked or Unchecked handler, which writes the registry
            // and, when checked, launches the program. If the box already matches the default,
            // nothing fires. The result is true even if that write failed.
            chkEnable.IsChecked = _bDefaultMode;
            return true;
        }

        /// <summary>
        /// デフォルト情報と現在の情報が同じか比較するメソッド
        /// </summary>
        /// <returns>true:設定がデフォルトと同じ, false:設定がデフォルトと異なる</returns>
        public bool IsDefault()
        {
            // デフォルト情報と現在の情報が異なる場合false
            if (chkEnable.IsChecked != _bDefaultMode)
            {
                // IsChecked is a nullable bool, so an indeterminate (null) state also counts as
                // differing from the default.
                return false;
            }
            return true;
        }

        #endregion

        #region メンバ変数

        /// <summary>
        /// ユーザーインターフェイスのロードが完了したかを表す判定値
        /// </summary>
        private Boolean _bloaded = false;

        /// <summary>
        /// ダッシュボードコントロールインターフェイスを操作するメンバ変数
        /// </summary>
        private ICommonControl _CommonCtrl = null;

        /// <summary>
        /// デフォルト時のサポートアプリを起動する、しないの状態を表す判定値
        /// </summary>
        private bool _bDefaultMode;

        /// <summary>
        /// サポートアプリの実行ファイルパスを格納するメンバ変数
        /// </summary>
        private string _szExePath;

        #endregion

        #region 定数定義

        /// <summary>
        /// 使用レジストリ値 有効化
        /// </summary>
        private const string _RegValueEnable = "Enabled";

        /// <summary>
        /// 使用レジストリパス(現在の有効値)
        /// </summary>
        private const string _RegPathCurrent = @"Software\Lorvolin\PDboard\Ui0026\Current";

        /// <summary>
        /// 使用レジストイパス(デフォルト値)
        /// </summary>
        private const string _RegPathDefault = @"Software\Lorvolin\PDboard\Ui0026\Default";

        /// <summary>
        /// 実行ファイルパスを格納したレジストイ値 アプリケーションイメージ
        /// </summary>
        private const string _RegValueApplication = "ApplicationImage";

        /// <summary>
        /// 実行ファイルパスのレジストリパス
        /// </summary>
        private const string _RegPathApplication = @"Software\Lorvolin\PDboard\Control\Ui0026";
        #endregion

        #region コンストラクタ
        /// <summary>
        /// ユーザーインターフェイスのコンストラクタ
        /// </summary>
        /// <param name="aCommonCtrl">ダッシュボードコントロールインターフェイス</param>
        public UserControlUI(ICommonControl aCommonCtrl)
        {
			InitializeComponent();

			// With no common control the constructor stops here: _bloaded stays false,
			// LoadedSuccess reports false and the handlers never write the registry.
			if (aCommonCtrl == null)
			{
				// 初期設定に失敗した場合は、以降の処理を行わない。
				return;
			}

            chkEnable.Content = Properties.Resources.IDC_CHECKBUTTON_NUMLOCK_ENABLE;
            txtNotification.Content = Properties.Resources.IDC_TEXT_NOTIFICATION;

            _CommonCtrl = aCommonCtrl;

            this.DataContext = _CommonCtrl.GetDashboardDataContext();

            #region スキン別イメージ

            // The list order must follow the skin value, because the skin is cast to int and used
            // as the index: 0 picks BusinessImage.png and 1 picks FieldImage.png.
            List<ImageSource> SkinImageList = new List<ImageSource>();
            SkinImageList.Add(new ImageSourceConverter().ConvertFromString("pack://application:,,,/Ui0026;component/Image/BusinessImage.png") as ImageSource);
            SkinImageList.Add(new ImageSourceConverter().ConvertFromString("pack://application:,,,/Ui0026;component/Image/FieldImage.png") as ImageSource);
            ImageIcon.ImageList = SkinImageList;
            ImageIcon.Source = SkinImageList[(int)_CommonCtrl.GetDashboardDataContext().Skin];

            #endregion
            // The default starts as disabled and becomes enabled only if the Default key holds an
            // Enabled value other than "0"; any read failure leaves it disabled.
            _bDefaultMode = false;
            try
            {
                using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(_RegPathDefault, false))
                {
                    if (key != null)
                    {
                        object keyDt = key.GetValue(_RegValueEnable);
                        if (keyDt != null && keyDt.ToString() != "0")
                        {
                            _bDefaultMode = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            try
            {
                // The program path is optional; if the key or value is absent, or reading fails,
                // _szExePath stays null.
                using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(_RegPathApplication, false))
                {
                    if (key != null)
                    {
                        object keyDt = key.GetValue(_RegValueApplication);
                        if (keyDt != null)
                        {
                            _szExePath = keyDt.ToString();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            // Set while _bloaded is still false, so a Checked handler fired here skips both the
            // write and the launch. _SettingChangedEvent has not been assigned yet at this point,
            // so nothing is raised either.
            chkEnable.IsChecked  = Mode;
            // From here on, checkbox changes are treated as user actions.
            _bloaded = true;
        }
        #endregion

        #region ユーザーインターフェイス

        /// <summary>
        /// チェックボタンを選択時の処理
        /// </summary>
        /// <param name="sender">イベントの発生源である '<see cref="T:System.Windows.Controls.CheckBox" />'</param>
        /// <param name="e">'<see cref="T:System.Windows.RoutedEventArgs" />' に空参照 (Visual Basic の場合、空) が含まれないイベント データ</param>
        private void ChkBox_Custom_Checked(object sender, RoutedEventArgs e)
        {
            // 初期化中の場合には何もしない

            if (_bloaded == true)
            {
                // The setter writes 1. On failure it shows an error and unchecks the box with
                // _bloaded cleared, so that the reversion does not write back.
                Mode = true;
                // 設定ツール起動
                using (Process myProcess = new Process())
                {
                    // The working directory is the folder of the executable; start failures,
                    // including an unset path, are swallowed.
                    myProcess.StartInfo.FileName = _szExePath;
                    myProcess.StartInfo.Arguments = null;
                    myProcess.StartInfo.Verb = null;
                    myProcess.StartInfo.WorkingDirectory = Path.GetDirectoryName(_szExePath);
                    try
                    {
                        myProcess.Start();
                    }
                    catch (Exception )
                    {
                    }
                }
            }
            // Listeners are notified on every change, including a reversion after a failed write,
            // whether or not anything was written.
            if (_SettingChangedEvent != null)
            {
                _SettingChangedEvent(this, e);
            }
        }

        /// <summary>
        /// チェックボタンを解除時の処理
        /// </summary>
        /// <param name="sender">イベントの発生源である '<see cref="T:System.Windows.Controls.CheckBox" />'</param>
        /// <param name="e">'<see cref="T:System.Windows.RoutedEventArgs" />' に空参照 (Visual Basic の場合、空) が含まれないイベント データ</param>
        private void ChkBox_Custom_Unchecked(object sender, RoutedEventArgs e)
        {
            // 初期化中の場合には何もしない
            if (_bloaded)
            {
                // Unchecking only writes 0; no program is started.
                Mode = false;
            }
            if (_SettingChangedEvent != null)
            {
                _SettingChangedEvent(this, e);
            }
        }
        #endregion

		/// <summary>
		/// Import and export are not supported by this panel and always report false.
		/// </summary>
		public bool ImportSettings(object targetResource)
		{
			return false;
		}

		public bool ExportSettings(object targetResource)
		{
			return false;
		}

	}
}
