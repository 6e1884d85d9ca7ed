using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.ReferenceDocuments.Alignment;
using RentaZo.ReferenceDocuments.Common;
using Xunit;

namespace RentaZo.Tests
{
    public class AlignmentTests
    {
        static AlignerUnit U(string text) => new AlignerUnit(SegmentBuilder.CreateFromString(text),
            new RowMeta(Guid.NewGuid(), "", "", FormattedString.Empty, FormattedString.Empty), Guid.NewGuid(), false, new List<int>(), new List<SubSegmentLookupInfo>());

        // Two small documents aligned by the aligner's structural run: the target's extra sentence is merged
        // into its neighbour, so the three source segments pair with three target units in order.
        [Fact]
        public void TwoDocumentsAlignIntoPairs()
        {
            var src = new[] { U("The house is red."), U("It has 3 windows and a door."), U("We like it.") };
            var tgt = new[] { U("Das Haus ist rot."), U("Es ist alt."), U("Es hat 3 Fenster und eine Tür."), U("Wir mögen es.") };
            var aligner = new Aligner(((IEnumerable<AlignerUnit>)src).GetEnumerator(), ((IEnumerable<AlignerUnit>)tgt).GetEnumerator(),
                new AlignmentLinkCollection(new List<AlignmentLink>()), new AlignmentOptions(), false, false, false);
            aligner.DoJob();
            var pairs = new List<string>();
            for (var e = aligner.Links; e.MoveNext();) pairs.Add(e.Current.SourceIndex + "-" + e.Current.TargetIndex);
            var t = new List<string>(); for (var e = aligner.Target; e.MoveNext();) t.Add(e.Current.Segment.ToString());
            Assert.Equal(new[] { "0-0", "1-1", "2-2" }, pairs);
            Assert.Equal(new[] { "Das Haus ist rot.", "Es ist alt.Es hat 3 Fenster und eine Tür.", "Wir mögen es." }, t);
        }

        // Resetting the tags of a unit drops its inline tags and keeps its structural tags.
        [Fact]
        public void ResetTagsKeepsStructuralTags()
        {
            var sb = new SegmentBuilder();
            sb.AppendString("a"); sb.AppendInlineTag(new InlineTag(InlineTagTypes.Empty, "br")); sb.AppendStructuralTag(); sb.AppendString("b");
            var u = new AlignerUnit(sb.ToSegment(), new RowMeta(Guid.NewGuid(), "", "", FormattedString.Empty, FormattedString.Empty),
                Guid.NewGuid(), false, new List<int>(), new List<SubSegmentLookupInfo>());
            u.ResetTags();
            Assert.Equal("a\uFFFCb", u.Segment.FinalText.StoredText);
        }

        // Anchors of two parallel documents all lie on the fitted line, so the filter keeps every one.
        [Fact]
        public void AnchorsOnTheRegressionLineAreKept()
        {
            List<TextUnit> Units() => Enumerable.Range(0, 5).Select(i => new TextUnit { Index = i, Length = 10,
                AnchorCandidatePoints = { new AnchorCandidatePoint { Text = "n" + i, Position = 0 } } }).ToList();
            var s = Units(); var t = Units();
            var aligner = new Aligner(Enumerable.Empty<AlignerUnit>().GetEnumerator(), Enumerable.Empty<AlignerUnit>().GetEnumerator(),
                new AlignmentLinkCollection(new List<AlignmentLink>()), new AlignmentOptions(), false, false, false);
            new AnchorFilter(aligner).SetAnchors(s, t);
            Assert.All(s, u => Assert.Single(u.Anchors));
        }
    }
}
