/*
 * Holds the plugin's options as public fields. They are loaded lazily, once, from an XML file in a
 * plugin folder under the application data directory and written back by Save. A missing or
 * unreadable file yields default settings instead of an error, so Instance never returns null.
 */
namespace RentaZo.ITranslate4MT.Legacy
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Resources;
    using System.Security.Cryptography;
    using System.Xml.Serialization;
    using Bridarix.Utils;
    using RentaZo.Common;
    using RentaZo.MTInterfaces;
    using RentaZo.Resources;
    using StringPair = RentaZo.ITranslate4MT.StringPair;


    public class ITranslate4Settings
    {
        public bool PluginEnabled = false;
        public string APIKey = "";
        public bool LanguagesLoaded = false;
        public List<string> SrcLangCodes = new List<string>();
        public List<string> TrgLangCodes = new List<string>();
        public List<StringPair> ProviderNames = new List<StringPair>();
        public bool InsertRequiredTags = true;

        private static string settingsFileName = "ITranslate4Settings.xml";

        private static ITranslate4Settings instance = null;
        private ITranslate4Settings() {
        }

        public static ITranslate4Settings Instance {
            get {
                if (instance == null) {
                    instance = loadSettings();
                }
                return instance;
            }
        }

        /// <summary>
        /// A non-interactive host uses the machine-wide common application data folder and an
        /// interactive one the per-user application data folder, so the two keep separate settings
        /// files.
        /// </summary>
        private static string configDir {
            get {
                if (AppDefines.RunningInNonInteractiveEnvironment){
                    return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), @"RentaZo Server\Plugins");
                } else {
                    return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), @"RentaZo\Plugins");                    
                }
            }
        }

        private static string configFileFull {
            get { return Path.Combine(configDir, settingsFileName); }
        }

        /// <summary>
        /// Any exception while reading falls back to defaults, and the finally block also replaces
        /// a null result, so a new default object is returned in both cases.
        /// </summary>
        private static ITranslate4Settings loadSettings() {            
            ITranslate4Settings ret = null;
            try {
                ret = SerializationHelper.DeserializeXML<ITranslate4Settings>(configFileFull);
            } catch (Exception) {
                // file not available or corrupt, fall back to default settings
                ret = null;
            } finally {
                if (ret == null) {
                    ret = new ITranslate4Settings();
                }
            }
            return ret;
        }
        
        /// <summary>
        /// Creates the folder first so the first save has somewhere to write; serialization errors
        /// are not caught here and reach the caller.
        /// </summary>
        public void Save() {            
            if (!Directory.Exists(configDir)) {
                Directory.CreateDirectory(configDir);
            }
            SerializationHelper.SerializeXML(this, configFileFull);
        }

        /// <summary>
        /// Returns the Value of the first pair whose Key equals providerId, or providerId itself
        /// when none matches, so an unknown provider is shown by its id.
        /// </summary>
        public string GetProviderName(string providerId) {
            foreach (var pair in ProviderNames) {
                if (pair.Key == providerId) return pair.Value;
            }
            return providerId;
        }
    }
}
