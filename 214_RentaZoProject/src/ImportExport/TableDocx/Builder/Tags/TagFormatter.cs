/*
 * Turns inline tags into bracketed text for the exported table: the structural marker is fixed,
 * while inline tags get brackets chosen by tag type around either just the tag index or the full
 * tag with its attributes. Settings.EmitFullTag picks between those two inner forms, and attribute
 * values are escaped so they cannot be read as tag brackets or break the quoting.
 */
using RentaZo.CoreStructures;
using System.Linq;
using System.Text;

namespace RentaZo.Project.ImportExport.TableDocx.Builder.Tags
{
    internal class TagFormatter : ITagFormatter
    {
        internal record Settings
        {
            /// <summary>
            /// When false, only the tag index is written inside the brackets.
            /// </summary>
            public bool EmitFullTag { get; init; }
        }

        private readonly Settings _settings;

        public TagFormatter(Settings settings)
        {
            _settings = settings;
        }

        public string EmitStructuralTag() => "{MQ}";

        public string EmitInlineTag(InlineTag tag, int tagIdx)
        {
            string innerText = FormatInlineTagInnerText(tag, tagIdx);

            // Opening tags end with a brace and closing tags start with one, so the direction
            // shows in the brackets; e.g. index 2 gives [2} for start, {2] for final and [2] for
            // standalone. Any other tag type throws.
            var leftBracket = tag.TagType switch
                              {
                                  InlineTagTypes.Start      => '[',
                                  InlineTagTypes.Final      => '{',
                                  InlineTagTypes.Standalone => '[',
                                  _                         => throw new System.NotImplementedException()
                              };

            var rightBracket = tag.TagType switch
                               {
                                   InlineTagTypes.Start      => '}',
                                   InlineTagTypes.Final      => ']',
                                   InlineTagTypes.Standalone => ']',
                                   _                         => throw new System.NotImplementedException()
                               };

            return new string(new[] { leftBracket, }) + innerText + rightBracket;
        }

        private string FormatInlineTagInnerText(InlineTag tag, int tagIdx)
        {
            if (!_settings.EmitFullTag)
                return $"{tagIdx}";

            var sb = new StringBuilder();
            sb.Append(tag.Name);

            foreach (AttrValPair item in tag.Attributes)
            {
                sb.Append(" " + item.Name);

                // Attributes translated in their own row print the row GUID instead of the value;
                // an attribute with neither prints only its name, e.g. b bold style="x".
                if (item.IsSeparateRowTranslatable)
                {
                    sb.Append($"=\"{item.ValueRowGuid}\"");
                }
                else if (item.ValueString != null)
                {
                    sb.Append("=\"" + EscapeAttributeValueString(item.ValueString) + "\"");
                }
            }

            return sb.ToString();
        }

        private string EscapeAttributeValueString(string value)
        {
            // Brackets and braces get a backslash, & and " become entities and characters below 32
            // become numeric references, e.g. a tab becomes &#9;; the bracket case is checked
            // first.
            return string.Join(string.Empty,
                               value.Select(c =>
                                                c switch
                                                {
                                                    _ when c == '[' || c == ']' || c == '{' || c == '}' => $"\\{c}",
                                                    '&'                                                 => "&amp;",
                                                    '"'                                                 => "&quot;",
                                                    _ when c < 32                                       => $"&#{(int)c};",
                                                    _                                                   => $"{c}"
                                                }));
        }
    }
}
