/*
 * Mutable holders filled while assembling one legacy entry: an entry owns its language items, each
 * language item owns its terms, and every level keeps its own list of custom meta values. The
 * built-in fields are set by the LegacyMetaTankReader Apply methods as they walk each scope's
 * chain; any field with no matching item keeps its default, an empty string, zero or null.
 */
using System;
using System.Collections.Generic;
using RentaZo.NGTB.Model;

namespace RentaZo.NGTB.LegacyImport.Internal
{
    /// <summary>
    /// In-memory snapshot of a single legacy entry plus its language items and terms.
    /// </summary>
    internal sealed class LegacyParsedEntry
    {
        public uint LegacyId;
        public string Modifier = string.Empty;
        public DateTime ModifTimeUtc;
        public string Creator = string.Empty;
        public DateTime CreatedUtc;
        public string Domain = string.Empty;
        public string Subject = string.Empty;
        public string ClientId = string.Empty;
        public string ProjectId = string.Empty;
        public string Note = string.Empty;
        public string ImageCaption = string.Empty;
        /// <summary>
        /// Null unless the image meta item's text parsed as a Guid.
        /// </summary>
        public Guid? ImageGuid;
        public List<LegacyParsedLangItem> LangItems = new List<LegacyParsedLangItem>();
        public uint NextUniqueId;
        public List<RentaZo.NGTB.Model.MetaValue> CustomMetas = new List<RentaZo.NGTB.Model.MetaValue>();
        public PendingState PendingState;
        public bool NeedsModeration;
        public LegacyParsedEntry? OriginalSnapshot;
    }

    internal sealed class LegacyParsedLangItem
    {
        public int LegacyId;
        public string Lang = string.Empty;
        public string Definition = string.Empty;
        public List<LegacyParsedTerm> Terms = new List<LegacyParsedTerm>();
        public List<RentaZo.NGTB.Model.MetaValue> CustomMetas = new List<RentaZo.NGTB.Model.MetaValue>();
    }

    internal sealed class LegacyParsedTerm
    {
        public int LegacyId;
        public string Text = string.Empty;
        public CaseSensitivity CaseSense;
        public PartialMatch PartialMatch;
        public bool Forbidden;
        public string Example = string.Empty;
        public string GrammarGender = string.Empty;
        public string GrammarNumber = string.Empty;
        public string GrammarPartOfSpeech = string.Empty;
        /// <summary>
        /// Empty unless a prefix-boundaries item was present; the array may then be shared with the
        /// meta item it came from.
        /// </summary>
        public int[] PrefixBoundaries = Array.Empty<int>();
        public List<RentaZo.NGTB.Model.MetaValue> CustomMetas = new List<RentaZo.NGTB.Model.MetaValue>();
    }
}
