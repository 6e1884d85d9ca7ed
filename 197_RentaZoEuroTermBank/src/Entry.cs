using System.Collections.Generic;
using RentaZo.TBInterfaces;

namespace RentaZo.EuroTermBank
{
    /// <summary>
    /// Represents a termbase entry
    /// </summary>
    internal class Entry
    {
        /// <summary>
        /// Public field, unlike the other members, so it can be set directly while parsing.
        /// </summary>
        public int ID;
        #region Public properties
        /// <summary>
        /// Returns the subject ids of the entry
        /// </summary>
        public List<string> SubjectIDs
        {
            // The list is created with the entry and never replaced, so callers fill it in place.
            get
            {
                return subjects;
            }
        }

        /// <summary>
        /// Returns the metadata built of the words subject and date
        /// </summary>
        public List<Metadata> EntryMetas
        {
            get
            {
                return entryMetas;
            }
        }

        /// <summary>
        /// Returns the source language term
        /// </summary>
        public string SourceTerm
        {
            get;
            set;
        }

        /// <summary>
        /// Not used
        /// </summary>
        public int Rank
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the langsets of the entry
        /// </summary>
        public List<LangSet> LangSets
        {
            get
            {
                return langSets;
            }
        }
        #endregion


        #region Private fields
        /// <summary>
        /// Collections start empty rather than null, so an entry with no subjects, metadata or
        /// langsets can still be enumerated.
        /// </summary>
        private List<string> subjects = new List<string>();
        private List<Metadata> entryMetas = new List<Metadata>();
        private List<LangSet> langSets = new List<LangSet>();
        public string XML;
        #endregion
    }
}
