/*
 * Stores statistics export options as XML in a file under the user's application data folder and
 * loads them again, falling back to default options when nothing usable can be read.
 */
using System;
using RentaZo.Common;
using Bridarix.Utils;
using System.IO;

namespace RentaZo.Project.LogicAndData
{
    public static class StatisticsPreferences
    {
        private static string dataFileName = "Preferences-statistics.xml";

        private static string fullDataFileName()
        {
            // The path is the roaming application data folder, then the client application
            // directory, then Preferences-statistics.xml.
            return Path.Combine(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), AppDefines.ClientAppDirName), dataFileName);
        }

        public static void Save(StatisticsOptions o)
        {
            SerializationHelper.SerializeXML(o, fullDataFileName());
        }

        /// <summary>
        /// A missing file, or deserialization that yields null, gives a new StatisticsOptions with
        /// its default values, so callers never get null.
        /// </summary>
        public static StatisticsOptions Load()
        {
            StatisticsOptions so = null;
            if (SafeSaveLoadFileStream.FileExists(fullDataFileName()))
            {
                so = SerializationHelper.DeserializeXMLFallbackToNullOnError<StatisticsOptions>(fullDataFileName());
            }
            if (so == null)
            {
                so = new StatisticsOptions();
            }
            return so;
        }
    }
}
