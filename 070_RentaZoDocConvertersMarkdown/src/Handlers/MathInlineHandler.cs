/*
 * Sends math inlines through the code-inline import and export path, so math content is handled
 * the same way as inline code.
 */
using Markdig.Extensions.Mathematics;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.Markdown.Handlers
{
    internal static class MathInlineHandler
    {
        public static void Import(MathInline mathInline, CodeInlineImportContext codeInlineImportContext)
        {
            // Repeats the delimiter by its count to rebuild the opening run; for example, '$' with
            // count 2 gives "$$".
            var openingAsteriskAndDollarCharacters = new string(mathInline.Delimiter, mathInline.DelimiterCount);
            // The content is a slice of a larger string, so only the span from Start for Length
            // characters is taken.
            var textInCodeInline = mathInline.Content.Text.Substring(mathInline.Content.Start, mathInline.Content.Length);

            CodeInlineHandler.DoImport(openingAsteriskAndDollarCharacters, textInCodeInline, codeInlineImportContext);
        }

        public static string Export(SectionTag sectionTag)
        {
            return CodeInlineHandler.Export(sectionTag);
        }
    }
}
