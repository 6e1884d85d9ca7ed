using RentaZo.CoreStructures;
using RentaZo.MTInterfaces;
using RentaZo.PseudoMT;
using Xunit;

namespace RentaZo.Tests
{
    public class PseudoMTTranslateTests
    {
        // The built-in config made the fallback: letters are swapped and the segment is marked # ... $.
        [Fact]
        public void PluginTranslatesThroughFallbackConfiguration()
        {
            var general = new PseudoMTSettings(new PseudoMTSettingsGeneral()).GeneralSettings;
            general.FallbackConfigurationName = general.Configurations[0].Name;
            var stored = new PseudoMTSettings(general).GetSerializedSettings();
            var director = new PluginDirector();
            Assert.True(director.IsLanguagePairSupported(new LanguagePairSupportedParams("eng", "ger", stored)));
            var session = director.CreateEngine(new CreateEngineParams("eng", "ger", stored)).CreateLookupSession();
            var sb = new SegmentBuilder();
            sb.AppendString("Hello world");
            var translate = session.GetType().GetMethod("TranslateCorrectSegment", new[] { typeof(Segment), typeof(Segment), typeof(Segment) });
            object result = translate.Invoke(session, new object[] { sb.ToSegment(), null, null });
            string text = result.GetType().GetField("Translation").GetValue(result).ToString();
            Assert.StartsWith("#", text);
            Assert.EndsWith("$", text);
            Assert.DoesNotContain("Hello", text);
        }
    }
}
