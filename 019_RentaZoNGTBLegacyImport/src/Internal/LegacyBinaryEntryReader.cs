/*
 * Decodes one entry compartment from a binary stream into a LegacyParsedEntry.
 * ReadEntryFromCompartment reads each stored view through ReadPlainEntry, skips that view's hyper
 * tank and pairs the entry with its view type. It then hands the list to SelectView and stamps the
 * trailing revision on the result. ReadPlainEntry reads the language items and the flat term tank,
 * then the meta tank, and only then rebuilds each language's terms by following index links
 * through the term tank, so every scope-apply call has the meta tank available.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RentaZo.NGTB.Model;

namespace RentaZo.NGTB.LegacyImport.Internal
{
    /// <summary>
    /// Reads an entry compartment: every stored view of the entry is decoded and
    /// the view to import is selected by its view type.
    /// </summary>
    internal static class LegacyBinaryEntryReader
    {
        /// <summary>
        /// View type codes read after each stored view; SelectView compares against these, and a
        /// view whose type matches none of its four checks can still be returned through the
        /// views[0] fallback.
        /// </summary>
        private const uint ViewNotSet = 0;
        private const uint ViewOriginal = 1;
        private const uint ViewModified = 2;
        private const uint ViewDeleted = 3;
        private const uint ViewNewBorn = 4;

        /// <summary>
        /// Picks the view to import: a new-born view wins, then a modified view (keeping
        /// the original as its snapshot), then a deleted view (reported on the original
        /// when there is one), otherwise the original or the first view.
        /// </summary>
        internal static LegacyParsedEntry SelectView(List<(LegacyParsedEntry Entry, uint ViewType)> views)
        {
            // An empty list yields a new LegacyParsedEntry rather than failing.
            if (views.Count == 0)
                return new LegacyParsedEntry();

            // Only the first view of each type is used; later views of the same type are ignored.
            LegacyParsedEntry? original = views.Where(v => v.ViewType == ViewOriginal).Select(v => v.Entry).FirstOrDefault();
            LegacyParsedEntry? modified = views.Where(v => v.ViewType == ViewModified).Select(v => v.Entry).FirstOrDefault();
            LegacyParsedEntry? newBorn = views.Where(v => v.ViewType == ViewNewBorn).Select(v => v.Entry).FirstOrDefault();
            LegacyParsedEntry? deleted = views.Where(v => v.ViewType == ViewDeleted).Select(v => v.Entry).FirstOrDefault();

            LegacyParsedEntry selected;
            if (newBorn != null)
            {
                selected = newBorn;
                selected.PendingState = PendingState.NewBorn;
            }
            else if (modified != null)
            {
                selected = modified;
                selected.PendingState = PendingState.Modified;
                // OriginalSnapshot stays null when no original view was stored.
                selected.OriginalSnapshot = original;
            }
            else if (deleted != null)
            {
                // Example: views (A, original) and (D, deleted) return A marked Deleted; D itself
                // is returned only when no original exists.
                selected = original ?? deleted;
                selected.PendingState = PendingState.Deleted;
            }
            else
            {
                // Without new-born, modified or deleted views, the original wins, otherwise
                // whichever view was stored first.
                selected = original ?? views[0].Entry;
                selected.PendingState = PendingState.None;
            }

            // Any pending state other than None flags the entry for moderation.
            selected.NeedsModeration = selected.PendingState != PendingState.None;
            return selected;
        }

        public static LegacyParsedEntry ReadEntryFromCompartment(BinaryReader r, IReadOnlyList<LegacyMetaDefinition> metaDefs)
        {
            uint hyperTankCount = r.ReadUInt32();
            var views = new List<(LegacyParsedEntry Entry, uint ViewType)>();
            // The stream holds, per view, a plain entry, its hyper tank and then the view type, so
            // the hyper tank must be skipped to reach the type.
            for (uint i = 0; i < hyperTankCount; i++)
            {
                LegacyParsedEntry entry = ReadPlainEntry(r, metaDefs);
                SkipHyperTank(r);
                uint viewType = r.ReadUInt32();
                views.Add((entry, viewType));
            }

            // One revision value follows all views and is given to both the selected entry and its
            // snapshot.
            uint entryRevision = r.ReadUInt32();

            LegacyParsedEntry selected = SelectView(views);
            selected.NextUniqueId = entryRevision;
            if (selected.OriginalSnapshot != null)
                selected.OriginalSnapshot.NextUniqueId = entryRevision;

            return selected;
        }

        private static LegacyParsedEntry ReadPlainEntry(BinaryReader r, IReadOnlyList<LegacyMetaDefinition> metaDefs)
        {
            // Reads follow the stream layout: id, modifier, time, language items, term tank, first
            // entry meta position, meta tank.
            var entry = new LegacyParsedEntry { LegacyId = r.ReadUInt32() };
            entry.Modifier = XorStringCodec.ReadWideString(r);
            entry.ModifTimeUtc = LegacyTimeCodec.ReadTime(r);

            var rawLangItems = ReadLangItems(r);
            var rawTerms = ReadTermTank(r);

            uint firstEntryMetaPos = r.ReadUInt32();
            var metaItems = LegacyMetaTankReader.ReadMetaTank(r);
            LegacyMetaTankReader.ApplyEntryScope(entry, metaItems, firstEntryMetaPos, metaDefs);

            foreach (RawLangItem raw in rawLangItems)
            {
                var lang = new LegacyParsedLangItem { LegacyId = (int)raw.UniqueId, Lang = raw.Lang };
                LegacyMetaTankReader.ApplyLangScope(lang, metaItems, raw.FirstMetaPos, metaDefs);

                // Terms form a linked list through the term tank: FirstTermPos starts it and each
                // NextTermPos names the next index. Example: FirstTermPos 0, term 0 links to 2,
                // term 2 holds uint.MaxValue, giving terms 0 and 2 in that order. An index at or
                // past the tank size also ends the chain.
                uint termPos = raw.FirstTermPos;
                while (termPos != uint.MaxValue && (long)termPos < rawTerms.Count)
                {
                    RawTerm raw0 = rawTerms[(int)termPos];
                    var term = new LegacyParsedTerm { LegacyId = (int)raw0.UniqueId, Text = raw0.Text };
                    LegacyMetaTankReader.ApplyTermScope(term, metaItems, raw0.FirstMetaPos, metaDefs);
                    lang.Terms.Add(term);
                    termPos = raw0.NextTermPos;
                }

                entry.LangItems.Add(lang);
            }

            return entry;
        }

        /// <summary>
        /// Moves past a hyper tank without keeping it: per item two uints, a byte count and that
        /// many bytes.
        /// </summary>
        private static void SkipHyperTank(BinaryReader r)
        {
            uint count = r.ReadUInt32();
            for (uint i = 0; i < count; i++)
            {
                r.ReadUInt32();
                r.ReadUInt32();
                uint snapshotSize = r.ReadUInt32();
                // A size larger than the bytes left throws before ReadBytes is asked to allocate
                // it.
                if (snapshotSize > r.BaseStream.Length - r.BaseStream.Position)
                    throw new EndOfStreamException("Snapshot size exceeds the remaining compartment data.");
                // A zero size reads nothing.
                if (snapshotSize > 0)
                    r.ReadBytes((int)snapshotSize);
            }
        }

        private static List<RawLangItem> ReadLangItems(BinaryReader r)
        {
            uint count = r.ReadUInt32();
            var items = new List<RawLangItem>();
            for (uint i = 0; i < count; i++)
            {
                // Object initializers run in textual order, so these assignments must stay in the
                // stream's field order.
                items.Add(new RawLangItem
                {
                    UniqueId = r.ReadUInt32(),
                    FirstMetaPos = r.ReadUInt32(),
                    FirstTermPos = r.ReadUInt32(),
                    Lang = XorStringCodec.ReadNarrowString(r),
                });
            }
            return items;
        }

        private static List<RawTerm> ReadTermTank(BinaryReader r)
        {
            uint count = r.ReadUInt32();
            var items = new List<RawTerm>();
            for (uint i = 0; i < count; i++)
            {
                items.Add(new RawTerm
                {
                    UniqueId = r.ReadUInt32(),
                    FirstMetaPos = r.ReadUInt32(),
                    NextTermPos = r.ReadUInt32(),
                    Text = XorStringCodec.ReadWideString(r),
                });
            }
            return items;
        }

        /// <summary>
        /// FirstTermPos indexes the term tank, with uint.MaxValue meaning no terms; FirstMetaPos is
        /// passed to ApplyLangScope.
        /// </summary>
        private struct RawLangItem
        {
            public uint UniqueId;
            public uint FirstMetaPos;
            public uint FirstTermPos;
            public string Lang;
        }

        /// <summary>
        /// NextTermPos links to the next term of the same language, and uint.MaxValue ends the
        /// chain.
        /// </summary>
        private struct RawTerm
        {
            public uint UniqueId;
            public uint FirstMetaPos;
            public uint NextTermPos;
            public string Text;
        }
    }

    /// <summary>
    /// One modification decoded by LegacyChangeLogReader; only the fields belonging to its change
    /// type's payload are filled.
    /// </summary>
    internal sealed class LegacyChangeLogEntry
    {
        public int ChangeType;
        public string Modifier = string.Empty;
        public DateTime ModifTime;
        public int LanguageID;
        public int TermID;
        public bool Implied;
        public string? Value;
        public string? MetaValueText;
        public string? OldValueText;
        /// <summary>
        /// Stays -1 unless the change type carries a meta value payload.
        /// </summary>
        public int MetaDeclarationId = -1;
    }
}
