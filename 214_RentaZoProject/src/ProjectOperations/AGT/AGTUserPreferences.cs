using System;
using System.IO;
using System.Xml.Serialization;
using Bridarix.Utils;
using RentaZo.Common;

namespace RentaZo.Project.ProjectOperations.AGT
{
    /// <summary>
    /// Used to store user preferences to work with automated translation. 
    /// </summary>
    [XmlRoot("AGTPreferences")]
    public class AGTUserPreferences
    {
        private const string agtPreferencesFile = "Preferences-agt.xml";

        /// <summary>
        /// Gets or sets if AGT will overwrite segments below selected match-rate threshold.
        /// </summary>
        [XmlElement("ShouldOverwriteSegmentBelowMatchRate")]
        public bool ShouldOverwriteSegmentBelowMatchRate { get; set; } = true;

        /// <summary>
        /// Gets or sets if AGT will skip segments without any lookup result and requesting for a translation.
        /// </summary>
        [XmlElement("ShouldSkipSegmentsWithoutLookupResults")]
        public bool ShouldSkipSegmentsWithoutLookupResults { get; set; } = true;

        /// <summary>
        /// Gets or sets match-rate threshold for the lookup.
        /// </summary>
        [XmlElement("OverwriteSegmentMatchRateThreshold")]
        public int OverwriteSegmentMatchRateThreshold { get; set; } = 85;

        /// <summary>
        /// Gets or sets match-rate threshold for the lookup.
        /// </summary>
        [XmlElement("LookupThreshold")]
        public int LookupThreshold { get; set; } = 60;

        /// <summary>
        /// Gets or sets whether there is a minimum match limit.
        /// </summary>
        [XmlElement("IsThereMinimumMatchLimit")]
        public bool? IsThereMinimumMatchLimit { get; set; }

        /// <summary>
        /// Gets or sets the maximum number of context items sent to the service.
        /// </summary>
        [XmlElement("MaxMatches")]
        public int MaxMatches { get; set; } = 5;

        /// <summary>
        /// Gets or sets whether shorter terminology results of a segment to find should be omitted or not.
        /// </summary>
        [XmlElement("OmitShorterTBHits")]
        public bool OmitShorterTBHits { get; set; } = true;

        /// <summary>
        /// Gets or sets whether also to use termbase as a context or not.
        /// </summary>
        [XmlElement("PreferTBHits")]
        public bool PreferTBHits { get; set; }

        /// <summary>
        /// Gets or sets if the requested translation should address formal
        /// or informal person.
        /// </summary>
        [XmlElement("Formality")]
        public AGTFormalityParameter Formality { get; set; }

        /// <summary>
        /// Loads user preferences.
        /// </summary>
        public static AGTUserPreferences Load()
        {
            // A missing or unreadable file yields defaults rather than an error.
            AGTUserPreferences agtUserPreferences = null;
            string prefFilePath = GetPreferencesFilePath();
            if (File.Exists(prefFilePath))
            {
                agtUserPreferences = SerializationHelper
                    .DeserializeXMLFallbackToNullOnError<AGTUserPreferences>(prefFilePath);
            }
            return agtUserPreferences ?? new AGTUserPreferences();
        }

        /// <summary>
        /// Saves user preferences.
        /// </summary>
        /// <param name="aGTUserPreferences">Preferneces</param>
        public static void Save(AGTUserPreferences aGTUserPreferences)
        {
            string prefFilePath = GetPreferencesFilePath();

            SerializationHelper.SerializeXML(aGTUserPreferences, prefFilePath);
        }

        /// <summary>
        /// Gets a file path for AGT preferences.
        /// </summary>
        private static string GetPreferencesFilePath()
        {
            // Stored per user under the application data folder, in the client's own subfolder.
            return Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    AppDefines.ClientAppDirName,
                    agtPreferencesFile);
        }
    }
}
