/*
 * Frames one plugin's settings panel. The frame holds a title, optional help and restore default
 * buttons, and an admin combo box that picks the item's visibility setting. SetItem takes the
 * plugin and its panel, and SetItemDLLPath records the key used to find the item's entry in
 * _UIItemVisibilityInfoList. SetItemVisibilitySettings binds the enabled state, visibility and
 * combo selection to a new UIItemDataContext. Changing the combo box updates or appends the
 * matching entry and then rewrites AdminSettings.xml.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;

namespace Dashboard
{
    public partial class UserControlUIItemTemplate : UserControl
    {
        // 変数宣言
        private ICommonControl _CommonCtrl;
        private IPlugin _Plugin;
        private UIItemDataContext _UIItemDataContext;
        private String _DLLPath;

        // 処理
        //  コンストラクタ
        public UserControlUIItemTemplate(ICommonControl CommonCtrl)
        {
            InitializeComponent();

            // A null CommonCtrl returns early, which leaves the admin icon without images.
            if (CommonCtrl == null)
            {
                return;
            }

            _CommonCtrl = CommonCtrl;
            // DataContextを親への参照に
            this.DataContext = _CommonCtrl.GetDashboardDataContext();

            // 画像のパスを設定
            System.Collections.Generic.List<ImageSource> ImageSourceList = new System.Collections.Generic.List<ImageSource>();
            ImageSourceList.Add((ImageSource)new ImageSourceConverter().ConvertFromString("pack://application:,,,/PDboard;component/Style/AdminSettingBusiness.png"));
            ImageSourceList.Add((ImageSource)new ImageSourceConverter().ConvertFromString("pack://application:,,,/PDboard;component/Style/AdminSettingField.png"));

            AdminImageIcon.ImageList = ImageSourceList;

            // (int)Skin picks the image by position in the list: the business image sits at index
            // 0 and the field image at index 1.
            AdminImageIcon.Source = ImageSourceList[(int)_CommonCtrl.GetDashboardDataContext().Skin];

        }

        //  UI Itemを登録する処理
        public void SetItem(IPlugin aPlugin)
        {
            _Plugin = aPlugin;
            // A null plugin is stored but nothing is shown. An empty or null ItemName hides the
            // title, help and restore buttons, but the plugin panel is still added at the end.
            if (_Plugin != null)
            {
                // タイトルを登録する
                if (aPlugin.DLLInfo.ItemName != null && aPlugin.DLLInfo.ItemName != "")
                {
                    UIItemTitle.Content = aPlugin.DLLInfo.ItemName;

                    // ヘルプの有無を設定する
                    if (aPlugin.DLLInfo.DisplayHelpIcon == true && aPlugin.DLLInfo.HelpLink != null)
                    {
                        // Help is shown only when the plugin asks for it and also has a HelpLink,
                        // which ButtonHelp_Clicked opens.
                        UIItemHelpButton.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        UIItemHelpButton.Visibility = Visibility.Collapsed;
                    }

                    // ボタンの処理
                    if (aPlugin.DLLInfo.DisplayRestoreButton == true)
                    {
                        UIItemRestoreDefaultButton.Visibility = Visibility.Visible;
                        // This subscription keeps the restore button in step with later setting
                        // changes through SettingChanged; the initial state is set just below.
                        _Plugin.SettingChangedEvent += SettingChanged;
                        // アイテム設定が変更されていた場合、ボタンを有効にする
                        if (_Plugin.IsDefault())
                        {
                            // The button is disabled while the plugin is at its defaults and
                            // enabled as soon as any setting differs.
                            UIItemRestoreDefaultButton.IsEnabled = false;
                        }
                        else
                        {
                            UIItemRestoreDefaultButton.IsEnabled = true;
                        }
                    }
                    else
                    {
                        UIItemRestoreDefaultButton.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    // 表示設定
                    UIItemTitle.Visibility = Visibility.Collapsed;
                    UIItemHelpButton.Visibility = Visibility.Collapsed;
                    UIItemRestoreDefaultButton.Visibility = Visibility.Collapsed;
                }

                // コントロールの追加
                UIItemContent.Children.Add(aPlugin.DLLInfo.Panel);
            }
        }

        public void SetItemDLLPath(String aDLLPath) { _DLLPath = aDLLPath; }

        // UI Itemの表示設定を登録する処理
        public void SetItemVisibilitySettings(VisibilitySetting aVisibilitySetting, String aUIItemName)
        {
            DashboardDateContext TmpDataContext = _CommonCtrl.GetDashboardDataContext();
            _UIItemDataContext = new UIItemDataContext(
                ref TmpDataContext,
                aVisibilitySetting,
                aUIItemName);

            // ItemSelected holds the enum value as an int and is bound to the combo box's
            // SelectedIndex, so combo positions and VisibilitySetting values correspond one to
            // one.
            _UIItemDataContext.ItemSelected = (int)aVisibilitySetting;

            // 初期設定を表示へ反映する
            Binding TmpIsEnabledBind = new Binding();
            TmpIsEnabledBind.Path = new PropertyPath("ItemEnabled");
            TmpIsEnabledBind.Source = _UIItemDataContext;
            // All three bindings use the new _UIItemDataContext as source, so calling this method
            // again replaces them with a fresh context.
            UIItemStackPanel.SetBinding(IsEnabledProperty, TmpIsEnabledBind);

            // 表示/非表示設定
            Binding TmpIsVisibleBind = new Binding();
            TmpIsVisibleBind.Path = new PropertyPath("ItemVisibility");
            TmpIsVisibleBind.Source = _UIItemDataContext;
            UIItemStackPanel.SetBinding(VisibilityProperty, TmpIsVisibleBind);

            // 選択状態の設定
            Binding TmpIndexBind = new Binding();
            TmpIndexBind.Path = new PropertyPath("ItemSelected");
            TmpIndexBind.Source = _UIItemDataContext;
            UIItemAdminSettingsComboBox.SetBinding(Selector.SelectedIndexProperty, TmpIndexBind);
        }

        // イベント
        //  ヘルプボタンが押下された時の処理
        private void ButtonHelp_Clicked(object sender, System.Windows.RoutedEventArgs e)
        {
            _CommonCtrl.GetDashboardDataContext().OpenHelpFile(_Plugin.DLLInfo.HelpLink);
        }

        //  Restore Defaultボタンが押下された時の処理
        private void UIItemRestoreDefaultButton_Click(object sender, RoutedEventArgs e)
        {
            if (_Plugin != null)
            {
                // Any resulting change reaches the restore button only through SettingChanged,
                // when the plugin raises SettingChangedEvent.
                _Plugin.RestoreDefault();
            }
        }

        // IPluginの設定が変更された時のイベント
        private void SettingChanged(object sender, RoutedEventArgs e)
        {
            if (_Plugin.IsDefault())
            {
                UIItemRestoreDefaultButton.IsEnabled = false;
            }
            else
            {
                UIItemRestoreDefaultButton.IsEnabled = true;
            }
        }

        // Item表示設定を変更した時のイベント
        private void UIItemAdminSettingsComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Every entry whose UiItemPath equals _DLLPath gets the new setting, so duplicate
            // entries are all updated.
            bool TmpFlag = false;
            foreach (var TmpItem in _CommonCtrl.GetDashboardDataContext()._UIItemVisibilityInfoList)
            {
                if (_DLLPath == TmpItem.UiItemPath)
                {
                    TmpItem.Setting = (VisibilitySetting)UIItemAdminSettingsComboBox.SelectedIndex;
                    TmpFlag = true;
                }
            }

            // 同じPathをUIItemVisibilityInfoListから見つけられなかったら、newする
            if (!TmpFlag)
            {
                // With no matching entry, the bindings are rebuilt for the chosen setting and a
                // new entry keyed by _DLLPath is appended to the list.
                SetItemVisibilitySettings((VisibilitySetting)UIItemAdminSettingsComboBox.SelectedIndex, _DLLPath);

                UIItemVisibilityInfo TmpVisibilityInfo = new UIItemVisibilityInfo();
                TmpVisibilityInfo.UiItemPath = _DLLPath;
                TmpVisibilityInfo.Setting = (VisibilitySetting)UIItemAdminSettingsComboBox.SelectedIndex;
                _CommonCtrl.GetDashboardDataContext()._UIItemVisibilityInfoList.Add(TmpVisibilityInfo);
            }

            // Admin設定用のXMLを作る
            AdminSettingXML TmpAdminSettingXML = new AdminSettingXML();
            // The admin settings file is rewritten on every selection change, from the whole data
            // context and not just this item.
            TmpAdminSettingXML.MakeXMLFile(_CommonCtrl.GetDashboardDataContext(), "AdminSettings.xml");

        }
    }
}
