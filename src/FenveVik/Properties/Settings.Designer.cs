namespace FenveVik.Properties {
    
    
    /// <summary>
    /// The program's settings. Defaults live in the DefaultSettingValue attributes; a shop network
    /// sets its own multicast group in the program's .config.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// How gratuities are shared in reports: a GratuityReports name, by default its zero value.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("openingWaiterOnly")]
        public string gratuityReport {
            get {
                return ((string)(this["gratuityReport"]));
            }
            set {
                this["gratuityReport"] = value;
            }
        }
        
        /// <summary>
        /// The multicast group the tills talk on. The default is this machine, so nothing leaves it.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("127.0.0.1")]
        public string multicastAddress {
            get {
                return ((string)(this["multicastAddress"]));
            }
        }
    }
}
