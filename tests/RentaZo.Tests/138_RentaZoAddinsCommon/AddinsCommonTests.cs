using RentaZo.Addins.Common.DataStructures;
using RentaZo.Addins.Common.Utils;
using Xunit;

namespace RentaZo.Tests
{
	public class AddinsCommonTests
	{
		private static InlineTag tag(InlineTagTypes type, string name) => new InlineTag(type, name, new AttrValPair[0]);

		[Fact]
		public void SegmentWithTagsSurvivesXmlRoundTrip()
		{
			var b = new SegmentBuilder();
			b.AppendString("Click ");
			b.AppendInlineTag(tag(InlineTagTypes.Open, "a"));
			b.AppendString("here", true, false, false, false, false);
			b.AppendInlineTag(tag(InlineTagTypes.Close, "a"));
			b.AppendString(" & <go>", false, false, false, false, false);
			b.AppendInlineTag(tag(InlineTagTypes.Empty, "x"));
			Segment seg = b.ToSegment();

			string xml = SegmentXMLConverter.ConvertSegment2Xml(seg, true);
			Assert.Equal("Click <inline_tag id=\"0\"><b>here</b></inline_tag> <spec_char val=\"&amp;\"/> "
				+ "<spec_char val=\"&lt;\"/>go<spec_char val=\"&gt;\"/><inline_tag id=\"2\"/>", xml);
			Segment back = SegmentXMLConverter.ConvertXML2Segment(xml, seg.ITags);
			Assert.True(Segment.Equals(seg, back));
			Assert.Equal("Click ▸here◂ & <go>◆", Segment.TextWithTags(back));
			Assert.Equal("Click here & <go>", back.PlainText);
		}

		[Fact]
		public void OverlappingTagPairsKeepTheirOrderThroughXml()
		{
			var b = new SegmentBuilder();
			b.AppendInlineTag(tag(InlineTagTypes.Open, "a"));
			b.AppendString("x");
			b.AppendInlineTag(tag(InlineTagTypes.Open, "b"));
			b.AppendString("y");
			b.AppendInlineTag(tag(InlineTagTypes.Close, "a"));
			b.AppendString("z");
			b.AppendInlineTag(tag(InlineTagTypes.Close, "b"));
			Segment seg = b.ToSegment();

			Segment back = SegmentXMLConverter.ConvertXML2Segment(SegmentXMLConverter.ConvertSegment2Xml(seg, true), seg.ITags);
			Assert.True(Segment.Equals(seg, back));
		}

		[Fact]
		public void SpacesBetweenTagAndJapaneseTextAreDroppedForJapaneseTarget()
		{
			var src = new SegmentBuilder();
			src.AppendInlineTag(tag(InlineTagTypes.Empty, "x"));
			src.AppendString("Hello");
			var trg = new SegmentBuilder();
			trg.AppendInlineTag(tag(InlineTagTypes.Empty, "x"));
			trg.AppendString("  日本");

			Segment result = TagWhitespaceNormalizer.NormalizeWhitespaceAroundTags(src.ToSegment(), trg.ToSegment(), "eng", "jpn");
			Assert.Equal("◆日本", Segment.TextWithTags(result));
		}

		[Fact]
		public void PairlessOpenTagIsWrittenAsEmpty()
		{
			var b = new SegmentBuilder();
			b.AppendInlineTag(tag(InlineTagTypes.Open, "a"));
			b.AppendString("x");
			Assert.Equal("<inline_tag id=\"0\"/>x",
				SegmentXMLConverter.ConvertSegment2XmlAndPairlessTagsConverter(b.ToSegment(), true, false, true));
		}

		[Fact]
		public void HangulJamoAreComposedKeepingFormatting()
		{
			var b = new SegmentBuilder();
			b.AppendString("\u1100\u1161\u11A8", true, false, false, false, false);
			b.AppendString("!", false, false, false, false, false);
			Segment seg = b.ToSegment();
			Assert.Equal("\uAC01!", seg.PlainText);
			Assert.True(seg[0].IsFmtBold);
			Assert.False(seg[1].IsFmtBold);
		}

		[Fact]
		public void SecretsSurviveEncryption()
		{
			string enc = DPAPIHelper.Encrypt("pässwörd", DPAPIHelper.Store.User);
			Assert.NotEqual("pässwörd", enc);
			Assert.Equal("pässwörd", DPAPIHelper.Decrypt(enc, DPAPIHelper.Store.User));
			Assert.Null(DPAPIHelper.Encrypt(null, DPAPIHelper.Store.Machine));
		}
	}
}
