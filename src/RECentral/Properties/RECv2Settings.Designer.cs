namespace RECentral.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
    internal sealed partial class RECv2Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static RECv2Settings defaultInstance = ((RECv2Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new RECv2Settings())));
        
        public static RECv2Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("en-US")]
        public global::System.Globalization.CultureInfo CurrentCulture {
            get {
                return ((global::System.Globalization.CultureInfo)(this["CurrentCulture"]));
            }
            set {
                this["CurrentCulture"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("D:\\\\RECentral;D:\\\\RECentral(2)")]
        public string FileFolders {
            get {
                return ((string)(this["FileFolders"]));
            }
            set {
                this["FileFolders"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Ctrl+A")]
        public string DefaultRecVideoHK {
            get {
                return ((string)(this["DefaultRecVideoHK"]));
            }
            set {
                this["DefaultRecVideoHK"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Ctrl+B")]
        public string DefaultRecVoiceHK {
            get {
                return ((string)(this["DefaultRecVoiceHK"]));
            }
            set {
                this["DefaultRecVoiceHK"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Ctrl+C")]
        public string DefaultSnapShotHK {
            get {
                return ((string)(this["DefaultSnapShotHK"]));
            }
            set {
                this["DefaultSnapShotHK"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Ctrl+D")]
        public string DefaultRealtimeEditHK {
            get {
                return ((string)(this["DefaultRealtimeEditHK"]));
            }
            set {
                this["DefaultRealtimeEditHK"] = value;
            }
        }
    }
}
