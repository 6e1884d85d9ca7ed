using RentaZo.Controls;
using System;
using System.IO;
using System.Xml.Serialization;

namespace RentaZo.Project
{
    /// <summary>
    /// Keeps the populate-number-only options between sessions, in an XML file of the user's data folder.
    /// Written from its callers (PopulateNumberOnlyController; no part holds it).
    /// </summary>
    public static class LocalPopulateNumberOnlyOptions
    {
        private const string FileName = "PopulateNumberOnlyOptions.xml";

        private static string filePath => Path.Combine(PathHelper2.UserDataDir, FileName);

        /// <summary>
        /// Loads the options the user saved last; the defaults when none were saved or the file cannot be read.
        /// </summary>
        public static PopulateNumberOnlyParams LoadUserOptions()
        {
            try
            {
                if (File.Exists(filePath))
                {
                    using (var stream = File.OpenRead(filePath))
                        return (PopulateNumberOnlyParams)new XmlSerializer(typeof(PopulateNumberOnlyParams)).Deserialize(stream);
                }
            }
            catch (InvalidOperationException)
            {
            }
            catch (IOException)
            {
            }
            return new PopulateNumberOnlyParams();
        }

        /// <summary>
        /// Saves the options as the user's choice for the next time.
        /// </summary>
        public static void SaveUserOptions(PopulateNumberOnlyParams options)
        {
            using (var stream = File.Create(filePath))
                new XmlSerializer(typeof(PopulateNumberOnlyParams)).Serialize(stream, options);
        }
    }
}
