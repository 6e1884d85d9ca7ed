using System;
using System.Collections.Generic;
using Bridarix.Utils;
using System.IO;
using AppDefines = RentaZo.Common.AppDefines;

namespace RentaZo.ITranslate4MT
{
    /// <summary>
    /// Serialized settings for the iTranslate4.eu MT plugin.
    /// </summary>
    public class ITranslate4Settings
    {
        ////

        public string APIKey = "";
        /// <summary>
        /// These hold the service codes from the last saved successful key check. They are empty
        /// until then.
        /// </summary>
        public List<string> SrcLangCodes = new List<string>();
        public List<string> TrgLangCodes = new List<string>();
        public List<StringPair> ProviderNames = new List<StringPair>();

        public bool InsertRequiredTags = true;

        /// <summary>The service's address (ending in "/"); none: the public service.</summary>
        public string ServiceUrl;

        private static string settingsFilePath;

        /// <summary>
        /// Interactive runs keep the file in the user's roaming application data, under
        /// RentaZo\Plugins\ITranslate4Settings.xml. Other runs use Plugins\ITranslate4Settings.xml
        /// under AppDefines.AppDataBasePath.
        /// </summary>
        static ITranslate4Settings()
        {
            instance = null;

            if(!AppDefines.RunningInNonInteractiveEnvironment)
            {
                settingsFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RentaZo");
                settingsFilePath = Path.Combine(settingsFilePath, "Plugins");
                settingsFilePath = Path.Combine(settingsFilePath, "ITranslate4Settings.xml");
            }
            else
            {
                settingsFilePath = Path.Combine(AppDefines.AppDataBasePath, "Plugins");
                settingsFilePath = Path.Combine(settingsFilePath, "ITranslate4Settings.xml");
            }
        }

        /// <summary>
        /// Returns the display name for a provider id, or the id itself when no name is known. The
        /// first matching pair wins.
        /// </summary>
        public string GetProviderName(string providerId)
        {
            foreach(StringPair pair in ProviderNames)
                if(pair.Key == providerId)
                    return pair.Value;

            return providerId;
        }

        ////

        private ITranslate4Settings()
        {
            // Private ctor; singleton class
        }

        public static ITranslate4Settings Instance
        {
            get
            {
                // Loaded on first access and then shared by all callers.
                if(instance==null)
                {
                    instance = loadSettings();
                }
                return instance;
            }
        }

        private static ITranslate4Settings loadSettings()
        {
            // First, try to deserialize it from file.
            ITranslate4Settings settings = null;

            // When deserializing gives null, defaults are used: an empty key, no languages, and
            // InsertRequiredTags on.
            settings = SerializationHelper.DeserializeXMLFallbackToNullOnError<ITranslate4Settings>(settingsFilePath);
            if(settings==null)
                settings = new ITranslate4Settings();

            return settings;
        }

        public void Save()
        {
            // The folder may not exist before the first save.
            if(!Directory.Exists(Path.GetDirectoryName(settingsFilePath)))
                Directory.CreateDirectory(Path.GetDirectoryName(settingsFilePath));

            SerializationHelper.SerializeXML(this, settingsFilePath);
        }

        /// <summary>
        /// Whether the plugin is enabled.
        /// </summary>
        public bool PluginEnabled;

        /// <summary>
        /// Whether the language lists have been retrieved from the service.
        /// </summary>
        public bool LanguagesLoaded;

        /// <summary>
        /// Singleton instance holder object.
        /// </summary>
        private static ITranslate4Settings instance;
    }
}
