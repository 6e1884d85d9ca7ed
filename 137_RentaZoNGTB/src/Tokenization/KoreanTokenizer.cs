/*
 * Tokenizes Korean text by running AlphaTokenizer without apostrophe splitting, then cutting each
 * of its tokens wherever the chars switch between Hangul and non-Hangul, as decided by IsKorean.
 * Matching is passed unchanged to the same AlphaTokenizer instance, so Korean matching follows the
 * default alphabetic rules.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.NGTB.Tokenization
{
    public sealed class KoreanTokenizer : ITokenizer
    {
        private readonly AlphaTokenizer _alphaTokenizer = new AlphaTokenizer(false);

        public TokenizedText Tokenize(string text)
        {
            var alphaResult = _alphaTokenizer.Tokenize(text);
            var finalTokens = new List<Token>();
            foreach (var token in alphaResult.Tokens)
            {
                var subtokens = SplitKoreanBoundaries(alphaResult.NormalizedText, token.NormStart, token.NormLength, token.SurfaceStart, token.SurfaceLength);
                finalTokens.AddRange(subtokens);
            }
            return new TokenizedText
            {
                SurfaceText = alphaResult.SurfaceText,
                NormalizedText = alphaResult.NormalizedText,
                Tokens = finalTokens
            };
        }

        public bool Match(ReadOnlySpan<char> superString, ReadOnlySpan<char> subString, CaseRelation caseRelation, MatchAlignment alignment, out MatchResult result)
        {
            // Korean doesn't have a specialized match, it uses AlphaTokenizer
            return _alphaTokenizer.Match(superString, subString, caseRelation, alignment, out result);
        }

        /// <summary>
        /// Chars outside the three ranges below, including Latin letters and digits, count as
        /// non-Korean.
        /// </summary>
        private static bool IsKorean(char c)
        {
            // Hangul Syllables block: AC00–D7AF
            if (c >= 0xAC00 && c <= 0xD7AF) return true;
            // Hangul Jamo: 1100–11FF
            if (c >= 0x1100 && c <= 0x11FF) return true;
            // Hangul Compatibility Jamo: 3130–318F
            if (c >= 0x3130 && c <= 0x318F) return true;
            return false;
        }

        /// <summary>
        /// Walks the token's normalized chars and emits a segment each time the Hangul flag flips,
        /// then emits the final segment. A segment's surface start is shifted from surfStart by the
        /// same distance it has in the normalized text, and the segment length is used for both
        /// spans. Example: a token at normStart 10 made of two Hangul syllables followed by "ab"
        /// yields segments at 10 and 12, each of length 2. A zero-length token yields nothing, and
        /// a one-char token keeps its original surface span.
        /// </summary>
        private static List<Token> SplitKoreanBoundaries(string normalizedText, int normStart, int normLen, int surfStart, int surfLen)
        {
            var tokens = new List<Token>();
            if (normLen <= 1)
            {
                if (normLen == 1) tokens.Add(new Token(surfStart, surfLen, normStart, normLen));
                return tokens;
            }

            var normEnd = normStart + normLen;
            var segStart = normStart;
            var wasKorean = IsKorean(normalizedText[normStart]);

            for (int i = normStart + 1; i < normEnd; i++)
            {
                var isKorean = IsKorean(normalizedText[i]);
                if (isKorean != wasKorean)
                {
                    var segLen = i - segStart;
                    var segSurf = surfStart + (segStart - normStart);
                    tokens.Add(new Token(segSurf, segLen, segStart, segLen));
                    segStart = i;
                    wasKorean = isKorean;
                }
            }
            if (segStart < normEnd)
            {
                var segLen = normEnd - segStart;
                var segSurf = surfStart + (segStart - normStart);
                tokens.Add(new Token(segSurf, segLen, segStart, segLen));
            }

            return tokens;
        }
    }
}
