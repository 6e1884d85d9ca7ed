/*
 * Recognises the five mq formatting tag names. It checks that such a tag is used as an open or
 * close tag with no attributes, and returns a validity flag plus a space-joined message listing
 * every failed rule.
 */
using RentaZo.Addins.Common.DataStructures;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.AGTPlugin.Logic.Parsers.XmlChunk
{
    internal static class FormattingTag
    {
        public static readonly string[] FormattingTagNames = new[]
        {
            "mq:b", "mq:i", "mq:u", "mq:sub", "mq:sup"
        };

        /// <summary>
        /// The name match is exact and case-sensitive, because LINQ Contains uses default string
        /// equality.
        /// </summary>
        public static bool IsFormattingTag(Tag tag)
        {
            return FormattingTagNames.Contains(tag.Name);
        }

        public static (bool, string) Validate(Tag tag)
        {
            var errors = new List<string>();
            var isValid = true;

            if (tag.Type == InlineTagTypes.Empty)
            {
                errors.Add("Formatting tags cannot be empty tags.");
                isValid = false;
            }

            if (tag.Attributes.Count > 0)
            {
                errors.Add("Formatting tags should not have any attributes.");
                isValid = false;
            }

            // The message is null exactly when isValid is true. An empty tag that also has
            // attributes gets both sentences.
            return (isValid, errors.Count == 0 ? null : string.Join(" ", errors));
        }
    }
}
