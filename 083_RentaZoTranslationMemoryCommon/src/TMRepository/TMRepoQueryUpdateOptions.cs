using System;

namespace RentaZo.TranslationMemory.Common.TMRepository
{
    /// <summary>
    /// Specific options for updaing a TM from TM Repo. 
    /// </summary>
    [Serializable]
    public class TMRepoQueryUpdateOptions
    {
        /// <summary>
        /// The keywords.
        /// </summary>
        public string[] Keywords;
        /// <summary>
        /// True if only new entries are inserted (pure append to TM). False if existing entries should be updated
        /// </summary>
        public bool DoNotUpdateExistingEntries;
        /// <summary>
        /// True: do not create new entries, only update existing entries
        /// </summary>
        public bool DoNotAddNewEntries; 
        /// <summary>
        /// Deletes the entries that are missing.
        /// </summary>
        public bool DeleteMissingEntries;
        /// <summary>
        /// Overides the TMRepo attributes back to their TM defaults.
        /// </summary>
        public bool OverrideTMRepoMetadata;
        /// <summary>
        /// True means "do not update entry if query entry is older than local entry"
        /// </summary>
        public bool DoNotUpdateNewerEntries;
        /// <summary>
        /// True means "do not update local entry if it was not modified since we got it from the TM".
        /// Applies only to entries seen by TM Query.
        /// </summary>
        public bool DoNotUpdateUntouchedEntries;
    }
}
