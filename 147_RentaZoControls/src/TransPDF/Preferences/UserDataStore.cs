/*
 * Keeps one process-wide TransPDFUserData, read lazily from an XML file under the user's
 * application data folder and saved through XMLStoreManager. Load fills the cache on first use and
 * returns the same instance afterwards. Save compares the new record with the cached one and
 * raises UserDataChanged when the server address, username or password differ. Clear saves an
 * empty record and then raises the event unconditionally.
 */
namespace RentaZo.Controls.TransPDF.Preferences
{
    #region - Using -

    using System;
    using System.IO;

    using RentaZo.Common;
    using RentaZo.Controls.Utils;

    #endregion

    public static class UserDataStore
    {
        #region - Constants -

        private static readonly string dataFilename = "Preferences-TransPDF.xml";

        #endregion

        #region - Static Variables -

        private static XMLStoreManager xmlStore = new XMLStoreManager();

        #endregion

        #region - Fields -

        private static TransPDFUserData userData;

        #endregion

        #region - Events -

        public static event UserDataChangedDelegate UserDataChanged;

        #endregion

        #region - Properties -

        public static bool HasAccount => !NoAccountConfigured;

        /// <summary>
        /// Loads the cache if needed. ApiKey is not checked, so a record that holds only an API key
        /// still counts as no account.
        /// </summary>
        public static bool NoAccountConfigured
        {
            get
            {
                Load();

                return userData.Username == null && userData.Password == null && userData.ServerAddress == null;
            }
        }

        #endregion

        #region - Other Methods -

        public static void Clear()
        {
            Save(new TransPDFUserData());

            UserDataChanged?.Invoke();
        }

        public static TransPDFUserData Load()
        {
            if (userData != null)
            {
                return userData;
            }

            string configFilename = getFullDataPath(dataFilename);
            xmlStore.Load(configFilename, ref userData);

            return userData;
        }

        public static void Save(TransPDFUserData newUserData)
        {
            if (userData == null)
            {
                Load();
            }

            // Compared through the properties, so the decrypted values are compared rather than
            // the encrypted text. A change to the API key alone does not raise the event.
            var accountChanged = userData.Password != newUserData.Password
                || userData.ServerAddress != newUserData.ServerAddress 
                || userData.Username != newUserData.Username;

            // Moves unknown XML elements from the old record to the new one, so they are written
            // out again instead of being dropped.
            newUserData.__forwardCompatibleElements = userData.__forwardCompatibleElements;
            // The cached instance is passed by ref so that the store can replace it with the saved
            // record.
            xmlStore.Save(getFullDataPath(dataFilename), ref userData, newUserData);

            if (accountChanged)
                UserDataChanged?.Invoke();
        }

        private static string getFullDataPath(string relativePath)
        {
            string appDataDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            return Path.Combine(appDataDirectory, AppDefines.ClientAppDirName, relativePath);
        }

        #endregion

        public delegate void UserDataChangedDelegate();
    }
}
