/*
 * Wraps one plugin's main menu button together with the sub item list view built from the same
 * ICommonControl, and passes clicks up to the parent. Main button clicks are raised as
 * MainItem_ClickedEvent with this control as sender. Clicks coming from the list view go out
 * through SubItem_ClickedEvent with the clicked sub item kept as sender. LoadedSuccess mirrors
 * whether the list view managed to load at least one sub item.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;


namespace Dashboard
{
    public partial class UserControlMainItem : UserControl
    {
        public delegate void ButtonClickedEventHandler(object sender, RoutedEventArgs e);

        public event ButtonClickedEventHandler MainItem_ClickedEvent;
        public event ButtonClickedEventHandler SubItem_ClickedEvent;

        public String MainItemDllName;

        private bool _bloaded = false;
        private ICommonControl _CommonCtrl;
        private UserControlSubItemListView _SubItemListView;

        //読み込みに成功したかどうか
        public bool LoadedSuccess
        {
            get { return _bloaded; }
        }

        public UserControl SubItemListView
        {
            get { return _SubItemListView; }
        }

        public UserControlMainItem(ICommonControl CommonCtrl)
        {
            InitializeComponent();

            // With a null CommonCtrl the constructor stops right after InitializeComponent, so
            // LoadedSuccess stays false and SubItemListView stays null.
            if (CommonCtrl == null)
            {
                return;
            }

            _CommonCtrl = CommonCtrl;

            // DataConterxtを親への参照に
            this.DataContext = _CommonCtrl.GetDashboardDataContext();

            // DataContextの指定を倍かは変えないで。DllFileNameの設定ができない。
            this.MainItemButton.DataContext = _CommonCtrl.GetItemButtonDataContext();

            // このUserControlを生成したDLLのファイル名を記録
            MainItemDllName = System.IO.Path.GetFileName(_CommonCtrl.DllFilePath());

            // SubItemの生成
            _SubItemListView = new UserControlSubItemListView(_CommonCtrl);
            // This subscription is what lets clicks inside the list view reach SubItem_Clicked
            // below, which relays them to this control's own listeners.
            _SubItemListView.SubItem_ClickedEvent += new UserControlSubItemListView.ButtonClickedEventHandler(SubItem_Clicked);

            if (_SubItemListView.LoadedSuccess == true)
            {
                _bloaded = true;
            }
            else
            {
                _bloaded = false;
            }
        }

        // INternalメソッド
        //  選択状態を反映する処理
        public void Selected(bool bSelected)
        {
            this.MainItemButton.Selected = bSelected;
        }

        /// <summary>
        /// Raises the same event as a real button click but with null event args, so handlers of
        /// MainItem_ClickedEvent must not rely on e.
        /// </summary>
        public void MainItemButton_PseudoClicked()
        {
            if (MainItem_ClickedEvent != null)
            {
                MainItem_ClickedEvent(this, null);
            }
        }

        // イベント
        //  メインメニューをクリックした時の処理
        private void MainItemButton_Clicked(object sender, RoutedEventArgs e)
        {
            if (MainItem_ClickedEvent != null)
            {
                MainItem_ClickedEvent(this, e);
            }
        }
        //  サブメニューをクリックした時の処理
        private void SubItem_Clicked(object sender, RoutedEventArgs e)
        {
            if (SubItem_ClickedEvent != null)
            {
                // sender is passed on exactly as received from the list view, which is the clicked
                // UserControlSubItem and not this control.
                SubItem_ClickedEvent(sender, e);
            }
        }
    }
}
