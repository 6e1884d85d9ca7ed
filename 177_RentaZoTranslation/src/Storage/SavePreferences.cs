using Bridarix.Utils;

namespace RentaZo.Translation.Storage
{
    /// <summary>
    /// Storage write access preferences that are independent of the operation.
    /// </summary>
    public class SavePreferences
    {
        /// <summary>
        /// This specifies the timestamp to be saved with the data. Leave empty for using current time.
        /// </summary>
        public TimeStamp SaveTimeStamp = TimeStamp.UtcNow;

        /// <summary>
        /// This specifies the modifying user name to be saved with the data. Leave null or empty for automatic user name collection.
        /// </summary>
        public string ModifyingUserName = "";

        /// <summary>
        /// When true, the modif settings in ModifyingUserName and SaveTimeStamp are overridden -
        /// attempts to set a modif user or time will be ignored.
        /// </summary>
        public bool KeepModifTimeAndUser;

        /// <summary>
        /// Direct writes are always only posted to preferred write scope; changes to another scope will be 
        /// immediately flushed and commit SQL transaction. This option does not affect timestamps etc. Useful 
        /// for server write without saving to local DB. Default is NO.
        /// </summary>
        public bool NoCommitToServer;

        /// <summary>
        /// Used to say which scope is the "preferred write scope" if there are more than one open. Probably only
        /// needed by library internals.
        /// </summary>
        public DBStorageScope PreferredWriteScope;

        /// <summary>
        /// If this is set to true, the save is made silently without affecting revision numbers.
        /// </summary>
        public bool SaveInQuickSync;

        /// <summary>
        /// Defaults to an empty user name and the current UTC time at construction.
        /// </summary>
        public SavePreferences()
        {
        }

        public SavePreferences(string modifyingUserName)
        {
            // Null is stored as an empty string so the name comparison in AreCompatible treats
            // both alike.
            ModifyingUserName = modifyingUserName ?? "";
        }

        /// <summary>
        /// Returns false when only current is null, and true when only newOne is null, so the
        /// arguments are not interchangeable. SaveTimeStamp, PreferredWriteScope and
        /// SaveInQuickSync are not compared.
        /// </summary>
        public static bool AreCompatible(SavePreferences newOne, SavePreferences current)
        {
            if (newOne == null && current == null)
            {
                return true; // both default prefs, that's compat
            }
            if (newOne != null && current == null)
            {
                return false; // current prefs applied later, doesn't matter what newOne wants
            }
            if (newOne == null && current != null)
            {
                return true; // current prefs applied later, doesn't matter
            }

            if (newOne.ModifyingUserName != current.ModifyingUserName)
            {
                return false;
            }
            if (newOne.KeepModifTimeAndUser != current.KeepModifTimeAndUser)
            {
                return false;
            }
            if (newOne.NoCommitToServer != current.NoCommitToServer)
            {
                return false;
            }

            return true;
        }
    }
}
