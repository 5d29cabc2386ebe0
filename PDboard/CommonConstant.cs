/*
 * Holds fixed layout numbers, XAML style keys and small data holders for a WPF dashboard. Sizes
 * come as absolute landscape and portrait window dimensions, area splits that add up to them, and
 * fractions grouped into normal, small-display (SD), portrait (PR) and portrait small-display
 * sets. The two static ResourcePerSkin fields of CommonConstant are built when its static fields
 * are initialized: each loads its XAML resource dictionary, pulls the named Styles from it and
 * keeps five brushes. The brushes are given in the order background, title, main item, sub item
 * and main-item border. The gray skin uses SKIN_FIELD, the same value as DEFAULT_SKIN, while the
 * blue skin's border brush has alpha 0 and so is fully transparent. The remaining classes are
 * plain field holders whose constructors only set defaults or copy their arguments.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace Dashboard
{
    /// <summary>
    /// Class CommonConstant
    /// </summary>
    public class CommonConstant
    {
        /// <summary>
        /// These are public const values, so C# copies them into any referencing assembly at
        /// compile time, and changing one needs those assemblies rebuilt. This count is typed
        /// double, so an int compared against it is promoted to double.
        /// </summary>
        public const double MAX_SUBITEM_BUTTON_NUM = 10;
        public const double SMALL_DISPLAY_SIZE = 9;
        public const double REDUCE_SCALE_LANDSCAPE = 0.9;
        public const double REDUCE_SCALE_PORTRAIT = 0.9;
        /// <summary>
        /// The landscape base size is 990 wide by 810 high. At REDUCE_SCALE_LANDSCAPE of 0.9 that
        /// gives 891 by 729.
        /// </summary>
        public const double HEIGHT_SIZE_LANDSCAPE = 810;
        public const double WIDTH_SIZE_LANDSCAPE = 990;
        /// <summary>
        /// The portrait base size is 1300 wide by 1920 high.
        /// </summary>
        public const double HEIGHT_SIZE_PORTRATE = 1920;
        public const double WIDTH_SIZE_PORTRATE = 1300;
        /// <summary>
        /// Width over height: 990 / 810 ≈ 1.222, folded to a constant at compile time.
        /// </summary>
        public const double WIDTH_RATE_WINDOW_LANDSCAPE =
             WIDTH_SIZE_LANDSCAPE / HEIGHT_SIZE_LANDSCAPE;
        /// <summary>
        /// This one is also width over height: 1300 / 1920 ≈ 0.677, which is below 1 for the taller
        /// window.
        /// </summary>
        public const double HEIGHT_RATE_WINDOW_PORTRATE =
             WIDTH_SIZE_PORTRATE / HEIGHT_SIZE_PORTRATE;
        /// <summary>
        /// The three landscape column widths sum exactly to the landscape width: 5 + 885 + 100 =
        /// 990.
        /// </summary>
        public const double RATE_SUB_ITEM_WIDTH_LEFT_AREA = 5;
        public const double RATE_SUB_ITEM_WIDTH_CONTENT_AREA = 885;
        public const double RATE_SUB_ITEM_WIDTH_RIGHT_AREA = 100;
        /// <summary>
        /// The two landscape row heights sum to the landscape height: 90 + 720 = 810.
        /// </summary>
        public const double RATE_MAIN_ITEM_AREA_HEIGHT = 90;
        public const double RATE_CONTENT_AREA_HEIGHT = 720;
        /// <summary>
        /// The small-display split still sums to 810 (117 + 693). It moves 27 units from the
        /// content area to the main-item area.
        /// </summary>
        public const double RATE_MAIN_ITEM_AREA_HEIGHT_FOR_SMALLDISPLAY = 117;
        public const double RATE_CONTENT_AREA_HEIGHT_FOR_SMALLDISPLAY = 693;
        /// <summary>
        /// The portrait column widths sum to the portrait width: 0 + 1040 + 260 = 1300. This leaves
        /// no left margin area.
        /// </summary>
        public const double RATE_SUB_ITEM_WIDTH_LEFT_AREA_PR = 0;
        public const double RATE_SUB_ITEM_WIDTH_CONTENT_AREA_PR = 1040;
        public const double RATE_SUB_ITEM_WIDTH_RIGHT_AREA_PR = 260;
        /// <summary>
        /// The portrait rows sum to the portrait height: 198 + 1722 = 1920.
        /// </summary>
        public const double RATE_MAIN_ITEM_AREA_HEIGHT_PR = 198;
        public const double RATE_CONTENT_AREA_HEIGHT_PR = 1722;
        /// <summary>
        /// The small-display portrait split also sums to 1920 (297 + 1623). It shifts 99 units into
        /// the main-item area.
        /// </summary>
        public const double RATE_MAIN_ITEM_AREA_HEIGHT_PR_FOR_SMALLDISPLAY = 297;
        public const double RATE_CONTENT_AREA_HEIGHT_PR_FOR_SMALLDISPLAY = 1623;
        /// <summary>
        /// The sub-item height fractions rise in steps: about 0.0889, 0.0988, 0.1111 and 0.1270.
        /// </summary>
        public const double RATE_SUB_ITEM_HEIGHT = 0.088888888888888888;
        public const double RATE_SUB_ITEM_HEIGHT_MEDIUM = 0.098765432098765432;
        public const double RATE_SUB_ITEM_HEIGHT_LARGE = 0.11111111111111111;
        public const double RATE_SUB_ITEM_HEIGHT_EXLARGE = 0.12698412698412698;
        public const double RATE_CONTROL_HEIGHT = 0.037037037037037035;

        public const double RATE_SMALL_CONTROL_HEIGHT = 0.027160493827160494;
        public const double RATE_COMBBOX_HEIGHT = 0.054320987654320987;
        /// <summary>
        /// The icon height is defined as the sub-item height, so editing RATE_SUB_ITEM_HEIGHT
        /// changes both values. RATE_SD_ICON_IMAGE_HEIGHT is derived from this same value.
        /// </summary>
        public const double RATE_ICON_IMAGE_HEIGHT = RATE_SUB_ITEM_HEIGHT;
        public const double RATE_FONT_MAIN_TITLE = 0.034567901234567901;
        public const double RATE_FONT_SUB_TITLE = 0.029629629629629631;
        public const double RATE_FONT_BIG = 0.037037037037037035;
        public const double RATE_FONT_NORMAL = 0.025925925925925925;
        public const double RATE_FONT_SMALL = 0.021604938271604937;
        public const double RATE_ADMIN_BORDER_HEIGHT = 0.011728395061728396;
        public const double RATE_BATTERY_IMAGE_HEIGHT = 0.10864197530864197;
        public const double RATE_HELP_BUTTON_HEIGHT = 0.041975308641975309;
        public const double RATE_CONTROL_MARGIN = 0.018518518518518517;
        /// <summary>
        /// 0.0185 × 2 ≈ 0.0370, which equals RATE_CONTROL_HEIGHT. The narrow margin is 0.0185 / 2 ≈
        /// 0.00926.
        /// </summary>
        public const double RATE_CONTROL_MARGIN_WIDE = RATE_CONTROL_MARGIN * 2;
        public const double RATE_CONTROL_MARGIN_NARROW = RATE_CONTROL_MARGIN / 2;

        /// <summary>
        /// The SD sub-item heights are set separately rather than scaled by
        /// RESIZE_FOR_SMALLDISPLAY. For example, 0.0856 is smaller than the normal 0.0889. Only
        /// this set adds a fifth, largest step.
        /// </summary>
        public const double RATE_SD_SUB_ITEM_HEIGHT = 0.08555555555555555;
        public const double RATE_SD_SUB_ITEM_HEIGHT_MEDIUM = 0.09506172839506173;
        public const double RATE_SD_SUB_ITEM_HEIGHT_LARGE = 0.10694444444444444;
        public const double RATE_SD_SUB_ITEM_HEIGHT_EXLARGE = 0.12222222222222222;
        public const double RATE_SD_SUB_ITEM_HEIGHT_KING = 0.1425925925925926;
        public const double RESIZE_FOR_SMALLDISPLAY = 1.25;

        /// <summary>
        /// From control height through margin, each RATE_SD_ value equals the matching normal RATE_
        /// value times RESIZE_FOR_SMALLDISPLAY. For example, 0.037037 × 1.25 ≈ 0.046296, and the
        /// icon gives 0.0889 × 1.25 ≈ 0.1111.
        /// </summary>
        public const double RATE_SD_CONTROL_HEIGHT = 0.046296296296296294;

        public const double RATE_SD_SMALL_CONTROL_HEIGHT = 0.033950617283950615;

        public const double RATE_SD_COMBBOX_HEIGHT = 0.067901234567901231;
        public const double RATE_SD_ICON_IMAGE_HEIGHT = 0.11111111111111112;
        public const double RATE_SD_FONT_MAIN_TITLE = 0.043209876543209874;
        public const double RATE_SD_FONT_SUB_TITLE = 0.037037037037037035;
        public const double RATE_SD_FONT_BIG = 0.046296296296296294;
        public const double RATE_SD_FONT_NORMAL = 0.032407407407407406;
        public const double RATE_SD_FONT_SMALL = 0.027006172839506175;
        public const double RATE_SD_HELP_BUTTON_HEIGHT = 0.052469135802469133;
        public const double RATE_SD_CONTROL_MARGIN = 0.023148148148148147;
        public const double RATE_SD_CONTROL_MARGIN_WIDE = RATE_SD_CONTROL_MARGIN * 2;
        public const double RATE_SD_CONTROL_MARGIN_NARROW = RATE_SD_CONTROL_MARGIN / 2;


        public const double REDUCE_PR = 0.5;
        /// <summary>
        /// Dividing by 1.00 leaves each value unchanged; the result is still a compile-time
        /// constant.
        /// </summary>
        public const double RATE_PR_SUB_ITEM_HEIGHT = 0.08968749999999999 / 1.00;
        public const double RATE_PR_CONTROL_HEIGHT = 0.022395833333333334 / 1.00;

        public const double RATE_PR_SMALL_CONTROL_HEIGHT = 0.0171875 / 1.00;

        public const double RATE_PR_COMBBOX_HEIGHT = 0.028645833333333332;
        public const double RATE_PR_ICON_IMAGE_HEIGHT = 0.04375 / 1.00;

        public const double RATE_PR_FONT_MAIN_TITLE = 0.020052083333333335 / 1.00;
        public const double RATE_PR_FONT_SUB_TITLE = 0.015364583333333333 / 1.00;
        public const double RATE_PR_FONT_BIG = 0.0203125 / 1.00;
        public const double RATE_PR_FONT_NORMAL = 0.013802083333333333 / 1.00;
        public const double RATE_PR_FONT_SMALL = 0.01171875 / 1.00;
        public const double RATE_PR_ADMIN_BORDER_HEIGHT = 0.0085937500000000 / 1.00;

        public const double RATE_PR_BATTERY_IMAGE_HEIGHT = 0.10729166666666666 / 1.00;
        public const double RATE_PR_HELP_BUTTON_HEIGHT = 0.023697916666666666 / 1.00;
        public const double RATE_PR_CONTROL_MARGIN = 0.011197916666666667 / 1.00;
        /// <summary>
        /// 0.011198 × 2 ≈ 0.022396, which equals RATE_PR_CONTROL_HEIGHT. The narrow margin is about
        /// 0.005599.
        /// </summary>
        public const double RATE_PR_CONTROL_MARGIN_WIDE = RATE_PR_CONTROL_MARGIN * 2;
        public const double RATE_PR_CONTROL_MARGIN_NARROW = RATE_PR_CONTROL_MARGIN / 2;

        /// <summary>
        /// Every RATE_PR_SD_ value below equals the matching RATE_PR_ value times 1.20, to
        /// floating-point precision. For example, 0.0223958 × 1.2 = 0.026875. Two of them write the
        /// factor as 6 / 5 instead of using the literal.
        /// </summary>
        public const double RESIZE_PR_FOR_SMALLDISPLAY = 1.20;
        public const double RATE_PR_SD_CONTROL_HEIGHT = 0.026875;

        /// <summary>
        /// 0.0171875 × 6 / 5 = 0.020625. The multiplication happens before the division, all in
        /// double.
        /// </summary>
        public const double RATE_PR_SD_SMALL_CONTROL_HEIGHT = RATE_PR_SMALL_CONTROL_HEIGHT * 6 / 5;

        public const double RATE_PR_SD_COMBBOX_HEIGHT = 0.034374999999999996;
        public const double RATE_PR_SD_ICON_IMAGE_HEIGHT = 0.0525;
        public const double RATE_PR_SD_FONT_MAIN_TITLE = 0.0240625;
        public const double RATE_PR_SD_FONT_SUB_TITLE = 0.0184375;
        /// <summary>
        /// 0.0203125 × 6 / 5 = 0.024375.
        /// </summary>
        public const double RATE_PR_SD_FONT_BIG = RATE_PR_FONT_BIG * 6 / 5;
        public const double RATE_PR_SD_FONT_NORMAL = 0.016562499999999997;
        public const double RATE_PR_SD_FONT_SMALL = 0.0140625;
        public const double RATE_PR_SD_HELP_BUTTON_HEIGHT = 0.028437499999999998;
        public const double RATE_PR_SD_CONTROL_MARGIN = 0.0134375;
        /// <summary>
        /// 0.0134375 × 2 = 0.026875, which equals RATE_PR_SD_CONTROL_HEIGHT.
        /// </summary>
        public const double RATE_PR_SD_CONTROL_MARGIN_WIDE = RATE_PR_SD_CONTROL_MARGIN * 2;
        public const double RATE_PR_SD_CONTROL_MARGIN_NARROW = RATE_PR_SD_CONTROL_MARGIN / 2;

        /// <summary>
        /// The path ends in a backslash. The next constant is this same path with the
        /// CONTROL_FOLDER name and another backslash appended.
        /// </summary>
        public const string PDBORD_REG = "Software\\Lorvolin\\PDboard\\";
        public const string PDBORD_CONTROL_REG = "Software\\Lorvolin\\PDboard\\Control\\";
        //---------------------------------------
        // FolderName
        //---------------------------------------
        public const string CONTROL_FOLDER = "Control";
        /// <summary>
        /// This is a relative path with a trailing backslash and no drive or root.
        /// </summary>
        public const string MANUAL_FOLDER = "Lorvolin\\pcmanual\\PDboard\\";

        //---------------------------------------
        // Skin Info
        //---------------------------------------
        public static SkinType DEFAULT_SKIN = SkinType.SKIN_FIELD;

        // 青スキンの色情報
        public static ResourcePerSkin APP_INFO_BLUE_SKIN = new ResourcePerSkin(
            SkinType.SKIN_BUSINESS, "/PDboard;component/Style/BusinessResourceDictionary.xaml",
            new SolidColorBrush(Colors.White), new SolidColorBrush(Color.FromArgb(255, 0x00, 0x41, 0xC0)),
            new SolidColorBrush(Color.FromArgb(255, 0x1A, 0x1A, 0x1A)),
            new SolidColorBrush(Color.FromArgb(255, 0xd2, 0xda, 0xdf)), new SolidColorBrush(Color.FromArgb(0, 0, 0, 0)));

        // 灰スキンの色情報
        public static ResourcePerSkin APP_INFO_GRAY_SKIN = new ResourcePerSkin(
            SkinType.SKIN_FIELD, "/PDboard;component/Style/FieldResourceDictionary.xaml",
            new SolidColorBrush(Color.FromArgb(255, 0x19, 0x1D, 0x1F)), new SolidColorBrush(Color.FromArgb(255, 255, 255, 255)),
            new SolidColorBrush(Color.FromArgb(255, 0, 0, 0)),
            new SolidColorBrush(Color.FromArgb(255, 0x50, 0x5B, 0x61)), new SolidColorBrush(Color.FromArgb(255, 0x24, 0xAF, 0xFF)));

        //---------------------------------------
        // Constant
        //---------------------------------------

        public const string XML_FILE_NAME_MAIN_ITEMS = "MainItems.xml";
        /// <summary>
        /// Each prefix lines up, in order, with one of the three XML file names above. The Mi and
        /// Si tokens also appear in the main-item and sub-item button style keys.
        /// </summary>
        public const string XML_FILE_NAME_SUB_ITEMS = "SubItems.xml";
        public const string XML_FILE_NAME_UI_SETTINGS = "UI.xml";

        public const string PREFIX_MAIN_ITEMS = "Mi";
        public const string PREFIX_SUB_ITEMS = "Si";
        public const string PREFIX_UI_SETTINGS = "Ui";

        public const string COMPANY_NAME = "Lorvolin";
        public const string APP_NAME = "Lorvolin PC Settings Utility";

        // Type of default settings file name
        public const string XML_FILE_DEFAULT_SETTINGS = "DefaultSettings.xml";

        public const string XML_FILE_SETTINGS = "UserSettings.xml";

        public const string SETTING_TEMPFILE_NAME = "AdminSettings.xml";
   
        public const int MAX_MODEL_NO_LENGTH = 20;
    }

    /// <summary>
    /// Class ItemDLLInfo
    /// </summary>
    public class ItemDLLInfo
    {
        /// <summary>
        /// All fields are public and mutable with no validation, so any holder of the instance can
        /// change them after construction.
        /// </summary>
        public bool Initialized;         // 初期化完了フラグ
        public bool DisplayRestoreButton;// 復元ボタン表示(true:表示する)
        public bool DisplayHelpIcon;     // ヘルプアイコン表示(true:表示する)
        public string ItemName;          // アイテム名
        public string HelpLink;          // リンク先URL
        public UserControl Panel;   // 個別画面
        public object Reserved;             // Reserved

        /// <summary>
        /// A fresh instance has both display flags false and Initialized false. ItemName starts as
        /// an empty string, while HelpLink, Panel and Reserved start null, so only those three need
        /// null checks on a new instance.
        /// </summary>
        public ItemDLLInfo()
        {
            Initialized = false;
            DisplayRestoreButton = false;
            DisplayHelpIcon = false;
            ItemName = "";
            HelpLink = null;
            Panel = null;
            Reserved = null;
            // The explicit return ends the constructor with no further effect.
            return;
        }
    }

    /// <summary>
    /// スキン毎のリソース定義を行うクラス
    /// </summary>
    public class ResourcePerSkin
    {
        // スキン種別
        public SkinType Skin;

        // Style名称
        const string STYLE_BUTTON_MAIN_ITEM = "RDStyleMiItemButtonStyle";
        /// <summary>
        /// These keys must match x:Key entries in every skin dictionary. The ResourceDictionary
        /// indexer returns null for an unknown key, so a missing entry gives a null Style field
        /// rather than an exception.
        /// </summary>
        const string STYLE_BUTTON_SUB_ITEM = "RDStyleSiItemButtonStyle";
        const string STYLE_BUTTON = "RDStyleButtonStyle";
        const string STYLE_BUTTON_ADMIN = "RDStyleAdminButtonStyle";
        const string STYLE_BUTTON_RESTORE_DEFAULT = "RDStyleRestoreDefaultButtonStyle";
        const string STYLE_BUTTON_HELP = "RDStyleHelpButtonStyle";
        const string STYLE_BUTTON_SETTING = "RDStyleSettingButtonStyle";
        const string STYLE_BUTTON_CLOSE = "RDStyleCloseButtonStyle";
        const string STYLE_BUTTON_BACK = "RDStyleBackButtonStyle";
        const string STYLE_BUTTON_PWROPEN = "RDStylePwrSettingOpenButtonStyle";
        const string STYLE_SLIDER = "RDStyleSliderStyle";
        const string STYLE_SLIDER_POWER = "RDStyleSliderPowerStyle";
        const string STYLE_CHECKBOX = "RDStyleCheckBoxStyle";
        const string STYLE_CHECKBOXMULTILINE = "RDStyleCheckBoxMultiLineStyle";
        const string STYLE_RADIOBUTTON = "RDStyleRadioButtonStyle";
        const string STYLE_COMBBOX = "RDStyleComboBoxStyle";
        const string STYLE_COMBBOX_ITEM = "RDStyleComboBoxItemStyle";
        const string STYLE_ADMIN_COMBBOX = "RDStyleAdminComboBoxStyle";
        const string STYLE_ADMIN_COMBBOX_ITEM = "RDStyleAdminComboBoxItemStyle";
        const string STYLE_BORDER = "RDStyleBorder";
        const string STYLE_BORDER_SEPRATOR_LINE = "RDStyleBorderSeparatorLine";
        const string STYLE_LABEL_MAIN_COLOR = "RDStyleLabelStyleMainColor";
        const string STYLE_LABEL_SUB_COLOR = "RDStyleLabelStyleSubColor";
        const string STYLE_LABEL_UNDEFINEDFONTSTYLE_SUB_COLOR = "RDStyleLabelUndefinedFontStyleSubColor";
        const string STYLE_LABEL_HIGH_LIGHT_COLOR = "RDStyleLabelStyleHighlightedColor";
        const string STYLE_LABEL_ADMIN_MODE_COLOR = "RDStyleLabelStyleAdminModeColor";
        const string STYLE_LABEL_ADMIN_MODE_SEPARATOR = "RDStyleLabelAdminModeBorder";
        const string STYLE_TEXT_BLOCK_MAIN_COLOR = "RDStyleTextBlockStyleMainColor";
        const string STYLE_TEXT_BLOCK_SUB_COLOR = "RDStyleTextBlockStyleSubColor";
        const string STYLE_TEXT_BLOCK_HIGH_LIGHT_COLOR = "RDStyleTextBlockStyleHighlightedColor";
        const string STYLE_TEXT_BLOCK_ADMIN_MODE_COLOR = "RDStyleTextBlockStyleAdminModeColor";

        // ResourceDictionary
        private ResourceDictionary RDictonary;

        // Style
        public Style StyleMainItemButton;
        /// <summary>
        /// Each Style field is null when its key is absent or its entry is not a Style, because the
        /// constructor casts with `as`.
        /// </summary>
        public Style StyleSubItemButton;
        public Style StyleNormalButton;
        public Style StyleAdminButton;
        public Style StyleRestoreButton;
        public Style StyleHelpButton;
        public Style StyleSettingButton;
        public Style StyleCloseButton;
        public Style StyleBackButton;
        public Style StylePwrOpenButton;
        public Style StyleSlider;
        public Style StyleSliderPower;
        public Style StyleCheckBox;
        public Style StyleCheckBoxMultiLine;
        public Style StyleRadioButton;
        public Style StyleComboBox;
        public Style StyleComboBoxItem;
        public Style StyleAdminComboBox;
        public Style StyleAdminComboBoxItem;
        public Style StyleBorder;
        public Style StyleBorderSeparatorLine;
        public Style StyleLabelMainColor;
        public Style StyleLabelSubColor;
        public Style StyleLabelUndefinedFontStyleSubColor;
        public Style StyleLabelHighlightedColor;
        public Style StyleLabelAdminModeColor;
        public Style StyleLabelAdminModeSeparator;
        public Style StyleTextBlockMainColor;
        public Style StyleTextBlockSubColor;
        public Style StyleTextBlockHighlightedColor;
        public Style StyleTextBlockAdminModeColor;

        // LabelBrush
        public SolidColorBrush BrushBackground;
        /// <summary>
        /// The brushes are stored as passed, not copied, so the caller and this object share the
        /// same instances.
        /// </summary>
        public SolidColorBrush BrushBackgroundTitle;
        public SolidColorBrush BrushBackgroundMainItem;
        public SolidColorBrush BrushBackgroundSubItem;
        public SolidColorBrush BrushBackgroundMainItemBorder;

        // コンストラクタ
        public ResourcePerSkin(SkinType aSkin, string aResourceDictionaryPath, SolidColorBrush aBrushBackground,
            SolidColorBrush aBrushBackgroundTitle, SolidColorBrush aBrushBackgroundMainItem,
            SolidColorBrush aBrushBackgroundSubItem, SolidColorBrush aBrushBackgroundMainItemBorder)
        {
            Skin = aSkin;
            // The path uses the "/Assembly;component/..." form, which Application.LoadComponent
            // resolves against the compiled resources of the named assembly.
            Uri uRDictionary = new Uri(aResourceDictionaryPath, UriKind.Relative);
            // `as` yields null when the loaded root is not a ResourceDictionary. In that case the
            // indexer on the following lines throws a NullReferenceException.
            RDictonary = Application.LoadComponent(uRDictionary) as ResourceDictionary;

            StyleMainItemButton = RDictonary[STYLE_BUTTON_MAIN_ITEM] as Style;
            StyleSubItemButton = RDictonary[STYLE_BUTTON_SUB_ITEM] as Style;
            StyleNormalButton = RDictonary[STYLE_BUTTON] as Style;
            StyleAdminButton = RDictonary[STYLE_BUTTON_ADMIN] as Style;
            StyleRestoreButton = RDictonary[STYLE_BUTTON_RESTORE_DEFAULT] as Style;
            StyleHelpButton = RDictonary[STYLE_BUTTON_HELP] as Style;
            StyleSettingButton = RDictonary[STYLE_BUTTON_SETTING] as Style;
            StyleCloseButton = RDictonary[STYLE_BUTTON_CLOSE] as Style;
            StyleBackButton = RDictonary[STYLE_BUTTON_BACK] as Style;
            StyleSlider = RDictonary[STYLE_SLIDER] as Style;
            StyleSliderPower = RDictonary[STYLE_SLIDER_POWER] as Style;
            StyleCheckBox = RDictonary[STYLE_CHECKBOX] as Style;
            StyleCheckBoxMultiLine = RDictonary[STYLE_CHECKBOXMULTILINE] as Style;
            StyleRadioButton = RDictonary[STYLE_RADIOBUTTON] as Style;
            StylePwrOpenButton = RDictonary[STYLE_BUTTON_PWROPEN] as Style;
            StyleComboBox = RDictonary[STYLE_COMBBOX] as Style;
            StyleComboBoxItem = RDictonary[STYLE_COMBBOX_ITEM] as Style;
            StyleAdminComboBox = RDictonary[STYLE_ADMIN_COMBBOX] as Style;
            StyleAdminComboBoxItem = RDictonary[STYLE_ADMIN_COMBBOX_ITEM] as Style; 
            StyleBorder = RDictonary[STYLE_BORDER] as Style;
            StyleBorderSeparatorLine = RDictonary[STYLE_BORDER_SEPRATOR_LINE] as Style;
            StyleLabelMainColor = RDictonary[STYLE_LABEL_MAIN_COLOR] as Style;
            StyleLabelSubColor = RDictonary[STYLE_LABEL_SUB_COLOR] as Style;
            StyleLabelUndefinedFontStyleSubColor = RDictonary[STYLE_LABEL_UNDEFINEDFONTSTYLE_SUB_COLOR] as Style;
            StyleLabelHighlightedColor = RDictonary[STYLE_LABEL_HIGH_LIGHT_COLOR] as Style;
            StyleLabelAdminModeColor = RDictonary[STYLE_LABEL_ADMIN_MODE_COLOR] as Style;
            StyleLabelAdminModeSeparator = RDictonary[STYLE_LABEL_ADMIN_MODE_SEPARATOR] as Style;
            StyleTextBlockMainColor = RDictonary[STYLE_TEXT_BLOCK_MAIN_COLOR] as Style;
            StyleTextBlockSubColor = RDictonary[STYLE_TEXT_BLOCK_SUB_COLOR] as Style;
            StyleTextBlockHighlightedColor = RDictonary[STYLE_TEXT_BLOCK_HIGH_LIGHT_COLOR] as Style;
            StyleTextBlockAdminModeColor = RDictonary[STYLE_TEXT_BLOCK_ADMIN_MODE_COLOR] as Style;

            // The brushes come from the constructor arguments, not from the dictionary, so only
            // the Style fields depend on the XAML keys.
            BrushBackground = aBrushBackground;
			BrushBackgroundTitle = aBrushBackgroundTitle;
			BrushBackgroundMainItem = aBrushBackgroundMainItem;
			BrushBackgroundSubItem = aBrushBackgroundSubItem;
			BrushBackgroundMainItemBorder = aBrushBackgroundMainItemBorder;
        }
    }

    /// <summary>
    /// ボタン素材をスキン毎に定めるためのクラス
    /// </summary>
    public class ButtonInfoPerSkin
    {
        public SkinType Skin;
        public string ItemImagePath;            // アイテム画像
        public string ItemImageSelectedPath;    // アイテム画像(選択時)
        public string ItemImage2Path;           // アイテム画像2
        public string ItemImageSelected2Path;   // アイテム画像2(選択時)

        /// <summary>
        /// The image paths this overload does not take stay null.
        /// </summary>
        public ButtonInfoPerSkin(SkinType aSkin, string aItemImagePath)
        {
            Skin = aSkin;
            ItemImagePath = aItemImagePath;
        }

        /// <summary>
        /// ItemImage2Path and ItemImageSelected2Path stay null in this overload.
        /// </summary>
        public ButtonInfoPerSkin(SkinType aSkin, string aItemImagePath,
            string aItemSelectedImagePath)
        {
            Skin = aSkin;
            ItemImagePath = aItemImagePath;
            ItemImageSelectedPath = aItemSelectedImagePath;
        }

        /// <summary>
        /// This overload is the only one that sets all four image paths.
        /// </summary>
        public ButtonInfoPerSkin(SkinType aSkin, string aItemImagePath,
            string aItemSelectedImagePath, string aItemImage2Path, string aItemSelectedImage2Path)
        {
            Skin = aSkin;
            ItemImagePath = aItemImagePath;
            ItemImageSelectedPath = aItemSelectedImagePath;
            ItemImage2Path = aItemImage2Path;
            ItemImageSelected2Path = aItemSelectedImage2Path;
        }
    }

    public class LorvolinSignInfo
    {
        /// <summary>
        /// The constructor copies the path and the flag as given, with no check on either.
        /// </summary>
        public string DllFilePath;    // the dll file path
        public bool bDaltaRia;        // lorvolin dll signature state

        public LorvolinSignInfo(string aDLLFilePath, bool abDaltaRia)
        {
            DllFilePath = aDLLFilePath;
            bDaltaRia = abDaltaRia;
        }
    }

    public class InitializeTime
    {
        public string StrUiName;
        public bool bSuccess;
        public TimeSpan Time;
        public Boolean bRestoreDefault;
        
        /// <summary>
        /// StrUiName starts as an empty string rather than null. Time starts as a zero TimeSpan,
        /// the same as default(TimeSpan), and both flags start false.
        /// </summary>
        public InitializeTime()
        {
            StrUiName = "";
            bSuccess = false;
            bRestoreDefault = false;
            Time = new TimeSpan();
        }
    }
}
