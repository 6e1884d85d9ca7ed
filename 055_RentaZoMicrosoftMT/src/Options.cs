using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using Bridarix.Utils.Security;
using Bridarix.Utils;
using System.Security;
using AppDefines = RentaZo.Common.AppDefines;

namespace RentaZo.MicrosoftMT.Legacy
{
    /// <summary>
    /// Persistent, global options for the plugin.
    /// </summary>
    public class Options
    {
        #region Serialization from / to xml file.
        /// <summary>
        /// Shape written to the XML file. Secret holds only the encrypted text.
        /// </summary>
        public class SerialOptions
        {
            public bool PluginEnabled;

            public string Id;
            public string Secret;
            public string CategoryId;
            public List<string> Languages;

            internal SerialOptions()
            { }
        }

        private static string settingsFilePath;

        /// <summary>
        /// The settings file lives in the user's application data folder, or under the
        /// application's data base path when running non-interactively.
        /// </summary>
        static Options()
        {
            if (!AppDefines.RunningInNonInteractiveEnvironment)
            {
                settingsFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    @"RentaZo\Plugins\MicrosoftMTSettings.xml");
            }
            else
            {
                settingsFilePath = Path.Combine(AppDefines.AppDataBasePath,
                    @"Plugins\MicrosoftMTSettings.xml");
            }
        }


        private static Options load()
        {
            Options result = new Options();
            // When this returns null, the defaults are kept: empty Id, no secret and an empty
            // language list.
            SerialOptions sop = SerializationHelper.DeserializeXMLFallbackToNullOnError<SerialOptions>(settingsFilePath);
            if (sop != null)
            {
                result.PluginEnabled = sop.PluginEnabled;
                result.Id = sop.Id;
                // This assigns the field, not Secret, because the file already holds encrypted
                // text and the setter would encrypt it again.
                result.secret = sop.Secret;
                result.CategoryID = sop.CategoryId;
                result.Languages = sop.Languages;
            }
            return result;
        }

        /// <summary>
        /// Saving the options into the local xml file.
        /// </summary>
        public void Save()
        {
            SerialOptions options = new SerialOptions();
            options.PluginEnabled = PluginEnabled;
            options.Id = Id;
            options.Secret = secret; //encrypted string saved instead of plain text.
            options.CategoryId = CategoryID;
            options.Languages = Languages;
            //Ensure the file directory exists
            if (!Directory.Exists(Path.GetDirectoryName(settingsFilePath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(settingsFilePath));
            }
            SerializationHelper.SerializeXML(options, settingsFilePath);
            // PluginDirector.environment must have been set by the host before Save runs, or this
            // call throws.
            PluginDirector.environment.PluginAvailabilityChanged();
        }
        #endregion

        internal static Dictionary<string, string> MSLangCodeToMQLangCodeMap = new Dictionary<string, string>()
        {
            { "zh-CHS", "zh-CN"},
            { "zh-CHT", "zh-TW"},
        };

        /// <summary>
        /// Inverse of the map above; the two maps must be kept in step.
        /// </summary>
        internal static Dictionary<string, string> MQLangCodeToMSLangCodeMap = new Dictionary<string, string>()
        {
            { "zh-CN", "zh-CHS"},
            { "zh-TW", "zh-CHT"},
        };

        public bool PluginEnabled;

        /// <summary>
        /// Client ID
        /// </summary>
        public string Id = "";

        /// <summary>
        /// Encrypted secret key.
        /// </summary>
        private string secret;

        /// <summary>
        /// The languages supported by the MT server (filled in from the options dialog).
        /// </summary>
        public List<string> Languages = new List<string>();

        /// <summary>
        /// Category ID.
        /// </summary>
        public string CategoryID;

        /// <summary>
        /// Azure Access Token.
        /// </summary>
        public string Token;

        /// <summary>
        /// At which date the token was received.
        /// </summary>
        public DateTime TokenReceived = DateTime.MinValue;

        /// <summary>
        /// Expiration time of the Azure Access Token.
        /// </summary>
        public static readonly TimeSpan Expire =
            new TimeSpan(0, 5, 0);

        private static Options instance = null;
        
        private Options()
        { }

        /// <summary>
        /// Global singleton instance.
        /// </summary>
        public static Options Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = load();
                }
                return instance;
            }
        }

        /// <summary>
        /// Tells if the plugin has all its required settings and can be used to translate.
        /// </summary>
        public bool PluginConfigured
        {
            get
            {
                // Only null is checked, so an empty Id or an empty language list still counts as
                // configured.
                return Id != null && Secret != null && Languages != null;
            }
        }

        /// <summary>
        /// Secret key.
        /// </summary>
        public string Secret
        {
            get
            {
                if (secret == null)
                {
                    return null;
                }
                // Decryption uses the current user's DPAPI store, so another Windows user cannot
                // read a copied settings file. The value is decrypted on every read.
                return DPAPIHelper.Decrypt(secret, DPAPIHelper.Store.User); //Only the encrypted text is stored.
            }

            set
            {
                // Every assignment is encrypted before it is stored.
                secret = DPAPIHelper.Encrypt(value, DPAPIHelper.Store.User); //The encrypted text is stored.
            }
        }
    }
}
