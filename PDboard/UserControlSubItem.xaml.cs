/*
 * Represents one sub item button of a plugin and the content that belongs to it. It binds the
 * button to data contexts taken from ICommonControl and records the DLL file name, which the list
 * view later compares with the saved selection. It also owns a UserControlSubItemContent created
 * from the same ICommonControl. Selected and Opened only push state to the button, and a button
 * click is raised again as SubItem_ClickedEvent with this control as sender.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Dashboard
{
    public partial class UserControlSubItem : UserControl
    {
        public delegate void ButtonClickedEventHandler(object sender, RoutedEventArgs e);

        public event ButtonClickedEventHandler SubItem_ClickedEvent;

        private bool _bloaded = false;
        private ICommonControl _CommonCtrl;
        private UserControlSubItemContent _SubItemCotent;

        public String SubItemDllName;

        //プロパティ
        public UserControlSubItemContent SubItemContent
        {
            get { return _SubItemCotent; }
        }

        //読み込みに成功したかどうか
        public bool LoadedSuccess
        {
            get { return _bloaded; }
        }

        // コンストラクタ
        public UserControlSubItem(ICommonControl CommonCtrl)
        {
            InitializeComponent();

            // A null CommonCtrl returns early, so no content is created, SubItemDllName stays null
            // and LoadedSuccess stays false.
            if (CommonCtrl == null)
            {
                return;
            }

            _CommonCtrl = CommonCtrl;

            // DataConterxtを親への参照に
            this.DataContext = _CommonCtrl.GetDashboardDataContext();

            // DataContextの指定を倍かは変えないで。DllFileNameの設定ができない。
            this.SubItemButton.DataContext = _CommonCtrl.GetItemButtonDataContext();

            // このUserControlを生成したDLLのファイル名を記録
            SubItemDllName = System.IO.Path.GetFileName(_CommonCtrl.DllFilePath());

            // SubItemContentの生成
            _SubItemCotent = new UserControlSubItemContent(_CommonCtrl);
            // The LoadedSuccess of this item is taken directly from the content's own
            // LoadedSuccess flag.
            if (_SubItemCotent != null)
            {
                if (_SubItemCotent.LoadedSuccess == true)
                {
                    _bloaded = true;
                }
                else
                {
                    _bloaded = false;
                }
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
            this.SubItemButton.Selected = bSelected;
        }

        public void Opened(bool bOpened)
        {
            this.SubItemButton.Opened = bOpened;
        }

        public void MouseOver(bool bStatus)
        {
        }

        // イベント
        //  ボタンが押下された時の処理
        public void SubItemButton_Clicked(object sender, RoutedEventArgs e)
        {
            // UserControlSubItemContentが未作成の場合は作成する。
            if (_SubItemCotent == null)
            {
                // The content is created on demand if it does not exist yet, before any listener
                // is notified, so handlers can rely on SubItemContent being set.
                _SubItemCotent = new UserControlSubItemContent(_CommonCtrl);
            }

            if (SubItem_ClickedEvent != null)
            {
                // The event is raised with this control as sender, and the list view uses that
                // sender to move the highlight to this item.
                SubItem_ClickedEvent(this, e);
            }
        }
    }
}
