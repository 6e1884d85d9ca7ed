/*
 * Holds text-search options: where the search starts and how it matches.
 */
using System;

namespace RentaZo.TranslationMemory.Common
{
    [Serializable]
    public struct SearchSettings
    {
        /// <summary>
        /// These are public mutable fields of a struct, so copies change independently.
        /// </summary>
        public int StartSegment;
        public int StartPosition;
        public bool CaseSensitive;
        public bool OnlyWholeWords;
    } // SearchSettings
}
