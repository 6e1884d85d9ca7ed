using System;
using System.IO;
using System.Linq;
using RentaZo.Common.ResFx;
using RentaZo.CoreStructures;
using RentaZo.Translation;
using RentaZo.Translation.Data.SegmentExpandedFormat;
using Xunit;

namespace RentaZo.Tests
{
    public class TranslationDataRoundTripTests
    {
        [Fact]
        public void IgnoreListKeepsSharedTimestampsWhenSavedAndLoaded()
        {
            // The handler the program registers with its resource manager, which saves and loads lists through it.
            var handler = new IgnoreListResourceHandler();
            var list = (IgnoreListData)handler.CreateEmptyResourceObject();
            list.DataIsOnServerSide = true;
            var first = new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc);
            var second = new DateTime(2021, 6, 7, 8, 9, 10, DateTimeKind.Utc);
            foreach (var (word, timestamp) in new[] { ("alpha", first), ("beta", first), ("gamma", second), ("delta", second) })
            {
                var item = new IgnoreListDataItem(word);
                ((IIncrementalResourceDataItem)item).Timestamp = timestamp;
                list.Add(item);
            }

            var stream = new MemoryStream();
            handler.SaveDataContent(stream, list);
            var loaded = (IgnoreListData)handler.LoadDataContent(new MemoryStream(stream.ToArray()), null);

            Assert.Equal(new[] { "alpha", "beta", "gamma", "delta" }, loaded.Select(i => i.Data));
            Assert.Equal(new[] { first, first, second, second }, loaded.Select(i => ((IIncrementalResourceDataItem)i).Timestamp));
        }

        [Fact]
        public void ExpandedFormatKeepsTagAfterTrailingBackslash()
        {
            // The converter the program hands to find and replace and to the QA regex check.
            var converter = new SegmentExpandedFormatConverter();

            var withStructural = new SegmentBuilder();
            withStructural.AppendString("path\\");
            withStructural.AppendStructuralTag();
            var withBold = new SegmentBuilder();
            withBold.AppendString("path\\");
            withBold.AppendString("bold", 0x01); // bold

            foreach (var segment in new[] { withStructural.ToSegment(), withBold.ToSegment() })
            {
                string expanded = converter.ToExpandedFormat(segment).ExpandedText;
                Segment back = converter.ToSegment(expanded, new TagDefinitionElement[0]).Segment;
                Assert.Equal(expanded, converter.ToExpandedFormat(back).ExpandedText);
            }
        }
    }
}
