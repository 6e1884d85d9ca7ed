using System;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;
using Xunit;

namespace RentaZo.Tests
{
    public class CompactSerializationTests
    {
        [Fact]
        public void SegmentWithInlineTagsRoundTripsThroughByteBuffer()
        {
            var sb = new SegmentBuilder();
            sb.AppendString("Press ");
            sb.AppendInlineTag(new InlineTag(InlineTagTypes.Open, "b", new AttrValPair("class", "key")), true, false, false, false, false);
            sb.AppendString("Enter");
            sb.AppendInlineTag(new InlineTag(InlineTagTypes.Close, "b"), true, false, false, false, false);
            sb.AppendStructuralTag();
            sb.AppendString(" now");
            Segment segment = sb.ToSegment();

            var buf = new ByteBuffer(16);
            segment.CompactSave(buf);
            buf.WriteCompactNumber(4711);

            var read = new ByteBuffer(buf.GetRawBufferCopy());
            Segment loaded = new Segment(read);
            Assert.Equal(4711, read.ReadCompactNumber());
            read.AssertIfNotEndOfBuff("trailing bytes");
            Assert.True(Segment.Equals(segment, loaded));
            Assert.Equal(2, loaded.ITags.Length);
            Assert.Equal("key", loaded.ITags[0].Attributes.Single().ValueString);
        }

        [Fact]
        public void ExtractedCorpusHitClonesAndRoundTripsWithItsRange()
        {
            var row = new CorpusResultRow(SegmentBuilder.CreateFromString("one two three"), SegmentBuilder.CreateFromString("egy ketto harom"),
                Guid.NewGuid(), "doc", 3, true, CorpusHitSources.AlignmentAuto, new DateTime(2020, 1, 2), "user", new List<string>());
            var hit = new CorpusHit(90, true, 0, new List<RangeInfo> { new RangeInfo(0, 3), new RangeInfo(8, 5) }, "corpus", Guid.NewGuid(), row);
            CorpusHit part = hit.ExtractRangeToFullHit(new RangeInfo(8, 5));

            var copy = (CorpusHit)part.Clone();
            Assert.Equal(8, copy.FragmentStart);
            Assert.Equal(5, copy.FragmentLength);

            var buf = new ByteBuffer(16);
            part.CompactSave(buf);
            buf.WriteCompactNumber(4711);
            var read = new ByteBuffer(buf.GetRawBufferCopy());
            var loaded = new CorpusHit(read);
            Assert.Equal(4711, read.ReadCompactNumber());
            Assert.Equal(8, loaded.FragmentStart);
            Assert.Equal(5, loaded.FragmentLength);
            Assert.Equal("corpus", loaded.SourceResourceName);
        }

        [Fact]
        public void InsertedMatchWithWhitespaceConfidenceSourceRoundTrips()
        {
            var match = new InsertedMatch(InsertedMatch.MatchTypeMT, SegmentBuilder.CreateFromString("Hello"), SegmentBuilder.CreateFromString("Hallo"),
                "mt", 80, 0, false, false, false, 0.75, " ");

            var buf = new ByteBuffer(16);
            match.CompactSave(buf);
            var loaded = new InsertedMatch(new ByteBuffer(buf.GetRawBufferCopy()));
            Assert.Equal(" ", loaded.ConfidenceSource);
            Assert.Equal(0.75, loaded.ConfidenceValue);
        }

        // 7 bits a byte, low first, high bit = more; the fourth byte takes 8 bits, so 0..2^29-1.
        [Theory]
        [InlineData(0, "00")]
        [InlineData(127, "7F")]
        [InlineData(128, "80-01")]
        [InlineData(300, "AC-02")]
        [InlineData((1 << 21) - 1, "FF-FF-7F")]
        [InlineData(1 << 21, "80-80-80-01")]
        [InlineData((1 << 29) - 1, "FF-FF-FF-FF")]
        public void CompactNumberEncodingAtItsBoundaries(int value, string bytes)
        {
            var buf = new ByteBuffer(4);
            buf.WriteCompactNumber(value);
            byte[] written = buf.GetRawBufferCopy();
            Assert.Equal(bytes, BitConverter.ToString(written));
            Assert.Equal(value, new ByteBuffer(written).ReadCompactNumber());
            Assert.True(ByteBuffer.IsCompactNumber(value));
        }

        [Theory]
        [InlineData(-1)]
        [InlineData(1 << 29)]
        public void NumbersOutsideTheCompactRangeAreRejected(int value)
        {
            Assert.False(ByteBuffer.IsCompactNumber(value));
            Assert.ThrowsAny<Exception>(() => new ByteBuffer(4).WriteCompactNumber(value));
        }

        // The monolingual review hash leaves out attributes that are not content-specific, whatever hash was asked
        // before, and asking it leaves the tag's own hash and equality as they were.
        [Fact]
        public void MonolingualReviewHashAndTagHashStayApart()
        {
            var tagDef = new TagDefinition(new List<TagDefinitionElement> { new TagDefinitionElement("b", TagDefinitionElement.RequiredType.Normal,
                new List<TagDefinitionAttribute> { new TagDefinitionAttribute("id", false, false, false, false) }) }, true, false, false);
            var reviewed = new InlineTag(InlineTagTypes.Open, "b", new AttrValPair("id", "1"));
            var hashed = new InlineTag(InlineTagTypes.Open, "b", new AttrValPair("id", "2"));
            hashed.GetHashCode();

            Assert.Equal(reviewed.GetHashCodeForMonolingualReview(tagDef), hashed.GetHashCodeForMonolingualReview(tagDef));
            Assert.Equal(new InlineTag(InlineTagTypes.Open, "b", new AttrValPair("id", "1")), reviewed);
        }
    }
}
