using A = RentaZo.Addins.Common.DataStructures;
using C = RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment.Common.AddinAdapters;

namespace RentaZo.TranslationEnvironment.MT
{
    /// <summary>
    /// In no part of the first commit: written from its caller, 210's older MTManager, which trims the whitespace around a
    /// plug-in's translation (the add-ins' segment) before it raises the hit. The segment is trimmed as a core segment
    /// (SegmentBuilder.TrimWhitespace) and converted back.
    /// </summary>
    internal static class AddinSegmentTrimExtensions
    {
        public static A.Segment Trim(this A.Segment segment)
        {
            if (segment == null)
                return null;
            C.SegmentBuilder builder = new C.SegmentBuilder();
            builder.AppendSegment(SegmentConverter.Convert(segment));
            builder.TrimWhitespace();
            return SegmentConverter.Convert(builder.ToSegment());
        }
    }
}
