/*
 * Runs a batch quality check that compares terminology and non-translatable terms between the
 * source and target of each translation unit and records a warning for each inconsistency found.
 * ProcessSegments does one termbase batch lookup per side for all units, then for every unit with
 * a non-empty target runs the non-translatable check and the termbase check in the configured
 * directions. Termbase and embedded hits are wrapped in TerminologyHit so that CheckTerms,
 * CheckNoSourceForbiddenTerms and the forbidden-in-source loop can treat both kinds alike. Each
 * warning goes to the unit's ErrorWarningRecorder under one of the problem codes registered in the
 * constructor.
 */
using RentaZo.CoreStructures;
using RentaZo.QAInterfaces;
using RentaZo.Termbase.Common;
using RentaZo.Termbase;
using RentaZo.TranslationEnvironment.Common;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils;
using RentaZo.Languages;
using Language = RentaZo.Languages.Language;
using RowDecorations = RentaZo.CoreStructures.RowDecorations;

namespace RentaZo.QA.Checkers
{
    /// <summary>
    /// Declares no fields, so all state for a run is passed through parameters and locals and an
    /// instance can be reused across calls.
    /// </summary>
    class Terminology : QABatchCheckerBase
    {
        /// <summary>
        /// Read-only record of one term match, built from a termbase hit, from a termbase hit plus
        /// replacement synonyms, or from an embedded hit checked against the unit's source segment.
        /// </summary>
        internal class TerminologyHit
        {
             public readonly Segment Source;
             public readonly Segment Target;
             /// <summary>
             /// Position in change-tracked coordinates; CheckTerms converts it with
             /// ChangeTrackedRange2FinalRange before indexing its per-character flags, while
             /// FindContainingOtherHit and FilterOverlappingHits compare it raw.
             /// </summary>
             public readonly CharIndex StartPosInSegment;
             public readonly int LengthInSegment;
             public readonly IEnumerable<TBTerm> TargetTerms;
             /// <summary>
             /// Null unless the synonyms constructor was used; CheckNoSourceForbiddenTerms tests
             /// for null before offering a replacement.
             /// </summary>
             public readonly IEnumerable<TBTerm> TargetSynonyms;
             public readonly bool IsForbidden;
             public readonly string SourceTerm;
             public readonly string TargetTerm;

            public TerminologyHit(TBHit tbHit)
            {
                this.Source = tbHit.GetText1;
                this.Target = tbHit.GetText2;
                // ContainsStrict guards entries that have no terms in the target language, which
                // then yield an empty list instead of an indexing failure.
                this.TargetTerms = tbHit.Entry.Languages.ContainsStrict(tbHit.TargetLanguage) ? tbHit.Entry.Languages[tbHit.TargetLanguage].Terms : new List<TBTerm>();
                this.TargetSynonyms = null;
                // Reads the forbidden flag of the term at SourceTermIndex in the hit's
                // SourceLanguage, and assumes the entry holds that language.
                this.IsForbidden = tbHit.Entry.Languages[tbHit.SourceLanguage].Terms[tbHit.SourceTermIndex].IsForbidden;
                this.SourceTerm = tbHit.SourceTerm;
                this.TargetTerm = tbHit.TargetTerm;
                this.StartPosInSegment = tbHit.StartPosInSegment;
                this.LengthInSegment = tbHit.LengthInSegment;
            }

            public TerminologyHit(EmbeddedTerminologyHit hit, Segment docSourceSegment)
            {
                // The embedded match must have been computed for this exact source segment;
                // ProcessSegments filters embedded hits by the same hash first, so this throw only
                // fires for callers that skip that filter.
                if (docSourceSegment.GetHashCode() != hit.EmbeddedMatch.CorrespondingRowsSourceHash)
                {
                    throw new System.InvalidOperationException("The match is invalid. Don't create hits from invalid matches.");
                }

                this.Source = hit.GetText1;
                this.Target = hit.GetText2;
                // An embedded hit has no termbase entry, so the single target term is made from
                // the plain text of the hit's second text.
                this.TargetTerms = new TBTerm[] { new TBTerm(hit.GetText2.FinalView.PlainText) };
                this.TargetSynonyms = null;
                this.IsForbidden = hit.EmbeddedMatch.IsForbidden;
                this.SourceTerm = hit.GetText1.FinalView.PlainText;
                this.TargetTerm = hit.GetText2.FinalView.PlainText;
                this.StartPosInSegment = hit.StartPosInSegment;
                this.LengthInSegment = hit.LengthInSegment;
            }

            /// <summary>
            /// Only GetNoSourceForbiddenHits uses this overload, passing the entry's non-forbidden
            /// terms as replacement candidates.
            /// </summary>
            public TerminologyHit(TBHit tbHit, IEnumerable<TBTerm> synonyms)
                : this(tbHit)
            {
                this.TargetSynonyms = synonyms;
            }
        }

        /// <summary>
        /// Registers codes 91 to 98, all as changeable warnings; each code is raised by exactly one
        /// Add call in this class, for example 91 and 92 by AddWarning and 97 by
        /// CheckNoSourceForbiddenTerms.
        /// </summary>
        public Terminology(ProblemNameRegistry reg)
        {
            reg.Add(91, QADefaultSeverity.Warning_CanChange);
            reg.Add(92, QADefaultSeverity.Warning_CanChange);
            reg.Add(93, QADefaultSeverity.Warning_CanChange);
            reg.Add(94, QADefaultSeverity.Warning_CanChange);
            reg.Add(95, QADefaultSeverity.Warning_CanChange);
            reg.Add(96, QADefaultSeverity.Warning_CanChange);
            reg.Add(97, QADefaultSeverity.Warning_CanChange);
            reg.Add(98, QADefaultSeverity.Warning_CanChange);
        }

        public override bool Enabled(QAConfigurations qaConfig)
        {
            // The forbidden-term options are not checked here; ProcessSegments only looks at them
            // when the terminology check itself is on.
            return qaConfig.CheckForConsistentTerminology || qaConfig.CheckForConsistentNonTrans;
        }

        public override bool FastProvider { get { return false; } }

        /// <summary>
        /// The comparison is crossed, hitFrom.Target against hitTo.Source and hitFrom.Source
        /// against hitTo.Target, so a hit from the opposite-side lookup matches when it names the
        /// same term pair with the roles swapped. Returns the first such hit in enumeration order,
        /// or null when none matches.
        /// </summary>
        private TerminologyHit FindMatchingHit(TerminologyHit hitFrom, IEnumerable<TerminologyHit> hitsToSearch)
        {
            foreach (TerminologyHit hitTo in hitsToSearch)
            {
                if (FormattedString.Equals(hitFrom.Target.FinalText, hitTo.Source.FinalText)
                    && FormattedString.Equals(hitFrom.Source.FinalText, hitTo.Target.FinalText))
                {
                    return hitTo;
                }
            }

            return null;
        }

        private bool HasMatchingNontransHit(NonTranslatableHit hitFrom, NonTranslatableHit[] hitsTo)
        {
            // Hits are compared by the formatted final text of their first text, so positions play
            // no part.
            return hitsTo.Any(hitTo => FormattedString.Equals(hitFrom.GetText1.FinalText, hitTo.GetText1.FinalText));
        }

        private int CountMatchingNontransHit(NonTranslatableHit hitFrom, NonTranslatableHit[] hitsTo)
        {
            // When hitFrom is itself one of hitsTo, as in CheckNonTrans for the source count, the
            // result includes hitFrom and is at least 1.
            return hitsTo.Count(hitTo => FormattedString.Equals(hitFrom.GetText1.FinalText, hitTo.GetText1.FinalText));
        }


        /// <summary>
        /// Returns a different hit, compared by reference, that is strictly longer and whose span
        /// encloses the given hit. For example, a hit at 4 with length 3 ends at 7 and is enclosed
        /// by one at 2 with length 8, which ends at 10; two hits with identical spans never enclose
        /// each other.
        /// </summary>
        private TerminologyHit FindContainingOtherHit(TerminologyHit hit, TerminologyHit[] allHits)
        {
            if (allHits == null || allHits.Length == 0) return null;
            TerminologyHit otherHit = allHits.FirstOrDefault(h =>
                    ReferenceEquals(h, hit) == false
                    && h.LengthInSegment > hit.LengthInSegment
                    && h.StartPosInSegment <= hit.StartPosInSegment
                    && h.StartPosInSegment + h.LengthInSegment >= hit.StartPosInSegment + hit.LengthInSegment);
            return otherHit;
        }

        private void AddWarning(TerminologyHit term, ErrorWarningRecorder ewr, bool sourceToTarget, Segment fromSeg, string missingWords = "")
        {
            // Source-to-target warnings use code 91 with a long text that also carries the missing
            // target words; the reverse direction uses code 92 with only the source text.
            if (sourceToTarget)
            {
                ewr.AddWithLongText(91, 9, new string[] { term.Source.FinalText.ToString(), missingWords }, true, term.StartPosInSegment, term.LengthInSegment, fromSeg.GetHashCode(), true, null, true);
            }
            else
            {
                ewr.Add(92, 9, new string[] { term.Source.FinalText.ToString() }, true, term.StartPosInSegment, term.LengthInSegment, fromSeg.GetHashCode(), false, null, true);
            }
        }
	
        private string MakeWarningMessageParameter(Dictionary<string, int> wordList)
        {
           // Only the keys are joined, in dictionary enumeration order, and the counts are
           // ignored; keys car and auto give "car, auto".
           return string.Join(", ", wordList.Select(kv => kv.Key).ToArray());
        }

        private void AddForbiddenWarning(TerminologyHit hit, ErrorWarningRecorder ewr, bool sourceToTarget, Segment fromSeg)
        {
            // Code 93 carries both the target and source text of the forbidden hit, and the
            // direction flag is passed on unchanged.
            ewr.Add(93, 9, new string[] { hit.Target.FinalText.ToString(), hit.Source.FinalText.ToString() }, 
                        true, hit.StartPosInSegment, hit.LengthInSegment, fromSeg.GetHashCode(), sourceToTarget, null, true);
        }

        private void AddNontransWarning(string missingNontrans, ErrorWarningRecorder ewr, Segment segment, bool targetToSource, CharIndex startPosInSeg)
        {
            // Code 94 is for source-to-target checks and 95 for target-to-source; the highlighted
            // length is the plain-text length of the term.
            if (!targetToSource)
                ewr.Add(94, 10, new string[] { missingNontrans }, true, startPosInSeg, missingNontrans.Length, segment.GetHashCode(), true);
            else
                ewr.Add(95, 10, new string[] { missingNontrans }, true, startPosInSeg, missingNontrans.Length, segment.GetHashCode(), false);
        }

        private void AddNontransOccurencesWarning(string missingNontrans, ErrorWarningRecorder ewr, int numInSource, int numInTarget)
        {
            // The occurrence warning is recorded with an invalid position, zero length and a zero
            // segment hash, so it is not tied to any place in a segment.
            ewr.Add(96, 10, new string[] { missingNontrans, numInSource.ToString(), numInTarget.ToString() }, true, CharIndex.Invalid, 0, 0, false);
        }


        /// <summary>
        /// Raises code 97 for each forbidden target-side hit that no longer target hit encloses.
        /// When synonyms exist they are all listed in the message and the first one is offered as
        /// the fix; otherwise the word is empty and the fix is Segment.Empty.
        /// </summary>
        private void CheckNoSourceForbiddenTerms(ErrorWarningRecorder ewr, TerminologyHit[] noSourceForbiddenHits, TerminologyHit[] allTrgHits, Segment target)
        {
            foreach(TerminologyHit fHit in noSourceForbiddenHits)
            {
                if (FindContainingOtherHit(fHit, allTrgHits) == null)
                {
                    Segment fix = Segment.Empty;
                    string word = "";
                    if (fHit.TargetSynonyms != null && fHit.TargetSynonyms.Count() > 0)
                    {
                        word = string.Join(", ", fHit.TargetSynonyms.Select(t => t.Text));
                        SegmentBuilder sb = new SegmentBuilder();
                        // Bold, italic, underline, superscript and subscript of the character
                        // where the hit starts are copied, so the suggested replacement keeps the
                        // formatting of the text it would replace.
                        FormattedChar ch = target[fHit.StartPosInSegment];
                        sb.AppendString(fHit.TargetSynonyms.ElementAt(0).Text,
                                        ch.IsFmtBold,
                                        ch.IsFmtItalic,
                                        ch.IsFmtUnderline,
                                        ch.IsFmtSuper,
                                        ch.IsFmtSub
                                        );
                        fix = sb.ToSegment();
                    }
                    ewr.Add(97, 9, new string[] { fHit.SourceTerm, word }, true, fHit.StartPosInSegment, fHit.LengthInSegment, target.GetHashCode(), false, fix);
                }
            }
        }

        /// <summary>
        /// Keeps only maximal hits. Each hit is added unless a strictly longer kept hit encloses
        /// it, and when added it evicts kept hits that it strictly encloses. Example: A at 0 length
        /// 4, B at 0 length 9, C at 5 length 4; A is kept, B evicts A, C ends at 9 inside B and is
        /// dropped, leaving only B. Hits with identical spans are all kept.
        /// </summary>
        internal static IReadOnlyCollection<TerminologyHit> FilterOverlappingHits(TerminologyHit[] hits)
        {
            List<TerminologyHit> res = new List<TerminologyHit>();
            foreach (var hit in hits)
            {
                CharRange currentRange = CharRange.CreateFromStartLength(hit.StartPosInSegment, hit.LengthInSegment);
                TerminologyHit containingHit = res.FirstOrDefault(thit =>
                {
                    CharRange tempRange = CharRange.CreateFromStartLength(thit.StartPosInSegment, thit.LengthInSegment);
                    return tempRange.Start<=currentRange.Start 
                        && tempRange.End >= currentRange.End 
                        && tempRange.Length > currentRange.Length;
                });
                if (containingHit == null)
                {
                    res.RemoveAll(thit =>
                    {
                        CharRange tempRange = CharRange.CreateFromStartLength(thit.StartPosInSegment, thit.LengthInSegment);
                        return tempRange.Start >= currentRange.Start
                            && tempRange.End <= currentRange.End
                            && tempRange.Length < currentRange.Length;
                    });
                    res.Add(hit);
                }
            }
            return res;
        }

        /// <summary>
        /// Checks hitsFrom against hitsTo in one direction. Each found or forbidden relevant hit
        /// marks its characters as covered, a hit touching any uncovered character is missing, and
        /// warnings are raised for missing relevant hits and for forbidden pairs.
        /// </summary>
        private void CheckTerms(TerminologyHit[] hitsFrom, TerminologyHit[] hitsTo, TerminologyHit[] forbiddenHitsFrom, ErrorWarningRecorder ewr, 
                                CheckableUnit unit, bool sourceToTarget, bool checkForbidden)
        {
            Segment longSegment = sourceToTarget ? unit.Source : unit.Target;
            Segment shortSegment = sourceToTarget ? unit.Target : unit.Source;

            // One flag per character of the final text; hit ranges are converted to final
            // coordinates before being used as indexes.
            bool[] coveredFromChar = Enumerable.Repeat(false, longSegment.FinalText.Length).ToArray();
            // We try to find hits generated by hte hitsFrom one by one in the hits of the side we're checking
            // If a matching hit is found, we remove it, so that the hits parameter will contain the not-found-hits at the end.
            // We then go through the list of (removed) "matching" hits and add errors for each non-found term.
            List<TerminologyHit> currentHits = new List<TerminologyHit>(hitsTo);

            TerminologyHit[] relevantHits = FilterOverlappingHits(hitsFrom).ToArray();
            foreach (TerminologyHit hit in relevantHits)
            {
                IntRange lengthRange = longSegment.ChangeTrackedRange2FinalRange(CharRange.CreateFromStartLength(hit.StartPosInSegment, hit.LengthInSegment));
                // If this hit is already covered by an already found hit, we skip to the next one, because we shouldn't display warnings for
                // messages contained in others
                bool skipHit = Enumerable.Range(lengthRange.Start, lengthRange.Length).All(pos => coveredFromChar[pos]);
                if (skipHit)
                    continue;

                    bool isForbidden = hit.IsForbidden;
                    // Searching currentHits, from which found hits are removed, lets each hit on
                    // the other side satisfy only one hit; a term occurring twice in the source
                    // but once in the target leaves the second occurrence uncovered.
                    TerminologyHit matchingHit = FindMatchingHit(hit, currentHits);
                    // Forbidden hits are marked covered even without a match, so they never
                    // produce missing-term warnings and are handled only by the forbidden check
                    // below.
                    if (matchingHit != null || isForbidden)
                    {
                        for (int pos = lengthRange.Start; pos != lengthRange.Start + lengthRange.Length; ++pos)
                        {
                            // We mark the appropriate positions
                            coveredFromChar[pos] = true;
                        }
                        // In any case, we remove the found hit so that we don't find it later
                        currentHits.Remove(matchingHit);
                    }
            }

            // Used as a set; the stored value is always 1.
            Dictionary<TerminologyHit, int> forbiddenHits = new Dictionary<TerminologyHit, int>();
            if (checkForbidden)
            {
                foreach (TerminologyHit forbiddenHit in forbiddenHitsFrom)
                {
                    // Searches the full hitsTo rather than currentHits, so a hit consumed above
                    // can still pair with a forbidden hit. A pair is reported only when neither
                    // side is enclosed by a longer hit on its own side, and each forbidden hit at
                    // most once.
                    TerminologyHit matchingHit = FindMatchingHit(forbiddenHit, hitsTo);
                    if(matchingHit != null && FindContainingOtherHit(forbiddenHit, hitsFrom) == null && FindContainingOtherHit(matchingHit, hitsTo) == null
                        && !forbiddenHits.ContainsKey(forbiddenHit))
                    {
                        forbiddenHits.Add(forbiddenHit, 1);
                    }
                }
            }

            // missingHits acts as a set of hits, and words maps each message key to the set of
            // counterpart terms gathered for it.
            Dictionary<TerminologyHit, int> missingHits = new Dictionary<TerminologyHit, int>();
            Dictionary<string, Dictionary<string, int>> words = new Dictionary<string, Dictionary<string, int>>();
            // Every uncovered character is tested against every hit in hitsFrom, not just the
            // relevant ones, so enclosed shorter hits that touch it are recorded as well.
            for (int pos = 0; pos != coveredFromChar.Length; ++pos)
            {
                if (coveredFromChar[pos])
                {
                    continue;
                }

                foreach (TerminologyHit hit in hitsFrom)
                {
                    IntRange range = longSegment.ChangeTrackedRange2FinalRange(CharRange.CreateFromStartLength(hit.StartPosInSegment, hit.LengthInSegment));
                    if (range.Start <= pos && range.Start + range.Length > pos)
                    {
                        //Add to the word list
                        string key;//word which appears in the problem description message
                        string value;//word which is going to be added to the longdescription
                        if (sourceToTarget)
                        {
                            key = hit.SourceTerm;
                            value = hit.TargetTerm;
                        }
                        else
                        {
                            key = hit.TargetTerm;
                            value = hit.SourceTerm;
                        }

                        // Only the first uncovered character a hit covers adds its words, so a hit
                        // spanning several uncovered characters contributes once.
                        if (!missingHits.ContainsKey(hit))
                        {
                            missingHits.Add(hit, 1);
                            if (!words.ContainsKey(key))
                            {
                                words.Add(key, new Dictionary<string, int>());
                                words[key].Add(value, 1);
                            }
                            else 
                            {
                                if (!words[key].ContainsKey(value))
                                {
                                    words[key].Add(value, 1);
                                }
                            }
                        }
                    }
                }
            }

            // Only relevant hits get their own warning; shorter enclosed hits just add terms under
            // their own key. Example: two entries give hits for source term bank with targets Bank
            // and Ufer on the same span, both are kept and missing, and each warning lists "Bank,
            // Ufer".
            List<TerminologyHit> missedHitArr = missingHits.Keys.ToList();
            foreach (TerminologyHit hit in missedHitArr)
            {
                if (relevantHits.Contains(hit))
                {
                    string missingWords;
                    if (sourceToTarget)
                    {
                        // The key exists because it was added together with the hit into
                        // missingHits above.
                        missingWords = MakeWarningMessageParameter(words[hit.SourceTerm]);
                        AddWarning(hit, ewr, sourceToTarget, longSegment, missingWords);
                    }
                    else
                    {
                        AddWarning(hit, ewr, sourceToTarget, longSegment, "");
                    }
                }
            }
            // Forbidden-term warnings are recorded after all missing-term warnings for this
            // direction.
            foreach (TerminologyHit hit in forbiddenHits.Keys)
            {
                    AddForbiddenWarning(hit, ewr, sourceToTarget, longSegment);
            }
        }

        /// <summary>
        /// Every hit in srcHits with no equal text in trgHits raises 94 or 95 at its own position
        /// in segment. When the term is present, only the source-to-target direction compares
        /// counts, and warning 96 is then raised once for each occurrence in srcHits.
        /// </summary>
        private void CheckNonTrans(NonTranslatableHit[] srcHits, NonTranslatableHit[] trgHits, ErrorWarningRecorder ewr, Segment segment, bool targetToSource)
        {
            foreach (NonTranslatableHit srcHit in srcHits)
            {
                if (!HasMatchingNontransHit(srcHit, trgHits))
                {
                    AddNontransWarning(srcHit.GetText1.FinalView.PlainText, ewr, segment, targetToSource, srcHit.StartPosInSegment);
                    continue;
                }

                //Check number of occurences
                if (!targetToSource)
                {
                    int numInSource = CountMatchingNontransHit(srcHit, srcHits);
                    int numInTarget = CountMatchingNontransHit(srcHit, trgHits);
                    if (numInSource != numInTarget)
                    {
                        AddNontransOccurencesWarning(srcHit.GetText1.FinalView.PlainText, ewr, numInSource, numInTarget);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps hits with a non-empty target text, a match rate above 50 (51 passes, 50 does not)
        /// and a target-language term whose forbidden flag equals forbidden.
        /// </summary>
        private TerminologyHit[] FilterHits(TBHit[] hits, bool forbidden)
        {
            List<TerminologyHit> filteredHits = new List<TerminologyHit>();
            if (hits == null || hits.Length == 0)
                return filteredHits.ToArray();

            foreach (var tbHit in hits)
			{
                if (!tbHit.GetText2.FinalView.IsEmptyText 
                    && forbidden == tbHit.Entry.Languages[tbHit.TargetLanguage].Terms[tbHit.TargetTermIndex].IsForbidden
                    && tbHit.MatchRate > 50)
                    filteredHits.Add(new TerminologyHit(tbHit));
			}

            return filteredHits.ToArray();
        }

        /// <summary>
        /// Selects forbidden hits that have no usable counterpart. A hit qualifies when its rate is
        /// above 50, its source-language term is forbidden, it has no cross-match in sourceTerms or
        /// no usable target, and no non-forbidden hit in targetTerms has the same source term,
        /// ignoring case.
        /// </summary>
        private TerminologyHit[] GetNoSourceForbiddenHits(TBHit[] hits, TerminologyHit[] sourceTerms, TerminologyHit[] targetTerms)
        {
            List<TerminologyHit> filteredHits = new List<TerminologyHit>();
            if (hits == null || hits.Length == 0)
                return filteredHits.ToArray();

            foreach (TBHit hit in hits)
            {
                if (hit.MatchRate > 50)
                {
                    bool sourceMatch = FindMatchingHit(new TerminologyHit(hit), sourceTerms) != null;
                    bool noTarget = hit.GetText2.FinalView.IsEmptyText || hit.Entry.Languages[hit.TargetLanguage].Terms[hit.TargetTermIndex].IsForbidden;
                    bool forbiddenSource = hit.Entry.Languages[hit.SourceLanguage].Terms[hit.SourceTermIndex].IsForbidden;

                    TBEntry entry = hit.Entry;
                    // The entry's non-forbidden terms in the hit's SourceLanguage become the
                    // replacement synonyms offered in the warning.
                    List<TBTerm> synonyms = entry.Languages[hit.SourceLanguage].Terms.FindAll(t => !t.IsForbidden);
                    if (synonyms == null)
                        synonyms = new List<TBTerm>();
                    //(if it does not contain the source term or the target term is null)
                    //and the source term is forbidden
                    //and not used in target language anywhere
                    if ((!sourceMatch || noTarget) && forbiddenSource
                        && targetTerms.FirstOrDefault(h =>  h.SourceTerm.Equals(hit.SourceTerm, System.StringComparison.OrdinalIgnoreCase) && !h.IsForbidden) == null)
                        filteredHits.Add(new TerminologyHit(hit, synonyms));
                }
            }

            return filteredHits.ToArray();
        }

        /// <summary>
        /// Only the match rate and the source-language term's forbidden flag count here; the target
        /// text is not examined.
        /// </summary>
        private TerminologyHit[] GetSourceForbiddenTerms(TBHit[] hits)
        {
            List<TerminologyHit> filteredHits = new List<TerminologyHit>();
            if (hits == null || hits.Length == 0)
                return filteredHits.ToArray();

            foreach (var tbHit in hits)
			{
                if(tbHit.MatchRate > 50 && tbHit.Entry.Languages[tbHit.SourceLanguage].Terms[tbHit.SourceTermIndex].IsForbidden)
                    filteredHits.Add(new TerminologyHit(tbHit));
			}

            return filteredHits.ToArray();
        }

        /// <summary>
        /// Lookups run once for the whole batch before the loop; units with an empty target are
        /// skipped, and per unit the non-translatable check runs before the termbase checks.
        /// </summary>
        public override void ProcessSegments(CheckableUnit[] units, QAEnvironment ie, ErrorWarningRecorder[] ewrs)
        {
            // Without a termbase manager the non-translatable check is skipped too.
            if (ie.TermbaseManager == null)
                return;

            // Empty lists are stored first so that later indexing works when the lookup is
            // switched off, no termbase exists or a lookup throws.
            List<TBHit>[] srcTbLookup = new List<TBHit>[units.Length];
            List<TBHit>[] trgTbLookup = new List<TBHit>[units.Length];
            for (int i = 0; i < units.Length; ++i)
            {
                srcTbLookup[i] = new List<TBHit>();
                trgTbLookup[i] = new List<TBHit>();
            }

            QAConfigurations qaConfig = ie.Config;
            bool checkTermbaseHits = qaConfig.CheckForConsistentTerminology;

            // A failed lookup is only logged and the non-translatable check still runs. If the
            // target lookup throws, the source results already assigned are kept while the target
            // lists stay empty.
            try
            {
                if (checkTermbaseHits && ie.TermbaseManager.HasTermbase)
                {
                    srcTbLookup = LookupTermbaseHits(units, ie, true);
                    trgTbLookup = LookupTermbaseHits(units, ie, false);
                }
            }
            catch (System.Exception ex)
            {
                Log.WriteWarning("Terminology lookup failed in terminology checker; TB term check not performed for segments.", ex);
            }

            // Separate options are built for source and target, differing only in the CCJK flag of
            // each language.
            NonVeldeVikLookUpOptions langOptions = new NonVeldeVikLookUpOptions(
                false, // case-sensitive
                IsCCJK(ie.LanguagePair.Source),
                qaConfig.UseExactMatchingNonTrans,
                null // not used anyway for nontranslatable hits
            );

            NonVeldeVikLookUpOptions langOptionsTarget = new NonVeldeVikLookUpOptions(
                false, // case-sensitive
                IsCCJK(ie.LanguagePair.Target),
                qaConfig.UseExactMatchingNonTrans,
                null // not used anyway for nontranslatable hits
            );

            for (int i = 0; i < units.Length; ++i)
            {
                CheckableUnit unit = units[i];
                ErrorWarningRecorder ewr = ewrs[i];
                
                // Problems/warnings for specific segments are only added if we have filled out a target, we don't want to littler
                // the warning list with all the missing translations
                if (unit.Target.FinalView.IsEmptyText)
                    continue;
                
                if (qaConfig.CheckForConsistentNonTrans)
                {
                    INonTranslationManager m = ie.NonTranslationManager;
                    // The highlights returned by Lookup are not used, so one variable serves both
                    // calls.
                    List<RowDecorations.Highlight> dummy;
                    NonTranslatableHit[] srcNonTrans = m.Lookup(unit.Source, out dummy, langOptions);
                    NonTranslatableHit[] trgNonTrans = m.Lookup(unit.Target, out dummy, langOptionsTarget);

                    CheckDirection nonTransDir = qaConfig.CheckForConsistentNonTransDirection;
                    // The target-to-source call passes the target segment and true, so its
                    // warnings use code 95 and no occurrence count is compared.
                    if (nonTransDir == CheckDirection.Bidirectional || nonTransDir == CheckDirection.SourceToTarget)
                    {
                        CheckNonTrans(srcNonTrans, trgNonTrans, ewr, unit.Source, false);
                    }
                    if (nonTransDir == CheckDirection.Bidirectional || nonTransDir == CheckDirection.TargetToSource)
                    {
                        CheckNonTrans(trgNonTrans, srcNonTrans, ewr, unit.Target, true);
                    }
                }

                if (checkTermbaseHits)
                {
                    if (srcTbLookup[i] != null || trgTbLookup[i] != null)
                    {
                        TBHit[] srcHits = srcTbLookup[i].ToArray();
                        TBHit[] trgHits = trgTbLookup[i].ToArray();

                        // Skipping here leaves only the termbase checks undone, since the
                        // non-translatable check for this unit has already run.
                        if (srcHits.Length == 0 && trgHits.Length == 0)
                        {
                            continue;
                        }

                        // Filtering by the source hash keeps only embedded hits that pass the
                        // TerminologyHit constructor's check, so no exception is thrown below.
                        IEnumerable<EmbeddedTerminologyHit> srcEmbeddedHits = unit.GetEmbeddedTerminologyHits()
                            .Where(x => unit.Source.GetHashCode() == x.EmbeddedMatch.CorrespondingRowsSourceHash);

                        // TerminologyHit does not override Equals, so Union compares by reference
                        // and, with all instances new, keeps every hit from both sequences.
                        TerminologyHit[] srcTerms = FilterHits(srcHits, false)
                            .Union(srcEmbeddedHits.Select(x => new TerminologyHit(x, unit.Source))).ToArray();

                        TerminologyHit[] srcForbiddenTerms = FilterHits(srcHits, true);

                        TerminologyHit[] trgForbiddenTerms = FilterHits(trgHits, true);
                        TerminologyHit[] trgTerms = FilterHits(trgHits, false);

                        CheckDirection terminologyDir = qaConfig.CheckForConsistentTerminologyDirection;
                        bool checkForbidden = qaConfig.CheckForForbiddenTerms;
                        if (terminologyDir == CheckDirection.Bidirectional || terminologyDir == CheckDirection.SourceToTarget)
                        {
                            CheckTerms(srcTerms, trgTerms, srcForbiddenTerms, ewr, unit, true, checkForbidden);
                        }
                        if (terminologyDir == CheckDirection.Bidirectional || terminologyDir == CheckDirection.TargetToSource)
                        {
                            // The target-to-source check wraps every target and source hit without
                            // FilterHits, so hits with empty or forbidden target terms take part
                            // as well.
                            CheckTerms(trgHits != null ? trgHits.Select(x => new TerminologyHit(x)).ToArray() : new TerminologyHit[0], 
                                srcHits != null ? srcHits.Select(x => new TerminologyHit(x)).ToArray() : new TerminologyHit[0], 
                                trgForbiddenTerms, ewr, unit, false, checkForbidden);
                        }

                        //check for 'forbidden terms without actual source'
                        if (qaConfig.CheckForForbiddenTerms && qaConfig.CheckForForbiddenTermsWithoutSource)
                        {
                            // Uses target-side lookup hits and compares them against the filtered
                            // source and target terms built above.
                            TerminologyHit[] noSourceFTerms = GetNoSourceForbiddenHits(trgHits, srcTerms, trgTerms);
                            CheckNoSourceForbiddenTerms(ewr, noSourceFTerms, trgTerms, unit.Target);
                        }

                        //check for 'forbidden terms in source'
                        if (qaConfig.CheckForForbiddenTerms && qaConfig.CheckForForbiddenTermsInSource)
                        {
                            TerminologyHit[] fTerms = GetSourceForbiddenTerms(srcHits);
                            foreach (TerminologyHit hit in fTerms)
                            {
                                // Code 98 is raised once for each forbidden source term, at its
                                // position in the source segment.
                                ewr.Add(98, 9, new string[] { hit.SourceTerm }, true, hit.StartPosInSegment, hit.LengthInSegment, unit.Source.GetHashCode(), true, null, false);
                            }
                        }
                    }
                }
            }
        }

        private static List<TBHit>[] LookupTermbaseHits(CheckableUnit[] units, QAEnvironment ie, bool isSourceLookup)
        {
            // One lookup item per unit in unit order; ProcessSegments indexes the returned array
            // by unit, so it relies on the results following that order.
            IEnumerable<TBBatchLookupItem> items = units.Select(u => new TBBatchLookupItem(isSourceLookup ? u.Source : u.Target));
            return ie.TermbaseManager.BatchLookup(items.ToArray(), new TBLookupSettings(ie.LanguagePair.ToLangCodePair(), isSourceLookup, false));
        }

        /// <summary>
        /// The code in this method should be the same as in other classes, like the ones in the TranslationListHandling dir
        /// </summary>
        public virtual bool IsCCJK(Language language)
        {
            return LanguageData.IsCCJK(language);
        }
    }
}
