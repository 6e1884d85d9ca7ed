/*
 * Converts a termbase entry's built-in and custom metadata into a flat list of MetaItem records
 * and back, and reads and writes that list as a binary meta tank. BuildMetaTank appends records
 * scope by scope: the entry first, then every language, then every term of every language. It
 * links each scope's records into a chain whose positions are list indices, with uint.MaxValue
 * ending a chain. WriteMetaTankFromLayout and ReadMetaTank move the list through a stream in
 * order, and each record carries a value size so a reader can step past it. The Apply and Extract
 * methods walk a chain from its first position, copy built-in IDs onto fields and decode IDs from
 * 32 up through the map from ResolveCustomDefs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RentaZo.Termbase.Common;

namespace RentaZo.NGTB.LegacyApi.OfflineSync
{
    /// <summary>
    /// Builds, reads, and resolves the Meta Tank.
    /// Each entry/language/term has an independent singly-linked list of MetaItem records;
    /// built-in declarations use IDs 6-23, custom declarations start at 32.
    /// </summary>
    internal static class MetaTankSerializer
    {
        /// <summary>
        /// Type tags are the first field of every record and choose how WriteMeta and ReadMeta
        /// encode the value. They are separate from declaration IDs, which name the field the value
        /// belongs to.
        /// </summary>
        private const uint MetaTypeString = 1;
        private const uint MetaTypeTime = 2;
        private const uint MetaTypeInt = 3;
        private const uint MetaTypeFloat = 4;
        private const uint MetaTypeValueSet = 5;
        private const uint MetaTypeCaseSense = 6;
        private const uint MetaTypeIntVector = 7;

        /// <summary>
        /// IDs below this value are treated as built-in by IsBuiltInDeclId, so a custom
        /// definition's Id must be at least 32 for its records to be decoded on read.
        /// </summary>
        internal const int FirstCustomDeclarationId = 32;

        /// <summary>
        /// Result of BuildMetaTank: the records, plus the index of the first record of each scope's
        /// chain, or uint.MaxValue for an empty chain.
        /// </summary>
        internal sealed class MetaTankLayout
        {
            public uint EntryFirstMetaPos;
            public List<MetaItem> Metas = new List<MetaItem>();
            /// <summary>
            /// One position per item of entry.Languages, in the same order.
            /// </summary>
            public List<uint> LangFirstMetaPos = new List<uint>();
            /// <summary>
            /// One position per term across all languages, flattened in language order and then
            /// term order, so a reader must walk languages and terms in that same order to pair
            /// them up.
            /// </summary>
            public List<uint> TermFirstMetaPos = new List<uint>();
        }

        /// <summary>
        /// Every built-in helper appends a record even for empty values, so the entry scope always
        /// holds nine built-ins, each language at least one and each term at least eight. With no
        /// custom metas, one language and two terms give entry records 0-8, language record 9, and
        /// terms 10-17 and 18-25.
        /// </summary>
        public static MetaTankLayout BuildMetaTank(TBEntry entry, TBMetaDefinitionData metaDefs)
        {
            MetaTankLayout layout = new MetaTankLayout();
            List<MetaItem> metas = layout.Metas;
            // Custom metas are matched by scope and name when writing, while reading matches them
            // by ID instead.
            Dictionary<(TBMetaScope Scope, string Name), TBMetaDefinition> defsByScopeName = BuildDefsByScopeName(metaDefs);

            int entryStart = metas.Count;
            AddStringMeta(metas, 8, entry.Domain);
            AddStringMeta(metas, 9, entry.Subject);
            AddStringMeta(metas, 10, entry.ClientID);
            AddStringMeta(metas, 11, entry.ProjectID);
            AddStringMeta(metas, 6, entry.Creator);
            AddTimeMeta(metas, 7, entry.Created);
            AddStringMeta(metas, 13, entry.ImageCaption);
            AddStringMeta(metas, 12, entry.Note);
            // Declaration 14 is always written with an empty string, and none of the apply methods
            // reads it back. As a built-in ID it is skipped on read.
            AddStringMeta(metas, 14, string.Empty);
            AddCustomMetas(metas, entry.CustomMetas, TBMetaScope.Entry, defsByScopeName);
            int entryEnd = metas.Count;
            ChainScope(metas, entryStart, entryEnd);
            // Because the built-ins are always present, entryStart is 0 and this is never
            // uint.MaxValue here.
            layout.EntryFirstMetaPos = entryStart < entryEnd ? (uint)entryStart : uint.MaxValue;

            foreach (TBItem langItem in entry.Languages)
            {
                int langStart = metas.Count;
                AddStringMeta(metas, 15, langItem.Definition);
                AddCustomMetas(metas, langItem.CustomMetas, TBMetaScope.Language, defsByScopeName);
                int langEnd = metas.Count;
                ChainScope(metas, langStart, langEnd);
                layout.LangFirstMetaPos.Add(langStart < langEnd ? (uint)langStart : uint.MaxValue);
            }

            // Terms are laid out in a second pass, after every language record, so all language
            // chains come first and the term chains follow them as one block.
            foreach (TBItem langItem in entry.Languages)
            {
                foreach (TBTerm term in langItem.Terms)
                {
                    int termStart = metas.Count;
                    AddCaseSenseMeta(metas, 16, term.CaseSense);
                    // Partial match is stored as the integer from PartialMatchToInt, so Half
                    // becomes 50.
                    AddIntMeta(metas, 22, PartialMatchToInt(term.PartialMatch));
                    AddIntMeta(metas, 21, term.IsForbidden ? 1 : 0);
                    AddStringMeta(metas, 17, term.Example);
                    AddStringMeta(metas, 18, term.GrammarGender);
                    AddStringMeta(metas, 20, term.GrammarPartOfSpeech);
                    AddStringMeta(metas, 19, term.GrammarNumber);
                    // A null or empty vector is written as a count of zero and reads back as an
                    // empty array, not as null.
                    AddIntVectorMeta(metas, 23, term.PrefixBoundaries);
                    AddCustomMetas(metas, term.CustomMetas, TBMetaScope.Term, defsByScopeName);
                    int termEnd = metas.Count;
                    ChainScope(metas, termStart, termEnd);
                    layout.TermFirstMetaPos.Add(termStart < termEnd ? (uint)termStart : uint.MaxValue);
                }
            }

            return layout;
        }

        /// <summary>
        /// Links the records in [start, end) so each one points at the next index and the last ends
        /// the chain with uint.MaxValue. Each chain is therefore a contiguous run of the list.
        /// </summary>
        private static void ChainScope(List<MetaItem> metas, int start, int end)
        {
            for (int i = start; i < end; i++)
            {
                metas[i].NextMetaPos = i + 1 < end ? (uint)(i + 1) : uint.MaxValue;
            }
        }

        /// <summary>
        /// Writes the record count and then every record in list order. The order must not change,
        /// because NextMetaPos values are list indices, not byte offsets.
        /// </summary>
        public static void WriteMetaTankFromLayout(BinaryWriter w, MetaTankLayout layout)
        {
            w.Write((uint)layout.Metas.Count);
            foreach (MetaItem item in layout.Metas)
            {
                WriteMeta(w, item);
            }
        }

        public static List<MetaItem> ReadMetaTank(BinaryReader r)
        {
            uint count = r.ReadUInt32();
            // Each meta record carries at least a 16-byte header (type, declaration, next, size).
            if (count > RemainingBytes(r) / 16)
            {
                throw new InvalidDataException("Meta tank record count exceeds the available data.");
            }
            // The check above keeps this capacity within what the stream could hold; for example,
            // 100 remaining bytes allow at most 6 records, so a count of 7 is rejected.
            List<MetaItem> metas = new List<MetaItem>((int)count);
            for (uint i = 0; i < count; i++)
            {
                metas.Add(ReadMeta(r));
            }
            return metas;
        }

        /// <summary>
        /// Walks a scope's meta chain and applies known built-in metadata onto an entry/language/term,
        /// and decodes custom metadata via the definition map into the object's CustomMetas collection.
        /// </summary>
        public static void ApplyEntryMetas(TBEntry entry, List<MetaItem> metas, uint firstMetaPos, Dictionary<uint, TBMetaDefinition> defsById)
        {
            uint p = firstMetaPos;
            // The walk stops at uint.MaxValue or at any position outside the list. Only
            // declarations 6-13 set entry fields. Other IDs below 32, such as 14, are ignored, and
            // IDs from 32 up go through DecodeCustom.
            while (p != uint.MaxValue && p < metas.Count)
            {
                MetaItem m = metas[(int)p];
                switch (m.DeclarationId)
                {
                    // Null strings become empty, so these entry fields are never set to null here.
                    case 6: entry.Creator = m.StringValue ?? string.Empty; break;
                    case 7: entry.Created = m.TimeValue; break;
                    case 8: entry.Domain = m.StringValue ?? string.Empty; break;
                    case 9: entry.Subject = m.StringValue ?? string.Empty; break;
                    case 10: entry.ClientID = m.StringValue ?? string.Empty; break;
                    case 11: entry.ProjectID = m.StringValue ?? string.Empty; break;
                    case 12: entry.Note = m.StringValue ?? string.Empty; break;
                    case 13: entry.ImageCaption = m.StringValue ?? string.Empty; break;
                    default:
                        if (!IsBuiltInDeclId(m.DeclarationId))
                        {
                            TBMetaInfo mi = DecodeCustom(m, defsById);
                            // A custom record whose ID has no usable definition decodes to null
                            // and is dropped.
                            if (mi != null) entry.CustomMetas.MetaInfos.Add(mi);
                        }
                        break;
                }
                p = m.NextMetaPos;
            }
        }

        /// <summary>
        /// Works like ApplyEntryMetas for a language scope: declaration 15 sets Definition, other
        /// built-in IDs are ignored, and IDs from 32 up are decoded as custom metas.
        /// </summary>
        public static void ApplyLangMetas(TBItem item, List<MetaItem> metas, uint firstMetaPos, Dictionary<uint, TBMetaDefinition> defsById)
        {
            uint p = firstMetaPos;
            while (p != uint.MaxValue && p < metas.Count)
            {
                MetaItem m = metas[(int)p];
                if (m.DeclarationId == 15)
                {
                    item.Definition = m.StringValue ?? string.Empty;
                }
                else if (!IsBuiltInDeclId(m.DeclarationId))
                {
                    TBMetaInfo mi = DecodeCustom(m, defsById);
                    if (mi != null) item.CustomMetas.MetaInfos.Add(mi);
                }
                p = m.NextMetaPos;
            }
        }

        /// <summary>
        /// Returns the term values instead of setting them on a term. A field with no record in the
        /// chain keeps its default: case sense Near, partial match Half, not forbidden, empty
        /// strings and null prefix boundaries.
        /// </summary>
        public static (TBCaseSense CaseSense, TBPartialMatch PartialMatch, bool IsForbidden,
            string Example, string Gender, string Number, string PartOfSpeech, (int[] PrefixBoundaries, List<TBMetaInfo> CustomMetas)) ExtractTermMetas(
            List<MetaItem> metas, uint firstMetaPos, Dictionary<uint, TBMetaDefinition> defsById)
        {
            TBCaseSense caseSense = TBCaseSense.Near;
            TBPartialMatch partialMatch = TBPartialMatch.Half;
            bool isForbidden = false;
            string example = string.Empty;
            string gender = string.Empty;
            string number = string.Empty;
            string pos = string.Empty;
            int[] prefixBoundaries = null;
            List<TBMetaInfo> customMetas = new List<TBMetaInfo>();

            uint p = firstMetaPos;
            while (p != uint.MaxValue && p < metas.Count)
            {
                MetaItem m = metas[(int)p];
                switch (m.DeclarationId)
                {
                    // IntToCaseSense maps 0, 1 and 2 to Insensitive, Near and Strict, and anything
                    // else to Strict.
                    case 16: caseSense = IntToCaseSense(m.IntValue); break;
                    case 17: example = m.StringValue ?? string.Empty; break;
                    case 18: gender = m.StringValue ?? string.Empty; break;
                    case 19: number = m.StringValue ?? string.Empty; break;
                    case 20: pos = m.StringValue ?? string.Empty; break;
                    case 21: isForbidden = m.IntValue != 0; break;
                    // Unlisted integers map to Any, so only 0, 50, 100 and -1 come back as
                    // written.
                    case 22: partialMatch = IntToPartialMatch(m.IntValue); break;
                    case 23: prefixBoundaries = m.IntVectorValue; break;
                    default:
                        if (!IsBuiltInDeclId(m.DeclarationId))
                        {
                            TBMetaInfo mi = DecodeCustom(m, defsById);
                            if (mi != null) customMetas.Add(mi);
                        }
                        break;
                }
                p = m.NextMetaPos;
            }

            // Prefix boundaries and custom metas travel together as the inner tuple in the last
            // element.
            return (caseSense, partialMatch, isForbidden, example, gender, number, pos, (prefixBoundaries, customMetas));
        }

        /// <summary>
        /// Builds a map from declaration ID to custom meta definition.
        /// </summary>
        public static Dictionary<uint, TBMetaDefinition> ResolveCustomDefs(TBMetaDefinitionData metaDefs)
        {
            // Keys each usable custom definition by its ID, which DecodeCustom uses to choose how
            // to decode a record.
            return BuildDefsById(metaDefs);
        }

        private static void AddStringMeta(List<MetaItem> metas, uint declId, string value)
        {
            // Null becomes an empty string, so a string record is always added even when the field
            // is unset.
            metas.Add(new MetaItem { TypeTag = MetaTypeString, DeclarationId = declId, StringValue = value ?? string.Empty });
        }

        private static void AddTimeMeta(List<MetaItem> metas, uint declId, DateTime value)
        {
            metas.Add(new MetaItem { TypeTag = MetaTypeTime, DeclarationId = declId, TimeValue = value });
        }

        private static void AddIntMeta(List<MetaItem> metas, uint declId, int value)
        {
            metas.Add(new MetaItem { TypeTag = MetaTypeInt, DeclarationId = declId, IntValue = value });
        }

        private static void AddCaseSenseMeta(List<MetaItem> metas, uint declId, TBCaseSense value)
        {
            // Stores the enum's integer value under the case-sense tag, and ExtractTermMetas reads
            // it back through IntToCaseSense.
            metas.Add(new MetaItem { TypeTag = MetaTypeCaseSense, DeclarationId = declId, IntValue = (int)value });
        }

        private static void AddIntVectorMeta(List<MetaItem> metas, uint declId, int[] value)
        {
            metas.Add(new MetaItem { TypeTag = MetaTypeIntVector, DeclarationId = declId, IntVectorValue = value });
        }

        /// <summary>
        /// Skips null, deleted and built-in definitions and those with a non-positive Id. A null
        /// name is keyed as empty, and when two definitions share a scope and name the later one
        /// wins.
        /// </summary>
        private static Dictionary<(TBMetaScope Scope, string Name), TBMetaDefinition> BuildDefsByScopeName(TBMetaDefinitionData metaDefs)
        {
            Dictionary<(TBMetaScope, string), TBMetaDefinition> map = new Dictionary<(TBMetaScope, string), TBMetaDefinition>();
            if (metaDefs?.Definitions == null)
            {
                return map;
            }

            foreach (TBMetaDefinition def in metaDefs.Definitions)
            {
                if (def == null || def.Deleted || def.BuiltIn || def.Id <= 0)
                {
                    continue;
                }
                map[(def.Scope, def.Name ?? string.Empty)] = def;
            }
            return map;
        }

        private static Dictionary<uint, TBMetaDefinition> BuildDefsById(TBMetaDefinitionData metaDefs)
        {
            Dictionary<uint, TBMetaDefinition> map = new Dictionary<uint, TBMetaDefinition>();
            if (metaDefs?.Definitions == null)
            {
                return map;
            }

            foreach (TBMetaDefinition def in metaDefs.Definitions)
            {
                if (def == null || def.Deleted || def.BuiltIn || def.Id <= 0)
                {
                    continue;
                }
                // Uses the same filter as BuildDefsByScopeName, and a later definition with the
                // same Id replaces the earlier one.
                map[(uint)def.Id] = def;
            }
            return map;
        }

        private static void AddCustomMetas(List<MetaItem> metas, TBMetaData customMetas, TBMetaScope scope,
            Dictionary<(TBMetaScope, string), TBMetaDefinition> defs)
        {
            // Nothing is appended when there are no custom metas or no usable definitions.
            if (customMetas?.MetaInfos == null || defs.Count == 0)
            {
                return;
            }
            // entries that fail name lookup under their own scope are intentionally dropped.
            foreach (TBMetaInfo mi in customMetas.MetaInfos)
            {
                // Metas without a value are skipped rather than written with defaults.
                if (mi?.Value == null || mi.Value.ValueAsObject == null)
                {
                    continue;
                }
                if (!defs.TryGetValue((scope, mi.Name ?? string.Empty), out TBMetaDefinition def))
                {
                    continue;
                }

                MetaItem meta = EncodeCustom(def, mi.Value);
                if (meta != null)
                {
                    metas.Add(meta);
                }
            }
        }

        /// <summary>
        /// Encodes a custom meta per its declared value kind, using the declared kind rather than the
        /// runtime value's kind.
        /// </summary>
        private static MetaItem EncodeCustom(TBMetaDefinition def, TBPolymorphicValue value)
        {
            uint declId = (uint)def.Id;
            switch (def)
            {
                case TBValueSetMetaDefinition valueSet:
                {
                    // Value-set metas store the index of the value's text in AllowedValues. With
                    // allowed values a, b and c, the text b gives 1. Text not in the list, or a
                    // null list, gives 0, which reads back as the first allowed value.
                    string text = (value as TBStringValue)?.Value ?? value.ValueAsObject?.ToString() ?? string.Empty;
                    int idx = valueSet.AllowedValues?.IndexOf(text) ?? -1;
                    return new MetaItem { TypeTag = MetaTypeValueSet, DeclarationId = declId, IntValue = idx < 0 ? 0 : idx };
                }
                case TBBooleanMetaDefinition _:
                    // Booleans share the value-set tag and are stored as 1 for true and 0
                    // otherwise.
                    return new MetaItem { TypeTag = MetaTypeValueSet, DeclarationId = declId, IntValue = (value as TBBooleanValue)?.Value == true ? 1 : 0 };
                case TBIntegerMetaDefinition _:
                case TBPartialMatchMetaDefinition _:
                    // If the runtime value is not a TBIntegerValue, 0 is stored. Each case below
                    // likewise stores its default when the runtime kind does not match.
                    return new MetaItem { TypeTag = MetaTypeInt, DeclarationId = declId, IntValue = (value as TBIntegerValue)?.Value ?? 0 };
                case TBFloatingPointMetaDefinition _:
                    return new MetaItem { TypeTag = MetaTypeFloat, DeclarationId = declId, FloatValue = (value as TBFloatingPointValue)?.Value ?? 0 };
                case TBDateTimeMetaDefinition _:
                    return new MetaItem { TypeTag = MetaTypeTime, DeclarationId = declId, TimeValue = (value as TBDateTimeValue)?.Value ?? DateTime.MinValue };
                case TBCaseSenseMetaDefinition _:
                    // Case-sense custom metas take their number from an integer value, not from a
                    // case-sense enum.
                    return new MetaItem { TypeTag = MetaTypeCaseSense, DeclarationId = declId, IntValue = (value as TBIntegerValue)?.Value ?? 0 };
                case TBIntegerVectorMetaDefinition _:
                    return new MetaItem { TypeTag = MetaTypeIntVector, DeclarationId = declId, IntVectorValue = (value as TBIntegerVectorValue)?.Value };
                default:
                {
                    // Strings are used as they are, images by their ID, and anything else through
                    // ToString.
                    string stringValue = (value as TBStringValue)?.Value
                        ?? (value as TBImageValue)?.Value?.ID.ToString()
                        ?? value.ValueAsObject?.ToString()
                        ?? string.Empty;
                    return new MetaItem { TypeTag = MetaTypeString, DeclarationId = declId, StringValue = stringValue };
                }
            }
        }

        private static TBMetaInfo DecodeCustom(MetaItem meta, Dictionary<uint, TBMetaDefinition> defsById)
        {
            // A record whose ID has no usable definition, for example a deleted one, decodes to
            // null, and the callers drop it.
            TBMetaDefinition def = defsById.TryGetValue(meta.DeclarationId, out TBMetaDefinition found) ? found : null;
            if (def == null)
            {
                return null;
            }

            TBPolymorphicValue value;
            // The value kind comes from the definition, not from the record's type tag. The
            // definition must match the kind the record was encoded with, or the property read
            // here holds only its default.
            switch (def)
            {
                case TBValueSetMetaDefinition valueSet:
                    // An index outside AllowedValues yields an empty string.
                    value = new TBStringValue(valueSet.AllowedValues != null
                        && meta.IntValue >= 0 && meta.IntValue < valueSet.AllowedValues.Count
                        ? valueSet.AllowedValues[meta.IntValue]
                        : string.Empty);
                    break;
                case TBBooleanMetaDefinition _:
                    value = new TBBooleanValue(meta.IntValue != 0);
                    break;
                case TBIntegerMetaDefinition _:
                case TBPartialMatchMetaDefinition _:
                case TBCaseSenseMetaDefinition _:
                    value = new TBIntegerValue(meta.IntValue);
                    break;
                case TBFloatingPointMetaDefinition _:
                    value = new TBFloatingPointValue(meta.FloatValue);
                    break;
                case TBDateTimeMetaDefinition _:
                    value = new TBDateTimeValue(meta.TimeValue);
                    break;
                case TBIntegerVectorMetaDefinition _:
                    value = new TBIntegerVectorValue(meta.IntVectorValue ?? Array.Empty<int>());
                    break;
                default:
                    value = new TBStringValue(meta.StringValue ?? string.Empty);
                    break;
            }

            // The name and scope come from the definition. Nothing in the record supplies them.
            return new TBMetaInfo(def.Name ?? string.Empty, def.Scope, value);
        }

        private static bool IsBuiltInDeclId(uint declId)
        {
            // IDs 0-31 count as built-in, including 24-31, which none of the apply methods
            // handles.
            return declId < FirstCustomDeclarationId;
        }

        private static void WriteMeta(BinaryWriter w, MetaItem meta)
        {
            w.Write(meta.TypeTag);
            w.Write(meta.DeclarationId);
            w.Write(meta.NextMetaPos);
            // Remembers where the four-byte size field sits so the value length, known only after
            // the value is written, can be written back there.
            long sizePos = w.BaseStream.Position;
            w.Write(0xFFBADBADu);
            long valueStart = w.BaseStream.Position;

            switch (meta.TypeTag)
            {
                // An unknown type tag writes no value bytes, which gives a size of 0.
                case MetaTypeString:
                    XorStringCodec.WriteWideString(w, meta.StringValue ?? string.Empty);
                    break;
                case MetaTypeTime:
                    OfflineInfo.WriteFileTime(w, meta.TimeValue);
                    break;
                case MetaTypeInt:
                    w.Write(meta.IntValue);
                    break;
                case MetaTypeFloat:
                    w.Write(meta.FloatValue);
                    break;
                case MetaTypeValueSet:
                    w.Write((uint)meta.IntValue);
                    break;
                case MetaTypeCaseSense:
                    w.Write((uint)meta.IntValue);
                    break;
                case MetaTypeIntVector:
                    if (meta.IntVectorValue != null && meta.IntVectorValue.Length > 0)
                    {
                        // A vector is a count followed by that many 32-bit values, and null and
                        // empty both become a count of 0.
                        w.Write((uint)meta.IntVectorValue.Length);
                        foreach (int v in meta.IntVectorValue)
                        {
                            w.Write((uint)v);
                        }
                    }
                    else
                    {
                        w.Write(0u);
                    }
                    break;
            }

            long valueEnd = w.BaseStream.Position;
            // Size counts only the value bytes after the 16-byte header; for an int record it is
            // 4.
            uint size = (uint)(valueEnd - valueStart);
            // The stream must be seekable. After the size is written, the writer returns to the
            // end of the value so the next record follows it.
            w.BaseStream.Seek(sizePos, SeekOrigin.Begin);
            w.Write(size);
            w.BaseStream.Seek(valueEnd, SeekOrigin.Begin);
        }

        private static MetaItem ReadMeta(BinaryReader r)
        {
            MetaItem meta = new MetaItem
            {
                TypeTag = r.ReadUInt32(),
                DeclarationId = r.ReadUInt32(),
                NextMetaPos = r.ReadUInt32()
            };

            uint size = r.ReadUInt32();
            long valueStart = r.BaseStream.Position;

            // An unknown type tag reads nothing here, and the seek below steps over it using its
            // size.
            switch (meta.TypeTag)
            {
                case MetaTypeString:
                    meta.StringValue = XorStringCodec.ReadWideString(r);
                    break;
                case MetaTypeTime:
                    meta.TimeValue = OfflineInfo.ReadFileTime(r);
                    break;
                case MetaTypeInt:
                    meta.IntValue = r.ReadInt32();
                    break;
                case MetaTypeFloat:
                    meta.FloatValue = r.ReadDouble();
                    break;
                case MetaTypeValueSet:
                    meta.IntValue = (int)r.ReadUInt32();
                    break;
                case MetaTypeCaseSense:
                    meta.IntValue = (int)r.ReadUInt32();
                    break;
                case MetaTypeIntVector:
                    uint count = r.ReadUInt32();
                    // Rejects counts that could not fit in the remaining bytes before allocating;
                    // for example, 40 bytes left allow at most 10 values.
                    if (count > RemainingBytes(r) / 4)
                    {
                        throw new InvalidDataException("Integer vector length exceeds the available data.");
                    }
                    int[] vec = new int[count];
                    for (uint i = 0; i < count; i++)
                    {
                        vec[i] = (int)r.ReadUInt32();
                    }
                    meta.IntVectorValue = vec;
                    break;
            }

            // Seeking to the end given by the size keeps the reader aligned with the next record,
            // even when the value was read short or not at all.
            long valueEnd = valueStart + size;
            if (r.BaseStream.Position != valueEnd)
            {
                r.BaseStream.Seek(valueEnd, SeekOrigin.Begin);
            }
            return meta;
        }

        private static long RemainingBytes(BinaryReader r)
        {
            long remaining = r.BaseStream.Length - r.BaseStream.Position;
            // Clamped at zero so the callers' divisions never go negative when the position is
            // past the end.
            return remaining < 0 ? 0 : remaining;
        }

        /// <summary>
        /// Any, Half, None and Custom map to 0, 50, 100 and -1. Any other value maps to 0, which
        /// reads back as Any.
        /// </summary>
        private static int PartialMatchToInt(TBPartialMatch pm)
        {
            switch (pm)
            {
                case TBPartialMatch.Any: return 0;
                case TBPartialMatch.Half: return 50;
                case TBPartialMatch.None: return 100;
                case TBPartialMatch.Custom: return -1;
                default: return 0;
            }
        }

        private static TBPartialMatch IntToPartialMatch(int v)
        {
            switch (v)
            {
                case 0: return TBPartialMatch.Any;
                case 50: return TBPartialMatch.Half;
                case 100: return TBPartialMatch.None;
                case -1: return TBPartialMatch.Custom;
                default: return TBPartialMatch.Any;
            }
        }

        private static TBCaseSense IntToCaseSense(int v)
        {
            switch (v)
            {
                case 0: return TBCaseSense.Insensitive;
                case 1: return TBCaseSense.Near;
                case 2: return TBCaseSense.Strict;
                default: return TBCaseSense.Strict;
            }
        }
    }

    /// <summary>
    /// One meta tank record. Which value property is used depends on TypeTag, and the others keep
    /// their defaults.
    /// </summary>
    internal class MetaItem
    {
        public uint TypeTag { get; set; }
        public uint DeclarationId { get; set; }
        /// <summary>
        /// Defaults to the end-of-chain marker, so a record that is never linked ends its chain.
        /// </summary>
        public uint NextMetaPos { get; set; } = uint.MaxValue;
        public string StringValue { get; set; }
        public int IntValue { get; set; }
        public double FloatValue { get; set; }
        /// <summary>
        /// MinValue is written as a zero time by OfflineInfo.WriteFileTime.
        /// </summary>
        public DateTime TimeValue { get; set; } = DateTime.MinValue;
        public int[] IntVectorValue { get; set; }
    }
}
