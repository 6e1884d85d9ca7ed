using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using Bridarix.Utils;
using Bridarix.Utils.Application;
using RentaZo.Common.Application;
using RentaZo.Common;
using RentaZo.Languages;
using RentaZo.Security.Model.WCF;
using Language = RentaZo.Languages.Language;
using ExceptionHandler = Bridarix.Utils.Application.ExceptionHandler;

namespace RentaZo
{
    namespace ApplicationFramework
    {
        /// <summary>
        /// A workhorse class for saving/loading configuration files.
        /// </summary>
        public class ConfigItem
        {
            /// <summary>
            /// Determines the name string.
            /// </summary>
            public enum ConfigParam
            {
                /// <summary>
                /// None means a single file. Language and LanguagePair insert that value's
                /// FileString before the extension, for example "terms.xml" becomes
                /// "terms.&lt;FileString&gt;.xml".
                /// </summary>
                None, Language, LanguagePair
            }

            private bool userSpecific;
            /// <summary>
            /// Constructor for the configuration file paths.
            /// Used for generic storage of configuration files.
            /// </summary>
            /// <param name="folder">Folder. Might be empty, otherwise a relative path.</param>
            /// <param name="filename">File name.</param>
            /// <param name="paramType">Whether the file path is bound to a language or a language pair.</param>
            /// <param name="objectType">Object type for the file.</param>
            public ConfigItem(string folder, string filename, ConfigParam paramType,
                System.Type objectType)
            {
                // Null or empty arguments are rejected. The folder must not be null, but it may be
                // an empty string.
                if (filename == null || filename.Length == 0)
                    throw new ArgumentException("File name must be spicified.", "filename");
                if (objectType == null)
                    throw new ArgumentException("Invalid Object Type", "objectType");
                if (folder == null)
                    throw new ArgumentException("Folder must be specified.", "folder");

                // Any directory part of the file name is dropped. A name like "a\" leaves an empty
                // string, which the next check rejects.
                filename = Path.GetFileName(filename);

                if (filename.Length == 0)
                    throw new ArgumentException("Invalid file name.", "filename");

                // GetDirectoryName keeps only the directory part of the folder. "cfg\x" becomes
                // "cfg", and "cfg" on its own becomes "", so a folder should be given with a
                // trailing backslash.
                if (folder != "")
                    folder = Path.GetDirectoryName(folder);

                // A non-empty folder gets a trailing backslash so that it can be joined directly
                // to the file name.
                if (folder != "")
                    folder += @"\";

                this.folder = folder;
                this.filename = filename;
                this.paramType = paramType;
                this.objectType = objectType;
                this.serializeBinary = false;
                // This overload always uses the machine-wide XML location.
                this.userSpecific = false;
            } // ConfigItem()
            /// <summary>
            /// Constructor for configuration files supporting user specific files. Creates a regular XML file.
            /// </summary>
            public ConfigItem(string folder, string filename, ConfigParam paramType,
                System.Type objectType, bool userSpecific)
            {
                if (filename == null || filename.Length == 0)
                    throw new ArgumentException("File name must be spicified.", "filename");
                if (objectType == null)
                    throw new ArgumentException("Invalid Object Type", "objectType");
                if (folder == null)
                    throw new ArgumentException("Folder must be specified.", "folder");

                filename = Path.GetFileName(filename);

                if (filename.Length == 0)
                    throw new ArgumentException("Invalid file name.", "filename");

                if (folder != "")
                    folder = Path.GetDirectoryName(folder);

                if (folder != "")
                    folder += @"\";

                this.folder = folder;
                this.filename = filename;
                this.paramType = paramType;
                this.objectType = objectType;
                this.serializeBinary = false;
                // Same validation as the first constructor. Only the user-specific flag is taken
                // from the caller.
                this.userSpecific = userSpecific;
            } // ConfigItem()
            /// <summary>
            /// Constructor to create configuration items. These configuration items can be saved in binary format also.
            /// </summary>
            public ConfigItem(string folder, string filename, ConfigParam paramType,
                System.Type objectType, bool userSpecific, bool binary)
            {
                if (filename == null || filename.Length == 0)
                    throw new ArgumentException("File name must be spicified.", "filename");
                if (objectType == null)
                    throw new ArgumentException("Invalid Object Type.", "objectType");
                if (folder == null)
                    throw new ArgumentException("Folder must be specified.", "folder");

                filename = Path.GetFileName(filename);

                if (filename.Length == 0)
                    throw new ArgumentException("Invalid file name.", "filename");

                if (folder != "")
                    folder = Path.GetDirectoryName(folder);

                if (folder != "")
                    folder += @"\";

                this.folder = folder;
                this.filename = filename;
                this.paramType = paramType;
                this.objectType = objectType;
                // The only constructor that can choose binary storage.
                this.serializeBinary = binary;
                this.userSpecific = userSpecific;
            } // ConfigItem()

            /// <summary>
            /// Access file path without language or language pair linkage.
            /// </summary>
            public string GetFilePath()
            {
                // Each GetFilePath overload accepts only the ConfigParam it matches. A mismatch
                // throws instead of producing a path without the language part.
                if (paramType == ConfigParam.Language)
                    throw new Exception("The config file path can be accessed with specifying a Language.");
                if (paramType == ConfigParam.LanguagePair)
                    throw new Exception("The config file path can be accessed with specifying a LanguagePair.");

                // User-specific files go under the roaming application data folder. All other
                // files go under the shared application data folder for all users.
                if (userSpecific)
                    return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) +
                        @"\" + AppDefines.ClientAppDirName + @"\" + folder + filename;
                else
                    return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
                        @"\" + AppDefines.ClientAppDirName + @"\" + folder + filename;
            } // GetFilePath()
            /// <summary>
            /// Acces a file path with language.
            /// </summary>
            public string GetFilePath(Language language)
            {
                // Accepts only items declared with ConfigParam.Language.
                if (paramType == ConfigParam.None)
                    throw new Exception("The config file path can be accessed without specifying a Language or LanguagePair.");
                if (paramType == ConfigParam.LanguagePair)
                    throw new Exception("The config file path can be accessed with specifying a LanguagePair.");

                if (userSpecific)
                    return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) +
                        @"\" + AppDefines.ClientAppDirName + @"\" + folder + Path.GetFileNameWithoutExtension(filename) +
                        "." + language.FileString + Path.GetExtension(filename);
                else
                    return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
                        @"\" + AppDefines.ClientAppDirName + @"\" + folder + Path.GetFileNameWithoutExtension(filename) +
                        "." + language.FileString + Path.GetExtension(filename);
            } // GetFilePath()
            /// <summary>
            /// Access a file path with language pair
            /// </summary>
            public string GetFilePath(LanguagePair languagePair)
            {
                // Accepts only items declared with ConfigParam.LanguagePair.
                if (paramType == ConfigParam.None)
                    throw new Exception("The config file path can be accessed without specifying a Language or LanguagePair.");
                if (paramType == ConfigParam.Language)
                    throw new Exception("The config file path can be accessed with specifying a Language.");

                if (userSpecific)
                    return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) +
                        @"\" + AppDefines.ClientAppDirName + @"\" + folder + Path.GetFileNameWithoutExtension(filename) +
                        "." + languagePair.FileString + Path.GetExtension(filename);
                else
                    return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
                        @"\" + AppDefines.ClientAppDirName + @"\" + folder + Path.GetFileNameWithoutExtension(filename) +
                        "." + languagePair.FileString + Path.GetExtension(filename);
            } // GetFilePath()
            
            private string folder;
            private string filename;
            private ConfigParam paramType;
            private bool serializeBinary;
            /// <summary>
            /// True if file is stored in binary format.
            /// </summary>
            public bool SerializeBinary
            {
                get
                {
                    return serializeBinary;
                }
            }
            private System.Type objectType;
            /// <summary>
            /// Type of the object stored in the file.
            /// </summary>
            public System.Type ObjectType
            {
                get
                {
                    return objectType;
                }
            }
        } // class ConfigItem

        /// <summary>
        /// Enable application config file operations.
        /// </summary>
        public class ConfigManager
        {
            /// <summary>
            /// Shared, process-wide registry keyed by a name. A Dictionary is not thread-safe, so
            /// registration should finish before concurrent use.
            /// </summary>
            private static readonly Dictionary<string, ConfigItem> configItems = new Dictionary<string, ConfigItem>();

            /// <summary>
            /// Collection of config.
            /// </summary>
            static public Dictionary<string, ConfigItem> ConfigItems
            {
                get
                {
                    return configItems;
                } // get
            } // ConfigItems
             
            /// <summary>
            /// Loads an object from the XML file of the config item with the given key.
            /// </summary>
            /// <param name="key">Key of the config item.</param>
            /// <param name="type">Type of the object to load.</param>
            public static object LoadObjectFromXMLFile(string key, Type type)
            {
                // An unknown key throws KeyNotFoundException, because this lookup is outside the
                // try. Only items declared with ConfigParam.None can be used here, since the
                // parameterless GetFilePath is called.
                string filePath = configItems[key].GetFilePath();
                object o = null;
                try
                {
                    o = SerializationHelper.DeserializeXML(type, filePath);
                }
                catch (Exception ex)
                {
                    string message = string.Format(RentaZoResourceManager.Instance.GetString("Common.ConfigItemDictionary.LoadObjectFromXMLFile"), key);
                    var mex = new RentazoAppException(message, ex);
                    ExceptionHandler.Instance.ProcessException(mex, true);
                } // try-catch
                return o;
            } // LoadObjectFromXMLFile()

            /// <summary>
            /// Loads an object from the binary file of the config item with the given key.
            /// </summary>
            /// <param name="key">Key of the config item.</param>
            /// <param name="type">Type of the object to load.</param>
            public static object LoadObjectFromBinaryFile(string key, Type type)
            {
                string filePath = configItems[key].GetFilePath();
                object o = null;
                try
                {
                    // The binder is passed so that saved type names can be mapped when the file is
                    // read back.
                    o = SerializationHelper.DeserializeBinary( type, filePath, 
                        CompatibilitySerializationBinder.Instance, null );
                }
                catch (Exception ex)
                {
                    // This message has two placeholders, the type and then the key, unlike the XML
                    // variant.
                    string message = string.Format(RentaZoResourceManager.Instance.GetString("Common.ConfigItemDictionary.LoadObjectFromBinaryFile"), type, key);
                    var mex = new RentazoAppException(message, ex);
                    ExceptionHandler.Instance.ProcessException(mex, true);
                } // try-catch
                return o;
            } // LoadObjectFromBinaryFile()

            /// <summary>
            /// Saves the object o to the XML file of the config item with the given key.
            /// </summary>
            /// <param name="key">Key of the config item.</param>
            /// <param name="o">The object to save to the file.</param>
            public static void SaveObjectToXMLFile(string key, object o)
            {
                // Save errors are not caught here and reach the caller.
                string filePath = configItems[key].GetFilePath();
                SerializationHelper.SerializeXML(o, filePath);
            } // SaveObjectToXMLFile()

            /// <summary>
            /// Saves the object o to the binary file of the config item with the given key.
            /// </summary>
            /// <param name="key">Key of the config item.</param>
            /// <param name="o">The object to save to the file.</param>
            public static void SaveObjectToBinaryFile(string key, object o)
            {
                string filePath = configItems[key].GetFilePath();
                SerializationHelper.SerializeBinary( o, filePath,
                        CompatibilitySerializationBinder.Instance, null );
            } // SaveObjectToBinaryFile()
        } // class ConfigManager
    } // ApplicationFramefork namespace
} // RentaZo namespace
