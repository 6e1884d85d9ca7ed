/*
 * Collects one entry's fields, language sections and terms in mutable builders, then converts the
 * whole tree to immutable model objects in a single pass. Callers fill an EntryBuilder, get a
 * LangBuilder for each language from AddLanguage and a term builder for each term from AddTerm.
 * ToEntry then calls ToLangItem on each language, which calls ToTerm on each term, so the order of
 * addition is the order in the result.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using RentaZo.NGTB.Model;

namespace RentaZo.NGTB.Tbx.Internal
{
    internal sealed class EntryBuilder
    {
        /// <summary>
        /// Left empty, ToEntry falls back to its default author instead.
        /// </summary>
        public string Creator { get; set; } = string.Empty;
        /// <summary>
        /// DateTime.MinValue marks an unset date, and the writer skips creation and modification
        /// dates that still hold it.
        /// </summary>
        public DateTime CreatedUtc { get; set; } = DateTime.MinValue;
        public string Modifier { get; set; } = string.Empty;
        public DateTime LastModifiedUtc { get; set; } = DateTime.MinValue;
        public string Domain { get; set; } = string.Empty;
        public string Subject { get; set; } = string.Empty;
        public string ClientId { get; set; } = string.Empty;
        public string ProjectId { get; set; } = string.Empty;
        public string Note { get; set; } = string.Empty;
        public string ImageCaption { get; set; } = string.Empty;
        public SatelliteRef? Image { get; set; }
        public List<MetaValue> CustomMetas { get; } = new List<MetaValue>();
        public List<LangBuilder> Languages { get; } = new List<LangBuilder>();

        /// <summary>
        /// Each call appends a separate section and returns its builder for adding terms; two calls
        /// with the same code are not merged.
        /// </summary>
        public LangBuilder AddLanguage(string lang)
        {
            var builder = new LangBuilder(lang);
            Languages.Add(builder);
            return builder;
        }

        /// <summary>
        /// Materialises the accumulated entry into an immutable <see cref="Entry"/>. When no
        /// creator was read, <paramref name="defaultAuthor"/> is used instead.
        /// </summary>
        public Entry ToEntry(string defaultAuthor)
        {
            // Creator wins when non-empty, otherwise the default author is used, and a null
            // default becomes an empty string; for example Creator "" with default "import" gives
            // "import".
            string author = !string.IsNullOrEmpty(Creator) ? Creator : (defaultAuthor ?? string.Empty);
            var langs = ImmutableArray.CreateBuilder<LangItem>(Languages.Count);
            foreach (LangBuilder lb in Languages) langs.Add(lb.ToLangItem());
            // An empty list maps to the shared empty array; otherwise the list is copied, so later
            // edits to the builder do not reach the returned entry.
            var customs = CustomMetas.Count == 0
                ? ImmutableArray<MetaValue>.Empty
                : ImmutableArray.ToImmutableArray(CustomMetas);
            // The result carries EntryId.None, no moderation flag, PendingState.None and a
            // NextUniqueId of 0, whatever was accumulated.
            return new Entry(
                EntryId.None,
                author,
                CreatedUtc,
                Modifier,
                LastModifiedUtc,
                Domain,
                Subject,
                ClientId,
                ProjectId,
                Note,
                ImageCaption,
                Image,
                langs.ToImmutable(),
                customs,
                NeedsModeration: false,
                PendingState: PendingState.None,
                NextUniqueId: 0);
        }
    }

    internal sealed class LangBuilder
    {
        public LangBuilder(string lang)
        {
            // A null code is stored as an empty string.
            Lang = lang ?? string.Empty;
        }

        public string Lang { get; }
        public string Definition { get; set; } = string.Empty;
        public List<MetaValue> CustomMetas { get; } = new List<MetaValue>();
        public List<TermBuilder> Terms { get; } = new List<TermBuilder>();

        public TermBuilder AddTerm(string text)
        {
            var tb = new TermBuilder(text);
            Terms.Add(tb);
            return tb;
        }

        public LangItem ToLangItem()
        {
            var terms = ImmutableArray.CreateBuilder<Term>(Terms.Count);
            foreach (TermBuilder tb in Terms) terms.Add(tb.ToTerm());
            var customs = CustomMetas.Count == 0
                ? ImmutableArray<MetaValue>.Empty
                : ImmutableArray.ToImmutableArray(CustomMetas);
            return new LangItem(LangItemId.None, Lang, Definition, terms.ToImmutable(), customs, uint.MaxValue);
        }
    }
}
