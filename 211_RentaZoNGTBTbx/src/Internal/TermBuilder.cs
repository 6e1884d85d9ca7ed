/*
 * Collects a term's text, flags, grammar and custom metas in mutable properties while its TBX
 * element is read, then turns them into an immutable Term through ToTerm. An untouched builder
 * yields a term with asymmetric case sensitivity, half partial matching, no grammar and no custom
 * metas.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using RentaZo.NGTB.Model;

namespace RentaZo.NGTB.Tbx.Internal
{
    /// <summary>
    /// Internal builder used while assembling a &lt;termNote&gt; into a <see cref="Term"/>.
    /// </summary>
    internal sealed class TermBuilder
    {
        public string Text { get; set; }
        public bool Forbidden { get; set; }
        public CaseSensitivity CaseSense { get; set; } = CaseSensitivity.Asymmetric;
        public PartialMatch PartialMatch { get; set; } = PartialMatch.Half;
        public string Example { get; set; } = string.Empty;
        public string GrammarGender { get; set; } = string.Empty;
        public string GrammarNumber { get; set; } = string.Empty;
        public string GrammarPartOfSpeech { get; set; } = string.Empty;
        public ImmutableArray<int> PrefixBoundaries { get; set; } = ImmutableArray<int>.Empty;
        public List<MetaValue> CustomMetas { get; } = new List<MetaValue>();

        /// <summary>
        /// Null text is stored as empty, so ToTerm never passes null.
        /// </summary>
        public TermBuilder(string text)
        {
            Text = text ?? string.Empty;
        }

        public Term ToTerm()
        {
            // Grammar.None is used only when all three grammar fields are empty; if any one is
            // set, a full Grammar is built with the other two left empty.
            var grammar = GrammarGender.Length == 0 && GrammarNumber.Length == 0 && GrammarPartOfSpeech.Length == 0
                ? Grammar.None
                : new Grammar(GrammarGender, GrammarNumber, GrammarPartOfSpeech);

            return new Term(TermId.None, Text, CaseSense, PartialMatch, Forbidden, Example, grammar, PrefixBoundaries, CustomMetas.Count == 0 ? ImmutableArray<MetaValue>.Empty : CustomMetas.ToImmutableArray(), uint.MaxValue);
        }
    }
}
