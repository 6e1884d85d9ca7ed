/*
 * Caches five XML preference objects in memory and persists each one to its own file under the
 * user's application-data folder. Each Load reads its file at most once, under a double-checked
 * lock. It falls back to a new empty instance when the file is missing or deserializes to nothing,
 * and later calls return that same object. Save swaps the cached reference and rewrites the file
 * under the same lock. User data saves keep the forward-compatible elements and raise
 * UserDataChanged when the user name or password changes.
 */
using System;
using System.IO;
using Bridarix.Utils;

namespace RentaZo.Common.LanguageTerminal.Client
{
    public static class LanguageTerminalPreferencesManager
    {
        public delegate void UserDataChangedDelegate();

        public static event UserDataChangedDelegate UserDataChanged;

        /// <summary>
        /// Returns the shared cached instance, so changes a caller makes to it are visible to every
        /// later Load even before a Save.
        /// </summary>
        public static LanguageTerminalLanguages LoadLanguages()
        {
            return loadData<LanguageTerminalLanguages>(filenameLanguages, ref languages);
        }

        public static void SaveLanguages(LanguageTerminalLanguages newLanguages)
        {
            saveData<LanguageTerminalLanguages>(filenameLanguages, ref languages, newLanguages);
        }

        public static LanguageTerminalMiscellaneous LoadMiscellaneous()
        {
            return loadData<LanguageTerminalMiscellaneous>(filenameMiscellaneous, ref miscellaneous);
        }

        public static void SaveMiscellaneous(LanguageTerminalMiscellaneous newMiscellaneous)
        {
            saveData<LanguageTerminalMiscellaneous>(filenameMiscellaneous, ref miscellaneous, newMiscellaneous);
        }

        public static LanguageTerminalPricingStrategies LoadPricingStrategies()
        {
            return loadData<LanguageTerminalPricingStrategies>(filenamePricingStrategies, ref pricingStrategies);
        }

        public static void SavePricingStrategies(LanguageTerminalPricingStrategies newPricingStrategies)
        {
            saveData<LanguageTerminalPricingStrategies>(filenamePricingStrategies, ref pricingStrategies, newPricingStrategies);
        }

        public static LanguageTerminalProjectMetaData LoadProjectMetaData()
        {
            return loadData<LanguageTerminalProjectMetaData>(filenameProjectMetaData, ref projectMetaData);
        }

        public static void SaveProjectMetaData(LanguageTerminalProjectMetaData newProjectMetaData)
        {
            saveData<LanguageTerminalProjectMetaData>(filenameProjectMetaData, ref projectMetaData, newProjectMetaData);
        }

        /// <summary>
        /// Saves the cleared credentials through SaveUserData and then raises UserDataChanged
        /// itself.
        /// </summary>
        public static void ClearCredentials()
        {
            LanguageTerminalUserData data = LoadUserData();
            data.ClearCredentials();
            SaveUserData(data);

            if (UserDataChanged != null)
            {
                UserDataChanged();
            }
        }

        public static LanguageTerminalUserData LoadUserData()
        {
            return loadData<LanguageTerminalUserData>(filenameUserData, ref userData);
        }

        public static void SaveUserData(LanguageTerminalUserData newUserData)
        {
            // Compares against the cached userData, so LoadUserData must have run first; the
            // notice fires only when the user name or password differs from that cached copy.
            bool shouldNotifyParty = (userData.UserName != newUserData.UserName || userData.Password != newUserData.Password);

            // We have to retain the forward compatible elements. We don't want to loose data saved by a higher version
            newUserData.__forwardCompatibleElements = userData.__forwardCompatibleElements;

            saveData<LanguageTerminalUserData>(filenameUserData, ref userData, newUserData);

            if (shouldNotifyParty && UserDataChanged != null)
            {
                UserDataChanged();
            }
        }

        #region Implementation Details

        /// <summary>
        /// One lock serializes loading and saving of all five files.
        /// </summary>
        private static object classSyncRoot = new object();
        /// <summary>
        /// Bare file names, which getFullDataFileName places in the application folder.
        /// </summary>
        private static string filenameLanguages = "Preferences-LT-languages.xml";
        private static string filenameMiscellaneous = "Preferences-LT-miscellaneous.xml";
        private static string filenamePricingStrategies = "Preferences-LT-pricing-strategies.xml";
        private static string filenameProjectMetaData = "Preferences-LT-project-meta-data.xml";
        private static string filenameUserData = "Preferences-LanguageTerminal.xml";
        /// <summary>
        /// Null until the first Load or Save of the matching file.
        /// </summary>
        private static LanguageTerminalLanguages languages = null;
        private static LanguageTerminalMiscellaneous miscellaneous = null;
        private static LanguageTerminalPricingStrategies pricingStrategies = null;
        private static LanguageTerminalProjectMetaData projectMetaData = null;
        private static LanguageTerminalUserData userData = null;

        private static string getFullDataFileName(string dataFilename)
        {
            // The result is the ApplicationData folder, then AppDefines.ClientAppDirName, then the
            // file name, joined by Path.Combine.
            return Path.Combine(
                Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    AppDefines.ClientAppDirName),
                dataFilename);
        }

        /// <summary>
        /// The unlocked null check keeps the cached path free of locking, and the second check
        /// inside the lock stops two threads from both reading the file. data is a ref to one of
        /// the static fields, so assigning it fills the cache.
        /// </summary>
        private static T loadData<T>(string filename, ref T data) where T : class, new()
        {
            if (data == null)
            {
                lock (classSyncRoot)
                {
                    if (data == null)
                    {
                        if (SafeSaveLoadFileStream.FileExists(getFullDataFileName(filename)))
                        {
                            // A null result from deserialization falls through to the new-instance
                            // branch below, as does a missing file.
                            data = SerializationHelper.DeserializeXMLFallbackToNullOnError<T>(getFullDataFileName(filename));
                        }

                        if (data == null)
                        {
                            data = new T();
                        }
                    }
                }
            }

            return data;
        }

        private static void saveData<T>(string filename, ref T data, T newData)
        {
            lock (classSyncRoot)
            {
                // The cache is updated before serialization, so if writing the file throws, memory
                // already holds newData while the file keeps its old content.
                data = newData;
                SerializationHelper.SerializeXML(data, getFullDataFileName(filename));
            }
        }

        #endregion
    }
}
