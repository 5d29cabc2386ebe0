namespace Ui0014.Properties {
    /// <summary>
    ///   用於查詢當地語系化字串等的強類型資源類別。
    /// </summary>
    // 這個類別是自動利用 StronglyTypedResourceBuilder
    // 類別透過類似 ResGen 或 Visual Studio 的工具來產生。
    // 若要加入或移除成員，請編輯 .ResX 檔，然後
    // 重新執行 ResGen (利用 /str 選項)，或重建 VS 專案。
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
        ///   傳回這個類別所使用的快取的 ResourceManager 執行個體。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ui0014.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   覆寫目前執行緒的 CurrentUICulture 屬性，對象是
        ///   使用這個強類型資源類別的所有資源查閱。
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
        ///   查詢類似 Glove 模式 的當地語系化字串。
        /// </summary>
        public static string GloveMode {
            get {
                return ResourceManager.GetString("GloveMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 此模式保留更高的靈敏度，以確保迅速回應手套內用於觸控螢幕輸入的導電手指觸碰 的當地語系化字串。
        /// </summary>
        public static string GloveModeConfirm {
            get {
                return ResourceManager.GetString("GloveModeConfirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 此模式保留更高的靈敏度，以確保迅速回應手套內用於觸控螢幕輸入的導電手指觸碰 的當地語系化字串。
        /// </summary>
        public static string GloveModeDetile {
            get {
                return ResourceManager.GetString("GloveModeDetile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢說明連結的當地語系化字串。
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
        ///   查詢類似 變更模式時發生錯誤。 的當地語系化字串。
        /// </summary>
        public static string Msg_ChangeModeFail {
            get {
                return ResourceManager.GetString("Msg_ChangeModeFail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 手寫模式 的當地語系化字串。
        /// </summary>
        public static string PenMode {
            get {
                return ResourceManager.GetString("PenMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 此模式會拒絕手指觸控，且需要觸控螢幕數位筆 的當地語系化字串。
        /// </summary>
        public static string PenModeConfirm {
            get {
                return ResourceManager.GetString("PenModeConfirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 此模式會拒絕手指觸控，且需要觸控螢幕數位筆 的當地語系化字串。
        /// </summary>
        public static string PenModeDetile {
            get {
                return ResourceManager.GetString("PenModeDetile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 手寫與觸控模式 的當地語系化字串。
        /// </summary>
        public static string PenTouchMode {
            get {
                return ResourceManager.GetString("PenTouchMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 啟用此模式需要重新啟動系統。
        ///
        ///您真的要啟動此模式進入系統。 的當地語系化字串。
        /// </summary>
        public static string PenTouchModeConfirm {
            get {
                return ResourceManager.GetString("PenTouchModeConfirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 您真的要啟動此模式進入系統。 的當地語系化字串。
        /// </summary>
        public static string PenTouchModeConfirm_CFMX {
            get {
                return ResourceManager.GetString("PenTouchModeConfirm_CFMX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 您真的要啟動此模式進入系統。 的當地語系化字串。
        /// </summary>
        public static string PenTouchModeConfirm_CFRZ {
            get {
                return ResourceManager.GetString("PenTouchModeConfirm_CFRZ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 此模式接受指尖輸入與觸控螢幕數位筆輸入 的當地語系化字串。
        /// </summary>
        public static string PenTouchModeDetile {
            get {
                return ResourceManager.GetString("PenTouchModeDetile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 此模式接受指尖輸入與觸控螢幕數位筆輸入 的當地語系化字串。
        /// </summary>
        public static string PenTouchModeDetile_CFMX {
            get {
                return ResourceManager.GetString("PenTouchModeDetile_CFMX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 此模式接受指尖輸入與觸控螢幕數位筆輸入 的當地語系化字串。
        /// </summary>
        public static string PenTouchModeDetile_CFRZ {
            get {
                return ResourceManager.GetString("PenTouchModeDetile_CFRZ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 觸控模式 的當地語系化字串。
        /// </summary>
        public static string TouchMode {
            get {
                return ResourceManager.GetString("TouchMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 啟用此模式需要重新啟動系統。
        ///
        ///您真的要啟動此模式進入系統嗎? 的當地語系化字串。
        /// </summary>
        public static string TouchModeConfirm {
            get {
                return ResourceManager.GetString("TouchModeConfirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 您真的要啟動此模式進入系統嗎? 的當地語系化字串。
        /// </summary>
        public static string TouchModeConfirm_CFMX {
            get {
                return ResourceManager.GetString("TouchModeConfirm_CFMX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 您真的要啟動此模式進入系統嗎? 的當地語系化字串。
        /// </summary>
        public static string TouchModeConfirm_CFRZ {
            get {
                return ResourceManager.GetString("TouchModeConfirm_CFRZ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 此模式接受指尖輸入。 的當地語系化字串。
        /// </summary>
        public static string TouchModeDetile {
            get {
                return ResourceManager.GetString("TouchModeDetile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 切換中... 的當地語系化字串。
        /// </summary>
        public static string WaitSwitching {
            get {
                return ResourceManager.GetString("WaitSwitching", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 防水模式 的當地語系化字串。
        /// </summary>
        public static string WaterMode {
            get {
                return ResourceManager.GetString("WaterMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 此模式保留更高的靈敏度，以確保迅速回應手套內用於觸控螢幕輸入的導電手指觸碰 的當地語系化字串。
        /// </summary>
        public static string WaterModeConfirm {
            get {
                return ResourceManager.GetString("WaterModeConfirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 當螢幕面有許多灰塵、指紋，或仍有水氣存在時，此模式依然可以於觸控螢幕上輸入。 的當地語系化字串。
        /// </summary>
        public static string WaterModeDetile {
            get {
                return ResourceManager.GetString("WaterModeDetile", resourceCulture);
            }
        }
    }
}
