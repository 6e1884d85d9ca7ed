/*
 * Serializable types for replacing metadata and recording entry history. A named polymorphic
 * value, and per-language groups of such values at language and term level, describe replacements.
 * Two history classes mark an entry's creation and deletion and only pass a timestamp and modifier
 * to their base.
 */
using System;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;

namespace RentaZo.Termbase.Common.Server
{
    [Serializable]
    public class ReplaceMetadataItem
    {
        public readonly string Name;
        /// <summary>
        /// Name is readonly once constructed, while Value can be reassigned.
        /// </summary>
        public TBPolymorphicValue Value;

        public ReplaceMetadataItem(string name, TBPolymorphicValue value)
        {
            this.Name = name;
            this.Value = value;
        }
    }

    [Serializable]
    public class ReplaceMetadataLangItem
    {
        public readonly string Language;
        public ReplaceMetadataItem[] LangLevelMetas;
        public ReplaceMetadataItem[] TermLevelMetas;
        /// <summary>
        /// Only Language is set; both meta arrays stay null until the caller assigns them.
        /// </summary>
        public ReplaceMetadataLangItem(string lang)
        {
            this.Language = lang;
        }
    }

    /// <summary>
    /// Creation and deletion pass identical arguments to the base, so only the subclass type tells
    /// the two events apart.
    /// </summary>
    [Serializable]
    public class EntryCreatedTBEntryHistory : TBEntryHistoryBase
    {
        public EntryCreatedTBEntryHistory(DateTime modified, string modifier) 
            : base(modified, modifier) { }
    }

    [Serializable]
    public class EntryDeletedTBEntryHistory : TBEntryHistoryBase
    {
        public EntryDeletedTBEntryHistory(DateTime modified, string modifier) 
            : base(modified, modifier) { }
    }
}
