/*
 * Keeps the plug-in's settings and translation provider in one lazily created instance shared by
 * the login dialog and the plug-in director. The first access loads settings from an XML file,
 * using defaults when deserialization yields nothing. UpdateSettings replaces the settings, writes
 * them back and drops the cached provider, so the next Provider read rebuilds it. The file's
 * location is fixed once by the static constructor.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.IO.Compression;
using Bridarix.Utils;
using RentaZo.Common;
using System.Web.Services.Protocols;
using System.Windows.Forms;

namespace RentaZo.PelteTor
{
    /// <summary>
    /// This class represent in proper form the current state of Plug-in configution
    /// It is held in memory as singleton object and after each change of configuration
    /// it is serialized/deserialized from the file
    /// </summary>
    internal class PelteTorHelper
    {
        private static string settingsFilePath;
        
        private PelteTorTranslationProvider provider;

        /// <summary>
        /// Setting of LMT provider
        /// </summary>
        private PelteTorSettings settings;

        //singleton
        private static PelteTorHelper instance;

        /// <summary>
        /// Interactive hosts keep the file under the user's roaming application data folder;
        /// non-interactive ones keep it under the host's AppDataBasePath, without the RentaZo
        /// folder.
        /// </summary>
        static PelteTorHelper()
        {
            if (!AppDefines.RunningInNonInteractiveEnvironment)
            {
                settingsFilePath = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    @"RentaZo\Plugins\PelteTorSettings.xml");
            }
            else
            {
                settingsFilePath = Path.Combine(
                    AppDefines.AppDataBasePath,
                    @"Plugins\PelteTorSettings.xml");
            }
        }

        public PelteTorTranslationProvider Provider
        {
            get
            {
                // Built from the current settings on first read; for example login "ann" and
                // password "x1" give the credential "ann\tx1".
                if (provider == null)
                {
                    //PelteTor provider is constructed by PelteTor login and password
                    provider = new PelteTorTranslationProvider(Instance.Settings.Login + '\t' + Instance.Settings.Password);
                }
                return provider;
            }
        }

        /// <summary>
        /// Swaps in a provider for the given credential without touching the stored settings, so a
        /// later UpdateSettings or ResetProvider discards it.
        /// </summary>
        public void ReinitProvider(string credential)
        {
            provider = new PelteTorTranslationProvider(credential);
        }

        public void ResetProvider()
        {
            provider = null;
        }

        public PelteTorSettings Settings
        {
            get { return settings; }
        }

        public void UpdateSettings(PelteTorSettings newSettings)
        {
            settings = newSettings;
            SaveSettings();
            provider = null; //dummy-proofing, in order to enforce reinit next time when Provider is accessed

        }

        private void loadSettings()
        {
            settings = SerializationHelper.DeserializeXMLFallbackToNullOnError<PelteTorSettings>(settingsFilePath);
            // A null result becomes default settings, so Settings is never null once the instance
            // exists.
            if (settings == null)
            {
                settings = new PelteTorSettings();
            }
        }
        public void SaveSettings()
        {
            // The folder may not exist before the first save, so it is created before the file is
            // written.
            if (!Directory.Exists(Path.GetDirectoryName(settingsFilePath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(settingsFilePath));
            }

            SerializationHelper.SerializeXML(settings, settingsFilePath);

            // Every save tells the host that availability may have changed; this needs the
            // director's Environment to have been set first.
            PelteTorPluginDirector.environment.PluginAvailabilityChanged();
        }

        public static PelteTorHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PelteTorHelper();
                }
                return instance;
            }
        }

        private PelteTorHelper()
        {
            loadSettings();
        }

        /// <summary>
        /// Only existence is checked, so a file that fails to deserialize still counts.
        /// </summary>
        internal static bool DoesConfigFileExist()
        {
            return File.Exists(settingsFilePath);
        }
    }
}
