using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;

namespace RentaZo.DocConverters.SDLXLIFF
{
    /// <summary>
    /// One segment of a segmented trans-unit: the inner markup of its source and target mrk (mtype="seg"), without the
    /// comment and review markers (these are in Comments and Reviews), the ids of the g tags around the mrk, and its
    /// sdl:seg data.
    /// </summary>
    public class SDLXLIFFSegment : SDLXLIFFSegmentBase
    {
        public string ID;
        public string Source;
        /// <summary>Null when the trans-unit has no target mrk for this segment.</summary>
        public string Target;
        /// <summary>The length limit of the segment's group; zero or less: none.</summary>
        public int MaxLength = -1;
        public SegmentMetaData MetaData = new SegmentMetaData();
        public List<string> PreviousGTagIdsForSource = new List<string>();
        public List<string> PreviousGTagIdsForTarget = new List<string>();

        /// <summary>
        /// The attributes of the segment's sdl:seg element.
        /// </summary>
        public class SegmentMetaData
        {
            public string Conf = string.Empty;
            public string Origin = string.Empty;
            public string OriginSystem;
            public bool Locked;
            public int MatchRate;

            public SegmentMetaData()
            {
            }

            public SegmentMetaData(XmlElement seg)
            {
                Conf = seg.GetAttribute("conf");
                Origin = seg.GetAttribute("origin");
                OriginSystem = seg.HasAttribute("origin-system") ? seg.GetAttribute("origin-system") : null;
                Locked = seg.GetAttribute("locked") == "true";
                double percent;
                if (double.TryParse(seg.GetAttribute("percent"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out percent))
                    MatchRate = (int)percent;
            }

            /// <summary>
            /// The translation state that the mapping gives for the confirmation level and origin (else for the level
            /// with the default origin); a segment without a level counts as NotTranslated; 0 when nothing maps.
            /// </summary>
            internal ushort mapStates(BindingList<XliffStateRentaZoStateMapping> mapping)
            {
                string conf = string.IsNullOrEmpty(Conf) ? "NotTranslated" : Conf;
                XliffStateRentaZoStateMapping map = XliffStateRentaZoStateMapping.Find(mapping, conf, Origin);
                return map == null ? (ushort)0 : map.RentaZoState.Value;
            }
        }

        /// <summary>
        /// The length limit of each context definition (cxt-def id -> the value of its MaxLength property).
        /// </summary>
        public static Dictionary<string, int> MakeLengthLimitCatalog(string cxtDefs)
        {
            var catalog = new Dictionary<string, int>();
            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(cxtDefs);
            foreach (XmlElement def in doc.GetElementsByTagName("cxt-def", "*"))
            {
                foreach (XmlElement value in def.GetElementsByTagName("value", "*"))
                {
                    int limit;
                    if (value.GetAttribute("key").EndsWith("MaxLength") && int.TryParse(value.InnerText, out limit))
                        catalog[def.GetAttribute("id")] = limit;
                }
            }
            return catalog;
        }

        /// <summary>
        /// The limit of the first context of a cxts element that has one; -1 when none has.
        /// </summary>
        public static int GetCurrentSegmentLengthLimit(string cxts, Dictionary<string, int> catalog)
        {
            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(cxts);
            foreach (XmlElement cxt in doc.GetElementsByTagName("cxt", "*"))
            {
                int limit;
                if (catalog.TryGetValue(cxt.GetAttribute("id"), out limit))
                    return limit;
            }
            return -1;
        }
    }
}
