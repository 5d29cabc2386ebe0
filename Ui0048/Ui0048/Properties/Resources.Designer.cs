namespace Ui0048.Properties {
    /// <summary>
    ///   一個強類型的資源類別，用於查詢當地語系化的字串等等。
    /// </summary>
    // 這個類別是自動產生的，利用像是 ResGen 或 Visual Studio 的工具。
    // 若要加入或移除成員，請編輯您的 .ResX 檔，然後重新執行 ResGen
    // (利用 /str 選項)，或重建您的 VS 專案。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   傳回這個類別使用的快取 ResourceManager 執行個體。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ui0048.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   覆寫目前執行緒的 CurrentUICulture 屬性，對<see cref="T:Ui0048.Properties.Resources" />所執行的所有
        ///   資源查閱，都會使用這個屬性。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   查詢類似 Display 功能為啟用，且觸控螢幕不為此Display時，將無法進行觸控 的當地語系化字串。
        /// </summary>
        public static string DisableWithDisplayDetile {
            get {
                return ResourceManager.GetString("DisableWithDisplayDetile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Tablet 模式時，Tablet Dock 為啟用狀態，觸控螢幕將無法進行觸控 的當地語系化字串。
        /// </summary>
        public static string DisableWithDockDetile {
            get {
                return ResourceManager.GetString("DisableWithDockDetile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Glove 模式 的當地語系化字串。
        /// </summary>
        public static string GloveMode {
            get {
                return ResourceManager.GetString("GloveMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 您即將從目前模式切換到 Glove獨佔模式, 請您確認接下來動作, 觸控筆和手觸下 
        ///只會有手觸繪圖有作用.
        ///(2/2) 
        ///確定要啟用 Glove 獨占模式? 的當地語系化字串。
        /// </summary>
        public static string GloveModeConfirm {
            get {
                return ResourceManager.GetString("GloveModeConfirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 觸控螢幕特化至手指觸控。適用使用 戴手套 進行操作的觸控模式。 的當地語系化字串。
        /// </summary>
        public static string GloveModeDetile {
            get {
                return ResourceManager.GetString("GloveModeDetile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢說明頁面連結的當地語系化字串。
        /// </summary>
        public static string HelpLink {
            get {
                return ResourceManager.GetString("HelpLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 觸控螢幕模式 的當地語系化字串。
        /// </summary>
        public static string ItemName {
            get {
                return ResourceManager.GetString("ItemName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 變更模式設定時發生錯誤 的當地語系化字串。
        /// </summary>
        public static string Msg_ChangeModeFail {
            get {
                return ResourceManager.GetString("Msg_ChangeModeFail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Pen 專用模式  的當地語系化字串。
        /// </summary>
        public static string PenMode {
            get {
                return ResourceManager.GetString("PenMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 觸控螢幕特化至觸控筆操作 的當地語系化字串。
        /// </summary>
        public static string PenMode_CFXZ {
            get {
                return ResourceManager.GetString("PenMode_CFXZ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 您即將從目前模式切換到 Pen 專用模式, 請您確認接下來動作,觸控筆和手觸下 
        ///只會有手觸懸停游標強制歸零功能有作用.
        ///(1/2) 
        ///確定要啟用 Pen 專用模式? 的當地語系化字串。
        /// </summary>
        public static string PenModeConfirm {
            get {
                return ResourceManager.GetString("PenModeConfirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 您即將從目前模式切換到 Pen 模式, 請您確認接下來動作, 觸控筆和手觸下 
        ///只會有手觸懸停游標強制歸零功能及左鍵雙擊以及中鍵捲動有作用.
        ///(3/3) 
        ///確定要啟用 Pen 模式? 的當地語系化字串。
        /// </summary>
        public static string PenModeConfirm_CFXZ {
            get {
                return ResourceManager.GetString("PenModeConfirm_CFXZ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 您即將從目前模式切換到 Pen 模式, 請您確認接下來動作, 觸控筆和手觸下 
        ///只會有手觸懸停游標強制歸零功能及左鍵雙擊以及中鍵捲動功能有作用.
        ///(2/3) 
        ///確定要啟用 Pen 模式? 的當地語系化字串。
        /// </summary>
        public static string PenModeConfirm2_CFXZ {
            get {
                return ResourceManager.GetString("PenModeConfirm2_CFXZ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 觸控螢幕特化至觸控筆操作 + 將無法觸控 的當地語系化字串。
        /// </summary>
        public static string PenModeDetile {
            get {
                return ResourceManager.GetString("PenModeDetile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 觸控螢幕特化至觸控筆操作 + 手指觸控只能用於懸停游標強制歸零 的當地語系化字串。
        /// </summary>
        public static string PenModeDetile_CFXZ {
            get {
                return ResourceManager.GetString("PenModeDetile_CFXZ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Pen + Touch 模式 的當地語系化字串。
        /// </summary>
        public static string PenTouchMode {
            get {
                return ResourceManager.GetString("PenTouchMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 您即將從目前模式切換到 Pen+Touch 模式,請您確認接下來動作，觸控筆和手觸下 
        ///觸筆和手觸下的繪圖都有作用
        ///(1/2) 
        ///確定要啟用 Pen+Touch 模式? 的當地語系化字串。
        /// </summary>
        public static string PenTouchModeConfirm {
            get {
                return ResourceManager.GetString("PenTouchModeConfirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 您即將從Pen模式切換到Pen+Touch模式, 請您確認接下來動作，觸控筆和手觸下 
        ///可以做所有動作，包含左右鍵擊。
        ///(2/2) 
        ///確定要啟用Pen+Touch模式? 的當地語系化字串。
        /// </summary>
        public static string PenTouchModeConfirm_CFMX {
            get {
                return ResourceManager.GetString("PenTouchModeConfirm_CFMX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 您即將從Touch模式切換到Pen+Touch模式, 請您確認接下來動作，觸控筆和手觸下 
        ///可以做所有動作，包含左右鍵擊。
        ///(2/2) 
        ///確定要啟用Pen+Touch模式? 的當地語系化字串。
        /// </summary>
        public static string PenTouchModeConfirm_CFRZ {
            get {
                return ResourceManager.GetString("PenTouchModeConfirm_CFRZ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 觸控螢幕特化至觸控筆操作 + 手指觸控將有作用 的當地語系化字串。
        /// </summary>
        public static string PenTouchModeDetile {
            get {
                return ResourceManager.GetString("PenTouchModeDetile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 觸控螢幕特化至觸控筆操作 + 手指觸控將有作用。不同於 Pen 模式，對觸控螢幕進行兩指觸控，中鍵會被
        ///點選。 的當地語系化字串。
        /// </summary>
        public static string PenTouchModeDetile_CFMX {
            get {
                return ResourceManager.GetString("PenTouchModeDetile_CFMX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 觸控螢幕特化至觸控筆操作 + 手指觸控將有作用。不同於 Pen 模式，對觸控螢幕進行兩指觸控時，使用者可透過兩
        ///指的移動製作彈簧螢幕操作。 的當地語系化字串。
        /// </summary>
        public static string PenTouchModeDetile_CFRZ {
            get {
                return ResourceManager.GetString("PenTouchModeDetile_CFRZ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 觸控螢幕 Tablet Dock 功能 的當地語系化字串。
        /// </summary>
        public static string TouchDisable {
            get {
                return ResourceManager.GetString("TouchDisable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 進行Tablet功能切換時，暫時關閉觸控螢幕 的當地語系化字串。
        /// </summary>
        public static string TouchDisable1 {
            get {
                return ResourceManager.GetString("TouchDisable1", resourceCulture);
            }
        }
        
        /// <summary>
        ///    查詢類似 觸控螢幕模式 的當地語系化字串。
        /// </summary>
        public static string TouchMode {
            get {
                return ResourceManager.GetString("TouchMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 您即將從目前模式切換到 Touch 模式, 請您確認接下來動作, 觸控筆和手觸下 
        ///只會有手指繪圖及兩指捲動功能有作用.
        ///(1/2) 
        ///確定要啟用 Touch 模式? 的當地語系化字串。
        /// </summary>
        public static string TouchModeConfirm {
            get {
                return ResourceManager.GetString("TouchModeConfirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 您即將從Pen模式切換到Touch模式, 請您確認接下來動作, 觸控筆和手觸下 
        ///只會有手觸繪圖有作用.
        ///(1/2) 
        ///確定要啟用 Touch 模式? 的當地語系化字串。
        /// </summary>
        public static string TouchModeConfirm_CFMX {
            get {
                return ResourceManager.GetString("TouchModeConfirm_CFMX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 您即將從目前模式切換到 Touch 模式, 請您確認接下來動作, 觸控筆和手觸下 
        ///只會有手觸繪圖及雙指捲動功能有作用.
        ///(1/2) 
        ///確定要啟用 Touch 模式? 的當地語系化字串。
        /// </summary>
        public static string TouchModeConfirm_CFRZ {
            get {
                return ResourceManager.GetString("TouchModeConfirm_CFRZ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 修改觸控模式、Dock隔離功能及Display隔離功能時，螢幕會暫時停止運作 的當地語系化字串。
        /// </summary>
        public static string TouchModeDetile {
            get {
                return ResourceManager.GetString("TouchModeDetile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 觸控螢幕驅動程式初始中，請稍候 的當地語系化字串。
        /// </summary>
        public static string WaitSwitching {
            get {
                return ResourceManager.GetString("WaitSwitching", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Wet 模式 的當地語系化字串。
        /// </summary>
        public static string WaterMode {
            get {
                return ResourceManager.GetString("WaterMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 您即將從目前模式切換到 Wet 模式, 請您確認接下來動作, 觸控筆和手觸下 
        ///只會有手觸繪圖有作用.
        ///(1/2) 
        ///確定要啟用 Wet 模式? 的當地語系化字串。
        /// </summary>
        public static string WaterModeConfirm {
            get {
                return ResourceManager.GetString("WaterModeConfirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 觸控螢幕特化至觸控筆操作。適用對觸控螢幕沾水的情況下。不同於 Pen 模式與 Touch 模式中 右鍵、Winkey
        /// 及左鍵雙擊等動作會被鎖定。 的當地語系化字串。
        /// </summary>
        public static string WaterModeDetile {
            get {
                return ResourceManager.GetString("WaterModeDetile", resourceCulture);
            }
        }
    }
}
