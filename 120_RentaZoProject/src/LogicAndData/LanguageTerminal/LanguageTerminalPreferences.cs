/*
 * Persists Language Terminal preferences as XML in the user's application data folder. User name
 * and password are stored only encrypted with DPAPI under the current-user scope, so only the same
 * Windows user can decrypt them. Get loads the file or falls back to defaults. Save writes the
 * options back. ClearCredentials loads, clears the credentials and saves in turn.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Bridarix.Utils;
using Bridarix.Utils.Security;
using RentaZo.Common;

namespace RentaZo.Project.LogicAndData.LanguageTerminal
{
    [XmlRoot("LanguageTerminalPreferences")]
    public class LanguageTerminalOptions
    {
        public string UserNameEncrypted;
        public string PasswordEncrypted;
        public string UserFullName;
        public List<string> Clients;
        public List<string> Subjects;
        public bool CreateLTProject;

        /// <summary>
        /// Excluded from XML so that only the encrypted form reaches the file; it decrypts on read
        /// and returns null when nothing is stored.
        /// </summary>
        [XmlIgnore]
        public string UserName
        {
            get
            {
                if (!string.IsNullOrEmpty(UserNameEncrypted))
                    return DPAPIHelper.Decrypt(UserNameEncrypted, DPAPIHelper.Store.CurrentUser);
                return null;
            }
            set { UserNameEncrypted = DPAPIHelper.Encrypt(value, DPAPIHelper.Store.CurrentUser); }
        }

        [XmlIgnore]
        public string Password
        {
            get
            {
                if (!string.IsNullOrEmpty(PasswordEncrypted))
                    return DPAPIHelper.Decrypt(PasswordEncrypted, DPAPIHelper.Store.CurrentUser);
                return null;
            }
            set { PasswordEncrypted = DPAPIHelper.Encrypt(value, DPAPIHelper.Store.CurrentUser); }
        }

        /// <summary>
        /// Clients, Subjects and CreateLTProject are kept; only the account data is cleared.
        /// </summary>
        public void ClearCredentils()
        {
            UserNameEncrypted = null;
            PasswordEncrypted = null;
            UserFullName = null;
        }

        /// <summary>
        /// Both encrypted values must be present; the stored user name alone is not enough.
        /// </summary>
        public bool IsSet()
        {
            return !string.IsNullOrEmpty(PasswordEncrypted) && !string.IsNullOrEmpty(UserNameEncrypted);
        }
    }

    static class LanguageTerminalPreferences
    {
        static string dataFileName = "Preferences-LanguageTerminal.xml";

        static string fullDataFileName()
        {
            // Resolves to the application data folder, then the client app directory, then this
            // file name.
            return Path.Combine(Path.Combine(System.Environment.
                GetFolderPath(System.Environment.
                    SpecialFolder.ApplicationData), AppDefines.ClientAppDirName), dataFileName);
        }

        /// <param name="options"></param>
        public static void Save(LanguageTerminalOptions options)
        {
            SerializationHelper.SerializeXML(options, fullDataFileName());
        }

        public static LanguageTerminalOptions Get()
        {
            LanguageTerminalOptions ret = null;
            // A missing file, or a file that deserializes to null, yields fresh defaults, so
            // callers never get null.
            if (SafeSaveLoadFileStream.FileExists(fullDataFileName()))
                ret = (LanguageTerminalOptions)SerializationHelper.DeserializeXML(
                    typeof(LanguageTerminalOptions), fullDataFileName());
            if (ret == null)
                ret = new LanguageTerminalOptions();
            return ret;
        }

        public static void ClearCredentials()
        {
            LanguageTerminalOptions options = Get();
            options.ClearCredentils();
            Save(options);
        }
    }
}
