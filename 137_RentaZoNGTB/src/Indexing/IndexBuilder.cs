/*
 * Static helpers that turn a term's text into index data. IndexTerm tokenizes the normalized text,
 * hashes each token and keys it by reverse position. For Custom partial matching it also adds rows
 * for prefix stems cut at the given boundaries. It then extracts trigrams from the fuzzy text and
 * passes everything to the store in a single call. The same stem and trie helpers are used when
 * in-memory lookups are built from stored texts.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Data.Common;
using RentaZo.NGTB.Fuzzy;
using RentaZo.NGTB.Model;
using RentaZo.NGTB.Storage;
using RentaZo.NGTB.Tokenization;

namespace RentaZo.NGTB.Indexing
{
    internal static class IndexBuilder
    {
        /// <summary>
        /// Reduces a language code to its lower-cased main part, for example "pt-BR" becomes "pt"
        /// and "EN" becomes "en"; null or empty input gives an empty string.
        /// </summary>
        public static string GetMainLang(string? lang)
        {
            if (string.IsNullOrEmpty(lang)) return string.Empty;
            // Only a hyphen after the first character splits the code, so "-x" is kept whole as
            // "-x".
            int dot = lang.IndexOf('-');
            return (dot > 0 ? lang.Substring(0, dot) : lang).ToLowerInvariant();
        }

        /// <summary>Fuzzy-normalized form used by the trigram index, produced by the
        /// Levenshtein options of the text's main language.</summary>
        public static string ComputeFuzzyNormalized(string? text, string? lang)
        {
            // Options depend only on the main language, so "de-AT" and "de-CH" normalize
            // identically.
            var opts = LevenshteinOptions.ForLanguage(GetMainLang(lang));
            // Null text is treated as empty, and the method's out value is discarded.
            return opts.NormalizeString(text ?? string.Empty, collateSpaces: true, out _);
        }

        /// <summary>
        /// Indexes a single term: word hashes keyed by their reverse position (word-index-by-hash table),
        /// plus trigrams extracted from the fuzzy-normalized text.
        /// </summary>
        public static void IndexTerm(IndexStore store, DbConnection conn, long termId, string? lang,
            string normalizedText, string fuzzyNormalizedText,
            PartialMatch partialMatch = PartialMatch.Half,
            ImmutableArray<int> prefixBoundaries = default)
        {
            string mainLang = GetMainLang(lang);
            // The tokenizer is chosen from the full language code, while the store receives only
            // the main language.
            var tokenized = TokenizerFactory.GetTokenizer(lang).Tokenize(normalizedText);
            var tokens = tokenized.Tokens;
            int tokenCount = tokens.Count;
            var tokensInfo = new List<(uint Hash, int Position, bool IsFirst, int WordCount)>(tokenCount);
            for (int i = 0; i < tokenCount; i++)
            {
                var token = tokens[i];
                // Each hash is taken over the token's slice of the tokenizer's normalized output,
                // not over the input string.
                var span = tokenized.NormalizedText.AsSpan(token.NormStart, token.NormLength);
                uint hash = WordHasher.Hash(span);
                // Positions count from the end: with three tokens, i=0 gives 2 and i=2 gives 0, so
                // the last word is always at position 0. Every row also records the total token
                // count and whether it is the first token.
                int rPos = tokenCount - 1 - i;
                tokensInfo.Add((hash, rPos, i == 0, tokenCount));
            }

            // Add rows for the stems cut at the custom prefix boundaries, at the
            // reverse position of the token they belong to.
            if (partialMatch == PartialMatch.Custom && !prefixBoundaries.IsDefaultOrEmpty)
            {
                // Stem rows reuse the reverse position, first-word flag and word count of the
                // token they were cut from, so a stem lands in the same position bucket as its
                // full word.
                foreach (var (stem, position, isFirst, wordCount) in BoundaryStems(tokenized, prefixBoundaries))
                {
                    uint hash = WordHasher.Hash(stem.AsSpan());
                    tokensInfo.Add((hash, position, isFirst, wordCount));
                }
            }

            // Trigrams use the fuzzy text, whereas word hashes use the normalized text.
            var trigrams = ExtractTrigrams(fuzzyNormalizedText);
            store.IndexTerm(conn, termId, mainLang, tokensInfo, trigrams);
        }

        /// <summary>Yields the normalized substrings cut at each boundary index that falls strictly inside a token.</summary>
        public static IEnumerable<string> ComputeStems(string? normalizedText, string? lang, ImmutableArray<int> boundaries)
        {
            // Returns before tokenizing when there are no boundaries, which avoids the tokenizer
            // cost.
            if (boundaries.IsDefaultOrEmpty) yield break;
            var tokenized = TokenizerFactory.GetTokenizer(lang)
                .Tokenize(normalizedText ?? string.Empty);
            foreach (var (stem, _, _, _) in BoundaryStems(tokenized, boundaries))
                yield return stem;
        }

        /// <summary>For each token and each boundary that falls strictly inside the token, yields (stem, position, isFirst, wordCount).</summary>
        public static IEnumerable<(string Stem, int Position, bool IsFirst, int WordCount)> BoundaryStems(TokenizedText tok, ImmutableArray<int> boundaries)
        {
            if (boundaries.IsDefaultOrEmpty) yield break;
            int tokenCount = tok.Tokens.Count;
            for (int i = 0; i < tokenCount; i++)
            {
                var token = tok.Tokens[i];
                int tokStart = token.NormStart;
                int tokEnd = token.NormStart + token.NormLength;
                foreach (int b in boundaries)
                {
                    // A boundary is an absolute index into NormalizedText and must lie strictly
                    // inside the token. For a token with NormStart 4 and length 5 (end 9), b=6
                    // yields a 2-char stem, while b=4 and b=9 are skipped.
                    if (b <= tokStart || b >= tokEnd) continue;
                    var stem = tok.NormalizedText.Substring(tokStart, b - tokStart);
                    int reversePos = tokenCount - 1 - i;
                    yield return (stem, reversePos, i == 0, tokenCount);
                }
            }
        }

        public static void UnindexTerm(IndexStore store, DbConnection conn, long termId)
        {
            store.UnindexTerm(conn, termId);
        }

        /// <summary>
        /// Collects every overlapping 3-character window once, so "abcab" gives abc, bca and cab;
        /// text shorter than three characters gives an empty set.
        /// </summary>
        public static HashSet<string> ExtractTrigrams(string? text)
        {
            var result = new HashSet<string>();
            for (int i = 0; i <= text!.Length - 3; i++)
            {
                result.Add(text.Substring(i, 3));
            }
            return result;
        }

        /// <summary>
        /// Splits each text on single spaces and drops empty pieces. Each word goes into the prefix
        /// trie as written and into the suffix trie reversed, for example "cat" as "tac", so suffix
        /// matches walk from the word's end.
        /// </summary>
        public static void BuildAffixTries(
            IReadOnlyList<string> normalizedTexts,
            AffixTrie prefixTrie, AffixTrie suffixTrie)
        {
            foreach (var text in normalizedTexts)
            {
                foreach (var word in text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    prefixTrie.AddWord(word.AsSpan());
                    var rev = word.ToCharArray();
                    Array.Reverse(rev);
                    suffixTrie.AddWord(rev);
                }
            }
        }
    }
}
