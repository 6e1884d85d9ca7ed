/*
 * Wraps a SearchSettings value and adds two SearchSideTM fields: the side a search starts on and
 * the side to search. Start segment, start position, case sensitivity and whole-word mode are read
 * and written straight through to the wrapped settings.
 */
using RentaZo.CoreStructures;
using System;

namespace RentaZo.TranslationMemory.Common
{
    /// <summary>
    /// Simple extension to SearchSettings in order to provide utility search mode discrimination.
    /// </summary>
    [Serializable]
    public struct SearchSettingsTM
    {
        private SearchSettings stgs;
        public int StartSegment { get { return stgs.StartSegment; } set { stgs.StartSegment = value; } }
        public int StartPosition { get { return stgs.StartPosition; } set { stgs.StartPosition = value; } }
        public bool CaseSensitive { get { return stgs.CaseSensitive; } set { stgs.CaseSensitive = value; } }
        public bool OnlyWholeWords { get { return stgs.OnlyWholeWords; } set { stgs.OnlyWholeWords = value; } }

        /// <summary>
        /// These two sides are plain public fields, kept apart from the wrapped SearchSettings.
        /// </summary>
        public SearchSideTM StartSide;
        public SearchSideTM SideToSearch;

        public SearchSettingsTM(SearchSettings stgs, SearchSideTM startSide, SearchSideTM sideToSearch)
        {
            this.stgs = stgs;
            this.StartSide = startSide;
            this.SideToSearch = sideToSearch;
        }
    }
}
