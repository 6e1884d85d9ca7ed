/*
 * Converts translation segments between TMX XML text, the addin-facing Segment type and a
 * word-analysed form, and also exposes the UI language given at construction. ParseTMXSeg and
 * WriteTMXSeg each build a fresh SegmentXml parser or writer and pass its result through
 * SegmentConverter in opposite directions. BuildWordsOfSegment converts the segment, analyses its
 * final view, then converts back.
 */
using System;
using System.Text;

using RentaZo.CoreStructures;
using RentaZo.Addins.Common.DataStructures;
using RentaZo.TranslationEnvironment.Common.AddinAdapters;
using Segment = RentaZo.Addins.Common.DataStructures.Segment;
using AnalyzedSegment = RentaZo.Addins.Common.DataStructures.AnalyzedSegment;

namespace RentaZo.TranslationEnvironment
{
    public class PluginEnvironmentBase
    {
        string uiLang;

        public PluginEnvironmentBase(string lang)
        {
            this.uiLang = lang;
        }

        public string UILang => uiLang;

        public Segment ParseTMXSeg(string str)
        {
            SegmentXml seg_xml = new SegmentXml();
            var seg_l = seg_xml.Xml2Segment(str);
            return SegmentConverter.Convert(seg_l);
        }
        public string WriteTMXSeg(Segment seg)
        {
            SegmentXml seg_xml = new SegmentXml();
            return seg_xml.Segment2Xml((SegmentFinalView)SegmentConverter.Convert(seg));
        }

        public AnalyzedSegment BuildWordsOfSegment(Segment seg)
        {
            // Words are built from the FinalView of the converted core segment, not from the addin
            // segment itself.
            CoreStructures.AnalyzedSegment analyzedSeg = CoreStructures.AnalyzedSegment.BuildWordsForTM(SegmentConverter.Convert(seg).FinalView);
            // The result pairs the original addin segment with the core analysis.
            return SegmentConverter.Convert(seg, analyzedSeg);
        }
    }
}
