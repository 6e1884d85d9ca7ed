/*
 * Converts neighbouring segments to and from the string context that NGTM lookups carry. Each side
 * is serialized to segment XML, and on the way back it is parsed from XML, with plain text
 * accepted when the string is not XML. A null segment becomes a null string, and a null or empty
 * string becomes a null segment.
 */
using System.Xml;
using RentaZo.CoreStructures;

namespace NGTM.Model.Helpers
{
    using Segment = RentaZo.CoreStructures.Segment;

    public static class ContextHelpers
    {
        public static (string p, string n)
            ToNGTMPNContext(Segment precedingSegment, Segment followingSegment)
        {
            // A new SegmentXml is created per call and shared by both sides.
            SegmentXml sxml = new();
            string prec = precedingSegment == null
                ? null : sxml.Segment2Xml(precedingSegment);
            string succ = followingSegment == null
                ? null : sxml.Segment2Xml(followingSegment);
            return new(prec, succ);
        }

        public static (Segment precedingSegment, Segment followingSegment)
            ToSegments(string pContext, string nContext)
        {
            SegmentXml sxml = new();
            Segment prec = string.IsNullOrEmpty(pContext)
                ? null : TryXml2SegmentOrDefaultToRawText(sxml, pContext);
            Segment succ = string.IsNullOrEmpty(nContext)
                ? null : TryXml2SegmentOrDefaultToRawText(sxml, nContext);
            return new(prec, succ);
        }

        private static Segment TryXml2SegmentOrDefaultToRawText(
            SegmentXml segmentXml, string xmlStr)
        {
            // Only XmlException triggers the fallback, so context stored as plain text still
            // yields a segment, while any other exception propagates to the caller.
            try
            {
                return segmentXml.Xml2Segment(xmlStr);
            }
            catch (XmlException)
            {
                // Not an xml, just a raw source string
                return SegmentBuilder.CreateFromString(xmlStr);
            }
        }
    }
}
