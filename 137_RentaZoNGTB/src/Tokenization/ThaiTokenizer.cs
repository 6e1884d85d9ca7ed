/*
 * Treats Thai text as a single token covering the whole input, and matches substrings
 * case-insensitively first, then filters by case. Tokenize lowercases each char with the invariant
 * culture, so the normalized text is as long as the surface text, and it emits no token when the
 * text is empty. Match lowercases both spans into stack buffers and checks the alignment on the
 * lowercased chars. It then asks CheckCase whether the original chars satisfy the requested
 * CaseRelation.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.NGTB.Tokenization
{
    public sealed class ThaiTokenizer : ITokenizer
    {
        public TokenizedText Tokenize(string text)
        {
            // Null is treated as empty, which gives empty strings and no tokens.
            var surface = text ?? "";
            var norm = Normalize(surface);
            
            var tokens = new List<Token>();
            if (norm.Length > 0)
            {
                tokens.Add(new Token(0, surface.Length, 0, norm.Length));
            }
            
            return new TokenizedText
            {
                SurfaceText = surface,
                NormalizedText = norm,
                Tokens = tokens
            };
        }

        public bool Match(ReadOnlySpan<char> superString, ReadOnlySpan<char> subString, CaseRelation caseRelation, MatchAlignment alignment, out MatchResult result)
        {
            result = default;

            // Normalize both for comparison
            Span<char> superLower = stackalloc char[superString.Length];
            Span<char> subLower = stackalloc char[subString.Length];
            
            // Each buffer has the same length as its source span, so ToLower writes exactly one
            // char per position.
            ToLower(superString, superLower);
            ToLower(subString, subLower);

            switch (alignment)
            {
                case MatchAlignment.Whole:
                    if (superLower.Length != subLower.Length) return false;
                    if (!superLower.SequenceEqual(subLower)) return false;
                    if (!CheckCase(superString, subString, caseRelation)) return false;
                    // A whole match reports the full string as both the match length and the total
                    // length.
                    result = new MatchResult(0, superString.Length, superString.Length, superString.Length);
                    return true;

                case MatchAlignment.Prefix:
                    if (subLower.Length > superLower.Length) return false;
                    if (!superLower.Slice(0, subLower.Length).SequenceEqual(subLower)) return false;
                    if (!CheckCase(superString.Slice(0, subString.Length), subString, caseRelation)) return false;
                    result = new MatchResult(0, subString.Length, superString.Length, subString.Length);
                    return true;

                case MatchAlignment.Suffix:
                    if (subLower.Length > superLower.Length) return false;
                    int start = superLower.Length - subLower.Length;
                    if (!superLower.Slice(start).SequenceEqual(subLower)) return false;
                    if (!CheckCase(superString.Slice(start), subString, caseRelation)) return false;
                    result = new MatchResult(start, subString.Length, superString.Length, subString.Length);
                    return true;

                case MatchAlignment.Anywhere:
                    // When the needle is longer than the haystack, the upper bound is negative and
                    // the loop does not run, so the result is false. An empty needle matches at
                    // position 0. Otherwise, the first position that passes both the lowercase
                    // comparison and the case check wins.
                    for (int i = 0; i <= superLower.Length - subLower.Length; i++)
                    {
                        if (superLower.Slice(i, subLower.Length).SequenceEqual(subLower) &&
                            CheckCase(superString.Slice(i, subString.Length), subString, caseRelation))
                        {
                            result = new MatchResult(i, subString.Length, superString.Length, subString.Length);
                            return true;
                        }
                    }
                    return false;

                default:
                    return false;
            }
        }

        private static string Normalize(string text)
        {
            var sb = new System.Text.StringBuilder(text.Length);
            foreach (var c in text)
            {
                // Simple lowercase
                sb.Append(char.ToLowerInvariant(c));
            }
            return sb.ToString();
        }

        private static void ToLower(ReadOnlySpan<char> src, Span<char> dst)
        {
            for (int i = 0; i < src.Length; i++)
                dst[i] = char.ToLowerInvariant(src[i]);
        }

        /// <summary>
        /// Indifferent and any unrecognised relation accept everything. LessOrEqual rejects a
        /// position where the needle char is uppercase and the haystack char is lowercase.
        /// GreaterOrEqual swaps the arguments, so it rejects a lowercase needle char against an
        /// uppercase haystack char. Example: LessOrEqual accepts the needle "abc" in "ABC" but
        /// rejects "ABC" in "abc".
        /// </summary>
        private static bool CheckCase(ReadOnlySpan<char> super, ReadOnlySpan<char> sub, CaseRelation rel)
        {
            if (rel == CaseRelation.Indifferent) return true;
            if (rel == CaseRelation.Equal) return super.SequenceEqual(sub);
            if (rel == CaseRelation.LessOrEqual)
            {
                return IsLessOrEqualCase(super, sub);
            }
            if (rel == CaseRelation.GreaterOrEqual)
            {
                return IsLessOrEqualCase(sub, super);
            }
            return true;
        }

        /// <summary>
        /// Returns false at the first position where b is uppercase and a is lowercase, checking
        /// only the overlapping length.
        /// </summary>
        private static bool IsLessOrEqualCase(ReadOnlySpan<char> a, ReadOnlySpan<char> b)
        {
            // Returns true if 'a' is less or equal to 'b' in case-sensitivity.
            for (int i = 0; i < a.Length && i < b.Length; i++)
            {
                if (char.IsUpper(b[i]) && char.IsLower(a[i])) return false; // a is lower, b is upper
            }
            return true;
        }
    }
}
