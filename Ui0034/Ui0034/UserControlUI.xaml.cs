/*
 * Builds a dashboard panel of tool launch buttons. The constructor reads every XML description
 * next to the plug-in assembly through XmlUtilData and keeps the entries whose file exists or
 * whose URI scheme has a handler. Each kept entry becomes a UtilButtonControl whose click starts
 * the tool, with a shield image when administrator rights are asked for. Button images follow the
 * dashboard's current skin, and one image is prepared for every skin. Host settings calls get
 * fixed answers, and checkbox changes are reported through a delegate the host hands down.
 */
using Dashboard;
using Dashboard.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using Ui0034.Properties;
using Windows.ApplicationModel;
using Windows.System;
using Application = System.Windows.Application;
using Binding = System.Windows.Data.Binding;
using IValueConverter = System.Windows.Data.IValueConverter;
using SystemEvents = Microsoft.Win32.SystemEvents;

namespace Ui0034
{
    /// <summary>
    /// Starts the tool behind a URI scheme when its button is clicked, either directly or through
    /// an elevation request.
    /// </summary>
    class UtilButtonExecuteURIClickHandler : IUtilButtonClickHandler
    {
        private string _uriScheme;
        private bool _administratorPrivilege;

        public UtilButtonExecuteURIClickHandler(string uriScheme, bool adminPrivilege)
        {
            _uriScheme = uriScheme;
            _administratorPrivilege = adminPrivilege;
        }

        public void OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // The runas verb with shell execution asks Windows for elevation; a refused prompt
                // makes Process.Start throw, which lands in the catch below.
                if(_administratorPrivilege)
                {
                    Process.Start(new ProcessStartInfo
                    {
                        UseShellExecute = true,
                        WorkingDirectory = Environment.CurrentDirectory,
                        FileName = _uriScheme,
                        Arguments = "",
                        Verb = "runas"
                    });
                }
                else
                {
                    Process.Start(_uriScheme, "");
                }
            }
            catch(Exception)
            {
                // Any launch failure, such as a missing target or a cancelled elevation prompt, is
                // shown in a message box instead of escaping from the click event.
                MessageBox.Show(Dashboard.Properties.Resources.ERROR_APP_LAUNCH_FAILED,
                    Dashboard.Properties.Resources.APP_NAME,
                    MessageBoxButton.OK);
            }
        }
    }

    /// <summary>
    /// Starts an executable file with a fixed parameter string, with or without elevation, in the
    /// same way as the URI handler.
    /// </summary>
    class UtilButtonExecuteFileClickHandler : IUtilButtonClickHandler
    {
        private string _fileName;
        private string _parameter;
        private bool _administratorPrivilege;

        public UtilButtonExecuteFileClickHandler(string file, string param, bool adminPrivilege)
        {
            _fileName = file;
            _parameter = param;
            _administratorPrivilege = adminPrivilege;
        }

        public void OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if(_administratorPrivilege)
                {
                    Process.Start(new ProcessStartInfo
                    {
                        UseShellExecute = true,
                        WorkingDirectory = Environment.CurrentDirectory,
                        FileName = _fileName,
                        Arguments = _parameter,
                        Verb = "runas"
                    });
                }
                else
                {
                    Process.Start(_fileName, _parameter);
                }
            }
            catch(Exception)
            {
                MessageBox.Show(Dashboard.Properties.Resources.ERROR_APP_LAUNCH_FAILED,
                    Dashboard.Properties.Resources.APP_NAME,
                    MessageBoxButton.OK);
            }
        }
    }

    /// <summary>
    /// UserControlUI.xaml の相互作用ロジック
    /// </summary>
    public partial class UserControlUI : UserControl
    {
        /// <summary>
        /// Windowsのネイティブメソッド用クラス
        /// </summary>
        public class NativeMethod
        {
            /// <summary>
            /// Fills the passed structure for the requested stock shell icon; cbSize must already
            /// hold the structure's size.
            /// </summary>
            [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
            public static extern void SHGetStockIconInfo(uint siid, uint uFlags, ref SHSTOCKICONINFO sii);
            /// <summary>
            /// Sequential Unicode layout matches what shell32 writes, including the fixed
            /// 260-character path buffer.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            public struct SHSTOCKICONINFO
            {
                public int cbSize;
                public IntPtr hIcon;
                public int iSysImageIndex;
                public int iIcon;
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
                public string szPath;
            }
            public const uint SHGSI_ICON = 0x000000100;
            public const uint SHGSI_SMALLICON = 0x000000001;
            public const uint SIID_SHIELD = 0x00000004D;
            [DllImport("user32.dll")]
            public static extern bool DestroyIcon(IntPtr hIcon);
        }

        /// <summary>
        /// Set only when the constructor built at least one button.
        /// </summary>
        private bool _bloaded;

        public bool LoadedSuccess
        {
            get
            {
                return _bloaded;
            }
        }

        /// <summary>
        /// ユーザコントロールの初期化
        /// </summary>
        public UserControlUI(ICommonControl aCommonCtrl)
        {
            // InitializeComponent runs first so that ButtonFrame exists before buttons are added;
            // with a null common control the panel stays empty and LoadedSuccess stays false.
            InitializeComponent();

            if(null == aCommonCtrl)
            {
                return;
            }
            _CommonCtrl = aCommonCtrl;

            //データバインディングを保存
            this.DataContext = _CommonCtrl.GetDashboardDataContext();

            RestoreDefault();

            // ParseXmlUtilData blocks until every XML file has been checked, so construction waits
            // on disk and URI handler lookups; buttons arrive in ascending Priority order.
            List<UtilButtonControl> buttons = ParseXmlUtilData();
            foreach(UtilButtonControl x in buttons)
            {
                ButtonFrame.Children.Add(x);
            }

            //--- イベント定義 --------
            SystemEvents.DisplaySettingsChanged += OnDisplayChanged;  //ディスプレイ設定変更時のイベント
            this.Loaded                         += OnLoaded;
            //-------------------------

            if(buttons.Count > 0)
            {
                _bloaded = true;
            }
        }

        /// <summary>
        /// ディスプレイ変更のイベントハンドラ
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント情報</param>
        public void OnDisplayChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        ///  WPFコントロールのロードイベントハンドラ
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント情報</param>
        public void OnLoaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// UIツールのXMLを解析します。
        /// </summary>
        private List<UtilButtonControl> ParseXmlUtilData()
        {
            // 管理者アイコン作成
            BitmapSource shieldBitmap = null;
            // The shield image is fetched once per parse and shared by every administrator button.
            var sii = new NativeMethod.SHSTOCKICONINFO();
            // cbSize must hold the marshalled size of the structure before the shell call fills
            // it.
            sii.cbSize = Marshal.SizeOf(sii);
            NativeMethod.SHGetStockIconInfo(NativeMethod.SIID_SHIELD, NativeMethod.SHGSI_ICON, ref sii);
            // A zero handle, or a failed conversion below, leaves shieldBitmap null, so
            // administrator tools then show no shield.
            if(sii.hIcon != IntPtr.Zero)
            {
                // Icon.FromHandle wraps the handle without owning it, which is why the handle is
                // released explicitly with DestroyIcon.
                var shieldIcon = System.Drawing.Icon.FromHandle(sii.hIcon);
                try
                {
                    // Int32Rect.Empty and empty size options convert the whole icon at its own
                    // size.
                    shieldBitmap = Imaging.CreateBitmapSourceFromHIcon(
                        shieldIcon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions()
                    );
                }
                catch(Exception)
                {
                }
                // The shell hands over the icon; the bitmap above is a copy of it.
                NativeMethod.DestroyIcon(sii.hIcon);
            }

            // Errors at any stage leave this list with the buttons built so far, so the caller
            // never receives null.
            var buttons = new List<UtilButtonControl>();
            try
            {
                XmlUtilData data = new XmlUtilData();

                //XMLデータ読込
                Task.Run(() =>
                {
                    // Task.Run given a lambda that returns a Task hands back a task that completes
                    // with LoadData's task, so Wait blocks until every file is checked. On the
                    // thread pool, LoadData's await resumes without the UI synchronization context
                    // while this thread waits. An exception from LoadData arrives wrapped in an
                    // AggregateException and is swallowed by the outer catch.
                    return data.LoadData(Assembly.GetExecutingAssembly().Location);
                }).Wait();

                // Each entry is built inside its own try, so one bad entry drops only its own
                // button.
                data._appsInfo.ForEach(x =>
                {
                    try
                    {
                        //UIの生成
                        UtilButtonControl.UtilButtonControlContext context = new UtilButtonControl.UtilButtonControlContext();
                        // The dashboard context supplies the skin that picks Source; when no image
                        // matches that skin, Source is null rather than an error.
                        context.dashboard = _CommonCtrl.GetDashboardDataContext();

                        //アイコンイメージを保存
                        context.local.Source = x.GetImage(context.dashboard.Skin);
                        if(x.Administrator)
                        {
                            context.local.ShieldSource = shieldBitmap;
                        }
                        context.local.ImgList = new List<System.Windows.Media.ImageSource>();
                        // One image is loaded for each SkinType value, in enum order; new Uri
                        // throws on a null path, so every skin needs an image entry or the button
                        // is skipped.
                        foreach(SkinType skin in Enum.GetValues(typeof(SkinType)))
                        {
                            context.local.ImgList.Add(new BitmapImage(new Uri(x.GetImage(skin), UriKind.RelativeOrAbsolute)));
                        }

                        // The title is chosen for the language string stored in this plug-in's own
                        // resources.
                        context.local.Title = x.GetTitle(Ui0034.Properties.Resources.lang);

                        UtilButtonControl button = new UtilButtonControl(context);

                        // イベントを追加
                        IUtilButtonClickHandler handler = null;
                        // ExecuteFile wins over ExecuteScheme when both are set; an entry with
                        // neither gets no handler and no button.
                        if(null != x.ExecuteFile)
                        {
                            handler = new UtilButtonExecuteFileClickHandler(x.ExecuteFile, x.ExecuteParams, x.Administrator);
                        }
                        else if(null != x.ExecuteScheme)
                        {
                            handler = new UtilButtonExecuteURIClickHandler(x.ExecuteScheme, x.Administrator);
                        }
                        if(null != handler)
                        {
                            // Only buttons with a click handler are kept, so every shown button
                            // launches something.
                            button.Clicked += handler.OnClick;
                            buttons.Add(button);
                        }
                    }
                    catch
                    { }
                });
            }
            catch
            { }
            return buttons;
        }

        /// <summary>
        /// 設定が変更があったときのイベント定義
        /// </summary>
        private event SettingChangedEventHandler _SettingChangedEvent;

        /// <summary>
        /// イベントハンドラの定義
        /// イベント定義を親側で依頼する
        /// </summary>
        public void SetSettingChangedEvent(SettingChangedEventHandler aSettingChangedEvent)
        {
            // Replaces rather than adds: PluginDLL passes its full combined delegate each time,
            // and null clears it.
            _SettingChangedEvent = aSettingChangedEvent;
        }

        /// <summary>
        /// 設定値の復元
        /// </summary>
        public bool RestoreDefault()
        {
            // Always reports success without changing any state.
            return true;
        }

        /// <summary>
        /// デフォルト設定状態の確認
        /// </summary>
        /// <returns>false: 規定値から変更されている</returns>
        public bool IsDefault()
        {
            // Always false, so the host treats the panel as changed from default.
            return false;
        } //public bool IsDefault()

        /// <summary>
        /// 共通情報を定義
        /// </summary>
        private ICommonControl _CommonCtrl;

        /// <summary>
        ///  チェックされた 
        /// </summary>
        private void ChkBox_Custom_Checked(object sender, RoutedEventArgs e)
        {
            // A null delegate means there is no host subscriber; the panel itself is passed as
            // sender, together with the checkbox's event data.
            if(null != _SettingChangedEvent)
            {
                _SettingChangedEvent(this, e);
            }
        } //private void ChkBox_Custom_Checked(object sender, RoutedEventArgs e)

        /// <summary>
        /// チェックがはずれた
        /// </summary>
        private void ChkBox_Custom_Unchecked(object sender, RoutedEventArgs e)
        {
            // Raised the same way as for checking, so subscribers get one callback per change in
            // either direction.
            if(null != _SettingChangedEvent)
            {
                _SettingChangedEvent(this, e);
            }
        } //private void ChkBox_Custom_Unchecked(object sender, RoutedEventArgs e)

        /// <summary>
        /// 設定ファイルを読込
        /// </summary>
        /// <param name="targetResource">設定読込元</param>
        /// <returns>true:成功</returns>
        public bool ImportSettings(object targetResource)
        {
            // Always false: nothing is read from the given resource.
            return false;
        }

        /// <summary>
        /// 設定ファイルに保存
        /// </summary>
        /// <param name="targetResource">設定保存先</param>
        /// <returns>true:成功</returns>
        public bool ExportSettings(object targetResource)
        {
            // Always false: nothing is written to the given resource.
            return false;
        }
    }

    /// <summary>
    /// One-way converter that multiplies a double by 1.2, so 50 becomes 60; a value that is not a
    /// boxed double makes the cast throw.
    /// </summary>
    public class UtilButtonMarginConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (double) value * 1.2;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Multiplies a double by 0.3, so 50 becomes 15, with the same boxed-double rule as the margin
    /// converter.
    /// </summary>
    public class UtilButtonShieldIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, global::System.Globalization.CultureInfo culture)
        {
            return (double) value * 0.3;
        }

        public object ConvertBack(object value, Type targetType, object parameter, global::System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Holds the tool descriptions read from the XML files beside the assembly, sorted by Priority
    /// once LoadData finishes.
    /// </summary>
    public class XmlUtilData
    {
        /// <summary>
        /// Each XML file has a UiAppsInfo root; because the list properties use XmlElement,
        /// repeated Image and Title elements sit directly under the root without a wrapper element.
        /// </summary>
        [XmlRoot("UiAppsInfo")]
        public class UiAppsInfo
        {
            [XmlElement(ElementName = "ExecuteFile")]
            public string ExecuteFile
            {
                get;
                set;
            }

            [XmlElement(ElementName = "ExecuteScheme")]
            public string ExecuteScheme
            {
                get;
                set;
            }

            [XmlElement(ElementName = "ExecuteParams")]
            public string ExecuteParams
            {
                get;
                set;
            }

            [XmlElement(ElementName = "Image")]
            public List<ImageData> Images
            {
                get;
                set;
            }

            [XmlElement(ElementName = "Title")]
            public List<TitleData> Titles
            {
                get;
                set;
            }

            [XmlElement(ElementName = "Priority")]
            public int Priority
            {
                get;
                set;
            }

            [XmlElement(ElementName = "Display")]
            public bool Display
            {
                get;
                set;
            }

            [XmlElement(ElementName = "Administrator")]
            public bool Administrator
            {
                get;
                set;
            }

            /// <summary>
            /// Looks first for a title whose lang attribute equals lang exactly, then for one with
            /// a missing or empty lang, and otherwise returns the null Title of a new TitleData.
            /// For example, asking for fr among an en title and an unmarked title gives the
            /// unmarked one.
            /// </summary>
            public string GetTitle(string lang)
            {
                TitleData data = Titles.Find(item =>
                {
                    return item.Lang == lang;
                });

                if(null == data)
                {
                    data = Titles.Find(item =>
                    {
                        return null == item.Lang || "" == item.Lang;
                    });

                    if(null == data)
                    {
                        data = new TitleData();
                    }
                }

                return data.Title;
            }

            /// <summary>
            /// Maps the skin to the type text business or field and returns the first matching
            /// image file, or null when none matches. The dictionary lookup runs for each image
            /// checked, so a skin outside the map throws KeyNotFoundException whenever Images is
            /// not empty.
            /// </summary>
            public string GetImage(SkinType skin)
            {
                var typeDic = new Dictionary<SkinType, string>();
                typeDic.Add(SkinType.SKIN_BUSINESS,  "business");
                typeDic.Add(SkinType.SKIN_FIELD,     "field");

                ImageData data = Images.Find(item =>
                {
                    return item.Type == typeDic[skin];
                });

                if (null == data)
                {
                    return null;
                }

                return data.File;
            }
        }

        /// <summary>
        /// Orders entries by title text; CompareTo expects another TitleData and throws on any
        /// other object.
        /// </summary>
        public class TitleData : IComparable
        {
            [XmlAttribute("lang")]
            public string Lang
            {
                get;
                set;
            }

            [XmlText]
            public string Title
            {
                get;
                set;
            }

            public int CompareTo(object obj)
            {
                return Title.CompareTo(((TitleData)obj).Title);
            }
        }

        /// <summary>
        /// Orders entries by their type attribute, with the same cast rule as TitleData.
        /// </summary>
        public class ImageData : IComparable
        {
            [XmlAttribute("type")]
            public string Type
            {
                get;
                set;
            }

            [XmlText]
            public string File
            {
                get;
                set;
            }

            public int CompareTo(object obj)
            {
                return Type.CompareTo(((ImageData)obj).Type);
            }
        }

        /// <summary>
        /// LoadData clears and refills this list, so repeated calls do not pile up entries.
        /// </summary>
        public List<UiAppsInfo> _appsInfo = new List<UiAppsInfo>();

        /// <summary>
        /// rootPath is a file path; only the top-level .xml files in its directory are scanned.
        /// </summary>
        public async Task LoadData(string rootPath)
        {
            if(null != _appsInfo)
            {
                _appsInfo.Clear();
            }
            else
            {
                _appsInfo = new List<UiAppsInfo>();
            }

            foreach(var xml in Directory.EnumerateFileSystemEntries(Path.GetDirectoryName(rootPath),
                "*.xml",
                SearchOption.TopDirectoryOnly))
            {
                // Any error in one file, from XML parsing to the checks below, skips only that
                // file.
                try
                {
                    var xs = new System.Xml.Serialization.XmlSerializer(typeof(UiAppsInfo));

                    using(var fs = new FileStream(xml, FileMode.Open, FileAccess.Read))
                    {
                        UiAppsInfo info = (UiAppsInfo) xs.Deserialize(fs);

                        var executable = false;

                        // File.Exists resolves a relative ExecuteFile against the process's
                        // current directory.
                        if(null != info.ExecuteFile)
                        {
                            if(File.Exists(info.ExecuteFile))
                            {
                                executable = true;
                            }
                        }
                        else if(null != info.ExecuteScheme)
                        {
                            // The scheme text must be an absolute URI, or new Uri throws and the
                            // file is skipped; only its scheme part is used for the handler
                            // lookup.
                            var check = new Uri(info.ExecuteScheme);
                            var apps = await Launcher.FindUriSchemeHandlersAsync(check.Scheme);
                            // Only the first registered handler is checked; when none is
                            // registered the list is empty, indexing it throws, and the catch
                            // drops the file.
                            if(null != apps[0].PackageFamilyName)
                            {
                                executable = true;
                            }
                        }

                        if(executable)
                        {
                            // Every listed image is created as a BitmapImage, and an exception
                            // while creating one drops the file through the catch.
                            foreach(var image in info.Images)
                            {
                                var skinImage = new BitmapImage(new Uri(image.File, UriKind.RelativeOrAbsolute));
                                if(null == skinImage)
                                {
                                    executable = false;
                                    break;
                                }
                            }

                            if(executable)
                            {
                                _appsInfo.Add(info);
                            }
                        }
                    }
                }
                catch
                { }
            }

            // Sorted in ascending Priority order: with priorities 3 and 1, 3 - 1 = 2, so the entry
            // with 1 comes first, and the button order follows this list.
            _appsInfo.Sort((a, b) => (a.Priority - b.Priority));
        }
    }
}
