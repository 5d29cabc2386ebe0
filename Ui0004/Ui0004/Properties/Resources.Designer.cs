namespace Ui0004.Properties
{
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
        public class Resources {
            
            /// <summary>
            /// Created lazily on first use. The null check has no lock, so two threads may each
            /// build a manager, and the last one stored wins.
            /// </summary>
            private static global::System.Resources.ResourceManager resourceMan;
            
            /// <summary>
            /// While this is null, ResourceManager looks strings up with the current UI culture.
            /// </summary>
            private static global::System.Globalization.CultureInfo resourceCulture;
            
            [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            internal Resources() {
            }
            
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
            public static global::System.Resources.ResourceManager ResourceManager {
                get {
                    if ((resourceMan == null)) {
                        // The base name must match the embedded resource name, or every GetString
                        // below returns null.
                        global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ui0004.Properties.Resources", typeof(Resources).Assembly);
                        resourceMan = temp;
                    }
                    return resourceMan;
                }
            }
            
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
            public static global::System.Globalization.CultureInfo Culture {
                get {
                    return resourceCulture;
                }
                set {
                    // Setting this changes the culture for every string property in this class
                    // from then on.
                    resourceCulture = value;
                }
            }
            
            public static string CheckBoxNotification {
                get {
                    // Each property returns null when its key has no entry for the culture or its
                    // fallbacks.
                    return ResourceManager.GetString("CheckBoxNotification", resourceCulture);
                }
            }
            
            public static string ConFirmRestoreAllPowerPlan {
                get {
                    return ResourceManager.GetString("ConFirmRestoreAllPowerPlan", resourceCulture);
                }
            }
            
            public static string ConFirmRestorePowerPlan {
                get {
                    return ResourceManager.GetString("ConFirmRestorePowerPlan", resourceCulture);
                }
            }
            
            public static string CustomSetting {
                get {
                    return ResourceManager.GetString("CustomSetting", resourceCulture);
                }
            }
            
            public static string Disable {
                get {
                    return ResourceManager.GetString("Disable", resourceCulture);
                }
            }
            
            public static string Enable {
                get {
                    return ResourceManager.GetString("Enable", resourceCulture);
                }
            }
            
            public static string FanControl {
                get {
                    return ResourceManager.GetString("FanControl", resourceCulture);
                }
            }
            
            public static string HelpLink {
                get {
                    return ResourceManager.GetString("HelpLink", resourceCulture);
                }
            }
            
            public static string ItelPwrSaveVideo {
                get {
                    return ResourceManager.GetString("ItelPwrSaveVideo", resourceCulture);
                }
            }
            
            public static string ItemName {
                get {
                    return ResourceManager.GetString("ItemName", resourceCulture);
                }
            }
            
            public static string Off {
                get {
                    return ResourceManager.GetString("Off", resourceCulture);
                }
            }
            
            public static string On {
                get {
                    return ResourceManager.GetString("On", resourceCulture);
                }
            }
            
            public static string OpenWindowPwrSetting {
                get {
                    return ResourceManager.GetString("OpenWindowPwrSetting", resourceCulture);
                }
            }
            
            public static string PowerPlan {
                get {
                    return ResourceManager.GetString("PowerPlan", resourceCulture);
                }
            }
            
            public static string PwrSaveVideo {
                get {
                    return ResourceManager.GetString("PwrSaveVideo", resourceCulture);
                }
            }
            
            public static string RestoreDefault {
                get {
                    return ResourceManager.GetString("RestoreDefault", resourceCulture);
                }
            }
            
            public static string RetPwerPlan {
                get {
                    return ResourceManager.GetString("RetPwerPlan", resourceCulture);
                }
            }
            
            public static string ScrSaver {
                get {
                    return ResourceManager.GetString("ScrSaver", resourceCulture);
                }
            }
            
            public static string Tick_FanCtrl_Center {
                get {
                    return ResourceManager.GetString("Tick_FanCtrl_Center", resourceCulture);
                }
            }
            
            public static string Tick_FanCtrl_Left {
                get {
                    return ResourceManager.GetString("Tick_FanCtrl_Left", resourceCulture);
                }
            }
            
            public static string Tick_FanCtrl_Right {
                get {
                    return ResourceManager.GetString("Tick_FanCtrl_Right", resourceCulture);
                }
            }
            
            public static string Tick_Intel_PwrSave_Video_Left {
                get {
                    return ResourceManager.GetString("Tick_Intel_PwrSave_Video_Left", resourceCulture);
                }
            }
            
            public static string Tick_Intel_PwrSave_Video_Right {
                get {
                    return ResourceManager.GetString("Tick_Intel_PwrSave_Video_Right", resourceCulture);
                }
            }
            
            public static string Tick_Main_Center {
                get {
                    return ResourceManager.GetString("Tick_Main_Center", resourceCulture);
                }
            }
            
            public static string Tick_Main_HeatLoss {
                get {
                    return ResourceManager.GetString("Tick_Main_HeatLoss", resourceCulture);
                }
            }
            
            public static string Tick_Main_Left {
                get {
                    return ResourceManager.GetString("Tick_Main_Left", resourceCulture);
                }
            }
            
            public static string Tick_Main_Prezen {
                get {
                    return ResourceManager.GetString("Tick_Main_Prezen", resourceCulture);
                }
            }
            
            public static string Tick_Main_Right {
                get {
                    return ResourceManager.GetString("Tick_Main_Right", resourceCulture);
                }
            }
            
            public static string Tick_ScrSaver_Left {
                get {
                    return ResourceManager.GetString("Tick_ScrSaver_Left", resourceCulture);
                }
            }
            
            public static string Tick_ScrSaver_Right {
                get {
                    return ResourceManager.GetString("Tick_ScrSaver_Right", resourceCulture);
                }
            }
            
            public static string WindowsAero {
                get {
                    return ResourceManager.GetString("WindowsAero", resourceCulture);
                }
            }
        }
}
