namespace WSSConnector.Properties {

    [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "8.0.0.0")]
    internal sealed class Settings : System.Configuration.ApplicationSettingsBase {

        private static Settings defaultInstance = (Settings)System.Configuration.SettingsBase.Synchronized(new Settings());

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        [System.Configuration.ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [System.Configuration.SpecialSetting(System.Configuration.SpecialSetting.WebServiceUrl)]
        [System.Configuration.DefaultSettingValue("http://sp-server1.example:22975/sites/DemoSite/Training Division/_vti_bin/eckservice.asmx")]
        public string WSSConnector_SPV3DISCUSSION1_eckService {
            get {
                return (string)this["WSSConnector_SPV3DISCUSSION1_eckService"];
            }
        }

        [System.Configuration.ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [System.Configuration.SpecialSetting(System.Configuration.SpecialSetting.WebServiceUrl)]
        [System.Configuration.DefaultSettingValue("http://sp-server2.example/_vti_bin/Lists.asmx")]
        public string WSSConnector_V3Lists_Lists {
            get {
                return (string)this["WSSConnector_V3Lists_Lists"];
            }
        }

        [System.Configuration.ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [System.Configuration.SpecialSetting(System.Configuration.SpecialSetting.WebServiceUrl)]
        [System.Configuration.DefaultSettingValue("http://sp-server2.example/_vti_bin/Webs.asmx")]
        public string WSSConnector_V3Webs_Webs {
            get {
                return (string)this["WSSConnector_V3Webs_Webs"];
            }
        }

        [System.Configuration.ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [System.Configuration.SpecialSetting(System.Configuration.SpecialSetting.WebServiceUrl)]
        [System.Configuration.DefaultSettingValue("http://sp-server3.example/_vti_bin/eckWSSPlugin.asmx")]
        public string WSSConnector_ecKWSSPlugin_eckWSSPlugin {
            get {
                return (string)this["WSSConnector_ecKWSSPlugin_eckWSSPlugin"];
            }
        }
    }
}
