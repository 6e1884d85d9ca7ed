using RentaZo.CoreStructures;
using RentaZo.CoreStructures.DocElements;
using RentaZo.TranslationEnvironment.FindReplace;
using Xunit;

namespace RentaZo.Tests
{
    public class FindReplaceTests
    {
        // A regular expression searched without "match case" finds text that differs only in letter case, and
        // the replace that follows, as the document runs it on the hit, rewrites that very hit.
        [Fact]
        public void RegexWithoutMatchCaseFindsAndReplacesOtherCase()
        {
            Segment segment = SegmentBuilder.CreateFromString("The Quick fox.");
            var find = new SegmentFindParams(null, "qu\\w+", CharIndex.Zero, -1, false, FindMatchType.Anything, true, false, false, null);
            SegmentSearchResult hit = segment.FindInSegment(find);
            Assert.False(hit.IsNotFound);
            Assert.Equal((4, 5), (hit.Range.Start.Value, hit.Range.Length));

            var replace = new SegmentReplaceParams(segment, "slow", hit.Range, hit.ExpandedRange, false, false, "user", false, false, null, null, false);
            SegmentReplaceResult result = SegmentReplacer.ReplaceInSegment(replace, "qu\\w+");
            Assert.True(result.Succeeded);
            Assert.Equal("The slow fox.", result.Segment.FinalPlainText);

            // With "match case" the other-case text is not a hit.
            Assert.True(segment.FindInSegment(new SegmentFindParams(null, "qu\\w+", CharIndex.Zero, -1, true, FindMatchType.Anything, true, false, false, null)).IsNotFound);
        }
    }
}
