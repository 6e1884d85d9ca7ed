using RentaZo.Project.ExportPath;
using Xunit;

namespace RentaZo.Tests
{
    // A project's export path rule: its <Token> placeholders are replaced by parts of the document's paths.
    public class ExportPathRuleTests
    {
        [Fact]
        public void A_placeholder_in_other_letter_case_is_replaced_as_validation_accepts_it()
        {
            ProgramStart.Resources();
            var rule = new ExportPathRule("/out/<origfilename>.rtf");
            Assert.True(rule.IsValid(true, true, true, true, out _));

            rule.Evaluate("/in/letter.docx", "/in/letter.docx", "/in", out string path, null, false, null);

            Assert.Equal("/out/letter.rtf", path);
        }
    }
}
