using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.Termbase.Common;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationMemory.Common;
using Xunit;

namespace RentaZo.Tests
{
    public class FragmentAssemblerTests
    {
        // A TM fragment and a term covering the whole segment are assembled into one target with their two translations.
        [Fact]
        public void TwoFragmentsAreAssembledIntoTarget()
        {
            var src = SegmentBuilder.CreateFromString("Open the file now");
            var entry = new TMEntry(SegmentBuilder.CreateFromString("Open the file"), SegmentBuilder.CreateFromString("Ouvrez le fichier"),
                false, false, Roles.Translator, DateTime.UtcNow, "u", "", "", "", "");
            var tm = new TMHit(Guid.NewGuid(), false, "tm", entry, 60, false, 0, UnambiguityCheckResult.Undefined, new List<RangeInfo> { new RangeInfo(0, 13) }, false);
            var tb = new TBHit(new TBEntry(), "en", 0, "now", "fr", 0, "maintenant", 100, new CharIndex(14), 3);
            Segment s = FragmentAssembler.Instance.AssembleSegmentFromFragments(src, new List<VeldeViklatableHit>(), new List<IFuzzyHit> { tm },
                new List<TBHit> { tb }, new List<NumberHit>(), new List<NonTranslatableHit>(), new FragAssSettings(), null, "en", "fr",
                out List<UnitedHit> infos, out double coverage, out MatchCoverageType type);
            Assert.Equal("Ouvrez le fichier maintenant", s.FinalPlainText);
            Assert.Equal(1.0, coverage);
            Assert.Equal(MatchCoverageType.FullMultipleHits, type);
            Assert.Equal(new[] { UnitedHit.HitType.TM, UnitedHit.HitType.Termbase }, infos.Select(i => i.OriginalHitType).ToArray());
            Assert.Equal("maintenant", s.FinalPlainText.Substring(infos[1].StartPosInAssembledSegment, infos[1].LengthInAssembledSegment));
        }
    }
}
