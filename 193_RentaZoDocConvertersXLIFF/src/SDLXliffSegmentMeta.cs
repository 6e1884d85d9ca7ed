/*
 * Carries per-segment SDLXLIFF metadata (confirmation level, origin, match percent and lock) and
 * moves it between the XLIFF trans-unit, a compact XML string and rentaZo translation states.
 * ReadDataFromTransUnit collects one entry per seg element inside seg-defs.
 * SerializeSegmentMetaXML packs that list together with the trans-unit id and a length limit, and
 * DeserializeSegmentMetaXml unpacks it. On import, UpdateTranslationStates and mapStates turn conf
 * and origin into rentaZo states, while mapExportStates goes the other way on export.
 * MakeLengthLimitCatalog and GetCurrentSegmentLengthLimit resolve a maximum segment length from
 * context definitions, and GetSegmentCount counts mtype="seg" markers.
 */
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;
using System.ComponentModel;
using System.Xml;
using System;
using RentaZo.Common;
using System.Xml.Xsl;
using RentaZo.DocConverterFramework.Sdk;


namespace RentaZo.DocConverters.XLIFF
{
    /// <summary>
    /// Lists of these are positional: UpdateTranslationStates pairs entry n with the nth row of its
    /// range.
    /// </summary>
    class SDLXliffSegmentMeta
    {
        public string ID { get; set; }
        public string Conf { get; set; }
        public string Origin { get; set; }
        /// <summary>
        /// Match percent: 101 marks a text-match of SourceAndTarget, and 0 means no percent was
        /// given.
        /// </summary>
        public int Percent { get; set; }
        public bool Locked { get; set; }

        /// <summary>
        /// Create a new instance of the SegmentMeta class
        /// </summary>
        public SDLXliffSegmentMeta() {
            Percent = 0;
        }

        /// <summary>
        /// Read all meta data information from a trans-unit
        /// </summary>
        /// <param name="tu">TransUnit containing the segment</param>
        public static List<SDLXliffSegmentMeta> ReadDataFromTransUnit(TransUnit tu)
        {
            List<SDLXliffSegmentMeta> metadata = new List<SDLXliffSegmentMeta>();
            bool inSegDefs = false;

            // UnitedRest is scanned in order. A seg-defs open tag sets a flag, so only seg tags
            // that appear between it and the next seg-defs tag are read.
            foreach (XLIFFElement rest in tu.UnitedRest)
            {
                if (rest is XLIFFTag)
                {
                    XLIFFTag xliffTag = rest as XLIFFTag;

                    // Both open and self-closing seg tags yield an entry, but their close tags do
                    // not, so each seg is counted once.
                    if (inSegDefs && xliffTag.LocalName.Equals("seg") && xliffTag.Type != ExITagType.Close)
                    {
                        SDLXliffSegmentMeta segMeta = new SDLXliffSegmentMeta();
                        // Single throws if the seg has no id attribute or has more than one.
                        segMeta.ID = xliffTag.Attributes.Single(f => f.Name.Equals("id")).Value;

                        XLIFFAtt att = xliffTag.Attributes.SingleOrDefault(f => f.Name.Equals("conf"));
                        // A missing conf or origin becomes an empty string, and mapStates treats
                        // an empty conf as not started.
                        segMeta.Conf = att == null ? "" : att.Value;

                        att = xliffTag.Attributes.SingleOrDefault(f => f.Name.Equals("origin"));
                        segMeta.Origin = att == null ? "" : att.Value;

                        att = xliffTag.Attributes.SingleOrDefault(f => f.Name.Equals("text-match"));
                        // A SourceAndTarget text-match takes priority over any percent attribute.
                        // For example, text-match=SourceAndTarget with percent=100 still gives
                        // 101.
                        if (att != null && att.Value.Equals(@"SourceAndTarget"))
                        {
                            segMeta.Percent = 101;
                        }
                        else
                        {
                            att = xliffTag.Attributes.SingleOrDefault(f => f.Name.Equals("percent"));
                            // int.Parse throws on a non-numeric percent.
                            segMeta.Percent = att == null ? 0 : int.Parse(att.Value);
                        }

                        att = xliffTag.Attributes.SingleOrDefault(f => f.Name.Equals("locked"));
                        // The attribute's presence alone marks the segment locked, and its value
                        // is not checked.
                        segMeta.Locked = att != null;

                        metadata.Add(segMeta);
                    }

                    // Any seg-defs tag other than an open one, including a close tag, ends
                    // collection.
                    if (xliffTag.LocalName.Equals("seg-defs"))
                    {
                        if (xliffTag.Type == ExITagType.Open)
                        {
                            inSegDefs = true;
                        }
                        else
                        {
                            //we either have a seg-defs/>,  which is strange, or we had a seg-defs.
                            //in either case, seg-defs ended here, no need to handle end.
                            inSegDefs = false;
                        }
                    }
                }
            }

            return metadata;
        }

        /// <summary>
        /// Produces a root element with one segmeta element per entry, each holding conf, origin,
        /// percent and locked children in that fixed order, followed by trans-unit-id and
        /// seg-length-limit. DeserializeSegmentMetaXml reads the children by position, so the order
        /// here must be kept.
        /// </summary>
        public static string SerializeSegmentMetaXML(List<SDLXliffSegmentMeta> segMetaList, string transUnitID, int segmentLengthLimit)
        {
            //we don't use linq xml gen because of ie 11, older vs and mono compatibility

            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("root");
            doc.AppendChild(root);

            foreach (SDLXliffSegmentMeta seg in segMetaList)
            {
                XmlElement segmeta = doc.CreateElement("segmeta");
                root.AppendChild(segmeta);

                // ToString is called on ID, Conf and Origin, so each of them must be non-null.
                segmeta.SetAttribute("id", seg.ID.ToString());
                XmlElement conf = doc.CreateElement("conf");
                XmlElement origin = doc.CreateElement("origin");
                XmlElement percent = doc.CreateElement("percent");
                XmlElement locked = doc.CreateElement("locked");
                segmeta.AppendChild(conf);
                segmeta.AppendChild(origin);
                segmeta.AppendChild(percent);
                segmeta.AppendChild(locked);
                conf.InnerText = seg.Conf.ToString();
                origin.InnerText = seg.Origin.ToString();
                percent.InnerText = seg.Percent.ToString();
                // bool.ToString gives "True" or "False", both of which bool.Parse accepts on the
                // way back.
                locked.InnerText = seg.Locked.ToString();
            }

            XmlElement transUnitIdElement = doc.CreateElement("trans-unit-id");
            root.AppendChild(transUnitIdElement);
            transUnitIdElement.InnerText = transUnitID;

            XmlElement segmentLengthLimitElement = doc.CreateElement("seg-length-limit");
            root.AppendChild(segmentLengthLimitElement);
            segmentLengthLimitElement.InnerText = segmentLengthLimit.ToString();

            // No XML declaration was added, so OuterXml starts directly with the root element.
            return doc.OuterXml;
        }

        public static List<SDLXliffSegmentMeta> DeserializeSegmentMetaXml(string xmlSerializedData, out string transUnitID, out int segmentLengthLimit)
        {
            List<SDLXliffSegmentMeta> segmentMetaList = new List<SDLXliffSegmentMeta>();

            XmlDocument doc = new XmlDocument();
            // Setting XmlResolver to null stops the document from resolving external resources,
            // such as DTDs, while it loads.
            doc.XmlResolver = null;
            doc.LoadXml(xmlSerializedData);

            string attrTransUnitID = string.Empty;
            // If the string lacks trans-unit-id or seg-length-limit, the outputs fall back to an
            // empty string and -1.
            int attrSegmentLengthLimit = -1;

            if (doc.HasChildNodes)
            {
                // FirstChild is the root element written by SerializeSegmentMetaXML, and its
                // children are visited in document order.
                foreach (var elem in doc.FirstChild.ChildNodes)
                {
                    XmlElement xmlElem = elem as XmlElement;

                    if (xmlElem.Name.Equals(@"segmeta"))
                    {
                        SDLXliffSegmentMeta tmpSegmentMeta = new SDLXliffSegmentMeta();

                        // Fields are read by position: the first attribute is taken as the id, and
                        // child nodes 0 to 3 as conf, origin, percent and locked, matching the
                        // order in which they were written.
                        tmpSegmentMeta.ID = xmlElem.Attributes[0].Value;
                        tmpSegmentMeta.Conf = xmlElem.ChildNodes.Item(0).InnerText;
                        tmpSegmentMeta.Origin = xmlElem.ChildNodes.Item(1).InnerText;
                        tmpSegmentMeta.Percent = int.Parse(xmlElem.ChildNodes.Item(2).InnerText);
                        tmpSegmentMeta.Locked = bool.Parse(xmlElem.ChildNodes.Item(3).InnerText);

                        segmentMetaList.Add(tmpSegmentMeta);
                    }
                    else if (xmlElem.Name.Equals("trans-unit-id"))
                    {
                        attrTransUnitID = xmlElem.InnerText;
                    } else if (xmlElem.Name.Equals("seg-length-limit"))
                    {
                        // -1 is also the value GetCurrentSegmentLengthLimit returns when no group
                        // id is in the catalog.
                        attrSegmentLengthLimit = int.Parse(xmlElem.InnerText);
                    }
                }
            }

            transUnitID = attrTransUnitID;
            segmentLengthLimit = attrSegmentLengthLimit;

            return segmentMetaList;
        }

        /// <summary>
        /// Updates the translation state of rows from translation state mappings
        /// </summary>
        /// <param name="rows">List of rows to perform state updates on</param>
        /// <param name="startIdx">Start index in the row list</param>
        /// <param name="endIdx">End index in the row list</param>
        /// <param name="mappings">Mappings between the XLIFF states and the rentaZo states</param>
        /// <param name="segMeta">Segment meta data that may contain extra states</param>
        /// <param name="importTmSegments">Whether to import TM segments as confirmed or pretranslated segments</param>
        internal static void UpdateTranslationStates(List<TranslationRowImpl> rows, int startIdx, int endIdx,
            BindingList<XliffStateRentaZoStateMapping> mappings, List<SDLXliffSegmentMeta> segMeta,
            SDLXliffConfigOptions.ImportTmOriginSegmentsStatus importTmSegments)
        {
            // Here endIdx is exclusive, and segMeta is indexed relative to startIdx. With startIdx
            // 5 and endIdx 8, rows 5, 6 and 7 read segMeta[0], [1] and [2], so segMeta needs at
            // least endIdx - startIdx entries.
            for (int i = startIdx; i < endIdx; i++)
            {
                // Rows with empty target text keep their current state, and only rows with target
                // text are remapped.
                if (rows[i].Target.FinalText.Length > 0)
                {
                    rows[i].__Decoration.TranslationState = mapStates(
                        segMeta[i - startIdx].Conf, segMeta[i - startIdx].Origin, mappings, importTmSegments);
                }
            }
        }

        /// <summary>
        /// Maps SDLXLIFF states to rentaZo states.
        /// </summary>
        /// <param name="conf">XLIFF state</param>
        /// <param name="origin">An origin attribute (e.g. mt, tm)</param>
        /// <param name="mappings">Mappings between the XLIFF states and the rentaZo states</param>
        /// <param name="importTmSegments">Whether to import TM segments as confirmed or pretranslated segments</param>
        /// <returns>rentaZo state corresponding to the XLIFF state</returns>
        private static ushort mapStates(string conf, string origin, BindingList<XliffStateRentaZoStateMapping> mappings, 
            SDLXliffConfigOptions.ImportTmOriginSegmentsStatus importTmSegments)
        {
            switch (conf)
            {
                //no state mostly means untranslated
                case "":
                    return (int)TranslationStatusWrapper.TranslationState.NotStarted;

                // With the hardcoded defaults of mapExportStates, these cases round-trip: an
                // exported Translated/interactive comes back as ManuallyConfirmed, Draft/tm as
                // PreTranslated and Draft/interactive as PartiallyEdited.
                case "Translated":
                    if (origin == "tm")
                    {
                        //check whether we should decorate TM based translations as confirmed or pretranslated
                        if (importTmSegments == SDLXliffConfigOptions.ImportTmOriginSegmentsStatus.Pretranslated)
                        {
                            return (int)TranslationStatusWrapper.TranslationState.PreTranslated;
                        }
                        else
                        {
                            return (int)TranslationStatusWrapper.TranslationState.ManuallyConfirmed;
                        }
                    }
                    else
                    {
                        return (int)TranslationStatusWrapper.TranslationState.ManuallyConfirmed;
                    }

                case "Draft":
                    // Draft is split by origin, so the same Draft conf can yield three different
                    // rentaZo states.
                    if (origin == "tm")
                    {
                        return (int)TranslationStatusWrapper.TranslationState.PreTranslated;
                    }
                    else if (origin == "mt")
                    {
                        return (int)TranslationStatusWrapper.TranslationState.MachineTranslated;
                    }
                    else
                    {
                        return (int)TranslationStatusWrapper.TranslationState.PartiallyEdited;
                    }

                //custom segment state defined by project
                case "RejectedTranslation":
                    // The four review states are resolved through the user mappings. Single throws
                    // unless exactly one mapping has that XliffState.
                    return TranslationStatusWrapper.ToCommonTranslatonState(mappings.Single(f => f.XliffState.Equals(@"RejectedTranslation")).RentaZoStateEnum);
                
                case "ApprovedTranslation":
                    return TranslationStatusWrapper.ToCommonTranslatonState(mappings.Single(f => f.XliffState.Equals(@"ApprovedTranslation")).RentaZoStateEnum);
                    
                case "RejectedSignOff":
                    return TranslationStatusWrapper.ToCommonTranslatonState(mappings.Single(f => f.XliffState.Equals(@"RejectedSignOff")).RentaZoStateEnum);
                    
                case "ApprovedSignOff":
                    return TranslationStatusWrapper.ToCommonTranslatonState(mappings.Single(f => f.XliffState.Equals(@"ApprovedSignOff")).RentaZoStateEnum);

                default:
                    // Any conf not listed here aborts the state update with an ArgumentException.
                    throw new ArgumentException(@"Invalid config state");
            }
        }

        /// <summary>
        /// Maps rentaZo states to SDLXLIFF states.
        /// </summary>
        /// <param name="exTransState">Translation state</param>
        /// <param name="mappings">Mappings between the XLIFF states and the rentaZo states</param>
        /// <param name="machineTranslated">Whether the translation is machine translation or not</param>
        /// <returns>SDLXLIFF conf and origin states corresponding to the translation state</returns>
        internal static string[] mapExportStates(ExTranslationState exTransState, BindingList<XliffStateRentaZoStateMapping> mappings, bool machineTranslated)
        {
            // Each case looks up the mapping for its rentaZo state. A mapping whose XliffState is
            // "(not specified)" counts as absent, and the hardcoded pair is used instead.
            // SingleOrDefault throws if two mappings share the same rentaZo state.
            XliffStateRentaZoStateMapping mapping = null;

            // Returns a {conf, origin} pair. For example, PreTranslated with no mapping yields
            // {"Draft", "tm"}, and with a mapping to ApprovedTranslation it yields
            // {"ApprovedTranslation", "tm"}.
            switch (exTransState)
            {
                case ExTranslationState.NotStarted:
                    mapping = mappings.SingleOrDefault(f => f.RentaZoStateEnum == TranslationStatusWrapper.TranslationState.NotStarted);
                    if (mapping != null && !mapping.XliffState.Equals(@"(not specified)"))
                    {
                        //not specified mapping mapped from xliff to rentazo: untranslated
                        return new string[] { mapping.XliffState, "" };
                    }
                    else
                    {
                        //hardcoded mapping mapped from xliff to rentazo: untranslated
                        return new string[] { "", "" };
                    }

                case ExTranslationState.PreTranslated:
                    mapping = mappings.SingleOrDefault(f => f.RentaZoStateEnum == TranslationStatusWrapper.TranslationState.PreTranslated);
                    // A user mapping keeps the tm origin but replaces the conf value.
                    if (mapping != null && !mapping.XliffState.Equals(@"(not specified)"))
                    {
                        //mapping exists between xliff and rentazo: pretranslated
                        return new string[] { mapping.XliffState, "tm" };
                    }
                    else
                    {
                        //hardcoded mapping between xliff and rentazo: pretranslated
                        return new string[] { "Draft", "tm" };
                    }

                case ExTranslationState.PartiallyEdited:
                    mapping = mappings.SingleOrDefault(f => f.RentaZoStateEnum == TranslationStatusWrapper.TranslationState.PartiallyEdited);
                    if (mapping != null && !mapping.XliffState.Equals(@"(not specified)"))
                    {
                        //mapping exists between xliff and rentazo: manually translated
                        return new string[] { mapping.XliffState, "interactive" };
                    }
                    else
                    {
                        //hardcoded mapping between xliff and rentazo: manually translated
                        return new string[] { "Draft", "interactive" };
                    }

                case ExTranslationState.ManuallyConfirmed:
                    mapping = mappings.SingleOrDefault(f => f.RentaZoStateEnum == TranslationStatusWrapper.TranslationState.ManuallyConfirmed);
                    if (mapping != null && !mapping.XliffState.Equals(@"(not specified)"))
                    {
                        //mapping exists xliff and rentazo: manually confirmed
                        return new string[] { mapping.XliffState, "interactive" };
                    }
                    else
                    {
                        //hardcoded mapping between xliff and rentazo: manually confirmed
                        return new string[] { "Translated", "interactive"};
                    }

                case ExTranslationState.AssembledFromFragments:
                    string origin;
                    // This is the only state that uses the machineTranslated flag, which picks
                    // origin mt or interactive.
                    if (machineTranslated)
                    {
                        origin = "mt";
                    } else
                    {
                        origin = "interactive";
                    }

                    mapping = mappings.SingleOrDefault(f => f.RentaZoStateEnum == TranslationStatusWrapper.TranslationState.AssembledFromFragments);
                    if (mapping != null && !mapping.XliffState.Equals(@"(not specified)"))
                    {
                        //mapping exists xliff and rentazo: fuzzy combined
                        return new string[] { mapping.XliffState, origin };
                    }
                    else
                    {
                        //hardcoded mapping between xliff and rentazo: fuzzy combined
                        return new string[] { "Draft", origin };
                    }

                //we completely omit exporting states that rentaZo does not support and that default to no state
                default:
                    return new string[] { };
            }
        }

        /// <summary>
        /// Builds a map from group id to maximum length. It scans the children of ctxDefs' first
        /// node for groups of type x-tm-length-info and reads the value whose key is
        /// length_max_value.
        /// </summary>
        internal static Dictionary<string, int> MakeLengthLimitCatalog(string ctxDefs)
        {
            Dictionary<string, int> catalog = new Dictionary<string, int>();

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(ctxDefs);

            foreach(var node in doc.FirstChild.ChildNodes)
            {
                if (node is XmlElement)
                {
                    XmlElement groupElem = node as XmlElement;
                    // HasAttribute is checked first because GetAttribute returns an empty string,
                    // not null, for a missing attribute.
                    if (groupElem.HasAttribute(@"type") && groupElem.GetAttribute("type").Equals("x-tm-length-info"))
                    {
                        string id = groupElem.GetAttribute(@"id");
                        int limit = -1;

                        // Value elements are looked for under the group's first child only. If
                        // several carry length_max_value, the last one wins.
                        foreach(var valueNode in groupElem.FirstChild.ChildNodes)
                        {
                            if (valueNode is XmlElement)
                            {
                                XmlElement valueElem = valueNode as XmlElement;
                                if (valueElem.Name.Equals("value") && valueElem.GetAttribute("key").Equals("length_max_value"))
                                {
                                    // int.Parse throws on a non-numeric limit.
                                    limit = int.Parse(valueElem.InnerText);
                                } 
                            }
                        }

                        // Groups without a limit value are left out, while a limit of 0 is kept.
                        if (limit > -1)
                        {
                            // Dictionary.Add throws if two length groups share an id.
                            catalog.Add(id, limit);
                        }
                    }
                }
            }

            return catalog;
        }

        /// <summary>
        /// Looks up the id of each child element of groupXml's first node in the catalog and
        /// returns the limit of the first hit, or -1 when none match. For example, with catalog
        /// {"g2": 40} and children g1 and g2, it returns 40.
        /// </summary>
        internal static int GetCurrentSegmentLengthLimit(string groupXml, Dictionary<string, int> catalog)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(groupXml);

            foreach(var node in doc.FirstChild.ChildNodes)
            {
                if (node is XmlElement)
                {
                    XmlElement groupElem = node as XmlElement;
                    string id = groupElem.GetAttribute(@"id");

                    if (catalog.ContainsKey(id))
                    {
                        return catalog[id];
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Counts the segments in segsource as the open or self-closing mrk tags with mtype="seg".
        /// Close tags are not counted, so each marked segment counts once, and a null segsource
        /// counts as 0.
        /// </summary>
        internal static int GetSegmentCount(TransUnitPart segsource)
        {
            if (segsource == null)
            {
                return 0;
            }

            int i = 0;
            foreach (XLIFFElement e in segsource.Parts)
            {
                if (e is XLIFFTag)
                {
                    XLIFFTag tag = e as XLIFFTag;

                    if (tag.Name.Equals("mrk"))
                    {
                        if (tag.Type == ExITagType.Open || tag.Type == ExITagType.OpenClose)
                        {
                            if (tag.HasAttribute("mtype") && tag.GetAttributeValue("mtype").Equals("seg"))
                            {
                                i++;
                            }
                        }
                    }
                }
            }

            return i;
        }
    }
}
