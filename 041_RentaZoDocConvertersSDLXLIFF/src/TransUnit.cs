using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

namespace RentaZo.DocConverters.SDLXLIFF
{
    /// <summary>
    /// One translatable trans-unit as import reads it: its segments (the mrk mtype="seg" of its seg-source with the
    /// matching target mrk and sdl:seg), or, when it has none, its whole source element with the unit's comments and
    /// reviews in UnsegmentedInfo.
    /// </summary>
    public class TransUnit
    {
        public string ID;
        /// <summary>The number of the group the unit is in; -1 outside groups.</summary>
        public int GroupNr = -1;
        public bool Segmented;
        public List<SDLXLIFFSegment> SegmentList = new List<SDLXLIFFSegment>();
        public List<string> CxtIdList = new List<string>();
        /// <summary>The source element of an unsegmented unit, without comment and review markers.</summary>
        public XmlElement Source;
        public SDLXLIFFSegmentBase UnsegmentedInfo = new SDLXLIFFSegmentBase { Comments = new List<SDLXLIFFMrkComment>(), Reviews = new List<SDLXLIFFMrkReview>() };
        /// <summary>The id of the unit's own comment (its sdl:cmt element).</summary>
        public string TULvlCmtId;
        /// <summary>The ids of g tags that unsegmented processing leaves out of the source; this reader leaves none out.</summary>
        public List<string> GTagIdsLeftOutFromUnsegProcessing = new List<string>();

        /// <summary>
        /// Reads a trans-unit (its outer XML) whose start tag the caller has written to the MRD and the trans-units file:
        /// writes its content and end tag into both (the trans-units file gets the segment comment records too) and
        /// returns the unit; null when it has no source.
        /// </summary>
        public static TransUnit ProcessTransUnit(string transUnitElement, XmlTextWriter writer, XmlTextWriter tuWriter, string tuId, int groupNr,
            List<string> cxtList, SDLXLIFFConfig config, Dictionary<string, SDLXLIFFReviewElement> reviewCatalog, bool keepSegmentation)
        {
            var doc = new XmlDocument { XmlResolver = null, PreserveWhitespace = true };
            doc.LoadXml(transUnitElement);
            string content = stripNamespaces(doc.DocumentElement.InnerXml);
            TransUnit tu = read(doc, cxtList, config, reviewCatalog);
            writer.WriteRaw(content);
            writer.WriteFullEndElement();
            tuWriter.WriteRaw(content);
            if (tu != null)
            {
                tu.ID = tuId;
                tu.GroupNr = groupNr;
                for (int i = 0; i < tu.SegmentList.Count; i++)
                {
                    foreach (SDLXLIFFMrkComment cmt in tu.SegmentList[i].Comments)
                        tuWriter.WriteRaw(cmt.GetTag4TransunitsXml(i));
                }
            }
            tuWriter.WriteFullEndElement();
            return tu;
        }

        /// <summary>
        /// Reads a trans-unit of an unsegmented document (the document's root element) as one unsegmented unit.
        /// </summary>
        public static TransUnit ProcessUnsegmentedTransUnitDoc(XmlDocument document, List<string> cxtIdListForGroup, SDLXLIFFConfig config,
            Dictionary<string, SDLXLIFFReviewElement> reviewCatalog)
        {
            TransUnit tu = read(document, cxtIdListForGroup, config, reviewCatalog, false);
            if (tu != null)
                tu.ID = document.DocumentElement.GetAttribute("id");
            return tu;
        }

        /// <summary>
        /// Gives the segments of the group's units the group's length limit.
        /// </summary>
        public static void AssignSegmentLengthLimit(List<TransUnit> tuList, int groupNr, int currentSegmentLengthLimit)
        {
            foreach (TransUnit tu in tuList.Where(t => t.GroupNr == groupNr))
            {
                foreach (SDLXLIFFSegment seg in tu.SegmentList)
                    seg.MaxLength = currentSegmentLengthLimit;
            }
        }

        private static TransUnit read(XmlDocument doc, List<string> cxtList, SDLXLIFFConfig config, Dictionary<string, SDLXLIFFReviewElement> reviewCatalog,
            bool segmentsAllowed = true)
        {
            var ns = SDLXLIFFConverter.namespaces(doc);
            XmlElement unit = doc.DocumentElement;
            var source = unit.SelectSingleNode("x:source", ns) as XmlElement;
            if (source == null)
                return null;
            var tu = new TransUnit { CxtIdList = new List<string>(cxtList) };
            var cmt = unit.SelectSingleNode("sdl:cmt", ns) as XmlElement;
            if (cmt != null)
                tu.TULvlCmtId = cmt.GetAttribute("id");
            XmlNodeList mrks = segmentsAllowed ? unit.SelectNodes("x:seg-source//x:mrk[@mtype='seg']", ns) : null;
            if (mrks == null || mrks.Count == 0)
            {
                tu.Source = clean(source, true, config, reviewCatalog, tu.UnsegmentedInfo);
                return tu;
            }
            tu.Segmented = true;
            foreach (XmlElement mrk in mrks)
            {
                string mid = mrk.GetAttribute("mid");
                var seg = new SDLXLIFFSegment { ID = mid, Comments = new List<SDLXLIFFMrkComment>(), Reviews = new List<SDLXLIFFMrkReview>() };
                seg.Source = stripNamespaces(clean(mrk, true, config, reviewCatalog, seg).InnerXml);
                seg.PreviousGTagIdsForSource = gTagIds(mrk);
                var target = unit.SelectSingleNode("x:target//x:mrk[@mtype='seg' and @mid=" + SDLXLIFFConverter.literal(mid) + "]", ns) as XmlElement;
                if (target != null)
                {
                    bool trackChange = seg.TrackChangeFound, tqa = seg.TQAFound;
                    seg.Target = stripNamespaces(clean(target, false, config, reviewCatalog, seg).InnerXml);
                    seg.TrackChangeFound |= trackChange;
                    seg.TQAFound |= tqa;
                    seg.PreviousGTagIdsForTarget = gTagIds(target);
                }
                var defs = unit.SelectSingleNode("sdl:seg-defs/sdl:seg[@id=" + SDLXLIFFConverter.literal(mid) + "]", ns) as XmlElement;
                if (defs != null)
                    seg.MetaData = new SDLXLIFFSegment.SegmentMetaData(defs);
                tu.SegmentList.Add(seg);
            }
            return tu;
        }

        /// <summary>
        /// A copy of the element without review markers (the config decides what their text becomes) and comment markers;
        /// both are added to the segment's lists.
        /// </summary>
        private static XmlElement clean(XmlElement element, bool isSource, SDLXLIFFConfig config, Dictionary<string, SDLXLIFFReviewElement> reviewCatalog,
            SDLXLIFFSegmentBase seg)
        {
            var el = (XmlElement)element.CloneNode(true);
            seg.Reviews.AddRange(SDLXLIFFMrkReview.GetReviewsFromElement(ref el, config, reviewCatalog ?? new Dictionary<string, SDLXLIFFReviewElement>(), seg, isSource));
            int pos = 0;
            seg.Comments.AddRange(SDLXLIFFMrkComment.GetSegmentAndSegmentRangeCommentsFromElement(ref el, ref pos, isSource));
            return el;
        }

        // The ids of the g elements between the segment's mrk and its seg-source or target, outermost first.
        private static List<string> gTagIds(XmlElement mrk)
        {
            var ids = new List<string>();
            for (var p = mrk.ParentNode as XmlElement; p != null && p.LocalName == "g"; p = p.ParentNode as XmlElement)
                ids.Insert(0, p.GetAttribute("id"));
            return ids;
        }

        private static string stripNamespaces(string markup)
        {
            return Regex.Replace(markup, @" xmlns(:[a-zA-Z0-9-_]+)?=""[^""]*""", "");
        }
    }
}
