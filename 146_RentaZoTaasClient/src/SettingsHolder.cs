/*
 * Keeps one shared instance that loads and saves the plugin's Settings as XML, encrypted with the
 * DPAPI helper under its local-machine store. Load must run before anything else: it reads both
 * root URLs from the app configuration, fixes the config file path and then loads the settings.
 * Save writes back to that same path. A static constructor builds three credential strings from
 * byte tables when the type is first used.
 */
using System;
using System.IO;
using System.Configuration;
using System.Xml.Serialization;
using System.Linq;
using System.Text;
using Bridarix.Utils.Security;
using Bridarix.Utils;
using RentaZo.Common;

namespace RentaZo.TaasClient
{
    /// <summary>
    /// Plugin settings holder.
    /// </summary>
    internal class SettingsHolder
    {
        #region Static things

        /// <summary>
        /// Created when the type is initialized. With the constructor private, this is the only
        /// instance, and every caller reaches it through Instance.
        /// </summary>
        private static readonly SettingsHolder instance = new SettingsHolder();
        public static SettingsHolder Instance { get { return instance; } }

        private static readonly byte[] machineUserNameBytes = new byte[] { };
        private static readonly byte[] machinePasswordBytes = new byte[] { };
        private static readonly byte[] authorizationHeaderBytes = new byte[] { };

        public static readonly string MachineUsername;
        public static readonly string MachinePassword;
        public static readonly string AuthorizationHeader;

        #endregion Static things

        /// <summary>
        /// Initializes static members of the <see cref="SettingsHolder"/> class.
        /// </summary>
        static SettingsHolder()
        {
            const Int32 xorkey = 23 + 4;

            var unicodeEncoding = Encoding.UTF8;

            // Every byte is XORed with the constant key and the result is read as UTF-8 text. The
            // two lines below repeat this step for the other strings.
            MachineUsername = unicodeEncoding.GetString(machineUserNameBytes.Select(b => (byte)(b ^ xorkey)).ToArray());

            MachinePassword = unicodeEncoding.GetString(machinePasswordBytes.Select(b => (byte)(b ^ xorkey)).ToArray());

            AuthorizationHeader = unicodeEncoding.GetString(authorizationHeaderBytes.Select(b => (byte)(b ^ xorkey)).ToArray());
        }

        private string configPath;

        /// <summary>
        /// Prevents a default instance of the <see cref="SettingsHolder"/> class from being created.
        /// </summary>
        private SettingsHolder() { }

        /// <summary>
        /// Gets the settings.
        /// </summary>
        /// <value>The settings.</value>
        public Settings Settings { get; private set; }

        public string ApiRootUrl { get; private set; }
        public string PortalRootUrl { get; private set; }

        /// <summary>
        /// Loads the settings.
        /// </summary>
        private void loadSettings()
        {
            // Only Load sets configPath, so this method depends on Load running first.
            var configFile = this.configPath;
            if (!File.Exists(configFile))
                Settings = RentaZo.TaasClient.Settings.Empty;
            else
            {
                try
                {
                    // The file text is decrypted before XML parsing, so any read, decrypt or parse
                    // failure ends up in the catch below.
                    using (var strReader = new StringReader(DPAPIHelper.Decrypt(File.ReadAllText(configFile), DPAPIHelper.Store.LOCAL_MACHINE)))
                    {
                        var serializer = new XmlSerializer(typeof(Settings));
                        Settings = (Settings)serializer.Deserialize(strReader);
                    }
                }
                catch (Exception ex)
                {
                    Log.WriteError("Error loading TaasClient config file.", ex);
                    // Logged and replaced with Settings.Empty, so callers get a usable object
                    // instead of an exception.
                    this.Settings = RentaZo.TaasClient.Settings.Empty;
                }
            }
        }

        /// <summary>
        /// Loads this instance.
        /// </summary>
        /// <param name="pluginSettingsDirectory">Directory with own config file.</param>
        public void Load(string pluginSettingsDirectory)
        {
            // Taken from the host's appSettings; if a key is missing, the URL stays null.
            this.ApiRootUrl = ConfigurationManager.AppSettings["TaasClient.ApiRootUrl"];
            this.PortalRootUrl = ConfigurationManager.AppSettings["TaasClient.PortalRootUrl"];

            this.configPath = Path.Combine(pluginSettingsDirectory, "TaaSClientConfig.xml");

            this.loadSettings();
        }

        /// <summary>
        /// Saves this instance.
        /// </summary>
        public void Save()
        {
            // Keeps Save from serializing a null object if Load never set Settings.
            if (this.Settings == null)
                this.Settings = RentaZo.TaasClient.Settings.Empty;

            try
            {
                // The XML is built in memory and encrypted before the file is touched, so a
                // serialization failure leaves the existing file as it was.
                var strBuilder = new StringBuilder();
                using (var strWriter = new StringWriter(strBuilder))
                {
                    var serializer = new XmlSerializer(typeof(Settings));
                    serializer.Serialize(strWriter, this.Settings);
                }

                var encrypted = DPAPIHelper.Encrypt(strBuilder.ToString(), DPAPIHelper.Store.LOCAL_MACHINE);
                File.WriteAllText(this.configPath, encrypted);
            }
            catch (Exception ex)
            {
                // Failures are only logged, so callers such as the OK handler go on as if the save
                // succeeded.
                Log.WriteError("Error saving TaasClient config file.", ex);
            }
        }
    }
}
