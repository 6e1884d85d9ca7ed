/*
 * Stores LQA statistics options as an XML file in the client's folder under the user's
 * application-data directory. Save writes the given options there. Load reads them back and
 * returns a fresh default instance when the file is absent or reading yields null, so callers
 * never receive null.
 */
using Bridarix.Utils;
using System;
using RentaZo.Project.ProjectOperations;
using RentaZo.Common;
using System.IO;


namespace RentaZo.Project.LogicAndData
{
    public static class LQAStatisticsPreferences
    {
        static string dataFileName =
    @"Preferences-LQAstatistics.xml";
        static string fullDataFileName()
        {
            string fullDataFileName =
                Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
                    , AppDefines.ClientAppDirName), dataFileName);
            return fullDataFileName;
        }

        public static void Save(LQAStatisticsOptions lqaOpt)
        {
            SerializationHelper.SerializeXML(lqaOpt, fullDataFileName());
        }

        public static LQAStatisticsOptions Load()
        {
            LQAStatisticsOptions result = null;

            if (SafeSaveLoadFileStream.FileExists(fullDataFileName()))
                result = SerializationHelper.DeserializeXMLFallbackToNullOnError<LQAStatisticsOptions>(fullDataFileName());

            // Covers both a missing file and a failed read, which leaves result null.
            if (result == null)
                result = new LQAStatisticsOptions();

            return result;
        }
    }
}
