namespace Ui0038.Properties {
    /// <summary>
    ///  厳密に型指定されたリソース クラスなどを返します。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルトし直してください。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///  このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ui0038.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースの
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string CONFIRM_DOWNLOAD {
            get {
                return ResourceManager.GetString("CONFIRM_DOWNLOAD", resourceCulture);
            }
        }
        
        internal static string CONFIRM_HISTORY {
            get {
                return ResourceManager.GetString("CONFIRM_HISTORY", resourceCulture);
            }
        }
        
        internal static string CONFIRM_INFORMATION {
            get {
                return ResourceManager.GetString("CONFIRM_INFORMATION", resourceCulture);
            }
        }
        
        internal static string DISP_TASKTRAY {
            get {
                return ResourceManager.GetString("DISP_TASKTRAY", resourceCulture);
            }
        }
        
        internal static string NOTIFY_SUB_TITLE_CONTENT {
            get {
                return ResourceManager.GetString("NOTIFY_SUB_TITLE_CONTENT", resourceCulture);
            }
        }
        
        internal static string NOTIFY_SUB_TITLE_MODE {
            get {
                return ResourceManager.GetString("NOTIFY_SUB_TITLE_MODE", resourceCulture);
            }
        }
        
        internal static string NOTIFY_SUB_TITLE_CONFIRM {
            get {
                return ResourceManager.GetString("NOTIFY_SUB_TITLE_CONFIRM", resourceCulture);
            }
        }
        
        internal static string NOTIFY_MODE_POPUP {
            get {
                return ResourceManager.GetString("NOTIFY_MODE_POPUP", resourceCulture);
            }
        }
        
        internal static string NOTIFY_MODE_FLASH_ICON {
            get {
                return ResourceManager.GetString("NOTIFY_MODE_FLASH_ICON", resourceCulture);
            }
        }
        
        internal static string NOTIFY_MODE_SOUND {
            get {
                return ResourceManager.GetString("NOTIFY_MODE_SOUND", resourceCulture);
            }
        }
        
        internal static string HelpLink {
            get {
                return ResourceManager.GetString("HelpLink", resourceCulture);
            }
        }
        
        internal static string ItemName {
            get {
                return ResourceManager.GetString("ItemName", resourceCulture);
            }
        }
        
        internal static string MINIPOPUP_TIME_INFINITY {
            get {
                return ResourceManager.GetString("MINIPOPUP_TIME_INFINITY", resourceCulture);
            }
        }
        
        internal static string MINIPOPUP_TIME_LABEL {
            get {
                return ResourceManager.GetString("MINIPOPUP_TIME_LABEL", resourceCulture);
            }
        }
        
        internal static string MINIPOPUP_TIME_SCALE {
            get {
                return ResourceManager.GetString("MINIPOPUP_TIME_SCALE", resourceCulture);
            }
        }
        
        internal static string MINIPOPUP_TIME_SCALE_1 {
            get {
                return ResourceManager.GetString("MINIPOPUP_TIME_SCALE_1", resourceCulture);
            }
        }
    }
}
