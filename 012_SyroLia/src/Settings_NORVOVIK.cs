using System;
using Base_Lib.Settings;
using System.Xml;
using Base_Lib;

namespace SyroLia {
    /// <summary>
    /// Singleton: CurrSettings hides the base property and stays null until
    /// InitAndLoadNorvovikSettings runs.
    /// </summary>
    public class Settings_NORVOVIK: BelviVex.Settings.Settings {
        //Implement here all constants in application!! APPLICATION CONSTANTS
        public static string _receivedRequestsFolder;

        //implement as singleton
        private static Settings_NORVOVIK _currSettingsCust = null;
        public static new Settings_NORVOVIK CurrSettings { get { return _currSettingsCust; } }


        public Settings_NORVOVIK() : base() {
        }

        public static void InitAndLoadNorvovikSettings() {
            // Each call replaces the current instance with a new one before loading.
            _currSettingsCust = new Settings_NORVOVIK();
            ((Settings_NORVOVIK)Settings_NORVOVIK.CurrSettings).LoadSettings();
        }


        //Settings declared in App.Config -----------------------------------
        //Here put also variable/settings that need to be read from self contained Settings.xml file. It overrides virtual method OnNewSettingIsRead()
        protected override bool OnNewSettingIsRead(string key, string value, XmlNode settingNode) {
            // Keys the base class handles take priority. This override returns true for every key,
            // including unrecognised ones.
            if (base.OnNewSettingIsRead(key, value, settingNode)) return true;

            // The key match ignores case.
            if (string.Compare(key, "AdminDBPath", true) == 0) {
                NorvovikAdminDBPath = value;
            }
            return true;
        }
        protected override string GetSettingsFolderName() {
            return "NORVOVIK";
        }

        /// <summary>
        /// Starts empty rather than null, so readers never get null.
        /// </summary>
        protected static string _norvovikAdminDBPath = string.Empty;
        public static string NorvovikAdminDBPath {
            get {
                return _norvovikAdminDBPath;
            }
            protected set {
                // Null is ignored and the value is trimmed. It is stored only if it differs from
                // the current path ignoring case, so a change in case alone keeps the old text; "
                // C:\Db " is stored as "C:\Db".
                if (value == null) return;
                value = value.Trim();
                if (string.Compare(value, NorvovikAdminDBPath, true) != 0) {
                    _norvovikAdminDBPath = value;
                }
            }
        }
    }
}
