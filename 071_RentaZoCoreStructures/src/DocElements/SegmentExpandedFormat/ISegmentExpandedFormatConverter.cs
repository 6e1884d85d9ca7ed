/*
 * Converts a Segment to a string expanded format and back. The reverse direction also needs the
 * tag definition elements the string refers to.
 */
using System.Collections.Generic;

namespace RentaZo.CoreStructures.DocElements.SegmentExpandedFormat
{
    public interface ISegmentExpandedFormatConverter
    {
        SegmentToTagExpandedConversionResult ToExpandedFormat(Segment segment);
        TagExpandedToSegmentConversionResult ToSegment(string expandedFormat, IEnumerable<TagDefinitionElement> tagDefinitionElements);
    }
}
