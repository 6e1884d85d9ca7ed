/*
 * Copies four path settings between an AppPreferences object and an XML file in the user data
 * folder. Saving builds a fresh instance from the parent's four paths and serializes it. Loading
 * deserializes the file and copies the paths back. When deserialization yields null, all four
 * paths are reset to empty strings. Both methods handle the same four fields, so a new path needs
 * a field here and a line in each method.
 */
using System;
using RentaZo.Controls.Application.GlobalSettings;
using System.Xml.Serialization;
using RentaZo.Common;
using Bridarix.Utils;

namespace RentaZo.Controls.Application.UserSettings
{
   public class TSUserAppPreferences
    {
        /// <summary>
        /// Kept in the same application data folder as the other preference files (the user's data folder, which
        /// PathHelper makes on first use: on a fresh profile the preferences are read before anything else makes it).
        /// </summary>
        private static string filePathAppPreferences =>
          PathHelper.UserDataDir + "\\" + "AppPreferences.xml";

        public static void SaveTSUserAppPreferences(AppPreferences parent)
        {
            TSUserAppPreferences userAppPreferences = new TSUserAppPreferences();
            userAppPreferences.TBPath = parent.TBPath;
            userAppPreferences.TMPath = parent.TMPath;
            userAppPreferences.CorpusPath = parent.CorpusPath;
            userAppPreferences.MusePath = parent.MusePath;

            // Each save writes a complete new instance, so the file holds only these four paths.
            SerializationHelper.SerializeXML(userAppPreferences, filePathAppPreferences);
        }

        public static void LoadTSUserAppPreferencesIntoAppPreferences(AppPreferences parent)
        {
            TSUserAppPreferences userAppPreferences =
                SerializationHelper.DeserializeXMLFallbackToNullOnError<TSUserAppPreferences>(filePathAppPreferences);

            // On null, the parent's paths are cleared to empty strings rather than left as they
            // were.
            if (userAppPreferences != null)
            {
                parent.TBPath = userAppPreferences.TBPath;
                parent.TMPath = userAppPreferences.TMPath;
                parent.CorpusPath = userAppPreferences.CorpusPath;
                parent.MusePath = userAppPreferences.MusePath;
            }
            else
            {
                 parent.TBPath = "";
                parent.TMPath = "";
                parent.CorpusPath = "";
                parent.MusePath = "";
            }
        }

        /// <summary>
        /// These four public fields are the whole persisted content of the file.
        /// </summary>
        public string TBPath;
        public string TMPath;
        public string CorpusPath;
        public string MusePath;
    }
}
