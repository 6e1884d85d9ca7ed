using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.Common.Numbers;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace RentaZo.Tests
{
    public class NumberTransformationTests
    {
        // A number in an English text is found and rewritten in the target language's format, as pre-translation
        // and the number check ask NumberRecognizer for.
        [Fact]
        public void NumberOfTheSourceIsRewrittenInTargetFormat()
        {
            if (LangResMgr.Instance == null) new LangResMgr(false); // as the program sets it up at start
            var recognizer = new NumberRecognizer(ImmersiveNumberSettings.GetDefaultNumberSettings("eng"), ImmersiveNumberSettings.GetDefaultNumberSettings("ger"));
            NumberHit hit = Assert.Single(recognizer.Lookup(SegmentBuilder.CreateFromString("It costs 1,234.5 euros.")));
            Assert.Equal("1,234.5", hit.SourceNumberPart);
            Assert.Equal("1.234,5", hit.TargetText.ToString());
        }

        // Two numbers joined by an x, then a separate number: only the first two make one x-number.
        [Fact]
        public void XNumberEndsAtTheNumberWithNoX()
        {
            if (LangResMgr.Instance == null) new LangResMgr(false);
            var recognizer = new NumberRecognizer(ImmersiveNumberSettings.GetDefaultNumberSettings("eng"), ImmersiveNumberSettings.GetDefaultNumberSettings("ger"));
            NumberHit[] hits = recognizer.Lookup(SegmentBuilder.CreateFromString("Size 2x3 5"));
            Assert.Equal(2, hits.Length);
            Assert.Contains(hits, h => h.NumberStructure.OriginalGroupType == NumberHit.NumberType.XNumber && h.LengthInSegment == 3);
        }

        // "12." right before a tag is looked up as with no tag: the number "12" wins over the code "12.".
        [Fact]
        public void FullStopBeforeTagAtRangeEndLosesToTheNumber()
        {
            if (LangResMgr.Instance == null) new LangResMgr(false);
            var sb = new SegmentBuilder();
            sb.AppendString("Size 12.");
            sb.AppendInlineTag(new InlineTag(InlineTagTypes.Empty, "x"));
            INumberRecognizer recognizer = new ServiceCollection().AddTranslationEnvironmentCommonServices().BuildServiceProvider()
                .GetRequiredService<INumberRecognizerFactory>().CreateForLookup();
            NumberHit hit = Assert.Single(recognizer.Lookup(sb.ToSegment(), ImmersiveNumberSettings.GetDefaultNumberSettings("eng"), ImmersiveNumberSettings.GetDefaultNumberSettings("ger")));
            Assert.Equal(2, hit.LengthInSegment);
        }
    }
}
