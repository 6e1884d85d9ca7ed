using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.SegmentationRules;
using RentaZo.TranslationEnvironment.SRX;
using Xunit;

namespace RentaZo.Tests
{
    public class SegmentationTests
    {
        // Rules imported from an SRX file as the segmentation page does, then compiled and applied as
        // SegmentationHandler.UpdateSourceRegexList/GetSplitPositions do: a break after "came." but not after "Dr.".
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

            ListContainer regexes = new RulePreprocesser().CreateRegexList(data.SentenceMatchPatterns, data.RegexExtensionNames, data.CaseSensitiveAbbr, RegexOptions.Compiled);
            string text = "Dr. Smith came. He left.";
            var splits = new FullyResolvedSegRule(regexes).MatchPositions(text).Distinct().Where(p => p != 0 && p != text.Length);

            Assert.Equal(new[] { 15 }, splits);
        }
    }
}
