/*
 * Reads meta tank items from a binary stream and distributes them onto parsed entries, language
 * items and terms. Each item header gives a type tag, a declaration id, a next-item index and a
 * value size; the value is decoded by tag and the stream is then repositioned to the value start
 * plus that size, so unknown or partly read values do not misalign the next item. The Apply
 * methods walk a linked chain through the item list by index, from a given start until the end
 * marker or an out-of-range index. Built-in ids fill named fields, and ids from 24 up become model
 * MetaValues named after their definition.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace RentaZo.NGTB.LegacyImport.Internal
{
    /// <summary>
    /// Deserializes the on-disk meta tank format used inside every scope (entry, language, global).
    /// Each item is: tag + declId + nextMetaPos + valueSize + value bytes.
    /// The reader skips to the value start plus valueSize after each value, so unknown values survive.
    /// </summary>
    internal static class LegacyMetaTankReader
    {
        // Meta type tags
        private const uint MetaTypeString    = 1;
        /// <summary>
        /// Tags 1 to 7 select how ReadMetaItem decodes the value and how CanonicalizeValue and
        /// ToMetaValue render it; other tags are read as opaque bytes.
        /// </summary>
        private const uint MetaTypeTime      = 2;
        private const uint MetaTypeInt       = 3;
        private const uint MetaTypeFloat     = 4;
        private const uint MetaTypeValueSet  = 5;
        private const uint MetaTypeCaseSense = 6;
        private const uint MetaTypeIntVector = 7;

        // Well-known index entries for the global meta tank (index = declarationId)
        // SubjectField=0 Client=1 Project=2 ImageFolder=3 Servers=4 ImageServer=5
        // Creator=6 CreateTime=7 Domain=8 Subject=9 Client=10 Project=11
        // Note=12 ImageCaption=13 Image=14 Definition=15 CaseSense=16 Example=17
        // Grammar Gender/Number/PoS=18-20 Forbidden=21 PartialThreshold=22 PrefixBoundaries=23
        // FirstCustomMeta=24

        private const uint DeclCreator = 6;
        /// <summary>
        /// Declaration ids matched by the Apply methods; ids 0 to 5 are handled by
        /// LegacyGlobalInfoReader.ToTermBaseInfo instead.
        /// </summary>
        private const uint DeclCreateTime = 7;
        private const uint DeclDomain = 8;
        private const uint DeclSubject = 9;
        private const uint DeclClient = 10;
        private const uint DeclProject = 11;
        private const uint DeclNote = 12;
        private const uint DeclImageCaption = 13;
        private const uint DeclImage = 14;
        private const uint DeclDefinition = 15;
        private const uint DeclCaseSense = 16;
        private const uint DeclExample = 17;
        private const uint DeclGrammarGender = 18;
        private const uint DeclGrammarNumber = 19;
        private const uint DeclGrammarPartOfSpeech = 20;
        private const uint DeclForbidden = 21;
        private const uint DeclPartialThreshold = 22;
        private const uint DeclPrefixBoundaries = 23;
        /// <summary>
        /// Ids at or above this are custom and go through ToMetaValue; built-in ids that have no
        /// case in a given scope are dropped there.
        /// </summary>
        private const uint FirstCustomDecl = 24;

        /// <summary>Reads one meta item collection (4-byte count + items).</summary>
        public static List<LegacyMetaItem> ReadMetaTank(BinaryReader r)
        {
            // The declared count comes straight from the file and is not trusted for allocation.
            uint count = r.ReadUInt32();
            // Each item carries at least a 16-byte header, so the stream bounds the capacity.
            long remaining = Math.Max(0L, r.BaseStream.Length - r.BaseStream.Position);
            // Example: count 1000000 with 160 bytes left gives min(1000000, 160 / 16) = 10; the
            // int.MaxValue bound keeps the cast from overflowing.
            int capacity = (int)Math.Min(Math.Min((long)count, remaining / 16), int.MaxValue);
            var items = new List<LegacyMetaItem>(capacity);
            // The list still grows to count items if they are present; if the stream runs out
            // first, ReadMetaItem throws EndOfStreamException to the caller.
            for (uint i = 0; i < count; i++)
                items.Add(ReadMetaItem(r));
            return items;
        }

        /// <summary>Reads a single meta item. Used for global default-value meta.</summary>
        public static LegacyMetaItem ReadSingleMetaValue(BinaryReader r)
        {
            // Same layout as a tank item, header included, but with no count prefix in front.
            return ReadMetaItem(r);
        }

        /// <summary>Best-effort text canonicalization of a meta value.</summary>
        public static string CanonicalizeValue(LegacyMetaItem meta)
        {
            // ValueSet and CaseSense print as their integer code, times use the round-trip "o"
            // format and doubles "R", all culture-invariant; an int vector {3, 7} becomes "3,7",
            // and unknown tags give an empty string.
            switch (meta.TypeTag)
            {
                case MetaTypeString:  return meta.StringValue ?? string.Empty;
                case MetaTypeTime:    return meta.TimeValue.ToString("o", CultureInfo.InvariantCulture);
                case MetaTypeInt:
                case MetaTypeValueSet:
                case MetaTypeCaseSense:
                    return meta.IntValue.ToString(CultureInfo.InvariantCulture);
                case MetaTypeFloat:   return meta.FloatValue.ToString("R", CultureInfo.InvariantCulture);
                case MetaTypeIntVector:
                {
                    var vec = meta.IntVectorValue ?? Array.Empty<int>();
                    var sb = new StringBuilder();
                    for (int i = 0; i < vec.Length; i++)
                    {
                        if (i > 0) sb.Append(',');
                        sb.Append(vec[i].ToString(CultureInfo.InvariantCulture));
                    }
                    return sb.ToString();
                }
                default: return string.Empty;
            }
        }

        private static LegacyMetaItem ReadMetaItem(BinaryReader r)
        {
            var item = new LegacyMetaItem();
            item.TypeTag = r.ReadUInt32();
            item.DeclarationId = r.ReadUInt32();
            item.NextMetaPos = r.ReadUInt32();
            uint valueSize = r.ReadUInt32();

            // Position just after the 16-byte header; the value occupies valueSize bytes from here
            // whatever the decoder below reads.
            long valueStart = r.BaseStream.Position;

            switch (item.TypeTag)
            {
                case MetaTypeString:
                    item.StringValue = XorStringCodec.ReadWideString(r);
                    break;
                case MetaTypeTime:
                    item.TimeValue = LegacyTimeCodec.ReadTime(r);
                    break;
                case MetaTypeInt:
                    item.IntValue = r.ReadInt32();
                    break;
                case MetaTypeFloat:
                    item.FloatValue = r.ReadDouble();
                    break;
                case MetaTypeValueSet:
                    // Stored unsigned and reinterpreted as int, so codes above int.MaxValue become
                    // negative.
                    item.IntValue = (int)r.ReadUInt32();
                    break;
                case MetaTypeCaseSense:
                    item.IntValue = (int)r.ReadUInt32();
                    break;
                case MetaTypeIntVector:
                    {
                        // The element count is checked against the remaining bytes at 4 per
                        // element before allocating, so an oversized count fails with
                        // EndOfStreamException instead of a huge array.
                        uint n = r.ReadUInt32();
                        if (n > (r.BaseStream.Length - r.BaseStream.Position) / 4)
                            throw new EndOfStreamException();
                        var vec = new int[n];
                        for (uint i = 0; i < n; i++) vec[i] = (int)r.ReadUInt32();
                        item.IntVectorValue = vec;
                        break;
                    }
                default:
                    // Unknown type - the value bytes are skipped below.
                    break;
            }

            // Skip to the end of this item regardless - guarantees forward compatibility.
            long expectedEnd = valueStart + valueSize;
            // Seek also moves backward when the decoder read past valueSize, e.g. a string whose
            // own length prefix exceeds the declared size; this requires a seekable stream.
            if (r.BaseStream.Position != expectedEnd)
                r.BaseStream.Seek(expectedEnd, SeekOrigin.Begin);

            return item;
        }

        /// <summary>Walks the scope's NextMetaPos chain and applies entry-scope declarations onto the parsed entry.</summary>
        public static void ApplyEntryScope(
            LegacyParsedEntry entry,
            List<LegacyMetaItem> metas,
            uint firstMetaPos,
            IReadOnlyList<LegacyMetaDefinition> metaDefs)
        {
            // pos is an index into metas, not a byte offset. A later item with the same built-in
            // id overwrites an earlier one, while custom items accumulate in chain order.
            uint pos = firstMetaPos;
            while (pos != 0xFFFFFFFFu && pos < metas.Count)
            {
                var m = metas[(int)pos];
                switch (m.DeclarationId)
                {
                    case DeclCreator:     entry.Creator = m.StringValue ?? string.Empty; break;
                    case DeclCreateTime:  entry.CreatedUtc = m.TimeValue; break;
                    case DeclDomain:      entry.Domain = m.StringValue ?? string.Empty; break;
                    case DeclSubject:     entry.Subject = m.StringValue ?? string.Empty; break;
                    case DeclClient:      entry.ClientId = m.StringValue ?? string.Empty; break;
                    case DeclProject:     entry.ProjectId = m.StringValue ?? string.Empty; break;
                    case DeclNote:        entry.Note = m.StringValue ?? string.Empty; break;
                    case DeclImageCaption:entry.ImageCaption = m.StringValue ?? string.Empty; break;
                    case DeclImage:
                        // The image is kept only when the text parses as a Guid; otherwise
                        // ImageGuid keeps whatever value it had.
                        if (!string.IsNullOrEmpty(m.StringValue) && Guid.TryParse(m.StringValue, out var imgGuid))
                            entry.ImageGuid = imgGuid;
                        break;
                    default:
                        // Custom metas past the built-in region are appended to CustomMetas; anything else is ignored.
                        if (m.DeclarationId >= FirstCustomDecl)
                        {
                            // ToMetaValue returns null when the id has no matching named
                            // definition or the tag is unknown; such items are dropped without
                            // notice.
                            var converted = ToMetaValue(m, metaDefs);
                            if (converted != null) entry.CustomMetas.Add(converted);
                        }
                        break;
                }
                pos = m.NextMetaPos;
            }
        }

        /// <summary>Walks the scope's NextMetaPos chain and applies language-scope declarations onto the parsed language item.</summary>
        public static void ApplyLangScope(
            LegacyParsedLangItem lang,
            List<LegacyMetaItem> metas,
            uint firstMetaPos,
            IReadOnlyList<LegacyMetaDefinition> metaDefs)
        {
            // Same chain walk as ApplyEntryScope; only Definition is built-in here, so entry-level
            // ids such as Note are ignored at language scope.
            uint pos = firstMetaPos;
            while (pos != 0xFFFFFFFFu && pos < metas.Count)
            {
                var m = metas[(int)pos];
                switch (m.DeclarationId)
                {
                    case DeclDefinition: lang.Definition = m.StringValue ?? string.Empty; break;
                    default:
                        if (m.DeclarationId >= FirstCustomDecl)
                        {
                            var converted = ToMetaValue(m, metaDefs);
                            if (converted != null) lang.CustomMetas.Add(converted);
                        }
                        break;
                }
                pos = m.NextMetaPos;
            }
        }

        /// <summary>
        /// Same chain walk for terms; the case and partial-match codes read IntValue, and Forbidden
        /// is true for any nonzero IntValue.
        /// </summary>
        public static void ApplyTermScope(
            LegacyParsedTerm term,
            List<LegacyMetaItem> metas,
            uint firstMetaPos,
            IReadOnlyList<LegacyMetaDefinition> metaDefs)
        {
            uint pos = firstMetaPos;
            while (pos != 0xFFFFFFFFu && pos < metas.Count)
            {
                var m = metas[(int)pos];
                switch (m.DeclarationId)
                {
                    case DeclCaseSense:     term.CaseSense = MapCaseSense(m.IntValue); break;
                    case DeclExample:       term.Example = m.StringValue ?? string.Empty; break;
                    case DeclGrammarGender: term.GrammarGender = m.StringValue ?? string.Empty; break;
                    case DeclGrammarNumber: term.GrammarNumber = m.StringValue ?? string.Empty; break;
                    case DeclGrammarPartOfSpeech: term.GrammarPartOfSpeech = m.StringValue ?? string.Empty; break;
                    case DeclForbidden:     term.Forbidden = m.IntValue != 0; break;
                    case DeclPartialThreshold: term.PartialMatch = MapPartialMatch(m.IntValue); break;
                    // The array reference from the meta item is stored as is, not copied.
                    case DeclPrefixBoundaries: term.PrefixBoundaries = m.IntVectorValue ?? Array.Empty<int>(); break;
                    default:
                        if (m.DeclarationId >= FirstCustomDecl)
                        {
                            var converted = ToMetaValue(m, metaDefs);
                            if (converted != null) term.CustomMetas.Add(converted);
                        }
                        break;
                }
                pos = m.NextMetaPos;
            }
        }

        /// <summary>Converts a custom meta item into a model value; integer vectors become comma-separated text.</summary>
        private static RentaZo.NGTB.Model.MetaValue? ToMetaValue(LegacyMetaItem meta, IReadOnlyList<LegacyMetaDefinition> metaDefs)
        {
            // Custom meta declarations are matched to the meta definitions by position.
            if (meta.DeclarationId >= (uint)metaDefs.Count) return null;
            // The definition list is indexed directly by the raw declaration id, so id 30 needs at
            // least 31 definitions; a definition with an empty name also yields null.
            var def = metaDefs[(int)meta.DeclarationId];
            if (string.IsNullOrEmpty(def.Name)) return null;

            // Both the Int and CaseSense tags become Integer, while ValueSet keeps its own model
            // type.
            switch (meta.TypeTag)
            {
                case MetaTypeString: return new RentaZo.NGTB.Model.MetaValue.Text(def.Name, meta.StringValue ?? string.Empty);
                case MetaTypeTime:   return new RentaZo.NGTB.Model.MetaValue.DateTimeUtc(def.Name, meta.TimeValue);
                case MetaTypeInt:    return new RentaZo.NGTB.Model.MetaValue.Integer(def.Name, meta.IntValue);
                case MetaTypeFloat:  return new RentaZo.NGTB.Model.MetaValue.Real(def.Name, meta.FloatValue);
                case MetaTypeValueSet: return new RentaZo.NGTB.Model.MetaValue.ValueSet(def.Name, meta.IntValue);
                case MetaTypeCaseSense: return new RentaZo.NGTB.Model.MetaValue.Integer(def.Name, meta.IntValue);
                case MetaTypeIntVector:
                {
                    var vec = meta.IntVectorValue ?? Array.Empty<int>();
                    var sb = new System.Text.StringBuilder();
                    for (int i = 0; i < vec.Length; i++)
                    {
                        if (i > 0) sb.Append(',');
                        sb.Append(vec[i].ToString(System.Globalization.CultureInfo.InvariantCulture));
                    }
                    return new RentaZo.NGTB.Model.MetaValue.Text(def.Name, sb.ToString());
                }
                default: return null;
            }
        }

        /// <summary>
        /// Codes 0 to 2 map one to one; any other code falls back to Insensitive, the same as code
        /// 2.
        /// </summary>
        private static RentaZo.NGTB.Model.CaseSensitivity MapCaseSense(int v) => v switch
        {
            0 /* CASE_SENSITIVE */    => RentaZo.NGTB.Model.CaseSensitivity.Strict,
            1 /* CASE_NEAR_SENSITIVE*/ => RentaZo.NGTB.Model.CaseSensitivity.Asymmetric,
            2 /* CASE_INSENSITIVE */  => RentaZo.NGTB.Model.CaseSensitivity.Insensitive,
            _ => RentaZo.NGTB.Model.CaseSensitivity.Insensitive
        };

        /// <summary>
        /// Only the exact thresholds -1, 0, 50 and 100 are recognized; any other value, e.g. 75,
        /// falls back to Any.
        /// </summary>
        private static RentaZo.NGTB.Model.PartialMatch MapPartialMatch(int v) => v switch
        {
            -1  => RentaZo.NGTB.Model.PartialMatch.Custom,
             0  => RentaZo.NGTB.Model.PartialMatch.Any,
            50  => RentaZo.NGTB.Model.PartialMatch.Half,
            100 => RentaZo.NGTB.Model.PartialMatch.None,
            _   => RentaZo.NGTB.Model.PartialMatch.Any
        };
    }

    /// <summary>One item parsed from a meta tank (all scopes).</summary>
    internal sealed class LegacyMetaItem
    {
        /// <summary>
        /// The tag decides which of the value fields below was filled; the others keep their
        /// defaults.
        /// </summary>
        public uint TypeTag;
        public uint DeclarationId;
        /// <summary>
        /// Index of the next item of the same chain within the tank list; 0xFFFFFFFF ends the
        /// chain.
        /// </summary>
        public uint NextMetaPos = 0xFFFFFFFFu;
        public DateTime TimeValue = DateTime.MinValue;
        public string? StringValue;
        public int IntValue;
        public double FloatValue;
        public int[]? IntVectorValue;
    }
}
