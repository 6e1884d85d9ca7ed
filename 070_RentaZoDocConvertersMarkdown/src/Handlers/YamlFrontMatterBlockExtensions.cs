/*
 * Finds where front matter content starts and ends in the source text, using the first line's
 * slice start and the last line's slice end.
 */
using Markdig.Extensions.Yaml;

namespace RentaZo.DocConverters.Markdown.Handlers
{
    internal static class YamlFrontMatterBlockExtensions
    {
        public static int? GetYamlFrontmatterContentStartIndex(this YamlFrontMatterBlock yamlFrontMatterBlock)
        {
            // A block with no lines yields null instead of an index, and callers must check
            // HasValue.
            return (yamlFrontMatterBlock.Lines.Count > 0) ? yamlFrontMatterBlock.Lines.Lines[0].Slice.Start : new int?();
        }

        public static int? GetYamlFrontmatterContentEndIndex(this YamlFrontMatterBlock yamlFrontMatterBlock)
        {
            return (yamlFrontMatterBlock.Lines.Count > 0) ? 
                yamlFrontMatterBlock.Lines.Lines[yamlFrontMatterBlock.Lines.Count - 1].Slice.End : new int?();
        }
    }
}
