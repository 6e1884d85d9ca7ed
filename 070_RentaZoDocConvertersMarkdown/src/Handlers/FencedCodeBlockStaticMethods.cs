/*
 * Maps a fenced code block's info string to a converter type name and a file extension, and
 * locates the block's inner content in the original Markdown text. GetFencedCodeBlockContext
 * combines the two index helpers. It adds the opening fence parts to the block's span start,
 * subtracts the closing fence parts from its span end, cuts out the text between them and drops
 * one trailing line break.
 */
using Markdig.Helpers;
using Markdig.Syntax;

namespace RentaZo.DocConverters.Markdown.Handlers
{
    internal static class FencedCodeBlockStaticMethods
    {
        public static string GetDocConverterNameBasedOnInfoString(string infoString)
        {
            // The match ignores case. "php" shares the HTML converter, and any unlisted or empty
            // info string falls back to the plain-text converter.
            switch (infoString.ToLowerInvariant())
            {
                case "json":
                    return "RentaZo.DocConverters.Json.JsonConverter";
                case "yaml":
                    return "RentaZo.DocConverters.Yaml.YamlConverter";
                case "xml":
                    return "RentaZo.DocConverters.XML.XMLConverter";
                case "html":
                    return "RentaZo.DocConverters.HTML.HTMLConverter";
                case "php":
                    return "RentaZo.DocConverters.HTML.HTMLConverter";
                case "markdown":
                    return "RentaZo.DocConverters.Markdown.MarkdownConverter";
                default:
                    return "RentaZo.DocConverters.PlainText.PlainTextConverter";
            }
        }

        public static string GetExtensionBasedOnInfoString(string infoString)
        {
            switch (infoString.ToLowerInvariant())
            {
                case "json":
                case "yaml":
                case "markdown":
                case "html":
                case "xml":
                case "php":
                    // Returns the info string as passed, not lowercased, so "JSON" yields "JSON";
                    // anything unmatched yields "txt".
                    return infoString;
                default:
                    return "txt";
            }
        }

        public static int GetStartIndexOfFencedContent(FencedCodeBlock fencedCodeBlock)
        {
            // Example: for "```json\n" starting at 0 with no trivia or arguments, 0 + 3 + 0 + 4 +
            // 0 + 0 + 0 + 1 = 8, which is the first content character.
            int result =
                fencedCodeBlock.Span.Start +
                fencedCodeBlock.OpeningFencedCharCount +
                fencedCodeBlock.TriviaAfterFencedChar.Length +
                fencedCodeBlock.UnescapedInfo.Length +
                fencedCodeBlock.TriviaAfterInfo.Length +
                fencedCodeBlock.UnescapedArguments.Length +
                fencedCodeBlock.TriviaAfterArguments.Length +
                fencedCodeBlock.InfoNewLine.AsString().Length;

            return result;
        }

        public static int GetEndIndexOfFencedContent(FencedCodeBlock fencedCodeBlock)
        {
            // For "```json\n{}\n```" spanning 0 to 13, 13 - 0 - 3 = 10, which is the line break
            // before the closing fence.
            int result =
                fencedCodeBlock.Span.End -
                fencedCodeBlock.TriviaBeforeClosingFence.Length -
                fencedCodeBlock.ClosingFencedCharCount;

            return result;
        }

        public static FencedCodeBlockContentContext GetFencedCodeBlockContext(FencedCodeBlock fencedCodeBlock, string markdownString)
        {
            var startIndex = GetStartIndexOfFencedContent(fencedCodeBlock);
            var endIndex = GetEndIndexOfFencedContent(fencedCodeBlock);

            // The length adds one because endIndex is inclusive; in the example this takes 3
            // characters from index 8, giving "{}\n".
            var content = markdownString.Substring(startIndex, endIndex - startIndex + 1);

            if (content.EndsWith("\n"))
            {
                var newlineLength = content.EndsWith("\r\n")
                    ? 2
                    : 1;

                // Moves endIndex back so it stays the inclusive index of the last kept character,
                // 9 in the example; a "\r\n" ending removes two characters.
                endIndex -= newlineLength;
                content = content.Substring(0, content.Length - newlineLength);
            }

            return new FencedCodeBlockContentContext(startIndex, endIndex, content);
        }
    }
}
