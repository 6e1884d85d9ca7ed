using System.IO;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.SegmentationRules;
using RentaZo.TranslationEnvironment.SRX;
using Xunit;

namespace RentaZo.Tests
{
    public class SegmentationTests
    {
        // Rules imported from an SRX file as the segmentation page does, then handed to the segmentation handler as the
        // translation environment does (PrepareSegmentationHandlerForSourceOnly): a break after "came." but not after "Dr.".
        [Fact]
        public void ParagraphSplitsByImportedRulesWithTheirExceptions()
        {
            string srx = Path.GetTempFileName();
            File.WriteAllText(srx, "<srx version=\"2.0\"><header segmentsubflows=\"yes\"/><body><languagerules>" +
                "<languagerule languagerulename=\"Default\">" +
                "<rule break=\"no\"><beforebreak>Dr\\.</beforebreak><afterbreak>\\s</afterbreak></rule>" +
                "<rule break=\"yes\"><beforebreak>[\\.\\?!]</beforebreak><afterbreak>\\s+[A-Z]</afterbreak></rule>" +
                "</languagerule></languagerules></body></srx>");
            SRXImporter.Instance.OpenSRXFile(srx);
            SRXImporter.Instance.Import();
            File.Delete(srx);
            SegmentationRulesData data = LanguageRule.ToSegmentationRulesData(
                SRXImporter.Instance.LanguageRules.GetLanguageRuleByName("Default"), !SRXImporter.Instance.DetailedSRX);

            var handler = new SegmentationHandler();
            handler.SetSourceSegmentationRuleData(data);
            var splits = handler.GetSplitPositions("Dr. Smith came. He left.", true);
            Assert.Equal(new[] { 15 }, splits);
        }

        // A rule that breaks before a new line whatever precedes it, written with an empty beforebreak element:
        // the import keeps its afterbreak pattern as the afterbreak.
        [Fact]
        public void EmptyBeforeBreakKeepsTheAfterBreakPattern()
        {
            string srx = Path.GetTempFileName();
            File.WriteAllText(srx, "<srx version=\"2.0\"><header segmentsubflows=\"yes\"/><body><languagerules>" +
                "<languagerule languagerulename=\"Default\">" +
                "<rule break=\"yes\"><beforebreak/><afterbreak>\\n</afterbreak></rule>" +
                "</languagerule></languagerules></body></srx>");
            SRXImporter.Instance.OpenSRXFile(srx);
            SRXImporter.Instance.Import();
            File.Delete(srx);
            Rule rule = SRXImporter.Instance.LanguageRules.GetLanguageRuleByName("Default").Rules[0];
            Assert.Equal(("", "\\n"), (rule.BeforeBreak, rule.AfterBreak));
        }
    }
}
