/*
 * Recognises the mq:ph placeholder and checks that it has the form XmlChunkSerializer writes: a
 * self-closing <mq:ph/> with no attributes. Failures are reported like FormattingTag.Validate
 * does, as a flag plus space-joined messages, or null when valid.
 */
using RentaZo.Addins.Common.DataStructures;
using System.Collections.Generic;

namespace RentaZo.AGTPlugin.Logic.Parsers.XmlChunk
{
    internal static class StructuralTag
    {
        public static bool IsStructuralTag(Tag tag)
        {
            return tag.Name == "mq:ph";
        }

        public static (bool, string) Validate(Tag tag)
        {
            var errors = new List<string>();
            var isValid = true;

            if (tag.Type != InlineTagTypes.Empty)
            {
                errors.Add("mq:ph tags should be empty tags.");
                isValid = false;
            }

            if (tag.Attributes.Count > 0)
            {
                errors.Add("mq:ph tags should not have any attributes.");
                isValid = false;
            }

            return (isValid, errors.Count == 0 ? null : string.Join(" ", errors));
        }
    }
}
