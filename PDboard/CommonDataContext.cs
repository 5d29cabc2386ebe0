/*
 * View-model objects that WPF views bind to, each tied to one shared DashboardDateContext whose
 * PropertyChanged event it subscribes to in its constructor. UIItemDataContext turns a
 * VisibilitySetting into a visibility and enabled state. It shows and enables everything while the
 * shared context is in admin mode. When an import is flagged, it takes the setting recorded for
 * its own UI item path. ItemButtonDataCotext keeps a list of image paths per skin plus button
 * styles; when the shared skin changes it copies the new skin and styles and announces that every
 * image property must be reread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace Dashboard
{
    public class UIItemDataContext : INotifyPropertyChanged
    {
        //Declintion-----------------------------------------------------------------------------
        private Boolean _Administrator = false;
        private Boolean _ItemEnabled = true;
        private Visibility _ItemVisibility;
        private int _ItemSelected;
        private DashboardDateContext _commonContext;
        private string _UIItemPath;
        //Event handler
        public event PropertyChangedEventHandler PropertyChanged;

        //Main----------------------------------------------------------------------------------- 
        public UIItemDataContext(ref DashboardDateContext aDashboardDateContext,
                                 VisibilitySetting aVisibilitySetting,
                                 string aUIItemPath)
        {
            _Administrator = aDashboardDateContext.DisplayAdminSetting;
            _UIItemPath = aUIItemPath;
            // Show gives visible and enabled, Hide gives collapsed and disabled, and Grayout gives
            // visible but disabled. A value outside these three leaves the field defaults:
            // enabled, and Visible as the zero value of Visibility.
            switch (aVisibilitySetting)
            {
                case VisibilitySetting.Show:
                    {
                        _ItemVisibility = Visibility.Visible;
                        _ItemEnabled = true;
                        break;
                    }
                case VisibilitySetting.Hide:
                    {
                        _ItemVisibility = Visibility.Collapsed;
                        _ItemEnabled = false;
                        break;
                    }
                case VisibilitySetting.Grayout:
                    {
                        _ItemVisibility = Visibility.Visible;
                        _ItemEnabled = false;
                        break;
                    }
            }
            //Connect other DataContext---------------------------------------------------------
            _commonContext = aDashboardDateContext;
            // The shared context's event now holds a reference to this object, so it lives as long
            // as that context and keeps reacting to its changes.
            _commonContext.PropertyChanged += CommonStyle_PropertyChanged;
        }

        /// <summary>
        /// Runs for every property change on the shared context; only the two names below are acted
        /// on.
        /// </summary>
        private void CommonStyle_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            //obserber _commonDataContext Change Administrator/Usual mode
            if (e.PropertyName == "DisplayAdminSetting")
            {
                Administrator = _commonContext.DisplayAdminSetting;
            }
            //Import setting.
            if ((e.PropertyName == "ImportSetting") && (_commonContext.ImportSetting))
            {
                // Runs only when ImportSetting has just become true. Every entry is scanned, so if
                // several share this item's path the last one wins, and no match leaves
                // ItemSelected unchanged.
                foreach (UIItemVisibilityInfo _info in _commonContext._UIItemVisibilityInfoList)
                {
                    if (_UIItemPath == _info.UiItemPath)
                    {
                        // Stores the setting as its underlying integer and raises ItemSelected.
                        ItemSelected = (int)_info.Setting;
                    }
                }
            }
        }
        //Purpose--------------------------------------------------------------------------------
        public Boolean Administrator
        {
            // Raises no notification for Administrator itself; it announces ItemVisibility and
            // ItemEnabled because their getters depend on this flag.
            set
            {
                _Administrator = value;
                OnPropertyChanged("ItemVisibility");
                OnPropertyChanged("ItemEnabled");
            }
            get
            {
                return _Administrator;
            }
        }

        public Visibility ItemVisibility
        {
            // Stores the non-admin value without notifying; a bound view picks it up the next time
            // Administrator changes.
            set
            {
                _ItemVisibility = value;
            }
            get
            {
                // Admin mode forces Visible, so a Hide item (stored as Collapsed) still shows
                // while admin mode is on.
                if (Administrator == true)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return _ItemVisibility;
                }
            }
        }

        public int ItemSelected
        {
            set
            {
                // Raised on every set, even when the value is unchanged.
                _ItemSelected = value;
                OnPropertyChanged("ItemSelected");
            }
            get
            {
                return _ItemSelected;
            }
        }

        public Boolean ItemEnabled
        {
            set
            {
                _ItemEnabled = value;
            }
            get
            {
                // Same override as ItemVisibility: a Grayout item is enabled in admin mode and
                // disabled otherwise.
                if (Administrator == true) return true;
                else return _ItemEnabled;
            }
        }

        public string UIItemPath
        {
            set
            {
                _UIItemPath = value;
            }
            get
            {
                return _UIItemPath;
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            // Copying the event to a local keeps a handler removed by another thread between the
            // null check and the call from causing a null reference.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class ItemButtonDataCotext : INotifyPropertyChanged
    {
        //Declintion-----------------------------------------------------------------------------
        private SkinType _Skin;
        private ListViewType _ListViewType;
        //buton's shape.
        private Style _StyleMainItemButton;
        private Style _StyleSubItemButton;
        //several skin image info
        private List<ButtonInfoPerSkin> _ItemImages = new List<ButtonInfoPerSkin>();
        //Title
        private string _ItemTitle;
        //other DataContext
        private DashboardDateContext _commonStyle;
        //Event handler
        public event PropertyChangedEventHandler PropertyChanged;

        //Main----------------------------------------------------------------------------------- 
        public ItemButtonDataCotext(string aItemTitle,
                                    ref DashboardDateContext aDashboardDataContext,
                                    ListViewType aListViewType)
        {
            _commonStyle         = aDashboardDataContext;
            // Skin and both styles are copied once here and afterwards refreshed only when the
            // shared context reports a Skin change.
            _Skin                = _commonStyle.Skin;
            _StyleMainItemButton = _commonStyle.StyleMainItemButton;
            _StyleSubItemButton  = _commonStyle.StyleSubItemButton;
            _ListViewType = aListViewType;
            _ItemTitle           = aItemTitle;
            _commonStyle.PropertyChanged += CommonStyle_PropertyChanged;
        }

        /// <summary>
        /// Adding an entry raises no notification, so a view that has already read the image
        /// properties does not see it until Skin is set again. If several entries share one skin,
        /// only the first added is ever returned.
        /// </summary>
        public void AddDataContextPerSkin(SkinType aType,
                                          string aItemImagePath)
        {
            _ItemImages.Add(new ButtonInfoPerSkin(aType, aItemImagePath));
        }

        public void AddDataContextPerSkin(SkinType aType,
                                          string aItemImagePath,
                                          string aItemSelectedImagePath)
        {
            _ItemImages.Add(new ButtonInfoPerSkin(aType, aItemImagePath, aItemSelectedImagePath));
        }

        public void AddDataContextPerSkin(SkinType aType,
                                          string aItemImagePath, 
                                          string aItemSelectedImagePath,
                                          string aItemImage2Path,
                                          string aItemSelectedImage2Path)
        {
            _ItemImages.Add(new ButtonInfoPerSkin(aType, aItemImagePath, aItemSelectedImagePath, aItemImage2Path, aItemSelectedImage2Path));
        }

        /// <summary>
        /// Only a Skin change is acted on; a change to either style alone on the shared context is
        /// not picked up here.
        /// </summary>
        private void CommonStyle_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
        //obserber Common Style Change-------------------------------------------------------
            if (e.PropertyName == "Skin")
            {
                Skin                 = _commonStyle.Skin;
                StyleMainItemButton  = _commonStyle.StyleMainItemButton;
                StyleSubItemButton   = _commonStyle.StyleSubItemButton;
            }
        }

        //Purpose---------------------------------------------------------------------------
        public SkinType Skin
        {
            set
            {
                // The image getters compute from _Skin, so the four image names are raised here,
                // while Skin itself is not announced.
                _Skin = value;
                OnPropertyChanged("ItemImage");
                OnPropertyChanged("ItemSelectedImage");
                OnPropertyChanged("ItemImage2");
                OnPropertyChanged("ItemSelectedImage2");
            }
            get
            {
                return _Skin;
            }
        }

        public Style StyleMainItemButton
        {
            set
            {
                _StyleMainItemButton = value;
                OnPropertyChanged("StyleMainItemButton");
            }
            get
            {
                return _StyleMainItemButton;
            }
        }

        public Style StyleSubItemButton
        {
            set
            {
                _StyleSubItemButton = value;
                OnPropertyChanged("StyleSubItemButton");
            }
            get
            {
                return _StyleSubItemButton;
            }
        }

        public string ItemTitle
        {
            set
            {
                _ItemTitle = value;
                OnPropertyChanged("ItemTitle");
            }
            get
            {
                return _ItemTitle;
            }
        }

        public string ItemImage
        {
            get
            {
                // Linear search for the first entry whose skin matches the current one; the other
                // three image getters use the same rule.
                foreach (ButtonInfoPerSkin _info in _ItemImages)
                {
                    if (_info.Skin == _Skin)
                    {
                        return _info.ItemImagePath;
                    }
                }
                // No entry for the current skin yields null rather than an empty path.
                return null;
            }
        }

        public string ItemSelectedImage
        {
            get
            {
                foreach (ButtonInfoPerSkin _info in _ItemImages)
                {
                    if (_info.Skin == _Skin)
                    {
                        return _info.ItemImageSelectedPath;
                    }
                }
                return null;
            }
        }

        public string ItemImage2
        {
            get
            {
                foreach (ButtonInfoPerSkin _info in _ItemImages)
                {
                    if (_info.Skin == _Skin)
                    {
                        return _info.ItemImage2Path;
                    }
                }
                return null;
            }
        }

        public string ItemSelectedImage2
        {
            get
            {
                foreach (ButtonInfoPerSkin _info in _ItemImages)
                {
                    if (_info.Skin == _Skin)
                    {
                        return _info.ItemImageSelected2Path;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Same local-copy pattern as in UIItemDataContext.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
