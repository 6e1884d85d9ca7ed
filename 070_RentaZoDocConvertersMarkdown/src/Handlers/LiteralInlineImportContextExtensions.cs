/*
 * Turns a literal-inline import context into a line-break import context, so line-break handling
 * can run from literal-inline processing.
 */
using Markdig.Syntax.Inlines;
using System.IO.Abstractions;

namespace RentaZo.DocConverters.Markdown.Handlers
{
    internal static class LiteralInlineImportContextExtensions
    {
        public static LineBreakImportContext ToLineBreakImportContext(this LiteralInlineImportContext literalInlineImportContext)
        {
            // Section text, attributes and import context pass straight through. The soft and hard
            // line-break options come from the configuration, and the part-label line count and
            // inline tag id number carry over.
            return new LineBreakImportContext(literalInlineImportContext.SectionText, literalInlineImportContext.SectionAttributes,
                literalInlineImportContext.ImportContext, literalInlineImportContext.Configuration.SoftLineBreakOptions, 
                literalInlineImportContext.Configuration.HardLineBreakOptions, literalInlineImportContext.LineCountBelongingToOnePartLabel, 
                literalInlineImportContext.LineBreakInlineTagIdNumber);
        }
    }
}
