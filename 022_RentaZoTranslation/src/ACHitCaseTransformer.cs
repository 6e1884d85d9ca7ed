/*
 * Rewrites the casing of autocomplete candidates so they fit what the user has typed to the left
 * of the caret. Each public Transform entry point returns early for a null or empty source
 * segment. Otherwise it hands a case-change strategy to transformHitsGeneral, which goes through
 * every prefix length in the matches dictionary and cuts that many characters before the caret out
 * of the target text. It then replaces each bucket's entries with the strings the strategy
 * returns, each still paired with its original hit object. ChangeCaseForHit weighs the case of the
 * source text under the hit against the hit's own texts, while ChangeCaseForPrefix and
 * ChangeCaseForOriginal weigh the typed prefix, its last word and the hit word at the caret.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment;

namespace RentaZo.Translation
{
    /// <summary>
    /// Changes the case of the auto complete matches and returns them.
    /// </summary>
    public static class ACHitCaseTransformer
    {
        /// <summary>
        /// Shared signature of ChangeCaseForHit, ChangeCaseForPrefix and ChangeCaseForOriginal, so
        /// transformHitsGeneral can run any of them; ChangeCaseForHit may return one or two strings
        /// per hit, the other two always return exactly one.
        /// </summary>
        private delegate List<string> CaseChangeDelegate(Segment sourceSegment, TranslationHitData hit, string prefix, bool isStartInTarget, ACPrefixTree prefixTree=null);

        /// <summary>
        /// One TM/TB hit is in alternative case sensitivity. We should change the target to make it always fit.
        /// </summary>
        public static void TransformHits(ref Dictionary<int, List<KeyValuePair<string, object>>> matches, Segment sourceSegment, string targetSegmentText, int caretPos, ACPrefixTree prefixTree)
            {
            // A null source or one equal to Segment.Empty leaves matches untouched, since the
            // rules need the source text under each hit.
            if (sourceSegment == null || sourceSegment.Equals(Segment.Empty))
            {
                return;
            }
            CaseChangeDelegate caseChangeFunction = ChangeCaseForHit;
            // matches is passed by ref only to reach transformHitsGeneral; the same dictionary
            // object is kept and only its buckets are reassigned.
            transformHitsGeneral(ref matches, sourceSegment, targetSegmentText, caretPos, caseChangeFunction, prefixTree);
            }

        /// <summary>
        /// One TM/TB hit is in alternative case sensitivity. We should change the prefix to make it always fit.
        /// </summary>
        public static void TransformHitsForPrefix(ref Dictionary<int, List<KeyValuePair<string, object>>> matches, Segment sourceSegment, string targetSegmentText, int caretPos, ACPrefixTree prefixTree)
        {
            if (sourceSegment == null || sourceSegment.Equals(Segment.Empty))
            {
                return;
            }
            // Same flow as TransformHits, but casing follows the typed prefix and its last word
            // instead of the source text under the hit.
            CaseChangeDelegate caseChangeFunction = ChangeCaseForPrefix;
            transformHitsGeneral(ref matches, sourceSegment, targetSegmentText, caretPos, caseChangeFunction, prefixTree);
        }

        /// <summary>
        /// One TM/TB hit is in alternative case sensitivity. We should change the prefix to make it always fit.
        /// </summary>
        public static void TransformHitsForOriginal(ref Dictionary<int, List<KeyValuePair<string, object>>> matches, Segment sourceSegment, string targetSegmentText, int caretPos, ACPrefixTree prefixTree)
        {
            if (sourceSegment == null || sourceSegment.Equals(Segment.Empty))
            {
                return;
            }
            // Differs from the prefix strategy mainly in keeping the stored casing for short
            // all-lower prefixes and in which branches splice the typed characters back in.
            CaseChangeDelegate caseChangeFunction = ChangeCaseForOriginal;
            transformHitsGeneral(ref matches, sourceSegment, targetSegmentText, caretPos, caseChangeFunction, prefixTree);
        }

        /// <summary>
        /// Keys of matches are prefix lengths: for key k the prefix is the k characters ending at
        /// caretPos, so caretPos must be at least k or Substring throws. Every bucket is rebuilt
        /// from strategy output.
        /// </summary>
        private static void transformHitsGeneral(ref Dictionary<int, List<KeyValuePair<string, object>>> matches, Segment sourceSegment, string targetSegmentText, int caretPos, CaseChangeDelegate caseChangeFunction, ACPrefixTree prefixTree = null)
        {
            TranslationHitData hit;
            List<string> newMatches = new List<string>();
            List<KeyValuePair<string, object>> kvps = new List<KeyValuePair<string, object>>();
            string prefix;
            int prefixLength;
            bool isStartInTarget;

            // Copying the keys lets the loop reassign matches[k] without enumerating the
            // dictionary it is changing.
            List<int> keys = new List<int>(matches.Keys);
            foreach (int k in keys)
            {
                kvps = new List<KeyValuePair<string, object>>();
                foreach (KeyValuePair<string, object> kvp in matches[k])
                {
                    prefixLength = k;
                    // Example: target "Hello wor", caretPos 9 and k 3 give prefix "wor", which
                    // starts at index 6, so isStartInTarget is false; k 9 gives "Hello wor"
                    // starting at 0, so it is true.
                    prefix = targetSegmentText.Substring(caretPos - prefixLength, prefixLength);
                    if (caretPos - prefix.Length == 0)
                    {
                        isStartInTarget = true;
                    }
                    else
                    {
                        isStartInTarget = false;
                    }
                    // The hit is wrapped against the source segment so the strategy can read its
                    // source position and texts; the unwrapped kvp.Value stays the value of every
                    // new entry.
                    hit = new TranslationHitData(kvp.Value, sourceSegment);
                    newMatches = caseChangeFunction(sourceSegment, hit, prefix, isStartInTarget, prefixTree);
                    foreach (string s in newMatches)
                    {
                        kvps.Add(new KeyValuePair<string, object>(s, kvp.Value));
                    }
                }
                // The bucket now holds only the recased strings; the texts it held before are
                // dropped.
                matches[k] = kvps;
            }
        }

        /// <summary>
        /// Changing the case for the target result of the hit
        /// </summary>
        /// <param name="sourceSegment">The source segment of the predictive typing manager</param>
        /// <param name="hit">The hit</param>
        /// <param name="prefix">The content of target segment from the place of before the ? (left to the caret position)</param>
        public static List<String> ChangeCaseForHit(Segment sourceSegment, TranslationHitData hit, String prefix, bool isStartInTarget, ACPrefixTree prefixTree = null)
        {
            // Three texts are classified: the source text covered by the hit, the hit's first
            // text, and its target text from GetHitTarget; every result is built from the target
            // text only.
            String hitInSource = sourceSegment.Subsegment(hit.StartPosInSourceSegment, hit.LengthInSourceSegment).FinalPlainText;
            String hitCorrected = hit.GetText1.FinalView.PlainText;
            String hitText = GetHitTarget(hit, prefixTree);

            bool hitInSourceIsStartInSourceSegment = false;
            int tempStart = 0;
            // Skips leading marker items of the source, so a hit that begins right after them
            // still counts as starting the segment.
            while (tempStart < sourceSegment.FinalView.Length)
            {
                if (sourceSegment.FinalText[tempStart].IsMarker)
                {
                    tempStart++;
                }
                else
                {
                    break;
                }
            }
            if (tempStart == hit.StartPosInSourceSegment.Value)
            {
                hitInSourceIsStartInSourceSegment = true;
            }

            bool hitLetterProblem;
            CaseType hitInSourceCaseType = CaseTransformer.GetCaseTypeForRange(hitInSource, 0, hitInSource.Length, out hitLetterProblem);
            CaseType hitCaseType = CaseTransformer.GetCaseTypeForRange(hitCorrected, 0, hitCorrected.Length, out hitLetterProblem);
            CaseType hitFromDbCaseType = CaseTransformer.GetCaseTypeForRange(hitText, 0, hitText.Length, out hitLetterProblem);

            bool prefixLetterProblem;
            CaseType prefixCaseType = CaseTransformer.GetCaseTypeForRange(prefix, 0, prefix.Length, out prefixLetterProblem);

            //if the hit is at the start of the source segment but not at the start of the target segment,
            //its capital first letter only marks the sentence start, so it is taken as lower case.
            if (hitInSourceIsStartInSourceSegment && !isStartInTarget && hitInSourceCaseType == CaseType.FirstCapital && hitCaseType != CaseType.FirstCapital)
            {
                hitInSourceCaseType = CaseType.AllLower;
            }
            List<String> results = new List<string>();
            // A one-character or all-lower prefix carries little case information, so this cascade
            // decides from the three hit-side case types; the first matching branch wins, and some
            // branches offer two variants.
            if (prefix.Length == 1 || prefixCaseType == CaseType.AllLower)
            {
                // All three texts share one case type and the prefix begins with the same
                // character as the covered source text, so the target is used as stored.
                if (hitInSourceCaseType == hitCaseType && hitCaseType == hitFromDbCaseType && prefix[0] == hitInSource[0])
                {
                    results.Add(hitText);
                }
                else if (hitInSourceCaseType == hitCaseType && prefixCaseType == CaseType.AllLower)
                {
                    results.Add(hitText);
                }
                else if (Char.IsUpper(prefix[0]) && hitInSourceCaseType == CaseType.AllUpper && hitCaseType != CaseType.AllUpper && hitFromDbCaseType != CaseType.AllUpper)
                {
                    // Upper source over a non-upper hit with an upper first letter typed: both the
                    // fully upper-cased target and the target behind the typed prefix are offered.
                    results.Add(CaseTransformer.TransformCasing(CaseType.AllUpper, hitText, false));
                    results.Add(appendPrefixAndHit(prefix, hitText));
                }
                else if (Char.IsUpper(prefix[0]))
                {
                    results.Add(appendPrefixAndHit(prefix, hitText));
                }
                else if (hitFromDbCaseType == CaseType.AllUpper && hitInSourceCaseType == CaseType.AllLower)
                {
                    results.Add(CaseTransformer.TransformCasing(CaseType.AllLower, hitText, false));
                }
                else if (hitInSourceCaseType == CaseType.AllLower && hitCaseType != CaseType.AllLower)
                {
                    results.Add(CaseTransformer.TransformCasing(CaseType.AllLower, hitText, false));
                }
                else if (hitFromDbCaseType == CaseType.AllLower && hitInSourceCaseType < hitCaseType)
                {
                    results.Add(hitText);
                }
                else if (hitInSourceCaseType == CaseType.AllUpper && hitCaseType != CaseType.AllUpper)
                {
                    // Upper source over a non-upper hit: the upper-cased target comes first, and
                    // the stored target is added too unless it is all lower.
                    results.Add(CaseTransformer.TransformCasing(CaseType.AllUpper, hitText, false));
                    if (hitFromDbCaseType != CaseType.AllLower)
                    {
                        results.Add(hitText);
                    }
                }
                else if (hitFromDbCaseType == CaseType.AllUpper && hitInSourceCaseType < hitCaseType)
                {
                        results.Add(hitText);
                }
                else if (hitCaseType == CaseType.AllLower && hitFromDbCaseType == CaseType.AllLower)
                {
                    // Both hit texts are lower, so the target takes the source's case type; when
                    // that type differs from the target's, the stored target is offered as a
                    // second choice.
                    results.Add(CaseTransformer.TransformCasing(hitInSourceCaseType, hitText, false));
                    if (hitInSourceCaseType != hitFromDbCaseType)
                    {
                        results.Add(hitText);
                    }
                }
                else if ((hitInSourceCaseType == CaseType.FirstCapital || hitInSourceCaseType == CaseType.AllFirstCapital) && hitCaseType != CaseType.FirstCapital && hitCaseType != CaseType.AllFirstCapital)
                {
                    // A capitalised source over a hit that is not capitalised keeps the stored
                    // target.
                    results.Add(hitText);
                }
                else if (hitFromDbCaseType == CaseType.Mixed)
                {
                    results.Add(hitText);
                }
                else if (prefix.Length >= 3 && hitFromDbCaseType == CaseType.AllUpper)
                {
                    // Only all-lower prefixes reach this test, because a one-character prefix
                    // fails the length check.
                    results.Add(CaseTransformer.TransformCasing(CaseType.AllLower, hitText, false));
                }
                else
                {
                    // Fallback keeps the typed characters and takes the rest from the target.
                    results.Add(appendPrefixAndHit(prefix, hitText));
                }
            }
            else if (prefixCaseType == CaseType.AllUpper)
            {
                // A multi-character all-upper prefix upper-cases the whole target regardless of
                // the hit-side types.
                results.Add(CaseTransformer.TransformCasing(CaseType.AllUpper, hitText, false));
            }
            else if (string.Compare(hitText.Substring(0, prefix.Length), prefix, false) == 0)
            {
                // Reached when the first prefix.Length characters of the target equal the prefix
                // case-sensitively; hitText must be at least as long as prefix, or Substring
                // throws before the comparison.
                results.Add(hitText);
            }
            else if (prefixCaseType == CaseType.FirstCapital && hitFromDbCaseType != CaseType.Mixed && hitFromDbCaseType != CaseType.AllFirstCapital)
            {
                // Mixed and AllFirstCapital targets are left out so that a first-capital prefix
                // does not flatten their inner capitals.
                results.Add(CaseTransformer.TransformCasing(CaseType.FirstCapital, hitText, false));
            }
            else if (prefixCaseType == CaseType.AllFirstCapital && hitFromDbCaseType != CaseType.Mixed)
            {
                results.Add(CaseTransformer.TransformCasing(CaseType.AllFirstCapital, hitText, false));
            }
            else
            {
                results.Add(appendPrefixAndHit(prefix, hitText));
            }
            return results;
        }


        /// <summary>
        /// Returns the hit's second text as plain text. Only LSCHit hits are changed: they lose
        /// punctuation unless the prefix tree holds exactly one entry for the full text, and a null
        /// tree always strips.
        /// </summary>
        public static string GetHitTarget(TranslationHitData hit, ACPrefixTree prefixTree)
        {
            string r = hit.GetText2.FinalView.PlainText;
            if (hit.OriginalHitType != TranslationHitTypes.LSCHit)
            {
                return r;
            }
            bool stripPunctuation = true;
            // GetPrefixMatches lists every stored entry whose text starts with r; exactly one
            // keeps r, while none or several strip it.
            if (prefixTree != null && prefixTree.GetPrefixMatches(r).Count() == 1)
            {
                stripPunctuation = false;
            }
            if (!stripPunctuation)
            {
                return r;
            }
            string s = CaseTransformer.StripPunctuation(r);
            return s;
        }

        /// <summary>
        /// Changing the case for the target result of the prefix
        /// </summary>
        /// <param name="sourceSegment">The source segment of the predictive typing manager</param>
        /// <param name="hit">The hit</param>
        /// <param name="prefix">The content of target segment from the place of before the ? (left to the caret position)</param>
        public static List<string> ChangeCaseForPrefix(Segment sourceSegment, TranslationHitData hit, string prefix, bool isStartInTarget, ACPrefixTree prefixTree = null)
        {
            List<string> results = new List<string>();
            int lastWordStart = 0;
            int start = 0;
            int length = 0;
            string hitCorrected = hit.GetText1.FinalView.PlainText;
            string hitText = GetHitTarget(hit, prefixTree);
            bool hitProblem;
            CaseType hitCaseType = CaseTransformer.GetCaseTypeForRange(hitText, 0, hitText.Length, out hitProblem);
            bool prefixProblem;
            CaseType prefixCaseType = CaseTransformer.GetCaseTypeForRange(prefix, 0, prefix.Length, out prefixProblem);
            // Example: prefix "New yo" has a last word "yo" of length 2, so lastWordStart becomes
            // 6 - 2 = 4; a later test lastWordStart > 1 therefore means the last word begins at
            // index 2 or later.
            CaseType prefixLWCaseType = CaseTransformer.GetCaseTypeForLastWord(prefix, out prefixProblem, out lastWordStart, 0, -1); lastWordStart = prefix.Length - lastWordStart; // the current method gives the last word's length
            // Classifies the hit word that covers index prefix.Length - 1, under the last typed
            // character, and returns its span in start and length; from here on hitProblem and
            // prefixProblem hold these word-level results, not the whole-range ones.
            CaseType hitCWCaseType = CaseTransformer.GetCaseTypeForCurrentWord(hitText, prefix.Length - 1, out hitProblem, out start, out length);
            // Every branch adds exactly one string, and the first matching branch wins.
            if (string.Compare(hitText.Substring(0, prefix.Length), prefix, false) == 0)
            {
                results.Add(hitText);
            }
            else if (prefixCaseType == CaseType.AllLower && hitCaseType != CaseType.Mixed)
            {
                results.Add(CaseTransformer.TransformCasing(CaseType.AllLower, hitText, false));
            }
            else if (hitCaseType == CaseType.Mixed && hitCWCaseType != CaseType.Mixed && prefixLWCaseType != CaseType.Mixed && lastWordStart > 1)
            {
                    // Mixed-case target: only the current word's span is recased to the last typed
                    // word's case type, and the typed characters are spliced back in front.
                    results.Add(appendPrefixAndHit(prefix, CaseTransformer.TransformCasing(prefixLWCaseType, hitText, false, start, length)));
            }
            else if (hitCaseType == CaseType.Mixed && hitCWCaseType != CaseType.Mixed && prefixLWCaseType == CaseType.AllLower)
            {
                    // Reached only when the lower last word starts at index 0 or 1, since the
                    // branch above took every later start.
                    results.Add(appendPrefixAndHit(prefix, CaseTransformer.TransformCasing(CaseType.AllLower, hitText, false, start, length)));
            }
            else if (hit.OriginalHitType == TranslationHitTypes.NonTranslatableHit || hit.OriginalHitType == TranslationHitTypes.VeldeViklatableHit)
            {
                // NonTranslatableHit and VeldeViklatableHit hits have their own short rules: upper
                // case only for a typed run of two or more upper characters, otherwise the typed
                // characters over the target.
                if (prefixCaseType == CaseType.AllUpper && prefix.Length > 1)
                {
                    results.Add(CaseTransformer.TransformCasing(CaseType.AllUpper, hitText, false));
                }
                else if (prefixCaseType == CaseType.AllLower && hitCaseType == CaseType.AllUpper)
                {
                    results.Add(CaseTransformer.TransformCasing(CaseType.AllLower, hitText, false));
                }
                else
                {
                    results.Add(appendPrefixAndHit(prefix, hitText));
                }
            }
            else if (prefix.Length == 1 && Char.IsUpper(prefix[0]))
            {
                // A single typed capital keeps the target's own casing after it.
                results.Add(appendPrefixAndHit(prefix, hitText));
            }
            else if (prefixProblem && hitCaseType == CaseType.AllUpper && prefixLWCaseType == CaseType.AllLower)
            {
                // prefixProblem here is the flag from the last-word classification.
                results.Add(appendPrefixAndHit(prefix, CaseTransformer.TransformCasing(CaseType.AllLower, hitText, false)));
            }
            else if (prefixCaseType == CaseType.FirstCapital && hitCaseType == CaseType.AllUpper)
            {
                // The current-word flag decides between AllFirstCapital and FirstCapital for an
                // upper target under a first-capital prefix.
                if (hitProblem)
                {
                    results.Add(CaseTransformer.TransformCasing(CaseType.AllFirstCapital, hitText, false));
                }
                else
                {
                    results.Add(CaseTransformer.TransformCasing(CaseType.FirstCapital, hitText, false));
                }
            }
            else if (prefixCaseType == CaseType.AllFirstCapital && hitCaseType == CaseType.AllUpper)
            {
                results.Add(CaseTransformer.TransformCasing(CaseType.AllFirstCapital, hitText, false));
            }
            else if (prefix.Length > 1 && prefixCaseType == CaseType.AllUpper)
            {
                results.Add(CaseTransformer.TransformCasing(CaseType.AllUpper, hitText, false));
            }
            else if (prefixProblem && prefixLWCaseType == CaseType.AllUpper && lastWordStart > 1)
            {
                // An upper last word that starts after index 1 upper-cases the target, while the
                // typed characters stay as they are.
                results.Add(appendPrefixAndHit(prefix, CaseTransformer.TransformCasing(CaseType.AllUpper, hitText, false)));
            }
            else if (hitCaseType == CaseType.AllUpper && prefixProblem && prefixLWCaseType == CaseType.FirstCapital && lastWordStart > 1)
            {
                results.Add(appendPrefixAndHit(prefix, CaseTransformer.TransformCasing(CaseType.AllFirstCapital, hitText, false)));
            }
            else if (hitCaseType == CaseType.AllUpper && prefixProblem && prefixLWCaseType == CaseType.AllLower)
            {
                results.Add(appendPrefixAndHit(prefix, CaseTransformer.TransformCasing(CaseType.AllLower, hitText, false)));
            }
            else
            {
                // Fallback splices the typed characters over the stored target.
                results.Add(appendPrefixAndHit(prefix, hitText));
            }
            return results;
        }

        /// <summary>
        /// Changing the case for the target result of the prefix
        /// </summary>
        /// <param name="sourceSegment">The source segment of the predictive typing manager</param>
        /// <param name="hit">The hit</param>
        /// <param name="prefix">The content of target segment from the place of before the ? (left to the caret position)</param>
        public static List<string> ChangeCaseForOriginal(Segment sourceSegment, TranslationHitData hit, string prefix, bool isStartInTarget, ACPrefixTree prefixTree = null)
        {
            int lastWordStart = 0;
            int start = 0;
            int length = 0;
            List<string> results = new List<string>();
            string hitCorrected = hit.GetText1.FinalView.PlainText;
            string hitText = GetHitTarget(hit, prefixTree);
            bool hitProblem;
            CaseType hitCaseType = CaseTransformer.GetCaseTypeForRange(hitText, 0, hitText.Length, out hitProblem);
            bool prefixProblem;
            CaseType prefixCaseType = CaseTransformer.GetCaseTypeForRange(prefix, 0, prefix.Length, out prefixProblem);
            CaseType prefixLWCaseType = CaseTransformer.GetCaseTypeForLastWord(prefix, out prefixProblem, out lastWordStart, 0, -1); lastWordStart = prefix.Length - lastWordStart; // the current method gives the last word's length
            CaseType hitCWCaseType = CaseTransformer.GetCaseTypeForCurrentWord(hitText, prefix.Length - 1, out hitProblem, out start, out length);
            // Uses the same classifications as ChangeCaseForPrefix; only the branch rules differ.
            if (string.Compare(hitText.Substring(0, prefix.Length), prefix, false) == 0)
            {
                results.Add(hitText);
            }
            else if (prefix.Length > 5 && prefixCaseType == CaseType.AllLower)
            {
                // A six-character all-lower prefix lowercases the whole target, while a
                // five-character one falls to the next branch and keeps the stored casing.
                results.Add(CaseTransformer.TransformCasing(CaseType.AllLower, hitText, false));
            }
            else if (prefixCaseType == CaseType.AllLower)
            {
                results.Add(hitText);
            }
            else if (hit.OriginalHitType == TranslationHitTypes.NonTranslatableHit || hit.OriginalHitType == TranslationHitTypes.VeldeViklatableHit)
            {
                if (prefixCaseType == CaseType.AllUpper && prefix.Length > 1)
                {
                    results.Add(CaseTransformer.TransformCasing(CaseType.AllUpper, hitText, false));
                }
                else if (prefixCaseType == CaseType.AllLower && hitCaseType == CaseType.AllUpper)
                {
                    results.Add(CaseTransformer.TransformCasing(CaseType.AllLower, hitText, false));
                }
                else
                {
                    results.Add(hitText);
                }
            }
            else if (prefix.Length == 1 && Char.IsUpper(prefix[0]))
            {
                results.Add(appendPrefixAndHit(prefix, hitText));
            }
            else if (prefix.Length > 1 && prefixCaseType == CaseType.FirstCapital && hitCaseType == CaseType.AllUpper)
            {
                // With no flag set the target becomes FirstCapital, a hit-side flag alone gives
                // AllFirstCapital, and both flags splice the prefix over a lowercased target.
                if (hitProblem && !prefixProblem)
                {
                    results.Add(CaseTransformer.TransformCasing(CaseType.AllFirstCapital, hitText, false));
                }
                else if (hitProblem)
                {
                    results.Add(appendPrefixAndHit(prefix, CaseTransformer.TransformCasing(CaseType.AllLower, hitText, false)));
                }
                else
                {
                    results.Add(CaseTransformer.TransformCasing(CaseType.FirstCapital, hitText, false));
                }

            }
            else
            {
                // Upper output when the whole prefix is upper, or when a last word starting at
                // index 2 or later is upper.
                if (prefix.Length > 1 && (prefixCaseType == CaseType.AllUpper || (lastWordStart > 1 && prefixLWCaseType == CaseType.AllUpper)))
                {
                    results.Add(appendPrefixAndHit(prefix, CaseTransformer.TransformCasing(CaseType.AllUpper, hitText, false)));
                }
                else if (hitCWCaseType != CaseType.Mixed && prefixLWCaseType != CaseType.Mixed && lastWordStart > 1)
                {
                    // Only the current hit word is recased to the last typed word's type, as in
                    // ChangeCaseForPrefix.
                    results.Add(appendPrefixAndHit(prefix, CaseTransformer.TransformCasing(prefixLWCaseType, hitText, false, start, length)));
                }
                else if (hitCWCaseType != CaseType.Mixed && prefixLWCaseType == CaseType.AllLower)
                {
                    results.Add(appendPrefixAndHit(prefix, CaseTransformer.TransformCasing(CaseType.AllLower, hitText, false, start, length)));
                }
                else if (prefixCaseType != CaseType.AllLower)
                {
                    results.Add(appendPrefixAndHit(prefix, hitText));
                }
                else
                {
                    results.Add(hitText);
                }
            }
            return results;
        }

        /// <summary>
        /// Keeps the typed characters and appends the match from index prefix.Length on: prefix
        /// "Ber" and match "berlin" give "Berlin"; a match shorter than the prefix makes Substring
        /// throw.
        /// </summary>
        private static string appendPrefixAndHit(string prefix, string matchText)
        {
            return prefix + matchText.Substring(prefix.Length, matchText.Length - prefix.Length);
        }

    }
}
