/*
 * Converts termbase data between the legacy model and the v2 model, in both directions. It covers
 * meta definitions, entries with their languages and terms, term base info, and the
 * case-sensitivity and partial-match enums. Custom metas are handed to MetaConversion together
 * with the matching sub-schema of an optional MetaSchema. Entry conversion works downward: the
 * entry converts its languages, each language converts its terms, and every level passes the same
 * schema along. Legacy null strings become empty strings in v2, and negative legacy IDs become
 * sentinel values. ToTbHits builds on ToTbEntry to turn one v2 hit into one legacy hit per target
 * term.
 */
namespace RentaZo.NGTB.LegacyApi
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using RentaZo.NGTB.LegacyApi.Internal;
    using RentaZo.NGTB.Model;
    using RentaZo.Termbase.Common;
    using RentaZo.CoreStructures;
    using System.Collections.Immutable;

    /// <summary>
    /// Conversion between the v2 immutable model and the legacy value-type classes
    /// (<see cref="T:RentaZo.Termbase.Common.TBEntry"/>, <see cref="T:RentaZo.Termbase.Common.TBGlobalInfo"/>,
    /// <see cref="T:RentaZo.Termbase.Common.TBHit"/>, etc.).
    /// </summary>
    static class Conversion
    {
        #region Meta definitions

        /// <summary>
        /// v1 <see cref="T:RentaZo.Termbase.Common.TBMetaDefinition"/> → v2 <see cref="T:RentaZo.NGTB.Model.MetaDefinition"/>.
        /// </summary>
        public static RentaZo.NGTB.Model.MetaDefinition ToV2MetaDef(RentaZo.Termbase.Common.TBMetaDefinition def)
        {
            // Only the argument is checked; a null Name or Description on the definition is
            // allowed and becomes an empty string below.
            if (def is null) throw new ArgumentNullException(nameof(def));

            // Kind
            var kind = def switch
            {
                TBValueSetMetaDefinition => MetaKind.ValueSet,
                TBIntegerMetaDefinition => MetaKind.Integer,
                TBFloatingPointMetaDefinition => MetaKind.Float,
                TBBooleanMetaDefinition => MetaKind.Bool,
                TBDateTimeMetaDefinition => MetaKind.DateTime,
                TBImageMetaDefinition => MetaKind.Image,
                TBCaseSenseMetaDefinition => MetaKind.CaseSense,
                TBPartialMatchMetaDefinition => MetaKind.PartialMatch,
                TBIntegerVectorMetaDefinition => MetaKind.IntegerVector,
                _ => MetaKind.String
            };

            // Allowed values are copied only for a value-set definition that has at least one
            // value. Every other kind, and a value set with a null or empty list, gets
            // ImmutableArray.Empty rather than a default array.
            var allowedValues = ImmutableArray<string>.Empty;
            if (def is TBValueSetMetaDefinition vs && vs.AllowedValues is { Count: > 0 })
                allowedValues = ImmutableArray.CreateRange(vs.AllowedValues);

            // The scope is cast by its number, so TBMetaScope and MetaScope must keep matching
            // numeric values. The default value is always dropped. A non-positive legacy Id
            // becomes 0; for example, -3 gives DeclarationId 0.
            return new RentaZo.NGTB.Model.MetaDefinition(
                Name: def.Name ?? string.Empty,
                Scope: (MetaScope)def.Scope,
                Kind: kind,
                Description: def.Description ?? string.Empty,
                ReadOnly: def.ReadOnly,
                Unique: def.Unique,
                Required: def.Required,
                DefaultValue: null,
                AllowedValues: allowedValues,
                DeclarationId: (def.Id > 0 ? def.Id : 0));
        }

        /// <summary>
        /// v2 <see cref="T:RentaZo.NGTB.Model.MetaDefinition"/> → v1 legacy value.
        /// </summary>
        public static RentaZo.Termbase.Common.TBMetaDefinition ToTbMetaDef(RentaZo.NGTB.Model.MetaDefinition d)
        {
            // This numeric cast is the reverse of the one in ToV2MetaDef and depends on the same
            // matching enum values.
            var scope = (TBMetaScope)d.Scope;
            var name = d.Name ?? string.Empty;
            var desc = d.Description ?? string.Empty;
            // Every kind builds a definition with builtIn false and no default value. Any MetaKind
            // not listed here, including String, falls back to a string definition. Only a value
            // set carries its allowed values, and a default or empty array becomes a new empty
            // list.
            RentaZo.Termbase.Common.TBMetaDefinition def = d.Kind switch
            {
                MetaKind.ValueSet => new TBValueSetMetaDefinition(
                    name, scope, builtIn: false, readOnly: d.ReadOnly, description: desc,
                    unique: d.Unique, required: d.Required,
                    defaultValue: null,
                    allowedValues: d.AllowedValues.IsDefaultOrEmpty
                        ? new List<string>()
                        : new List<string>(d.AllowedValues)),
                MetaKind.Integer => new TBIntegerMetaDefinition(
                    name, scope, builtIn: false, readOnly: d.ReadOnly, description: desc,
                    unique: d.Unique, required: d.Required, defaultValue: null),
                MetaKind.Float => new TBFloatingPointMetaDefinition(
                    name, scope, builtIn: false, readOnly: d.ReadOnly, description: desc,
                    unique: d.Unique, required: d.Required, defaultValue: null),
                MetaKind.Bool => new TBBooleanMetaDefinition(
                    name, scope, builtIn: false, readOnly: d.ReadOnly, description: desc,
                    unique: d.Unique, required: d.Required, defaultValue: null),
                MetaKind.DateTime => new TBDateTimeMetaDefinition(
                    name, scope, builtIn: false, readOnly: d.ReadOnly, description: desc,
                    unique: d.Unique, required: d.Required, defaultValue: null),
                MetaKind.Image => new TBImageMetaDefinition(
                    name, scope, builtIn: false, readOnly: d.ReadOnly, description: desc,
                    unique: d.Unique, required: d.Required, defaultValue: null),
                MetaKind.CaseSense => new TBCaseSenseMetaDefinition(
                    name, scope, builtIn: false, readOnly: d.ReadOnly, description: desc,
                    unique: d.Unique, required: d.Required, defaultValue: null),
                MetaKind.PartialMatch => new TBPartialMatchMetaDefinition(
                    name, scope, builtIn: false, readOnly: d.ReadOnly, description: desc,
                    unique: d.Unique, required: d.Required, defaultValue: null),
                MetaKind.IntegerVector => new TBIntegerVectorMetaDefinition(
                    name, scope, builtIn: false, readOnly: d.ReadOnly, description: desc,
                    unique: d.Unique, required: d.Required, defaultValue: null),
                _ => new TBStringMetaDefinition(
                    name, scope, builtIn: false, readOnly: d.ReadOnly, description: desc,
                    unique: d.Unique, required: d.Required, defaultValue: null)
            };

            // The Id is set only when it is positive; otherwise the value left by the legacy
            // constructor stays. This pairs with ToV2MetaDef, which maps non-positive IDs to 0.
            if (d.DeclarationId > 0)
                def.Id = d.DeclarationId;

            return def;
        }

        #endregion

        #region Entry / term / language

        /// <summary>
        /// v1 <see cref="T:RentaZo.Termbase.Common.TBEntry"/> → v2 <see cref="T:RentaZo.NGTB.Model.Entry"/>.
        /// The legacy <c>Modifier</c> is kept when set; otherwise the given modifier is used.
        /// </summary>
        /// <param name="tb">The legacy entry</param>
        /// <param name="modifier">Modifier string used when <c>tb.Modifier</c> is empty (null → empty string)</param>
        /// <param name="schema">Optional meta schema used for the custom meta conversion</param>
        public static RentaZo.NGTB.Model.Entry ToV2Entry(
            RentaZo.Termbase.Common.TBEntry tb,
            string modifier,
            RentaZo.NGTB.LegacyApi.Internal.MetaConversion.MetaSchema schema = null)
        {
            // An ID of 0 or more becomes an EntryId, so 0 is kept as EntryId(0); only a negative
            // ID becomes EntryId.None. The legacy Modifier wins unless it is null or empty.
            // PendingState is always None, and languages and metas are converted through the
            // schema's Language, Term and Entry parts.
            var entry = new RentaZo.NGTB.Model.Entry(
                Id: (tb.ID >= 0 ? new EntryId(tb.ID) : RentaZo.NGTB.Model.EntryId.None),
                Creator: tb.Creator ?? string.Empty,
                CreatedUtc: tb.Created,
                Modifier: string.IsNullOrEmpty(tb.Modifier) ? modifier ?? string.Empty : tb.Modifier,
                LastModifiedUtc: tb.LastModified,
                Domain: tb.Domain ?? string.Empty,
                Subject: tb.Subject ?? string.Empty,
                ClientId: tb.ClientID ?? string.Empty,
                ProjectId: tb.ProjectID ?? string.Empty,
                Note: tb.Note ?? string.Empty,
                ImageCaption: tb.ImageCaption ?? string.Empty,
                Image: (tb.Image is null ? (RentaZo.NGTB.Model.SatelliteRef?)null : new RentaZo.NGTB.Model.SatelliteRef(tb.Image.ID)),
                Languages: ToV2Languages(tb, schema),
                CustomMetas: MetaConversion.ToV2(tb.CustomMetas?.MetaInfos, schema?.Entry),
                NeedsModeration: tb.NeedsModeration,
                PendingState: RentaZo.NGTB.Model.PendingState.None);

            return entry;
        }

        /// <summary>
        /// v2 <see cref="T:RentaZo.NGTB.Model.Entry"/> → v1 <see cref="T:RentaZo.Termbase.Common.TBEntry"/>.
        /// Timestamps are normalized to UTC; the <see cref="P:RentaZo.NGTB.Model.Entry.Image"/> ref is turned
        /// into a <see cref="T:RentaZo.Termbase.Common.TBSatelliteProxy`1"/>.
        /// </summary>
        public static RentaZo.Termbase.Common.TBEntry ToTbEntry(
            RentaZo.NGTB.Model.Entry e,
            RentaZo.NGTB.LegacyApi.Internal.MetaConversion.MetaSchema schema = null)
        {
            // The v2 ID value is cast straight to int for the legacy constructor.
            var id = (int)e.Id.Value;
            var needsMod = e.NeedsModeration;
            var creator = e.Creator;
            // Both timestamps go through NormalizeUtc. A local or unspecified time is shifted to
            // UTC, and DateTime.MinValue is passed through unchanged.
            DateTime created = NormalizeUtc(e.CreatedUtc);
            var modifier = e.Modifier;
            DateTime lastMod = NormalizeUtc(e.LastModifiedUtc);
            var domain = e.Domain;
            var subject = e.Subject;
            var clientId = e.ClientId;
            var projectId = e.ProjectId;
            var note = e.Note;
            var imageCaption = e.ImageCaption;
            // A legacy image proxy is created only when Image is set and not None; otherwise the
            // legacy entry gets a null image.
            TBSatelliteProxy<TBImage> imageProxy =
                (e.Image is { IsNone: false } refImg) ? new TBSatelliteProxy<TBImage>(refImg.Id) : null;

            // The legacy constructor takes no languages, so the entry is created first and its
            // Languages collection is filled afterwards.
            var tbEntry = new TBEntry(
                 id, needsMod, creator, created, modifier, lastMod,
                 domain, subject, clientId, projectId, note, imageCaption,
                 imageProxy,
                 MetaConversion.ToLegacy(e.CustomMetas, TBMetaScope.Entry, schema?.Entry));

            // FillTbLanguages adds to tbEntry.Languages in place, so it must run after the
            // constructor and before the entry is returned.
            FillTbLanguages(tbEntry, e, schema);
            return tbEntry;
        }

        /// <summary>
        /// Builds the v2 language array in the same order as the legacy Languages collection,
        /// converting each language's terms and metas with the matching schema parts.
        /// </summary>
        private static ImmutableArray<LangItem> ToV2Languages(
            RentaZo.Termbase.Common.TBEntry tb,
            RentaZo.NGTB.LegacyApi.Internal.MetaConversion.MetaSchema schema)
        {
            var src = tb.Languages;
            // A null or empty legacy collection gives ImmutableArray.Empty, never a default array,
            // so callers can safely use IsDefaultOrEmpty or enumerate the result.
            if (src is null || src.Count == 0)
                return ImmutableArray<LangItem>.Empty;

            // The builder is sized to the source count, which is also the final length.
            var b = ImmutableArray.CreateBuilder<LangItem>(src.Count);
            foreach (var item in src)
            {
                // A negative legacy ID is stored as uint.MaxValue. For example, -1 and -7 both
                // become 4294967295, and every value of 0 or more is cast unchanged.
                b.Add(LangItem.Create(item.Language) with
                    {
                        Definition = item.Definition ?? string.Empty,
                        Terms = ToV2Terms(item.Terms, schema),
                        CustomMetas = MetaConversion.ToV2(item.CustomMetas?.MetaInfos, schema?.Language),
                        UniqueId = (item.ID < 0 ? uint.MaxValue : (uint)item.ID)
                    });
            }
            return b.ToImmutable();
        }

        /// <summary>
        /// Builds the legacy <c>Languages</c> collection of a <see cref="T:RentaZo.Termbase.Common.TBEntry"/>
        /// from the v2 entry's <see cref="P:RentaZo.NGTB.Model.Entry.Languages"/> array.
        /// </summary>
        private static void FillTbLanguages(
            RentaZo.Termbase.Common.TBEntry tb,
            RentaZo.NGTB.Model.Entry e,
            RentaZo.NGTB.LegacyApi.Internal.MetaConversion.MetaSchema schema)
        {
            // A default or empty v2 array adds nothing, so the legacy entry keeps whatever
            // Languages collection its constructor created.
            if (e.Languages.IsDefaultOrEmpty)
                return;

            foreach (var item in e.Languages)
            {
                // uint.MaxValue cast to int gives -1 under the default unchecked conversion. A
                // legacy ID of -7 therefore comes back as -1 after a round trip. IDs above
                // int.MaxValue also wrap to negative values. Every legacy item is marked as not
                // needing moderation.
                var p = new TBItem(
                    id: (int)(item.UniqueId == uint.MaxValue ? uint.MaxValue : item.UniqueId),
                    needsModeration: false,
                    language: item.Lang,
                    definition: item.Definition,
                    customMetaInfos: MetaConversion.ToLegacy(item.CustomMetas, TBMetaScope.Language, schema?.Language));
                // Terms are added after the item is constructed, in v2 array order, so each term's
                // index matches its position in the v2 array.
                if (!item.Terms.IsDefaultOrEmpty)
                {
                    foreach (var t in item.Terms)
                        p.Terms.Add(ToTbTerm(t, schema));
                }
                // Each legacy item is appended to the entry's collection in the same order as the
                // v2 languages.
                tb.Languages.Add(p);
            }
        }

        /// <summary>
        /// Mirrors ToV2Languages one level down: null or empty input gives an empty array, and
        /// otherwise terms keep their legacy order.
        /// </summary>
        private static ImmutableArray<RentaZo.NGTB.Model.Term> ToV2Terms(
            IList<RentaZo.Termbase.Common.TBTerm> tbTerms,
            RentaZo.NGTB.LegacyApi.Internal.MetaConversion.MetaSchema schema)
        {
            if (tbTerms is null || tbTerms.Count == 0)
                return ImmutableArray<RentaZo.NGTB.Model.Term>.Empty;

            var b = ImmutableArray.CreateBuilder<RentaZo.NGTB.Model.Term>(tbTerms.Count);
            foreach (var t in tbTerms)
            {
                // Null text, example and grammar strings become empty. A null PrefixBoundaries
                // becomes an empty array, which ToTbTerm turns back into null. Negative IDs become
                // uint.MaxValue, as they do for languages.
                b.Add(RentaZo.NGTB.Model.Term.Create(t.Text ?? string.Empty) with
                {
                    CaseSense = ToV2CaseSense(t.CaseSense),
                    PartialMatch = ToV2PartialMatch(t.PartialMatch),
                    Forbidden = t.IsForbidden,
                    Example = t.Example ?? string.Empty,
                    Grammar = new RentaZo.NGTB.Model.Grammar(
                         Gender: t.GrammarGender ?? string.Empty,
                         Number: t.GrammarNumber ?? string.Empty,
                         PartOfSpeech: t.GrammarPartOfSpeech ?? string.Empty),
                    PrefixBoundaries = (t.PrefixBoundaries is null
                         ? ImmutableArray<int>.Empty
                         : ImmutableArray.Create(t.PrefixBoundaries)),
                    CustomMetas = MetaConversion.ToV2(t.CustomMetas?.MetaInfos, schema?.Term),
                    UniqueId = (t.ID < 0 ? uint.MaxValue : (uint)t.ID)
                });
            }
            return b.ToImmutable();
        }

        private static RentaZo.Termbase.Common.TBTerm ToTbTerm(
            RentaZo.NGTB.Model.Term t,
            RentaZo.NGTB.LegacyApi.Internal.MetaConversion.MetaSchema schema)
        {
            // The legacy constructor takes grammar as part of speech, number, then gender, the
            // reverse of the Grammar record's order. The ID cast has the same -1 wraparound as in
            // FillTbLanguages.
            var tbTerm = new TBTerm(
                 (int)(t.UniqueId == uint.MaxValue ? uint.MaxValue : t.UniqueId),
                 t.Text,
                 t.Example,
                 t.Grammar.PartOfSpeech,
                 t.Grammar.Number,
                 t.Grammar.Gender,
                 t.Forbidden,
                 ToTbCaseSense(t.CaseSense),
                 ToTbPartialMatch(t.PartialMatch),
                 (t.PrefixBoundaries.IsDefaultOrEmpty ? null : t.PrefixBoundaries.ToArray()),
                 MetaConversion.ToLegacy(t.CustomMetas, RentaZo.Termbase.Common.TBMetaScope.Term, schema?.Term));

            return tbTerm;
        }

        #endregion

        #region Hits

        /// <summary>
        /// Projects a v2 <see cref="T:RentaZo.NGTB.Model.Hit"/> into one legacy
        /// <see cref="T:RentaZo.Termbase.Common.TBHit"/> per target term. When the hit has no
        /// target terms, a single hit with target term index -1 is returned.
        /// </summary>
        public static IEnumerable<RentaZo.Termbase.Common.TBHit> ToTbHits(
            RentaZo.NGTB.Model.Hit hit,
            RentaZo.NGTB.Model.Entry entry,
            RentaZo.NGTB.LegacyApi.Internal.MetaConversion.MetaSchema schema = null)
        {
            // This is an iterator, so the entry conversion runs only on the first MoveNext. All
            // hits yielded from one enumeration share this single converted TBEntry instance.
            var tbEntry = ToTbEntry(entry, schema);
            // The source term's index is looked up in the converted entry once and reused for
            // every yielded hit.
            int srcIndex = FindTermIndex(tbEntry, hit.SourceLang, hit.SourceTerm);

            // A null target language or a default or empty target array both lead to a single hit
            // with no target. The explicit Length check adds nothing beyond IsDefaultOrEmpty.
            if (hit.TargetLang is null || hit.TargetTerms.IsDefaultOrEmpty || hit.TargetTerms.Length == 0)
            {
                // The target language and term are null and the target index is -1, marking a hit
                // with no target term.
                yield return RentaZo.Termbase.Common.TBHit.CreateTBHitFromEngine(
                    tbEntry, hit.SourceLang, srcIndex, hit.SourceTerm,
                    null, -1, null, hit.MatchRate,
                    hit.MatchPositionInSegment, hit.MatchLengthInSegment);
                yield break;
            }

            // Each target term becomes its own hit. The index is its position in hit.TargetTerms,
            // not a lookup in the entry's target language; three target terms give hits with
            // indexes 0, 1 and 2.
            for (int i = 0; i < hit.TargetTerms.Length; i++)
            {
                yield return RentaZo.Termbase.Common.TBHit.CreateTBHitFromEngine(
                    tbEntry, hit.SourceLang, srcIndex, hit.SourceTerm,
                    hit.TargetLang, i, hit.TargetTerms[i],
                    hit.MatchRate, hit.MatchPositionInSegment, hit.MatchLengthInSegment);
            }
        }

        /// <summary>
        /// Returns the position of the first term whose text matches, ignoring case, in the first
        /// language that matches, also ignoring case. For example, language "DE" with terms
        /// ["Haus", "Gebäude"] and search "gebäude" gives 1. The result is 0 both when the term is
        /// missing and when the language is missing, so 0 does not prove a match.
        /// </summary>
        private static int FindTermIndex(RentaZo.Termbase.Common.TBEntry entry, string lang, string termText)
        {
            foreach (var item in entry.Languages)
            {
                if (!string.Equals(item.Language, lang, StringComparison.OrdinalIgnoreCase))
                    continue;
                for (int i = 0; i < item.Terms.Count; i++)
                    if (string.Equals(item.Terms[i].Text, termText, StringComparison.OrdinalIgnoreCase))
                        return i;
                // Only the first matching language is searched; a second item with the same
                // language code is never reached.
                return 0;
            }
            return 0;
        }

        #endregion

        #region Term base info

        /// <summary>
        /// v2 <see cref="T:RentaZo.NGTB.Model.TermBaseInfo"/> → v1 <see cref="T:RentaZo.Termbase.Common.TBGlobalInfo"/>.
        /// </summary>
        public static RentaZo.Termbase.Common.TBGlobalInfo ToTbGlobalInfo(RentaZo.NGTB.Model.TermBaseInfo info, string path)
        {
            // The version comes from the legacy factory, not from the v2 info; the remaining
            // fields are copied one by one with null strings turned into empty ones.
            var gi = TBGlobalInfo.CreateTBGlobalInfoWithCurrentVersion();
            gi.Name = info.Name ?? string.Empty;
            // The directory comes from the caller's path argument, because TermBaseInfo is not
            // read for it here.
            gi.Directory = path ?? string.Empty;
            gi.Guid = info.Id;
            gi.Description = info.Description ?? string.Empty;
            gi.AuthorInfo = info.Author ?? string.Empty;
            gi.DefaultDomain = info.DefaultDomain ?? string.Empty;
            gi.DefaultSubject = info.DefaultSubject ?? string.Empty;
            gi.ClientID = info.DefaultClient ?? string.Empty;
            gi.ProjectID = info.DefaultProject ?? string.Empty;
            gi.ReadOnly = info.ReadOnly;
            gi.IsModerated = info.IsModerated;
            gi.ModLateDisclosure = info.ModerationLateDisclosure;
            gi.IsLogged = info.IsLogged;
            gi.IsQTerm = info.IsQTerm;

            // Languages are added one at a time in v2 order; a default or empty array adds none.
            if (!info.Languages.IsDefaultOrEmpty)
                foreach (var l in info.Languages)
                    gi.AddLanguage(l);

            return gi;
        }

        /// <summary>
        /// v1 <see cref="T:RentaZo.Termbase.Common.TBGlobalInfo"/> → v2 <see cref="T:RentaZo.NGTB.Model.TermBaseInfo"/>.
        /// </summary>
        public static RentaZo.NGTB.Model.TermBaseInfo ToV2Info(RentaZo.Termbase.Common.TBGlobalInfo info)
        {
            // A null or empty legacy language array becomes ImmutableArray.Empty, so the v2 info
            // never holds a default array.
            var langs = ImmutableArray<string>.Empty;
            if (info.LanguagesAsArray is { Length: > 0 })
                langs = ImmutableArray.CreateRange(info.LanguagesAsArray);

            return new RentaZo.NGTB.Model.TermBaseInfo(
                Name: info.Name ?? string.Empty,
                Id: info.Guid,
                Languages: langs,
                Description: info.Description ?? string.Empty,
                Author: info.AuthorInfo ?? string.Empty,
                DefaultDomain: info.DefaultDomain ?? string.Empty,
                DefaultSubject: info.DefaultSubject ?? string.Empty,
                DefaultClient: info.ClientID ?? string.Empty,
                DefaultProject: info.ProjectID ?? string.Empty,
                ReadOnly: info.ReadOnly,
                IsModerated: info.IsModerated,
                ModerationLateDisclosure: info.ModLateDisclosure,
                IsLogged: info.IsLogged,
                IsQTerm: info.IsQTerm);
        }

        #endregion

        #region Term-level enums

        /// <summary>
        /// v1 <see cref="T:RentaZo.Termbase.Common.TBCaseSense"/> → v2
        /// <see cref="T:RentaZo.NGTB.Model.CaseSensitivity"/>.
        /// </summary>
        public static RentaZo.NGTB.Model.CaseSensitivity ToV2CaseSense(RentaZo.Termbase.Common.TBCaseSense cs) => cs switch
        {
            TBCaseSense.Strict => RentaZo.NGTB.Model.CaseSensitivity.Strict,
            TBCaseSense.Near => RentaZo.NGTB.Model.CaseSensitivity.Asymmetric,
            TBCaseSense.Insensitive => RentaZo.NGTB.Model.CaseSensitivity.Insensitive,
            _ => RentaZo.NGTB.Model.CaseSensitivity.Strict
        };

        /// <summary>
        /// v2 <see cref="T:RentaZo.NGTB.Model.CaseSensitivity"/> → v1
        /// <see cref="T:RentaZo.Termbase.Common.TBCaseSense"/>.
        /// </summary>
        public static RentaZo.Termbase.Common.TBCaseSense ToTbCaseSense(RentaZo.NGTB.Model.CaseSensitivity cs) => cs switch
        {
            RentaZo.NGTB.Model.CaseSensitivity.Strict => TBCaseSense.Strict,
            RentaZo.NGTB.Model.CaseSensitivity.Asymmetric => TBCaseSense.Near,
            RentaZo.NGTB.Model.CaseSensitivity.Insensitive => TBCaseSense.Insensitive,
            _ => TBCaseSense.Strict
        };

        /// <summary>
        /// v1 <see cref="T:RentaZo.Termbase.Common.TBPartialMatch"/> → v2
        /// <see cref="T:RentaZo.NGTB.Model.PartialMatch"/>.
        /// </summary>
        public static RentaZo.NGTB.Model.PartialMatch ToV2PartialMatch(RentaZo.Termbase.Common.TBPartialMatch pm) => pm switch
        {
            TBPartialMatch.None => RentaZo.NGTB.Model.PartialMatch.None,
            TBPartialMatch.Half => RentaZo.NGTB.Model.PartialMatch.Half,
            TBPartialMatch.Any => RentaZo.NGTB.Model.PartialMatch.Any,
            TBPartialMatch.Custom => RentaZo.NGTB.Model.PartialMatch.Custom,
            _ => RentaZo.NGTB.Model.PartialMatch.Half
        };

        /// <summary>
        /// v2 <see cref="T:RentaZo.NGTB.Model.PartialMatch"/> → v1
        /// <see cref="T:RentaZo.Termbase.Common.TBPartialMatch"/>.
        /// </summary>
        public static RentaZo.Termbase.Common.TBPartialMatch ToTbPartialMatch(RentaZo.NGTB.Model.PartialMatch pm) => pm switch
        {
            RentaZo.NGTB.Model.PartialMatch.None => TBPartialMatch.None,
            RentaZo.NGTB.Model.PartialMatch.Half => TBPartialMatch.Half,
            RentaZo.NGTB.Model.PartialMatch.Any => TBPartialMatch.Any,
            RentaZo.NGTB.Model.PartialMatch.Custom => TBPartialMatch.Custom,
            _ => TBPartialMatch.Half
        };

        #endregion

        #region Helpers

        /// <summary>
        /// DateTime.MinValue is returned unchanged whatever its Kind, so an unset time is not
        /// shifted. A Utc value is returned as is. Local and Unspecified values are converted
        /// through ToUniversalTime, which treats Unspecified as local; for example, 10:00 local at
        /// UTC+2 becomes 08:00 UTC.
        /// </summary>
        private static DateTime NormalizeUtc(DateTime dt)
        {
            if (dt == DateTime.MinValue) return DateTime.MinValue;
            return dt.Kind == DateTimeKind.Utc ? dt : dt.ToUniversalTime();
        }

        #endregion
    }
}
