/*
 * Describes one configuration file and works out where it lives on disk. The constructors validate
 * and normalize the folder and file name. GetFilePath then joins the per-user or machine-wide
 * application data folder, the client application directory, the folder and the file name.
 * ConfigParam decides which GetFilePath overload is allowed: None takes no argument, while
 * Language and LanguagePair each need their own value, which is inserted before the file
 * extension. SerializeBinary and ObjectType are stored for callers that read or write the file.
 */
using System;
using System.IO;

using Bridarix.Utils;
using RentaZo.Common;

namespace RentaZo.ApplicationFramework
{
    public class ConfigItem
    {
        /// <summary>
        /// Decides which GetFilePath overload may be used; the other overloads throw.
        /// </summary>
        public enum ConfigParam
        {
            None = 0,
            Language = 1,
            LanguagePair = 2,
        }

        /// <summary>
        /// True puts the file under the per-user ApplicationData folder; false puts it under the
        /// machine-wide CommonApplicationData folder.
        /// </summary>
        private bool userSpecific;
        /// <summary>
        /// Either empty or a relative path ending in a backslash, so it can be joined directly in
        /// front of the file name.
        /// </summary>
        private string folder;
        private string filename;
        private ConfigParam paramType;
        private bool serializeBinary;
        private Type objectType;

        /// <summary>
        /// This constructor leaves userSpecific and serializeBinary false.
        /// </summary>
        public ConfigItem(string folder, string filename, ConfigParam paramType, Type objectType)
        {
            if (filename == null || filename.Length == 0)
            {
                throw new ArgumentException("File name must be spicified.", "filename");
            }
            if (objectType == null)
            {
                throw new ArgumentException("Invalid Object Type", "objectType");
            }
            // An empty folder is allowed and means the application directory itself; only null is
            // rejected.
            if (folder == null)
            {
                throw new ArgumentException("Folder must be specified.", "folder");
            }

            // Only the last path component is kept, so cfg\opts.xml becomes opts.xml. A name
            // ending in a separator becomes empty and is rejected below.
            filename = Path.GetFileName(filename);
            if (filename.Length == 0)
            {
                throw new ArgumentException("Invalid file name.", "filename");
            }

            if (folder != "")
            {
                // GetDirectoryName drops the last component: Data\Sub\ becomes Data\Sub, Data\Sub
                // becomes Data, and a bare Data becomes empty, which places the file in the
                // application directory itself.
                folder = Path.GetDirectoryName(folder);
            }
            if (folder != "")
            {
                // Appends a trailing separator to the result above, so Data\Sub becomes Data\Sub\.
                folder = folder + '\\';
            }

            this.folder = folder;
            this.filename = filename;
            this.paramType = paramType;
            this.objectType = objectType;
            this.serializeBinary = false;
            this.userSpecific = false;
        }

        /// <summary>
        /// Same validation as the first constructor, with the storage location chosen by
        /// userSpecific.
        /// </summary>
        public ConfigItem(string folder, string filename, ConfigParam paramType, Type objectType, bool userSpecific)
        {
            if (filename == null || filename.Length == 0)
            {
                throw new ArgumentException("File name must be spicified.", "filename");
            }
            if (objectType == null)
            {
                throw new ArgumentException("Invalid Object Type", "objectType");
            }
            if (folder == null)
            {
                throw new ArgumentException("Folder must be specified.", "folder");
            }

            filename = Path.GetFileName(filename);
            if (filename.Length == 0)
            {
                throw new ArgumentException("Invalid file name.", "filename");
            }

            if (folder != "")
            {
                folder = Path.GetDirectoryName(folder);
            }
            if (folder != "")
            {
                folder = folder + '\\';
            }

            this.folder = folder;
            this.filename = filename;
            this.paramType = paramType;
            this.objectType = objectType;
            this.serializeBinary = false;
            this.userSpecific = userSpecific;
        }

        /// <summary>
        /// The full form, which also chooses binary serialization.
        /// </summary>
        public ConfigItem(string folder, string filename, ConfigParam paramType, Type objectType, bool userSpecific, bool binary)
        {
            if (filename == null || filename.Length == 0)
            {
                throw new ArgumentException("File name must be spicified.", "filename");
            }
            if (objectType == null)
            {
                throw new ArgumentException("Invalid Object Type.", "objectType");
            }
            if (folder == null)
            {
                throw new ArgumentException("Folder must be specified.", "folder");
            }

            filename = Path.GetFileName(filename);
            if (filename.Length == 0)
            {
                throw new ArgumentException("Invalid file name.", "filename");
            }

            if (folder != "")
            {
                folder = Path.GetDirectoryName(folder);
            }
            if (folder != "")
            {
                folder = folder + '\\';
            }

            this.folder = folder;
            this.filename = filename;
            this.paramType = paramType;
            this.objectType = objectType;
            this.serializeBinary = binary;
            this.userSpecific = userSpecific;
        }

        /// <summary>
        /// Valid only for ConfigParam.None items. Example: folder Data\, file opts.xml, not
        /// user-specific, gives CommonApplicationData\&lt;ClientAppDirName&gt;\Data\opts.xml.
        /// </summary>
        public string GetFilePath()
        {
            if (paramType == ConfigParam.Language)
            {
                throw new Exception("The config file path can be accessed with specifying a Language.");
            }
            if (paramType == ConfigParam.LanguagePair)
            {
                throw new Exception("The config file path can be accessed with specifying a LanguagePair.");
            }

            if (userSpecific)
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + AppDefines.ClientAppDirName + "\\" + folder + filename;
            }
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + AppDefines.ClientAppDirName + "\\" + folder + filename;
        }

        /// <summary>
        /// Inserts the language's FileString between the name and the extension, so terms.xml
        /// becomes terms.&lt;FileString&gt;.xml. Valid only for ConfigParam.Language items.
        /// </summary>
        public string GetFilePath(Language language)
        {
            if (paramType == ConfigParam.None)
            {
                throw new Exception("The config file path can be accessed without specifying a Language or LanguagePair.");
            }
            if (paramType == ConfigParam.LanguagePair)
            {
                throw new Exception("The config file path can be accessed with specifying a LanguagePair.");
            }

            if (userSpecific)
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + AppDefines.ClientAppDirName + "\\" + folder
                    + Path.GetFileNameWithoutExtension(filename) + '.' + language.FileString + Path.GetExtension(filename);
            }
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + AppDefines.ClientAppDirName + "\\" + folder
                + Path.GetFileNameWithoutExtension(filename) + '.' + language.FileString + Path.GetExtension(filename);
        }

        /// <summary>
        /// Works like the Language overload, using the pair's FileString. Valid only for
        /// ConfigParam.LanguagePair items.
        /// </summary>
        public string GetFilePath(LanguagePair languagePair)
        {
            if (paramType == ConfigParam.None)
            {
                throw new Exception("The config file path can be accessed without specifying a Language or LanguagePair.");
            }
            if (paramType == ConfigParam.Language)
            {
                throw new Exception("The config file path can be accessed with specifying a Language.");
            }

            if (userSpecific)
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + AppDefines.ClientAppDirName + "\\" + folder
                    + Path.GetFileNameWithoutExtension(filename) + '.' + languagePair.FileString + Path.GetExtension(filename);
            }
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + AppDefines.ClientAppDirName + "\\" + folder
                + Path.GetFileNameWithoutExtension(filename) + '.' + languagePair.FileString + Path.GetExtension(filename);
        }

        public bool SerializeBinary
        {
            get { return serializeBinary; }
        }

        public Type ObjectType
        {
            get { return objectType; }
        }
    }
}
