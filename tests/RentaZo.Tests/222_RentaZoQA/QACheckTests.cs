using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.QA;
using RentaZo.QA.Checkers;
using RentaZo.QA.Checkers.NumberFormatting;
using RentaZo.QA.TagErrorCheckers;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.Common.Numbers;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Tests
{
    public class QACheckTests
    {
        // The termbase as QA sees it: one entry "cat" = "Katze", found in the side the settings ask for.
        private class OneEntryTermbase : ITermbaseForQAProvider
        {
            public bool Forbidden; // "Katze" marked forbidden
            public bool HasTermbase => true;
            public void Dispose() { }
            public List<TBHit>[] BatchLookup(TBBatchLookupItem[] items, TBLookupSettings settings)
            {
                var entry = new TBEntry();
                foreach (var (l, t) in new[] { ("eng", "cat"), ("ger", "Katze") })
                {
                    var item = new TBItem(l);
                    item.Terms.Add(new TBTerm(t) { IsForbidden = Forbidden && t == "Katze" });
                    entry.Languages.Add(item);
                }
                string[] f = settings.SourceTermLookup ? new[] { "eng", "cat", "ger", "Katze" } : new[] { "ger", "Katze", "eng", "cat" };
                return items.Select(i =>
                {
                    int p = i.Segment.ToString().IndexOf(f[1]);
                    return p < 0 ? new List<TBHit>() : new List<TBHit> { new TBHit(entry, f[0], 0, f[1], f[2], 0, f[3], 100, new CharIndex(p), f[1].Length) };
                }).ToArray();
            }
        }

        private static Segment Seg(string s, bool tag = false)
        {
            var sb = new SegmentBuilder();
            sb.AppendString(s);
            if (tag) sb.AppendStructuralTag();
            return sb.ToSegment();
        }

        // The number services as the program registers them at start.
        private static readonly IServiceProvider Services = new ServiceCollection().AddTranslationEnvironmentCommonServices().BuildServiceProvider();

        private static List<SegmentCheckInfo> Check(string src, string trg, bool tgtTag = false)
        {
            if (RentaZo.Languages.LangResMgr.Instance == null) new RentaZo.Languages.LangResMgr(false); // as the program sets it up at start
            var config = new QAConfigurations { CheckForConsistentTerminology = true, CheckForConsistentNonTrans = false };
            var ie = new QAEnvironment(new LanguagePair("eng", "ger"), config, null, null, new OneEntryTermbase(), null, null);
            var unit = new CheckableUnit(Seg(src), Seg(trg, tgtTag), null, 0, Guid.NewGuid(), null, null, 0, CheckableUnit.UnitSources.Document);
            var found = new List<SegmentCheckInfo>();
            var tags = new ProblemNameRegistry(ErrorWarningProviderID.TagProviderID);
            var qa = new ProblemNameRegistry(ErrorWarningProviderID.QAProviderID);
            new FormatTags(tags).ProcessSegment(unit, ie, new ErrorWarningRecorder(found, found, tags, config.SeverityConfig));
            var ewr = new ErrorWarningRecorder(found, found, qa, config.SeverityConfig);
            new Terminology(qa).ProcessSegment(unit, ie, ewr);
            new NumberFormat(qa, Services.GetService<ICcjkChecker>(), Services.GetService<INumberRecognizerFactory>()).ProcessSegment(unit, ie, ewr);
            return found;
        }

        // One checker on one pair under the given settings.
        private static List<SegmentCheckInfo> Run(Func<ProblemNameRegistry, QACheckerBase> checker, QAConfigurations config, string src, string trg, ITermbaseForQAProvider tb = null)
        {
            if (RentaZo.Languages.LangResMgr.Instance == null) new RentaZo.Languages.LangResMgr(false);
            var found = new List<SegmentCheckInfo>();
            var qa = new ProblemNameRegistry(ErrorWarningProviderID.QAProviderID);
            var unit = new CheckableUnit(Seg(src), Seg(trg), null, 0, Guid.NewGuid(), null, null, 0, CheckableUnit.UnitSources.Document);
            checker(qa).ProcessSegment(unit, new QAEnvironment(new LanguagePair("eng", "ger"), config, null, null, tb, null, null), new ErrorWarningRecorder(found, found, qa, config.SeverityConfig));
            return found;
        }

        [Fact]
        public void SpaceAfterMarkSuggestionKeepsTheMarkAndAHyphenBeforeADigitPasses()
        {
            var marks = new[] { new QAPunctuationMark('«', RentaZo.Languages.PunctuationMarkTypes.LeftQuote, RentaZo.Languages.SpaceUsage.NoMatter, RentaZo.Languages.SpaceUsage.PreferConjoiningSpace),
                new QAPunctuationMark('\u2010', RentaZo.Languages.PunctuationMarkTypes.Hyphen, RentaZo.Languages.SpaceUsage.NoMatter, RentaZo.Languages.SpaceUsage.MustBeOnlyOne) };
            var config = new QAConfigurations { CheckForSpacesAroundSymbol = true, PunctuationOverrides = new[] { new PunctuationOptions { LangCode = "ger", PunctuationMarks = marks } } };
            var found = Assert.Single(Run(r => new QASpaceSymbolsChecker(r), config, "Page", "«Seite \u20105"));
            Assert.Equal("«\u00A0", found.Correction.FinalView.PlainText);
        }

        [Fact]
        public void StrictNumbersSuggestTheSourceValue()
        {
            var found = Assert.Single(Run(r => new NumberFormat(r, Services.GetService<ICcjkChecker>(), Services.GetService<INumberRecognizerFactory>()), new QAConfigurations { StrictNumbers = true }, "It is 1,500 m.", "Es ist 1,500 m."));
            Assert.Equal(NumberFormattingErrorCodes.StrictFormatsNotMatching, found.Code);
            Assert.StartsWith("1.500", found.Correction.FinalView.PlainText); // the source value in the target's grouping
        }

        [Fact]
        public void AForbiddenTranslationInTheTargetIsReported()
        {
            var config = new QAConfigurations { CheckForConsistentTerminology = true, CheckForForbiddenTerms = true, CheckForConsistentNonTrans = false };
            Assert.Contains(Run(r => new Terminology(r), config, "The cat sleeps.", "Die Katze schläft.", new OneEntryTermbase { Forbidden = true }), w => w.Code == 93);
        }

        [Fact]
        public void NumberTagAndTermMismatchesAreReportedAndACleanPairIsNot()
        {
            Assert.Empty(Check("The cat sleeps 12.5 hours.", "Die Katze schläft 12,5 Stunden."));
            Assert.Equal(62, Assert.Single(Check("The cat sleeps 12 hours.", "Die Katze schläft 21 Stunden.")).Code); // numbers do not match
            Assert.Equal(ErrorWarningProviderID.TagProviderID, Assert.Single(Check("The cat sleeps.", "Die Katze schläft.", true)).GeneratorId);
            Assert.Equal(ErrorWarningProviderID.QAProviderID, Assert.Single(Check("The cat sleeps.", "Der Hund schläft.")).GeneratorId);
        }
    }
}
