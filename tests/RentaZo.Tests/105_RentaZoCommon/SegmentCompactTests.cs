using System.Collections.Generic;
using Bridarix.Utils.Serialization;
using RentaZo.Common;
using Xunit;

namespace RentaZo.Tests
{
	public class SegmentCompactTests
	{
		[Fact]
		public void SegmentKeepsTextTagsFormatsAndLookupPartsThroughCompactSaveAndLoad()
		{
			Segment s = Segment.CreateSegmentWithText("Press the red button");
			s.Tags.Insert(0, new ITag(ITagType.OpenClose, 6) { Name = "b" });
			s.CharFormats = new[] { new CharFormat(CharFormatType.Bold, 10, 3) };
			s.SubSegmentLookupInfos = new List<SubSegmentLookupInfo> { new SubSegmentLookupInfo { StartPos = 14, Length = 6, ID = "TB#main-TB#7" } };
			var buf = new ByteBuffer(256);
			s.CompactSave(buf);

			var back = new Segment();
			back.CompactLoad(new ByteBuffer(buf.GetRawBufferCopy(), buf.Position));

			Assert.Equal("Press the red button", back.Text);
			Assert.Equal(s.TextWithTags, back.TextWithTags);
			Assert.Equal(new CharFormat(CharFormatType.Bold, 10, 3), Assert.Single(back.CharFormats));
			SubSegmentLookupInfo info = Assert.Single(back.SubSegmentLookupInfos);
			Assert.Equal((14, 6, "TB#main-TB#7"), (info.StartPos, info.Length, info.ID));
		}

		[Fact]
		public void SegmentSavesIntoABufferMadeWithoutAnArray()
		{
			var buf = new ByteBuffer();
			Segment.CreateSegmentWithText("Press").CompactSave(buf);
			Assert.True(buf.Position > 0);
		}

		[Fact]
		public void ClonedSegmentKeepsANotEditableTag()
		{
			Segment s = Segment.CreateSegmentWithText("Press");
			s.Tags.Insert(0, new ITag(ITagType.OpenClose, 2) { Name = "b", NotEditable = true });
			Assert.True(((ITag)s.Clone().Tags[0]).IsNonEditable());
		}

		[Fact]
		public void JoinedSegmentKeepsLookupPartsOfTheSecondSegmentOnTheirWords()
		{
			Segment first = Segment.CreateSegmentWithText("Press the ");
			Segment second = Segment.CreateSegmentWithText("red button");
			second.SubSegmentLookupInfos = new List<SubSegmentLookupInfo> { new SubSegmentLookupInfo { StartPos = 4, Length = 6, ID = "TB#main-TB#7" } };

			first.AddSegment(second, true);

			Assert.Equal("Press the red button", first.Text);
			Assert.Equal(14, Assert.Single(first.SubSegmentLookupInfos).StartPos);
		}

		[Fact]
		public void BlankSegmentGoesThroughTagAttributeTransform()
		{
			Segment s = Segment.CreateSegmentWithText("  ");

			s.TransformITagAttValText();

			Assert.Equal("", s.Text.Trim());
		}
	}
}
