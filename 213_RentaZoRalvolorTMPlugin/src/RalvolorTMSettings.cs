/*
 * Holds the plugin's user settings as a lazily loaded singleton that is stored as XML in the
 * directory given to Initialize. Initialize must run before the first Instance access, because
 * that access loads from whatever path is set and the object is then cached. SaveSettings writes
 * the cached object back to the same path.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

using RentaZo.Addins.Common.Utils;

namespace RentaZo.RalvolorTMPlugin
{
    public class RalvolorTMSettings
    {
        static string settingsFilePath = null; // initialized in Initialize()
        /// <summary>
        /// The public fields are the serialized settings, and these defaults are what a missing or
        /// unreadable file yields.
        /// </summary>
        public bool PluginEnabled = false;
        public string UserName = null;
        public string ClientID = null;
        /// <summary>
        /// Holds a percentage; the query sends it divided by 100.
        /// </summary>
        public decimal Fuzzy = 0;
        public int TmNum = 3;
        public int GlsNum = 3;
        public bool InsertRequiredTags = false;
        public bool AdjustBIU = true;
        /// <summary>The service's address, ahead of its calls (clientIdVerify, translate); a test points it at a stand-in on this machine.</summary>
        public string ServiceUrl = "https://api.ralvolor.com/v1/http/";

        private RalvolorTMSettings() { }
        private static RalvolorTMSettings instance = null;
        public static RalvolorTMSettings Instance
        {
            get
            {
                // Loaded once; a later Initialize call changes the save path but does not reload.
                if (instance == null)
                {
                    instance = loadSettings();
                }
                return instance;
            }
        }
        public static void Initialize(string settingsDirectoryPath)
        {
            settingsFilePath = Path.Combine(settingsDirectoryPath, "RalvolorTMPluginSettings.xml");
        }

        private static RalvolorTMSettings loadSettings()
        {
            RalvolorTMSettings settings = null;
            // A thrown error or a null result, for example from a missing file or bad XML, ends in
            // a default instance, so Instance never returns null.
            try
            {
                settings = SerializationHelper.DeserializeXMLFallbackToNullOnError<RalvolorTMSettings>(settingsFilePath);
            }
            catch (Exception)
            {
                settings = null;
            }
            finally
            {
                if (settings == null)
                {
                    settings = new RalvolorTMSettings();
                }
            }
            return settings;
        }
        public void SaveSettings()
        {
            // Creates the settings directory first, so that the first save on a new machine does
            // not fail.
            if (!Directory.Exists(Path.GetDirectoryName(settingsFilePath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(settingsFilePath));
            }
            SerializationHelper.SerializeXML(this, settingsFilePath);
        }

        public static bool PluginIsConfigured
        {
            get
            {
                // Configured requires the settings file to exist as well as a non-empty user name
                // and client id.
                return System.IO.File.Exists(settingsFilePath)
                    && !string.IsNullOrEmpty(RalvolorTMSettings.Instance.UserName)
                    && !string.IsNullOrEmpty(RalvolorTMSettings.Instance.ClientID);
            }
        }

        /// <summary>
        /// Collects XML elements that this class does not know, so they are kept when the file is
        /// saved again.
        /// </summary>
        [XmlAnyElement]
        public XmlElement[] __forwardCompatibleElements;
    }
}
