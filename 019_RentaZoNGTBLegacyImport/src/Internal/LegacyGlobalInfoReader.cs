/*
 * Parses the termbase summary stream field by field in a fixed order and then converts the result
 * into model types. ReadFrom reads a magic word and version, the identity strings, the language
 * list, flags, version-gated timestamps, the moderation mode, an optional offline block that is
 * skipped, the meta field declarations and the global meta tank, and last a trailing last-used
 * block that may be absent. Strings come through XorStringCodec, timestamps through
 * LegacyTimeCodec and meta items through LegacyMetaTankReader. ToTermBaseInfo and
 * ToMetaDefinitions run afterwards on the filled fields and read nothing from the stream.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace RentaZo.NGTB.LegacyImport.Internal
{
    /// <summary>
    /// Binary deserializer for the on-disk TermBaseInfo (MemoQTB.mtb) file.
    /// Skips the offline info body.
    /// </summary>
    internal sealed class LegacyGlobalInfoReader
    {
        /// <summary>
        /// Raw version word from the header; it decides which optional fields ReadFrom and
        /// ReadMetaDefinition consume, e.g. 131085, which is (2 &lt;&lt; 16) + 13, and above adds
        /// the QTerm flag and last-modified time.
        /// </summary>
        public uint Version;
        public string Guid = string.Empty;
        public string Name = string.Empty;
        public List<string> Languages = new List<string>();
        public int EntryNumber;
        public bool Intact;
        public bool ReadOnly;
        public bool IsLogged;
        public bool IsQTerm;
        /// <summary>
        /// Both timestamps stay MinValue when the file version predates them, or when
        /// LegacyTimeCodec rejects the stored ticks.
        /// </summary>
        public DateTime LastModifiedUtc = DateTime.MinValue;
        public DateTime StartOfUtcEra = DateTime.MinValue;
        public bool PriorEntriesConvertedToUtc;
        public uint Moderation;
        public bool IsOffline;
        /// <summary>
        /// Kept in file order, including built-in and deleted declarations; ToMetaDefinitions uses
        /// the position in this list as the declaration id.
        /// </summary>
        public List<LegacyMetaDefinition> MetaDefinitions = new List<LegacyMetaDefinition>();
        /// <summary>
        /// Global-scope meta items; ToTermBaseInfo picks label values out of it by declaration ids
        /// 0 to 5.
        /// </summary>
        public List<LegacyMetaItem> GlobalMetaTank = new List<LegacyMetaItem>();
        public DateTime LastUsedUtc = DateTime.MinValue;

        /// <summary>
        /// Any moderation value other than None (0) counts as moderated, including unrecognized
        /// codes.
        /// </summary>
        public bool IsModerated => LegacyModeration.IsModerated(Moderation);
        /// <summary>
        /// True for every value except Early (1), so both None (0) and Late (2) give true.
        /// </summary>
        public bool ModerationLateDisclosure => LegacyModeration.ModLateDisclosure(Moderation);

        /// <summary>Reads the mtb contents from the given reader.</summary>
        public static LegacyGlobalInfoReader ReadFrom(BinaryReader r)
        {
            var result = new LegacyGlobalInfoReader();

            // Marker pair: magic + version.
            r.ReadUInt32(); // magic
            // The magic word before this is read only to advance the stream; its value is not
            // checked.
            result.Version = r.ReadUInt32();

            result.Guid = XorStringCodec.ReadNarrowString(r);
            result.Name = XorStringCodec.ReadWideString(r);

            // A 32-bit count followed by that many narrow strings; a count of 0 leaves Languages
            // empty.
            uint langCount = r.ReadUInt32();
            for (uint i = 0; i < langCount; i++)
                result.Languages.Add(XorStringCodec.ReadNarrowString(r));

            result.EntryNumber = r.ReadInt32();
            result.Intact = r.ReadByte() != 0;
            result.ReadOnly = r.ReadByte() != 0;
            result.IsLogged = r.ReadByte() != 0;

            // Fields added in later formats are read only when the version reaches their
            // threshold; reading them from an older file would shift every field that follows.
            if (result.Version >= 131085u) // VERSION_4_5
            {
                result.IsQTerm = r.ReadByte() != 0;
                result.LastModifiedUtc = LegacyTimeCodec.ReadTime(r);
            }
            // Version 131086 and above also stores the UTC era start and a one-byte conversion
            // flag.
            if (result.Version >= 131086u) // VERSION_5_0_UTC
            {
                result.StartOfUtcEra = LegacyTimeCodec.ReadTime(r);
                result.PriorEntriesConvertedToUtc = r.ReadByte() != 0;
            }

            result.Moderation = r.ReadUInt32();
            result.IsOffline = r.ReadByte() != 0;
            // The offline block has no length prefix, so it must be consumed field by field to
            // reach the meta declarations.
            if (result.IsOffline)
                SkipOfflineInfo(r);

            // The version is passed on because each declaration's layout also depends on it.
            uint metaCount = r.ReadUInt32();
            for (uint i = 0; i < metaCount; i++)
                result.MetaDefinitions.Add(ReadMetaDefinition(r, result.Version));

            result.GlobalMetaTank = LegacyMetaTankReader.ReadMetaTank(r);

            // Last-used storage may be missing - leave as MinValue.
            try
            {
                // If the stream ends anywhere inside this block, the catch below leaves
                // LastUsedUtc at MinValue and the rest of the result intact. Each record, a narrow
                // string and two 32-bit words, is read and discarded.
                uint luCount = r.ReadUInt32();
                for (uint i = 0; i < luCount; i++)
                {
                    XorStringCodec.ReadNarrowString(r);
                    r.ReadUInt32();
                    r.ReadUInt32();
                }
                result.LastUsedUtc = LegacyTimeCodec.ReadTime(r);
            }
            catch (EndOfStreamException)
            {
                // tail missing; LastUsedUtc stays MinValue
            }

            return result;
        }

        /// <summary>
        /// Files below version 131085 stop after the allowed values, leaving BuiltIn, ReadOnly and
        /// Deleted false, Description empty, ManagedType 0 and no default value.
        /// </summary>
        private static LegacyMetaDefinition ReadMetaDefinition(BinaryReader r, uint version)
        {
            var m = new LegacyMetaDefinition();
            m.Name = XorStringCodec.ReadWideString(r);
            m.Scope = r.ReadUInt32();
            m.Type = r.ReadUInt32();
            m.Unique = r.ReadByte() != 0;
            m.Required = r.ReadByte() != 0;

            uint allowedCount = r.ReadUInt32();
            for (uint i = 0; i < allowedCount; i++)
                m.AllowedValues.Add(XorStringCodec.ReadWideString(r));

            if (version >= 131085u) // VERSION_4_5
            {
                m.BuiltIn = r.ReadByte() != 0;
                m.ReadOnly = r.ReadByte() != 0;
                m.Deleted = r.ReadByte() != 0;
                m.Description = XorStringCodec.ReadWideString(r);
                m.ManagedType = r.ReadUInt32();
                // The hide flag is read only to advance the stream and is not stored.
                r.ReadByte(); // hide
                // A nonzero byte means a default value follows as one complete meta item with its
                // own header, which is turned into text through CanonicalizeValue.
                if (r.ReadByte() != 0)
                {
                    var def = LegacyMetaTankReader.ReadSingleMetaValue(r);
                    m.DefaultValueText = LegacyMetaTankReader.CanonicalizeValue(def);
                }
            }

            return m;
        }

        /// <summary>
        /// Consumes the offline block in stored order: a narrow string, a 32-bit word, an 8-byte
        /// time, a wide string and another 32-bit word; nothing is kept.
        /// </summary>
        private static void SkipOfflineInfo(BinaryReader r)
        {
            XorStringCodec.ReadNarrowString(r); // externalInfo
            r.ReadUInt32();                      // externalID
            LegacyTimeCodec.SkipTime(r);         // lastOnlineCheckTime
            XorStringCodec.ReadWideString(r);    // extURL
            r.ReadUInt32();                      // remoteLastModif
        }

        public RentaZo.NGTB.Model.TermBaseInfo ToTermBaseInfo()
        {
            // Extract well-known labels from the meta tank (by declaration id).
            string subjectField = string.Empty, client = string.Empty, project = string.Empty;
            string imageFolder = string.Empty, servers = string.Empty, imageServer = string.Empty;

            // Null or empty values are skipped, a later item with the same id overwrites an
            // earlier one, and items with any other id are ignored.
            for (int i = 0; i < GlobalMetaTank.Count; i++)
            {
                var m = GlobalMetaTank[i];
                if (string.IsNullOrEmpty(m.StringValue)) continue;
                switch (m.DeclarationId)
                {
                    case 0: subjectField = m.StringValue!; break;
                    case 1: client = m.StringValue!; break;
                    case 2: project = m.StringValue!; break;
                    case 3: imageFolder = m.StringValue!; break;
                    case 4: servers = m.StringValue!; break;
                    case 5: imageServer = m.StringValue!; break;
                }
            }

            // A stored guid that does not parse is replaced by a freshly generated one, so
            // importing the same file twice then yields different ids.
            var guid = System.Guid.TryParse(Guid, out var parsed) ? parsed : System.Guid.NewGuid();

            return new RentaZo.NGTB.Model.TermBaseInfo
            (
                Name,
                guid,
                System.Collections.Immutable.ImmutableArray.CreateRange(Languages),
                imageServer,
                subjectField,
                client,
                project,
                imageFolder,
                servers,
                ReadOnly,
                IsModerated,
                ModerationLateDisclosure,
                IsLogged,
                IsQTerm
            );
        }

        /// <summary>
        /// Built-in and deleted declarations are dropped, but DeclarationId is the index i in the
        /// full list, so ids keep their stored positions; e.g. if index 0 is built-in, the first
        /// definition returned has DeclarationId 1.
        /// </summary>
        public List<RentaZo.NGTB.Model.MetaDefinition> ToMetaDefinitions()
        {
            var result = new List<RentaZo.NGTB.Model.MetaDefinition>(MetaDefinitions.Count);
            for (int i = 0; i < MetaDefinitions.Count; i++)
            {
                var src = MetaDefinitions[i];
                if (src.BuiltIn || src.Deleted) continue;

                result.Add(new RentaZo.NGTB.Model.MetaDefinition
                (
                    Name: src.Name,
                    Scope: MapScope(src.Scope),
                    Kind: MapKind(src.ManagedType),
                    Description: src.Description ?? string.Empty,
                    ReadOnly: src.ReadOnly,
                    Unique: src.Unique,
                    Required: src.Required,
                    DefaultValue: src.DefaultValueText,
                    AllowedValues: System.Collections.Immutable.ImmutableArray.CreateRange(src.AllowedValues),
                    DeclarationId: i
                ));
            }
            return result;
        }

        /// <summary>
        /// Maps the four stored scope codes; any other value throws, which aborts the whole
        /// ToMetaDefinitions call.
        /// </summary>
        private static RentaZo.NGTB.Model.MetaScope MapScope(uint legacyScope) => legacyScope switch
        {
            0 /* SCOPE_TERM */        => RentaZo.NGTB.Model.MetaScope.Term,
            1 /* SCOPE_LANGUAGE */    => RentaZo.NGTB.Model.MetaScope.Language,
            2 /* SCOPE_ENTRY */       => RentaZo.NGTB.Model.MetaScope.Entry,
            3 /* SCOPE_MULTI_LANG */  => RentaZo.NGTB.Model.MetaScope.Global,
            _ => throw new ArgumentOutOfRangeException(nameof(legacyScope), legacyScope, "Unknown legacy meta scope value.")
        };

        /// <summary>
        /// Unlike MapScope, unknown managed types fall back to String instead of throwing; the
        /// user-list type 6 also maps to String.
        /// </summary>
        private static RentaZo.NGTB.Model.MetaKind MapKind(uint legacyManagedType) => legacyManagedType switch
        {
            0 /* TYPE_STRING   */ => RentaZo.NGTB.Model.MetaKind.String,
            1 /* TYPE_TIME     */ => RentaZo.NGTB.Model.MetaKind.DateTime,
            2 /* TYPE_INT      */ => RentaZo.NGTB.Model.MetaKind.Integer,
            3 /* TYPE_FLOAT    */ => RentaZo.NGTB.Model.MetaKind.Float,
            4 /* TYPE_VALUE_SET*/ => RentaZo.NGTB.Model.MetaKind.ValueSet,
            5 /* TYPE_CASE_SENSE*/ => RentaZo.NGTB.Model.MetaKind.CaseSense,
            6 /* TYPE_USER_LIST*/ => RentaZo.NGTB.Model.MetaKind.String,
            7 /* TYPE_BOOL     */ => RentaZo.NGTB.Model.MetaKind.Bool,
            8 /* TYPE_PARTIAL_MATCH */ => RentaZo.NGTB.Model.MetaKind.PartialMatch,
            9 /* TYPE_INT_VECTOR*/ => RentaZo.NGTB.Model.MetaKind.IntegerVector,
            _ => RentaZo.NGTB.Model.MetaKind.String
        };
    }
}
