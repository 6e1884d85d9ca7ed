using System;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment.FuzzyHitComparer;
using RentaZo.TranslationMemory.Common;
using Xunit;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Tests
{
    public class FuzzyHitComparerTests
    {
        // The TM's target language per TM; the document's target is German.
        class Tms : ITMInfoProvider
        {
            public readonly System.Collections.Generic.Dictionary<Guid, string> Lang = new System.Collections.Generic.Dictionary<Guid, string>();
            public TMRankInfo GetTMRankInfo(Guid guid) => null;
            public LanguageCompareResult CompareTMLanguageToDocumentLanguage(Guid tmGuid) =>
                HitLanguageHelper.CompareTMLanguageToDocumentLanguage(Lang[tmGuid], "ger");
        }

        static TMHit Hit(Tms tms, string lang)
        {
            var guid = Guid.NewGuid();
            tms.Lang[guid] = lang;
            var entry = new TMEntry(SegmentBuilder.CreateFromString("Save"), SegmentBuilder.CreateFromString("Speichern"), false, false, Roles.Translator, DateTime.UtcNow, "u", "", "", "", "");
            return new TMHit(guid, false, "tm", entry, 100, 0, UnambiguityCheckResult.Unambiguous);
        }

        [Fact]
        public void StrictSubLanguageMatching_RanksExactThenSubLanguageThenOther()
        {
            var tms = new Tms();
            TMHit exact = Hit(tms, "ger"), sub = Hit(tms, "ger-AT"), other = Hit(tms, "fre");
            var options = new FuzzyHitComparerTMOptions(false, tms, true);
            Assert.Equal(-1, FuzzyHitComparer.CompareFuzzyHits(exact, sub, options));
            Assert.Equal(1, FuzzyHitComparer.CompareFuzzyHits(sub, exact, options));
            Assert.Equal(-1, FuzzyHitComparer.CompareFuzzyHits(sub, other, options));
            Assert.Equal(1, FuzzyHitComparer.CompareFuzzyHits(other, sub, options));
        }
    }
}
