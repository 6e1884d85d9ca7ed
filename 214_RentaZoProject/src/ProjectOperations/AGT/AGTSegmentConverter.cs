/*
 * Converts a segment for the add-in interfaces after tag formatting is normalized; a null segment
 * is passed on to the converter as null.
 */
using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment.Common.AddinAdapters;

namespace RentaZo.Project.ProjectOperations.AGT
{
    internal static class AGTSegmentConverter
    {
        public static RentaZo.Addins.Common.DataStructures.Segment Convert(Segment data)
        {
            var normalizedData = AGTTagFormattingNormalizer.Normalize(data);

            return SegmentConverter.Convert(normalizedData);
        }
    }
}
