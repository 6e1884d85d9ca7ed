using RentaZo.CoreStructures;
using RentaZo.Migration.Document;
using Xunit;

namespace RentaZo.Tests
{
    public class LegacyMigrationTests
    {
        // A segment of a legacy document (text, a bold run, an inline tag pair and its final label) migrated to the
        // current segment model, as the document and corpus migrators upgrade each row.
        [Fact]
        public void LegacySegmentIsMigrated()
        {
            var legacy = new LegacySegment();
            legacy.resetText("Hello world");
            legacy.CharFormats = new[] { new LegacyCharFormat(LegacyCharFormatType.Bold, 0, 5) };
            legacy.AddTag(new LegacyITag(LegacyITagType.Open, 6) { Name = "b" });
            legacy.AddTag(new LegacyITag(LegacyITagType.Close, 11) { Name = "b" });
            legacy.AddTag(new LegacySegmentPart("L1") { pos = 11 });

            Segment seg = LegacyMigrater.UpgradeSegment(legacy, false);

            Assert.Equal("Hello \uFFFDworld\uFFFD", seg.ToString());
            Assert.Equal(new[] { InlineTagTypes.Opening, InlineTagTypes.Closing }, System.Array.ConvertAll(seg.ITags, t => t.TagType));
            Assert.Equal("b", seg.ITags[1].Name);
            Assert.True((seg.Text[0].Flags & (byte)FormattedChar.EnumFlags.Bold) != 0);
            Assert.False((seg.Text[5].Flags & (byte)FormattedChar.EnumFlags.Bold) != 0);
        }
    }
}
