/*
 * Serializes one legacy termbase entry to a binary stream and rebuilds it on read. WriteEntry puts
 * every language's terms into one term list. It links each term to the next term of the same
 * language by index, with uint.MaxValue ending a chain. It then writes the header, language tank,
 * term tank, entry meta position and meta tank, in that order. ReadEntry reads those sections back
 * in the same order into raw records, and ReconstructEntry walks each language's term chain to
 * rebuild TBTerm objects, applying metas found at the stored positions in the meta tank.
 */
#pragma warning disable CS0618 // Legacy TB types deprecated — bridge code
using System;
using System.Collections.Generic;
using System.IO;
using RentaZo.Termbase.Common;

namespace RentaZo.NGTB.LegacyApi.OfflineSync;

/// <summary>
/// Writes / reads the binary body of a single legacy entry:
/// header, language tank, term tank, entry-level meta position and meta tank.
/// </summary>
internal static class BinaryEntrySerializer
{
    public static void WriteEntry(BinaryWriter w, TBEntry entry, TBMetaDefinitionData metaDefs)
    {
        // Each term is paired with the term-tank index of the following term in its language; the
        // indexes are positions in this list, so the list order is also the on-disk order of the
        // term tank.
        var termData = new List<(TBTerm Term, uint Next)>();
        var langTankIndex = new List<uint>();
        foreach (var lang in entry.Languages)
        {
            if (lang.Terms.Count == 0)
            {
                // uint.MaxValue marks a language with no terms, and the reader stops its chain
                // walk when it meets this value.
                langTankIndex.Add(uint.MaxValue);
            }
            else
            {
                langTankIndex.Add((uint)termData.Count);
                for (int j = 0; j < lang.Terms.Count; ++j)
                {
                    // The current term is stored at index termData.Count, so its successor will be
                    // at Count + 1; for a language with 3 terms starting at index 5 the links are
                    // 5→6, 6→7 and 7→MaxValue.
                    uint next = (j + 1 < lang.Terms.Count) ? (uint)(termData.Count + 1) : uint.MaxValue;
                    termData.Add((lang.Terms[j], next));
                }
            }
        }

        // The meta layout is built before anything is written, so that its language, term and
        // entry first positions can go into the records that come ahead of the meta tank.
        var metaTankLayout = MetaTankSerializer.BuildMetaTank(entry, metaDefs);

        // Header
        w.Write((uint)entry.ID);
        XorStringCodec.WriteWideString(w, entry.Modifier ?? string.Empty);
        OfflineInfo.WriteFileTime(w, entry.LastModified);

        // Language tank
        w.Write((uint)entry.Languages.Count);
        for (int i = 0; i < entry.Languages.Count; ++i)
        {
            // The language fetched here is paired with langTankIndex[i] and LangFirstMetaPos[i],
            // so this enumeration must yield the languages in the same order as the foreach over
            // entry.Languages above.
            var lang = System.Linq.Enumerable.ElementAt(entry.Languages.WhereLanguage(_ => true), i).Value;
            w.Write((uint)lang.ID);                       // unique language ID
            w.Write(metaTankLayout.LangFirstMetaPos[i]);
            w.Write(langTankIndex[i]);
            XorStringCodec.WriteNarrowString(w, lang.Language ?? string.Empty);
        }

        // Term tank
        w.Write((uint)termData.Count);
        for (int i = 0; i < termData.Count; ++i)
        {
            var (term, next) = termData[i];
            w.Write((uint)term.ID);                       // unique term ID
            w.Write(metaTankLayout.TermFirstMetaPos[i]);
            w.Write(next);
            XorStringCodec.WriteWideString(w, term.Text ?? string.Empty);
        }

        // Entry-level first meta position
        w.Write(metaTankLayout.EntryFirstMetaPos);

        // Meta tank
        MetaTankSerializer.WriteMetaTankFromLayout(w, metaTankLayout);
    }

    public static TBEntry ReadEntry(BinaryReader r, TBMetaDefinitionData metaDefs)
    {
        return ReadPlainEntry(r, metaDefs);
    }

    /// <summary>
    /// Reads the sections strictly in WriteEntry's order: ID, modifier, time, language tank, term
    /// tank, entry meta position and meta tank; positions are resolved only after every section has
    /// been read.
    /// </summary>
    private static TBEntry ReadPlainEntry(BinaryReader r, TBMetaDefinitionData metaDefs)
    {
        var entry = new TBEntry((int)r.ReadUInt32())
        {
            Modifier     = XorStringCodec.ReadWideString(r),
            LastModified = OfflineInfo.ReadFileTime(r),
        };

        // Languages
        var langItems = ReadLangItems(r);
        // Terms
        var termItems = ReadTermTank(r);

        // Entry-level meta pos
        uint entryMetaPos = r.ReadUInt32();

        // Meta items
        var metaItems = MetaTankSerializer.ReadMetaTank(r);

        // Reconstruct
        ReconstructEntry(entry, langItems, termItems, metaItems, entryMetaPos, metaDefs);
        return entry;
    }

    private static List<RawLangItem> ReadLangItems(BinaryReader r)
    {
        uint count = r.ReadUInt32();
        var items = new List<RawLangItem>();
        for (uint i = 0; i < count; ++i)
        {
            items.Add(new RawLangItem
            {
                UniqueID     = r.ReadUInt32(),
                FirstMetaPos = r.ReadUInt32(),
                FirstTermPos = r.ReadUInt32(),
                Lang         = XorStringCodec.ReadNarrowString(r),
            });
        }
        return items;
    }

    private static List<RawTerm> ReadTermTank(BinaryReader r)
    {
        uint count = r.ReadUInt32();
        var items = new List<RawTerm>();
        for (uint i = 0; i < count; ++i)
        {
            items.Add(new RawTerm
            {
                UniqueID     = r.ReadUInt32(),
                FirstMetaPos = r.ReadUInt32(),
                NextTermPos  = r.ReadUInt32(),
                Text         = XorStringCodec.ReadWideString(r),
            });
        }
        return items;
    }

    private static void ReconstructEntry(
        TBEntry                         entry,
        List<RawLangItem>               langItems,
        List<RawTerm>                   terms,
        List<MetaItem>                  metas,
        uint                            firstMetaPos,
        TBMetaDefinitionData            metaDefs)
    {
        var customDefs = MetaTankSerializer.ResolveCustomDefs(metaDefs);
        MetaTankSerializer.ApplyEntryMetas(entry, metas, firstMetaPos, customDefs);

        foreach (var li in langItems)
        {
            var lang = new TBItem((int)li.UniqueID, li.Lang);
            MetaTankSerializer.ApplyLangMetas(lang, metas, li.FirstMetaPos, customDefs);

            uint termPos = li.FirstTermPos;
            int steps = 0;
            // The walk stops at the MaxValue sentinel, at a position past the end of the term
            // tank, or after terms.Count steps, so a chain that loops back on itself cannot run
            // forever.
            while (termPos != uint.MaxValue && termPos < terms.Count && steps++ < terms.Count)
            {
                var raw = terms[(int)termPos];
                var (caseSense, partialMatch, isProtected, def, note, forbiddenNote, status,
                     (customInts, customStrings)) =
                    MetaTankSerializer.ExtractTermMetas(metas, raw.FirstMetaPos, customDefs);

                var term = new TBTerm(
                    (int)raw.UniqueID,
                    raw.Text,
                    def,
                    status,
                    forbiddenNote,
                    note,
                    isProtected,
                    caseSense,
                    partialMatch,
                    customInts,
                    null);
                // Custom string metas are not passed to the constructor; they are appended to the
                // term's custom meta list after it is built.
                foreach (var m in customStrings) term.CustomMetas.MetaInfos.Add(m);

                lang.Terms.Add(term);
                termPos = raw.NextTermPos;
            }

            entry.Languages.Add(lang);
        }
    }

    /// <summary>
    /// Raw language-tank record in on-disk field order; FirstTermPos is either a term-tank index or
    /// uint.MaxValue.
    /// </summary>
    private struct RawLangItem
    {
        public uint   UniqueID;
        public uint   FirstMetaPos;
        public uint   FirstTermPos;
        public string Lang;
    }

    /// <summary>
    /// Raw term-tank record in on-disk field order; NextTermPos points to the next term of the same
    /// language or is uint.MaxValue.
    /// </summary>
    private struct RawTerm
    {
        public uint   UniqueID;
        public uint   FirstMetaPos;
        public uint   NextTermPos;
        public string Text;
    }
}
