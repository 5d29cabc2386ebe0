/*
 * Builds the sub-item panel by loading one plugin DLL per name listed in UI.xml and stacking each
 * in a UserControlUIItemTemplate. For every name it checks the restore-default target and the
 * signature, loads the assembly, and creates Dashboard.PluginDLL with the DLL path and the shared
 * data context. It then applies the admin visibility list and, in restore-default mode, calls
 * RestoreDefault. In debug mode it also records one InitializeTime per plugin into
 * UiItemDebugInfo. LoadedSuccess reports whether at least one item ended up in the panel.
 */
using System;
using Dashboard.Common;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using System.Reflection;
using System.IO;

namespace Dashboard
{
	/// <summary>
	/// UserControlSubItemContent.xaml の相互作用ロジック
	/// </summary>
	public partial class UserControlSubItemContent : UserControl
	{
        /// <summary>
        /// Stays false when the constructor returns early on a null control, or when no item was
        /// added.
        /// </summary>
        private Boolean _bloaded;
        private ICommonControl _CommonCtrl;
        private DashboardDateContext _DashboardDataContext;
        /// <summary>
        /// Plugin for the current loop step. It is reset to null at the start of each step, so a
        /// failed creation skips the restore step instead of reusing the previous plugin.
        /// </summary>
        private IPlugin _TmpPlugin;

        /// <summary>
        /// Reader for UI.xml; its name list is refilled on each load.
        /// </summary>
        ItemsXML _UIItemsXML = new ItemsXML();

        //コンストラクタ（UI.xmlを登録されているサブアイテムのUserControlを生成し、StackPanelSubItemContentに放り込む
        public UserControlSubItemContent(ICommonControl CommonCtrl)
        {
            InitializeComponent();
            // With no common control there is neither a data context nor a DLL folder, so the
            // panel stays empty and LoadedSuccess reports false.
            if (CommonCtrl == null)
            {
                return;
            }

            _CommonCtrl = CommonCtrl;
            _DashboardDataContext = _CommonCtrl.GetDashboardDataContext();
            this.DataContext = _DashboardDataContext;


            if (SetUIItems())
            {
                _bloaded = true;
            }
            else
            {
                _bloaded = false;
            }
        }

        public Boolean LoadedSuccess
        {
            get { return _bloaded; }
        }

        private Boolean SetUIItems()
        {
            // Folder of the host DLL with a trailing separator, so names can be appended directly;
            // UI.xml and every plugin subfolder live under it.
            String DirPath = System.IO.Path.GetDirectoryName(_CommonCtrl.DllFilePath()) + "\\";

            try
            {
                //デバックモード起動の場合は時間測定用のストップウォッチを用意
                Stopwatch tmpSwatch = null;
                InitializeTime tmpIniTime = null;
                if (_DashboardDataContext.DebugMode)
                {
                    // One stopwatch for all plugins, restarted for each, so each Time is that
                    // plugin's own time.
                    tmpSwatch = new Stopwatch();
                }

                if (_UIItemsXML.LoadXML(DirPath + "UI.xml"))
                {
                    //UI.xmlに登録されているDLL件数のサブアイテムを作成する
                    for (int i = 0; i < _UIItemsXML.ItemsDllNameList.Count; i++)
                    {
                        try
                        {
                            _TmpPlugin = null;
                            // For a folder "C:\App\" and a name "Power" this gives
                            // "C:\App\Power\Power.dll": each plugin sits in a subfolder named like
                            // its DLL.
                            String UIFilePath = DirPath + _UIItemsXML.ItemsDllNameList[i] + "\\" + _UIItemsXML.ItemsDllNameList[i] + ".dll";
                            // In restore-default mode with a single named target, every other DLL
                            // is skipped entirely: it is not loaded, not shown and gets no debug
                            // entry.
                            if ((_DashboardDataContext.RestoreDefaultMode)
                                && (_DashboardDataContext.RestoreDefaultTarget != "ALL") 
                                && (_DashboardDataContext.RestoreDefaultTarget != _UIItemsXML.ItemsDllNameList[i]))
                            {
                                // リストア指定がDLLに振られていて、処理対象DLLがターゲットでない場合スキップ
                                continue;
                            }

                            // A DLL for which VerifyIXRIFENSignature returns false is never
                            // loaded.
                            if (!_DashboardDataContext.VerifyIXRIFENSignature(UIFilePath))
                            {
                                // 署名がないのでスキップ
                                continue;
                            }

                            // 受け取ったアセンブリをロードする
                            System.Reflection.Assembly item = Assembly.LoadFrom(UIFilePath);

                            // デバックモードの間時間を測定
                            if (tmpSwatch != null)
                            {
                                tmpIniTime = null;
                                tmpIniTime = new InitializeTime();
                                tmpIniTime.StrUiName = _UIItemsXML.ItemsDllNameList[i];
                                // The stopwatch restarts after LoadFrom, so the measured time
                                // covers instance creation and panel setup but not assembly
                                // loading. It stops before RestoreDefault, so restoring is
                                // excluded as well.
                                tmpSwatch.Restart();
                            }
                            // ロードしたアセンブリに含まれている「PluginDLL」クラスのインスタンスを生成
                            _TmpPlugin = (IPlugin)item.CreateInstance("Dashboard.PluginDLL", false, System.Reflection.BindingFlags.CreateInstance, null, new object[] { UIFilePath, _DashboardDataContext }, null, null);
                            // インスタンス生成ができてたら
                            if (_TmpPlugin != null)
                            {
                                // CreateInstance returns null when the assembly has no
                                // Dashboard.PluginDLL type (matched case-sensitively). A plugin is
                                // used only if it also reports Initialized and supplies a Panel;
                                // otherwise bSuccess is false and nothing is added.
                                if (_TmpPlugin.DLLInfo.Initialized == true)
                                {
                                    if(_TmpPlugin.DLLInfo.Panel != null)
                                    {
                                        if (tmpSwatch != null)
                                        {
                                            tmpIniTime.bSuccess = true;
                                        }

                                        //アクティブサブアイテムのパネルでくくるため1要素をスタック
                                        UserControlUIItemTemplate StackUI = new UserControlUIItemTemplate(_CommonCtrl);
                                        StackUI.SetItem(_TmpPlugin);
                                        StackUI.SetItemDLLPath(UIFilePath);

                                        // 表示状態の設定
                                        Boolean tmpIsDllMatch = false;
                                        Boolean tmpIs_Show = true;
                                        // Every entry whose UiItemPath equals the full DLL path is
                                        // applied in turn, so with duplicates the last one sets
                                        // the template's state. Any Hide match keeps the item out
                                        // of the panel unless DisplayAdminSetting is on.
                                        foreach (UIItemVisibilityInfo info in _CommonCtrl.GetDashboardDataContext()._UIItemVisibilityInfoList)
                                        {
                                            if (UIFilePath == info.UiItemPath)
                                            {
                                                StackUI.SetItemVisibilitySettings(info.Setting, UIFilePath);
                                                tmpIsDllMatch = true;
                                                if (info.Setting == VisibilitySetting.Hide)
                                                {
                                                    // 管理者設定としてインスタンスを出さない
                                                    if (!(_CommonCtrl.GetDashboardDataContext().DisplayAdminSetting))
                                                    {
                                                        tmpIs_Show = false;
                                                    }
                                                }
                                            }
                                        }
                                        if (!tmpIsDllMatch)
                                        {
                                            // XMLに写ってないので強制的に表示含む
                                            StackUI.SetItemVisibilitySettings(VisibilitySetting.Show, UIFilePath);
                                        }

                                        // インスタンスを隠すべき時はアイテムが含まれる親ごと消えてしまうように
                                        // UserControlUIItemTemplate を出さないように
                                        if (tmpIs_Show)
                                        {
                                            //CanvasMainにAddChild
                                            StackPanelSubItemContent.Children.Add(StackUI);
                                        }
                                        else
                                        {
                                            // A hidden item's plugin has still been created, and
                                            // in restore-default mode its RestoreDefault still
                                            // runs below.
                                            StackUI = null;
                                        }
                                    }
                                    else
                                    {
                                        if (tmpSwatch != null)
                                        {
                                            tmpIniTime.bSuccess = false;
                                        }
                                    }
                                }
                                else
                                {
                                    if (tmpSwatch != null)
                                    {
                                        tmpIniTime.bSuccess = false;
                                    }
                                }
                            }
                            else
                            {
                                if (tmpSwatch != null)
                                {
                                    tmpIniTime.bSuccess = false;
                                }
                            }

                            if (tmpSwatch != null)
                            {
                                tmpSwatch.Stop();
                                tmpIniTime.Time = tmpSwatch.Elapsed;
                            }

                            // ここから DefaultSetting.xml をリストアするお仕事
                            if ((_DashboardDataContext.RestoreDefaultMode) && (_TmpPlugin != null))
                            {
                                // 初期化されて panel ができてる場合、リストア対象ならリストア実行
                                if(_TmpPlugin.DLLInfo.Initialized == true)
                                {
                                    if(_TmpPlugin.DLLInfo.Panel != null)
                                    {
                                        // ターゲットがALL or 読んでるDLLそのまま
                                        if ((_DashboardDataContext.RestoreDefaultTarget == "ALL") || (_DashboardDataContext.RestoreDefaultTarget == _UIItemsXML.ItemsDllNameList[i]))
                                        {
                                            // The result is recorded, as bRestoreDefault, only in
                                            // debug mode.
                                            Boolean tmpB = _TmpPlugin.RestoreDefault();
                                            
                                            if(tmpSwatch != null)
                                            {
                                                tmpIniTime.bRestoreDefault = tmpB;
                                            }
                                        }
                                    }
                                }
                            }

                            // ここまで DefaultSetting.xml をリストアするお仕事
                            if ((tmpSwatch != null) && (_DashboardDataContext.UiItemDebugInfo != null))
                            {
                                // Only steps that reach this point are recorded. An exception in a
                                // step drops its entry, and the catch below lets the loop go on
                                // with the next DLL.
                                _DashboardDataContext.UiItemDebugInfo.Add(tmpIniTime);
                            }
                        }
                        catch (Exception /*e*/)
                        {
                            //失敗しているので追加しない
                        }

                    }//Ui.xmlに登録されているDLLをUserControlSubItemLayOutに登録する
                }
                // True only if at least one template was added. A missing UI.xml, or every DLL
                // being skipped or failing, yields false.
                if (StackPanelSubItemContent.Children.Count != 0)
                {
                    return true;
                }
            }
            catch (Exception /*e*/)
            {
            }

            return false;
        }
    }
}
