/*
 * Compares each segment's target with two kinds of results: exact lookups from the environment's
 * fuzzy lookup provider and the unit's own embedded fuzzy hits. Warnings go under three problem
 * codes registered in the constructor. ProcessSegments builds one lookup item per unit, runs a
 * single batch lookup, and relies on the result array lining up with the units by index. For each
 * unit with any results, it runs whichever of the best-match, most-recent-match and
 * multiple-translation checks the configuration turns on, and each check writes to that unit's
 * recorder. Nothing happens when no lookup provider is set.
 */
namespace RentaZo.QA.Checkers
{
    using Bridarix.Utils.ExtensionMethods;
    using RentaZo.CoreStructures;
    using RentaZo.QA;
    using RentaZo.QA.Checkers;
    using RentaZo.TranslationEnvironment;
    using RentaZo.TranslationEnvironment.Common;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal class TmAndCorpusMatch : QABatchCheckerBase
    {
        public TmAndCorpusMatch(ProblemNameRegistry reg)
        {
            reg.Add(0x97, QADefaultSeverity.Warning_CanChange);
            reg.Add(0x98, QADefaultSeverity.Warning_CanChange);
            reg.Add(0x99, QADefaultSeverity.Warning_CanChange);
        }

        private void checkForBestMatch(Segment target, ErrorWarningRecorder ewr, IEnumerable<FuzzyResultExtract> matches)
        {
            // The Max overload that takes a Comparison picks the extract ranked highest by
            // BestMatchComparison. The warning fires only when that extract's plain target text
            // differs from the segment's current plain target.
            FuzzyResultExtract best = matches.Max<FuzzyResultExtract>(new Comparison<FuzzyResultExtract>(FuzzyResultExtract.BestMatchComparison));
            if (best.TargetSegment.FinalView.PlainText != target.FinalView.PlainText)
            {
                string[] args = new string[] { best.MatchRate.ToString(), best.Modified.ToString(), best.Modifier, best.ResourceName, best.TargetSegment.FinalView.PlainText };
                ewr.AddWithLongText(0x97, 2, args, true, CharIndex.Invalid, 0, 0, false, null, false);
            }
        }

        private void checkForMostRecentMatch(Segment target, ErrorWarningRecorder ewr, IEnumerable<FuzzyResultExtract> matches)
        {
            // Works like the best-match check but ranks by MostRecentMatchComparison, so the two
            // checks can name different extracts and both can warn.
            FuzzyResultExtract mostRecent = matches.Max<FuzzyResultExtract>(new Comparison<FuzzyResultExtract>(FuzzyResultExtract.MostRecentMatchComparison));
            if (mostRecent.TargetSegment.FinalView.PlainText != target.FinalView.PlainText)
            {
                string[] args = new string[] { mostRecent.MatchRate.ToString(), mostRecent.Modified.ToString(), mostRecent.Modifier, mostRecent.ResourceName, mostRecent.TargetSegment.FinalView.PlainText };
                ewr.AddWithLongText(0x98, 2, args, true, CharIndex.Invalid, 0, 0, false, null, false);
            }
        }

        private void checkForMultipleMatch(ErrorWarningRecorder ewr, IEnumerable<FuzzyResultExtract> matches)
        {
            // Groups by plain target text, so extracts with the same translation count once. A
            // warning is raised only when there are two or more distinct translations.
            var tgtGroups = matches.GroupBy<FuzzyResultExtract, string>(m => m.TargetSegment.FinalView.PlainText).ToList<IGrouping<string, FuzzyResultExtract>>();
            if (tgtGroups.Count<IGrouping<string, FuzzyResultExtract>>() > 1)
            {
                string format = "[{0}% {1} {2} {3}] {4}";
                List<string> parts = new List<string>();
                foreach (IGrouping<string, FuzzyResultExtract> group in tgtGroups)
                {
                    bool isContext = false;
                    foreach (FuzzyResultExtract match in group)
                    {
                        // Within a group, every extract with a match rate of exactly 0x65 gets its
                        // own line. A group with no such extract contributes just its first
                        // extract.
                        if (match.MatchRate == 0x65)
                        {
                            parts.Add(string.Format(format, new object[] { match.MatchRate, match.Modified, match.Modifier, match.ResourceName, match.TargetSegment.FinalView.PlainText }));
                            isContext = true;
                        }
                    }
                    if (!isContext)
                    {
                        FuzzyResultExtract match = group.First<FuzzyResultExtract>();
                        parts.Add(string.Format(format, new object[] { match.MatchRate, match.Modified, match.Modifier, match.ResourceName, match.TargetSegment.FinalView.PlainText }));
                    }
                }
                // For example, two groups give two lines such as "[100% time user resource] text",
                // joined with CRLF into the single message argument.
                string text = string.Join("\r\n", parts.ToArray());
                ewr.AddWithLongText(0x99, 2, new string[] { text }, true, CharIndex.Invalid, 0, 0, false, null, false);
            }
        }

        public override bool Enabled(QAConfigurations qaConfig) => 
            ((qaConfig.CheckForBestMatch || qaConfig.CheckForMostRecentMatch) || qaConfig.CheckForMultipleMatches);

        public override void ProcessSegments(CheckableUnit[] units, QAEnvironment ie, ErrorWarningRecorder[] ewr)
        {
            if (ie.FuzzyLookupProvider != null)
            {
                // Each lookup item carries the source with its preceding and following segments
                // and its context id. It also keeps its unit, so results map back by index.
                CheckableLookupItem[] lookupItems = units.Select<CheckableUnit, CheckableLookupItem>(delegate (CheckableUnit u) {
                    return new CheckableLookupItem(new BatchLookupItem(u.Source, u.PrecedingSegment, u.FollowingSegment, u.ContextId), u);
                }).ToArray<CheckableLookupItem>();
                List<FuzzyResultExtract>[] matches = ie.FuzzyLookupProvider.BatchLookupExact((from li in lookupItems select li.Item).ToArray<BatchLookupItem>(), ie.LanguagePair);
                for (int i = 0; i < units.Length; i++)
                {
                    // A null entry in the batch result is treated as no matches.
                    List<FuzzyResultExtract> resultMatches = matches[i] ?? new List<FuzzyResultExtract>();
                    // Embedded hits are turned into the same extract shape, with the match rate
                    // cast to int and the modification time in UTC, so they are ranked and grouped
                    // together with the lookup results.
                    IEnumerable<FuzzyResultExtract> corpMatches = from m in lookupItems[i].Unit.GetEmbeddedFuzzyHits() select new FuzzyResultExtract((int) m.MatchRate, m.ModifiedAt.AsUtcDateTime(), m.UserName, m.SourceResourceName, m.GetText2);
                    resultMatches.AddRange(corpMatches);
                    Segment target = lookupItems[i].TargetSegment;
                    // Units without any match get no warnings.
                    if (resultMatches.Count != 0)
                    {
                        if (ie.Config.CheckForBestMatch)
                        {
                            this.checkForBestMatch(target, ewr[i], resultMatches);
                        }
                        if (ie.Config.CheckForMostRecentMatch)
                        {
                            this.checkForMostRecentMatch(target, ewr[i], resultMatches);
                        }
                        // Two distinct translations need at least two extracts, so a single result
                        // skips the grouping.
                        if (ie.Config.CheckForMultipleMatches && (resultMatches.Count > 1))
                        {
                            this.checkForMultipleMatch(ewr[i], resultMatches);
                        }
                    }
                }
            }
        }

        public override bool FastProvider =>
            false;

        /// <summary>
        /// Holds a lookup request together with its unit and that unit's target segment, so the
        /// loop can reach all three through the same index.
        /// </summary>
        private class CheckableLookupItem
        {
            public CheckableLookupItem(BatchLookupItem item, CheckableUnit unit)
            {
                this.Item = item;
                this.TargetSegment = unit.Target;
                this.Unit = unit;
            }

            public BatchLookupItem Item { get; private set; }

            public Segment TargetSegment { get; private set; }

            public CheckableUnit Unit { get; private set; }
        }
    }
}
