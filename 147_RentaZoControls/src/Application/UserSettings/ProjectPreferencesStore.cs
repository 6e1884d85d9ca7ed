using System.Xml.Serialization;
using System.Xml;
using Bridarix.Utils;
using Bridarix.Utils.Application;
using System;
using System.Linq;

namespace RentaZo.Controls.Application.UserSettings
{
    /// <summary>
    /// Per-user store of per-project pretranslation choices, serialised as a whole with the XML
    /// serializer.
    /// </summary>
    public class ProjectPreferencesStore
    {
        public static string ConfigPath
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\"
                    + Common.AppDefines.ClientAppDirName + "\\Preferences-project.xml";
            }
        }

       /// <summary>
       /// Writes the whole store. Errors are reported through the shared handler rather than
       /// thrown.
       /// </summary>
       public void Save()
        {
            string configPath = ConfigPath;
            try
            {
                SerializationHelper.SerializeXML(this, configPath);
            }
            catch (Exception exception)
            {
                ExceptionHandler.Instance.ProcessExceptionWithResId(exception, "Common.UserApplicationData.saveUserAppData", true);
            }
        }

        /// <summary>
        ///  Static constructor (this ensures that a single instance is created).
        /// </summary>
        static ProjectPreferencesStore()
        {
        }

        /// <summary>
        ///  Ensures more threads don't have difficulty if
        ///  they access instance of this type concurrently.
        /// </summary>
        private static readonly object syncRoot = new Object();
        /// <summary>
        /// Singleton instance of the project preferences store.
        /// </summary>
        private static ProjectPreferencesStore instance;

        /// <summary>
        /// Gets the one and only singleton instance.
        /// </summary>
        public static ProjectPreferencesStore Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = createInstance();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Loads a an instance from the serialized file on the disk.
        /// If there is no serialized object on the disk, or an exception
        /// occurs during deserialization, a new object is returned.
        /// </summary>
        /// <returns></returns>
        private static ProjectPreferencesStore createInstance()
        {
            ProjectPreferencesStore newInstance = loadData();
            if (newInstance == null) { newInstance = new ProjectPreferencesStore(); }
            return newInstance;
        }

        /// <summary>
        /// Must be public because of network configuration system flexibility.
        /// </summary>
        [XmlAnyElement()]
        public XmlElement[] __forwardCompatibleElements;

        /// <summary>
        /// Returns null when no file exists, and createInstance turns that into an empty store. The
        /// helper is asked to fall back to a default when reading fails.
        /// </summary>
        private static ProjectPreferencesStore loadData()
        {
            ProjectPreferencesStore result = null;

            string configPath = ConfigPath;
            if (SafeSaveLoadFileStream.FileExists(configPath))
            {                
                result = SerializationHelper.DeserializeXMLFallbackToDefaultOnError<ProjectPreferencesStore>(configPath, true);                
            }

            return result;
        }

        /// <summary>
        /// No unrelated member to this object!!!
        /// Project ID => Preferences.
        /// </summary>
        SerializableDictionary<Guid, ProjectPreferences> preferences = null;
        /// <summary>
        /// Never returns null: the dictionary is created on first access, so a file without this
        /// element still gives an empty dictionary. Keys are project ids.
        /// </summary>
        public SerializableDictionary<Guid, ProjectPreferences> Preferences
        {
            get
            {
                if (preferences == null) preferences = new SerializableDictionary<Guid, ProjectPreferences>();
                return preferences; 
            }
            set => preferences = value; 
        }
    }

    /// <summary>
    /// Holds a set of preferences related to a given project.
    /// </summary>
    public class ProjectPreferences
    {
        public ProjectPreferences()
        {
        }

        /// <summary>
        /// Must be public because of network configuration system flexibility.
        /// </summary>
        [XmlAnyElement()]
        public XmlElement[] __forwardCompatibleElements;

        /// <summary>
        /// Last pretranslate filtering preferences. 
        /// </summary>
        public Common.Project.PreTransFilter PreTransResourceFilter { get; set; }
        
        /// <summary>
        /// Last pretranslate mt plugin preferences. 
        /// </summary>
        public Common.Project.PreTransSelectedMTPlugins PreTransSelectedMTPlugins { get; set; }

        /// <summary>
        /// Last pretranslate AI quality estimation provider preferences. 
        /// </summary>
        public Common.Project.PreTransSelectedAIQEProviders PreTransSelectedAIQEProviders 
        { get; set; }
    }
}
