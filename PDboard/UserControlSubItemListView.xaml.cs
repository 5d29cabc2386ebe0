/*
 * Builds the drop-down list of sub items for a main item. It reads SubItems.xml in the folder of
 * the host DLL, loads each listed plugin DLL that passes a signature check, and adds its panel as
 * a new grid row. One sub item is tracked as selected: a click deselects the previous one, closes
 * the menu, highlights the new one and passes the click on to the parent. The open state lives on
 * MenuButton.Opened and is copied to every sub item through SetOpenCloseMenu whenever it changes.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;
using System.Windows.Input;
using System.Windows.Media;

namespace Dashboard
{
    /// <summary>
    /// UserControlSubItemListView.xaml の相互作用ロジック
    /// </summary>
    public partial class UserControlSubItemListView : UserControl
    {

        public delegate void ButtonClickedEventHandler(object sender, RoutedEventArgs e);

        public event ButtonClickedEventHandler SubItem_ClickedEvent;

        private bool _bloaded = false;
        private ICommonControl _CommonCtrl;
        private DashboardDateContext _DashboardDataContext;
        private ItemsXML _SubItemsXML = new ItemsXML();
        private UserSettingXML UserSettingXMLManager = new UserSettingXML();
        private IPlugin _TmpPlugin;
        /// <summary>
        /// Holds the last clicked sub item. It is null until the first click, and
        /// SubItem_PseudoClicked uses that to decide whether to restore a saved selection.
        /// </summary>
        private UserControlSubItem _SelectedSubItem = null;
        private ItemButtonDataCotext _ItemButtonDataContext;

        public UserControlSubItemListView(ICommonControl CommonCtrl)
        {
            InitializeComponent();

            if (CommonCtrl == null)
            {
                return;
            }

            _CommonCtrl = CommonCtrl;
            _DashboardDataContext = _CommonCtrl.GetDashboardDataContext();
            this.DataContext = _DashboardDataContext;

            // SubItemButtonのHeaderの初期設定
            _ItemButtonDataContext = new ItemButtonDataCotext(Properties.Resources.MENU_TITLE, ref _DashboardDataContext, ListViewType.SUB);
            // Each skin gets four images, passed in the order open, open selected, close, close
            // selected.
            _ItemButtonDataContext.AddDataContextPerSkin(SkinType.SKIN_BUSINESS,
                                                            "/PDboard;component/Style/MenuOpenBusiness.png",
                                                            "/PDboard;component/Style/MenuOpenSelectedBusiness.png",
                                                            "/PDboard;component/Style/MenuCloseBusiness.png",
                                                            "/PDboard;component/Style/MenuCloseSelectedBusiness.png");

            _ItemButtonDataContext.AddDataContextPerSkin(SkinType.SKIN_FIELD, 
                                                            "/PDboard;component/Style/MenuOpenField.png",
                                                            "/PDboard;component/Style/MenuOpenSelectedField.png",
                                                            "/PDboard;component/Style/MenuCloseField.png",
                                                            "/PDboard;component/Style/MenuCloseSelectedField.png");
            MenuButton.DataContext = _ItemButtonDataContext;
            // The assignment sets the button state and passes the same false on; the plugin panels
            // from SetSubItems are not in the grid yet at this point.
            SetOpenCloseMenu(MenuButton.Opened = false);

            if (SetSubItems())
            {
                _bloaded = true;
            }
            else
            {
                _bloaded = false;
            }
        }

        //読み込みに成功したかどうか
        public bool LoadedSuccess
        {
            get { return _bloaded;}
        }

        // SubItemの設定
        private bool SetSubItems()
        {
            // Each added plugin panel takes the next grid row, so after the loop the counter
            // equals 2 plus the number of panels added.
            int nSubItemButtonIndex = 2;    //1個目のButtonは擬似ボタンのため、2番目から設定する

            // ガジェットパスを取得
            String path = Path.GetDirectoryName(_CommonCtrl.DllFilePath()) + "\\";
            try
            {
                //XMLを読み込んでガジェットのDLLの数を調べて一度に取り込む
                if (_SubItemsXML.LoadXML(path + "SubItems.xml") == true)
                {
                    for (int i = 0; i < _SubItemsXML.ItemsDllNameList.Count; ++i)
                    {
                        try
                        {
                            // For a listed name such as Foo, the path becomes the DLL folder plus
                            // Foo\Foo.dll. A DLL that fails VerifyIXRIFENSignature is skipped and
                            // gets no row.
                            String TmpDllPath = path + _SubItemsXML.ItemsDllNameList[i] + "\\" + _SubItemsXML.ItemsDllNameList[i] + ".dll";

                            // DLLの署名が正しいか確認する
                            if (!_DashboardDataContext.VerifyIXRIFENSignature(TmpDllPath))
                                continue;

                            // ガジェットのDLLをアセンブリにロードする。
                            Assembly TmpAssembly = Assembly.LoadFrom(TmpDllPath);

                            // DLLの初期化
                            _TmpPlugin = (IPlugin)TmpAssembly.CreateInstance(
                                                                                "Dashboard.PluginDLL",
                                                                                false,
                                                                                BindingFlags.CreateInstance,
                                                                                null,
                                                                                new object[] { TmpDllPath, _CommonCtrl.GetDashboardDataContext() },
                                                                                null,
                                                                                null
                                                                                );
                            // Only initialized plugins get a row. Their Panel is cast to
                            // UserControlSubItem, so a panel of any other type throws and is
                            // dropped by the inner catch.
                            if (_TmpPlugin.DLLInfo.Initialized == true)
                            {
                                ((UserControlSubItem)(_TmpPlugin.DLLInfo.Panel)).SubItem_ClickedEvent += new UserControlSubItem.ButtonClickedEventHandler(SubItem_Clicked);

                                RowDefinition RowDef = new RowDefinition();
                                // The shared size group gives every sub item row the same height.
                                RowDef.SharedSizeGroup = "SubItemButtonHeight";
                                GridSubItem.RowDefinitions.Add(RowDef);

                                Grid.SetRow(_TmpPlugin.DLLInfo.Panel, nSubItemButtonIndex);
                                Grid.SetColumn(_TmpPlugin.DLLInfo.Panel, 0);

                                nSubItemButtonIndex++;

                                // ガジェットをグリッドの中に入れる。
                                GridSubItem.Children.Add(_TmpPlugin.DLLInfo.Panel);
                            }
                        }
                        catch (Exception)
                        {
                            //読み込みに失敗したファイルについてはボタンを表示しない
                        }
                    }
                }

                //有効なPlugin DLLが1つ以上であること
                if (nSubItemButtonIndex != 2)
                {
                    // Worked example: three added panels leave the counter at 5, so 4 is compared
                    // with MaxSubItemButtonNum, which this code only ever raises.
                    if ((nSubItemButtonIndex - 1) > _DashboardDataContext.MaxSubItemButtonNum)
                        _DashboardDataContext.MaxSubItemButtonNum = nSubItemButtonIndex - 1;
                    return true;
                }
            }
            catch (Exception)
            {
                // An error outside a single DLL, such as while reading the XML, marks the whole
                // list as not loaded. An error inside one DLL is caught per item and only drops
                // that item.
                return false;
            }
            // Reached when the XML could not be loaded or when no plugin panel was added.
            return false;
        }

        /// <summary>
        /// Selects a sub item without a user click, in this order: the current selection; otherwise
        /// the item whose SubItemDllName equals SelectedSubItemName; otherwise the first sub item.
        /// A row count of 2 is treated as an empty list and does nothing.
        /// </summary>
        public void SubItem_PseudoClicked()
        {
            if (GridSubItem.RowDefinitions.Count != 2)
            {
                if (_SelectedSubItem != null)
                {
                    _SelectedSubItem.SubItemButton_Clicked(this, null);
                }
                else
                {
                    bool bFound = false;
                    UserControlSubItem TmpSubItem = null;

                    // 選択済みのアイテムを探して選択状態にする。
                    for (int i = 2; i < VisualTreeHelper.GetChildrenCount(GridSubItem); i++)
                    {
                        // Visual children from index 2 onward are taken as the sub items, the same
                        // offset SetSubItems uses for their rows.
                        TmpSubItem = (UserControlSubItem)VisualTreeHelper.GetChild(GridSubItem, i);

                        if (TmpSubItem != null) 
                        {
                            if (_DashboardDataContext.SelectedSubItemName != null)
                            {
                                if (TmpSubItem.SubItemDllName == _DashboardDataContext.SelectedSubItemName)
                                {
                                    // Calling the button handler raises the sub item's click
                                    // event, which comes back into SubItem_Clicked and updates the
                                    // highlight and the parent.
                                    TmpSubItem.SubItemButton_Clicked(this, null);
                                    bFound = true;
                                    break;
                                }
                            }
                        }
                    }

                    if (bFound == false)
                    {
                        // 選択済みのアイテム名が取得出来ていない、
                        // もしくは、取得したアイテム名が見つからなかった場合は、1つ目のアイテムを選択する。
                        ((UserControlSubItem)VisualTreeHelper.GetChild(GridSubItem, 2)).SubItemButton_Clicked(this, null);
                    }
                }
            }
        }

        // 各SubItemがクリックされた時の処理
        private void SubItem_Clicked(object sender, RoutedEventArgs e)
        {
            // A null sender is ignored. The pseudo-click paths still work because
            // SubItemButton_Clicked always sends the sub item itself.
            if (sender != null)
            {
                UserControlSubItem TmpSubItem = (UserControlSubItem)sender;
                // 前回選択していたPluginブロックを非選択状態へ
                if (_SelectedSubItem != null)
                {
                    _SelectedSubItem.Selected(false);
                }

                //メニューを閉じる
                SetOpenCloseMenu(MenuButton.Opened = false);

                //選択したボタンのハイライト
                _SelectedSubItem = TmpSubItem;
                _SelectedSubItem.Selected(true);

                if (SubItem_ClickedEvent != null)
                {
                    SubItem_ClickedEvent(sender, e);
                }
            }
        }

        private void MenuButton_Click(object sender, RoutedEventArgs e)
        {
            // The assignment expression yields the toggled value, so the button and all sub items
            // receive the same new state.
            SetOpenCloseMenu(MenuButton.Opened = !MenuButton.Opened);
        }

        private void SetOpenCloseMenu(bool aStatus)
        {
            // Walks the grid's logical children and only touches UserControlSubItem entries,
            // skipping any other element.
            foreach (var child in LogicalTreeHelper.GetChildren(GridSubItem))
            {
                if (child is UserControlSubItem)
                {
                    ((UserControlSubItem)child).Opened(aStatus);
                }
            }
        }

        private void GridSubItem_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void GridSubItem_MouseLeave(object sender, MouseEventArgs e)
        {
            // Moving the mouse out of the grid always closes the menu.
            SetOpenCloseMenu(MenuButton.Opened = false);
        }
    }
}
