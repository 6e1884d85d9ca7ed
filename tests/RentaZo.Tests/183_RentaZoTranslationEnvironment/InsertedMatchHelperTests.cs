using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.Common.AddinAdapters;
using Xunit;

namespace RentaZo.Tests
{
    public class InsertedMatchHelperTests
    {
        // A TM plug-in hit inserted into the grid is recorded as a plug-in match named after the plug-in, with its rate,
        // never as a multiple exact match.
        [Fact]
        public void TMPluginHitBecomesPluginMatch()
        {
            IFuzzyHit hit = new TMPluginHit(new TMPluginEntry()) { PluginName = "Wordfast", MatchRate = 87,
                SourceSegment = SegmentBuilder.CreateFromString("a"), TargetSegment = SegmentBuilder.CreateFromString("b") };
            InsertedMatch m = hit.CreateInsertedMatch(true);
            Assert.Equal(1, m.MatchType);
            Assert.Equal("Wordfast", m.MatchSource);
            Assert.Equal(87, m.MatchRate);
            Assert.Equal("b", m.Target.FinalPlainText);
            Assert.False(m.MultipleExactMatches);
        }
    }
}
