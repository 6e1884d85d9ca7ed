/*
 * Loads translated UI strings from a text file into a dictionary once, through Initialize, and
 * serves them by key through Instance. Each line holds a key and a value separated by ###, and a
 * literal backslash-n in a value becomes the platform newline.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace RentaZo.LicenseChecker
{
    /// <summary>
    /// Class to help localization.
    /// </summary>
    class LocalizationHelper
    {
        private static LocalizationHelper instance = null;

        public static LocalizationHelper Instance { get { return getInstance(); } }

        private Dictionary<string, string> resources;


        private LocalizationHelper(string resourceFilePath)
        {
            resources = new Dictionary<string, string>();

            using (System.IO.StreamReader sr = new System.IO.StreamReader(resourceFilePath))
            {
                string line;
                // Reading stops at the first empty line or at end of file, so entries after a
                // blank line are ignored. A repeated key keeps its last value.
                while ((line = sr.ReadLine()) != null && !string.IsNullOrEmpty(line))
                {
                    string[] parts = line.Split(new string[] { "###" }, System.StringSplitOptions.RemoveEmptyEntries);
                    // "Ok###Yes" maps Ok to Yes, and text after a second ### is dropped. A line
                    // without ### yields one part, so the indexer throws and Initialize fails.
                    resources[parts[0]] = parts[1].Replace("\\n", Environment.NewLine);
                }
            }
        }


        public static void Initialize(string resourceFilePath)
        {
            if (instance != null)
                throw new Exception("The singleton instance has already been initialized.");

            instance = new LocalizationHelper(resourceFilePath);
        }


        private static LocalizationHelper getInstance()
        {
            if (instance == null)
                throw new Exception("Singleton instance has not been initialized yet.");

            return instance;
        }


        /// <summary>
        /// A missing key returns the key itself, so untranslated text shows the key name instead of
        /// throwing.
        /// </summary>
        public string GetString(string key)
        {
            if (!resources.ContainsKey(key))
                return key;

            return resources[key];
        }
    }
}
