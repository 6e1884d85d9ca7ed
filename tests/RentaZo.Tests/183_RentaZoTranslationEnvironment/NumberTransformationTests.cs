using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.TranslationEnvironment.Common;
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
    }
}
