namespace Ui0022.Properties {
    /// <summary>
    ///   指定された言語などを検索するための、ローカライズされた文字列などを持つ、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        /// <summary>
        /// Created lazily on first access and then cached; the check is not locked, so two threads
        /// may each build one, with the last assignment kept.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Null by default, meaning lookups use the current thread's CurrentUICulture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ui0022.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースの現在のスレッドの CurrentUICulture
        ///   プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            // Setting this affects every later lookup through this class, for all threads.
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   HelpLink に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string HelpLink {
            get {
                // Returns null if the key is not present for the culture or its fallbacks.
                return ResourceManager.GetString("HelpLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   IDC_TEXT_NOTIFY に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string IDC_TEXT_NOTIFY {
            get {
                return ResourceManager.GetString("IDC_TEXT_NOTIFY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ItemName に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string ItemName {
            get {
                // Used by Load as the item name shown by the host, so a missing entry gives a null
                // name.
                return ResourceManager.GetString("ItemName", resourceCulture);
            }
        }
    }
}
