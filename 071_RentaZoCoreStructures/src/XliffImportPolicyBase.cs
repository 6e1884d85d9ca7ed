/*
 * Reads an XLIFF-style XML stream with a forward-only XmlTextReader and turns it into the
 * program's objects: header metadata, tag definitions, external preview data and, above all,
 * segments. While it reads a segment it tracks the current formatting, inline tag, marker-range
 * and change-tracking state, then cleans up the finished segment. Each reader method expects the
 * reader on a particular element and leaves it at a set place, so callers must call them in
 * document order. Two helpers also unpack a base64-encoded zip into a folder and delete stale
 * preview cache files.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System;
using System.Linq;
using Bridarix.Utils;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.Utils.Zip;

namespace RentaZo.CoreStructures
{
    /// <summary>
    /// Base for import policies. Subclasses supply the preview info and the namespace URI that
    /// decides which preview elements are read.
    /// </summary>
    public abstract class XliffImportPolicyBase
    {

        #region SegmentRangeBuilder
        /// <summary>
        /// Holds a marker range while a segment is still being built, before the Segment it will
        /// point into exists. Builders are turned into SegmentRange objects once the segment is
        /// built.
        /// </summary>
        internal class SegmentRangeBuilder
        {
            /// <summary>
            /// Owner GUID taken from the range's start marker; the end marker is matched to its
            /// start through this value.
            /// </summary>
            internal Guid OwnerID;
            /// <summary>
            /// Character position in the segment being built at which the start marker appeared.
            /// </summary>
            internal CharIndex Start;
            /// <summary>
            /// Set only when a matching end marker is found; a range with no end marker keeps the
            /// default of zero.
            /// </summary>
            internal int Length;

            /// <summary>
            /// Returns null if either argument is null; otherwise returns one SegmentRange per
            /// builder, in the same order, all bound to the given segment.
            /// </summary>
            internal static List<SegmentRange> GetSegmentListFromBuilderList(List<SegmentRangeBuilder> srbList, Segment segment)
            {
                if (srbList == null || segment == null)
                {
                    return null;
                }
                List<SegmentRange> result = new List<SegmentRange>();
                foreach (var builder in srbList)
                {
                    result.Add(builder.GetSegmentRangeFromBuilder(segment));
                }
                return result;
            }

            private SegmentRange GetSegmentRangeFromBuilder(Segment segment)
            {
                return new SegmentRange(OwnerID, Start, Length, segment);
            }
        }
        #endregion


        protected ExternalPreviewInfo externalPreviewInfo;

        protected string transUnitId = "";

        /// <summary>
        /// Preview info made available by the concrete policy.
        /// </summary>
        public abstract ExternalPreviewInfo ExternalPreviewInfo
        {
            get;
        }

        /// <summary>
        /// The preview readers below compare element namespaces with this value, so elements with
        /// the right local name in another namespace are skipped.
        /// </summary>
        protected abstract string NamespaceURI
        {
            get;
        }


        /// <summary>
        /// Precondition: the reader is on a tagdefinition start element, otherwise this throws.
        /// Flags come from attributes and default to false; child tagdefelement elements become the
        /// element list. For a non-empty element the reader ends past the closing tag. For an empty
        /// element it stays on that element.
        /// </summary>
        public static TagDefinition ReadTagDefinition(XmlTextReader xliff)
        {
            TagDefinition result;
            if (xliff.LocalName != "tagdefinition")
            {
                throw new Exception("The reader is not in the correct position.");
            }
            bool contentCarryingITagsAlowed = false;
            bool superSubscriptionAllowed = false;
            bool rawHTMLElementsAllowed = false;
            bool showInlineTagsAllowd = false;
            bool variableCommandsAllowed = false;
            bool handleAttributeNamesCaseInsensitivelyOnImport = false;
            bool basicFormatSpecifiersAllowed = false;
            string fontForOETags = null;
            int? fontIDForOETags = null;

            // Attribute names and variables do not line up one to one: alignhighlight sets the
            // content-carrying flag and oename/oeid set the font values. Convert.ToBoolean accepts
            // only "true" or "false", in any case, and throws FormatException on anything else.
            if (xliff.MoveToAttribute("alignhighlight"))
            {
                contentCarryingITagsAlowed = Convert.ToBoolean(xliff.Value);
            }
            if (xliff.MoveToAttribute("caseinsensitive"))
            {
                handleAttributeNamesCaseInsensitivelyOnImport = Convert.ToBoolean(xliff.Value);
            }
            if (xliff.MoveToAttribute("oename"))
            {
                fontForOETags = xliff.Value;
            }
            if (xliff.MoveToAttribute("oeid"))
            {
                fontIDForOETags = Convert.ToInt32(xliff.Value);
            }
            if (xliff.MoveToAttribute("rawhtml"))
            {
                rawHTMLElementsAllowed = Convert.ToBoolean(xliff.Value);
            }
            if (xliff.MoveToAttribute("showitags"))
            {
                showInlineTagsAllowd = Convert.ToBoolean(xliff.Value);
            }
            if (xliff.MoveToAttribute("basicformat"))
            {
                basicFormatSpecifiersAllowed = Convert.ToBoolean(xliff.Value);
            }
            if (xliff.MoveToAttribute("supersubscript"))
            {
                superSubscriptionAllowed = Convert.ToBoolean(xliff.Value);
            }
            if (xliff.MoveToAttribute("xmlcommands"))
            {
                variableCommandsAllowed = Convert.ToBoolean(xliff.Value);
            }
            // Moving back from the last attribute is needed so that IsEmptyElement and
            // ReadStartElement act on the element itself.
            xliff.MoveToElement();
            List<TagDefinitionElement> list = new List<TagDefinitionElement>();
            if (!xliff.IsEmptyElement)
            {
                xliff.ReadStartElement();
                // Runs until the reader reaches the closing tagdefinition tag. A start tag with
                // that name, which would be a nested one, does not end the loop.
                while (xliff.LocalName != "tagdefinition" || xliff.NodeType != XmlNodeType.EndElement)
                {
                    if (xliff.LocalName == "tagdefelement")
                    {
                        TagDefinitionElement tagDefinitionElement = XliffImportPolicyBase.ReadTagDefinitionElement(xliff);
                        // Duplicate names keep the first definition. For example, two
                        // tagdefelement entries named "b" leave only the first "b" in the list.
                        if (!list.Any((TagDefinitionElement x) => x.Name == tagDefinitionElement.Name))
                        {
                            list.Add(tagDefinitionElement);
                        }
                    }
                    // ReadTagDefinitionElement leaves the reader after its element. This skips
                    // whitespace and other nodes until the next tagdefelement or the tagdefinition
                    // end tag.
                    while (xliff.LocalName != "tagdefinition" && xliff.LocalName != "tagdefelement")
                    {
                        xliff.Read();
                    }
                }
                xliff.ReadEndElement();
            }
            // The final constructor argument is always null here.
            result = new TagDefinition(list, basicFormatSpecifiersAllowed, superSubscriptionAllowed, variableCommandsAllowed, showInlineTagsAllowd, contentCarryingITagsAlowed, fontForOETags, fontIDForOETags, rawHTMLElementsAllowed, handleAttributeNamesCaseInsensitivelyOnImport, null);
            return result;
        }

        /// <summary>
        /// Precondition: the reader is on a tagdefelement element. The name attribute is required.
        /// When the element has content, each tagdefattribute child must carry all four attributes
        /// or an exception is thrown. The reader is left after the element.
        /// </summary>
        static TagDefinitionElement ReadTagDefinitionElement(XmlTextReader xliff)
        {
            TagDefinitionElement result;
            if (xliff.LocalName != "tagdefelement")
            {
                throw new Exception("The reader is not in the correct position.");
            }
            string name;
            TagDefinitionElement.RequiredType required;
            var defList = new List<TagDefinitionAttribute>();
            if (xliff.MoveToAttribute("name"))
            {
                name = xliff.Value;
            }
            else
            {
                throw new Exception("Attribute missing.");
            }

            // The required type comes from tagrequired, parsed as an enum name with case-sensitive
            // matching. If tagrequired is missing or does not parse, placeholder="true" gives
            // Required and placeholder="false" gives Normal. With neither attribute the method
            // throws.
            if (!xliff.MoveToAttribute("tagrequired") || !Enum.TryParse(xliff.Value, out required))
            {
                if (xliff.MoveToAttribute("placeholder"))
                {
                    if (Convert.ToBoolean(xliff.Value))
                    {
                        required = TagDefinitionElement.RequiredType.Required;
                    }
                    else
                    {
                        required = TagDefinitionElement.RequiredType.Normal;
                    }
                }
                else
                {
                    throw new Exception("Attribute missing.");
                }
            }
            xliff.MoveToElement();
            // An empty element has no end tag, so a single Read moves past it for the caller's
            // scan loop.
            if (xliff.IsEmptyElement)
            {
                xliff.Read();
            }
            else
            {
                xliff.ReadStartElement();
                // Runs until the closing tagdefelement tag.
                while (xliff.LocalName != "tagdefelement" || xliff.NodeType != XmlNodeType.EndElement)
                {
                    if (xliff.LocalName == "tagdefattribute")
                    {
                        string attrName;
                        bool filtered;
                        bool attrRequired;
                        bool translatable;
                        if (xliff.MoveToAttribute("name"))
                        {
                            attrName = xliff.Value;
                        }
                        else
                        {
                            throw new Exception("Attribute missing.");
                        }
                        if (xliff.MoveToAttribute("filtered"))
                        {
                            filtered = Convert.ToBoolean(xliff.Value);
                        }
                        else
                        {
                            throw new Exception("Attribute missing.");
                        }
                        if (xliff.MoveToAttribute("required"))
                        {
                            attrRequired = Convert.ToBoolean(xliff.Value);
                        }
                        else
                        {
                            throw new Exception("Attribute missing.");
                        }
                        if (xliff.MoveToAttribute("translatable"))
                        {
                            translatable = Convert.ToBoolean(xliff.Value);
                        }
                        else
                        {
                            throw new Exception("Attribute missing.");
                        }
                        // The last argument is always true for attributes read from the file.
                        defList.Add(new TagDefinitionAttribute(attrName, filtered, attrRequired, translatable, true));
                        xliff.MoveToElement();
                        // Moves the reader past the whole tagdefattribute element, children
                        // included, so the scan below starts after it.
                        xliff.ReadOuterXml();
                    }
                    while (xliff.LocalName != "tagdefelement" && xliff.LocalName != "tagdefattribute")
                    {
                        xliff.Read();
                    }
                }
                // Consumes the closing tagdefelement tag, leaving the reader on the following
                // node.
                xliff.ReadEndElement();
            }
            result = new TagDefinitionElement(name, required, defList);
            return result;
        }

        /// <summary>
        /// Builds one segment from the reader's nodes up to the first node whose local name equals
        /// delimiterName, so the reader must already be past that element's start tag. Text, inline
        /// tags, x tags and mrk markers are appended with the current bold/italic/underline/sup/sub
        /// flags and change-tracking info. Marker ranges are added to ranges when it is not null.
        /// Any node type other than element, text, whitespace or an mrk end tag throws.
        /// </summary>
        public static SegmentWithLog ReadSegmentFromXliff(XmlTextReader xliff, string delimiterName, string transUnitId, TagDefinition tagdef, bool itagsAllowd = true, List<SegmentRange> ranges = null, bool collectSdlTabWarnings = false)
        {
            var segmentWithLog = new SegmentWithLog();
            SegmentBuilder segmentBuilder = new SegmentBuilder();
            // tcInfo is what gets attached to each appended piece. outerTcInfo and nestedTcInfo
            // are the open change-tracked mrk levels; at most one of each can be open.
            SegmentBuilder.ChangeTrackInfo tcInfo = null, outerTcInfo = null, nestedTcInfo = null;
            // Holds the mtype of each open, non-empty mrk, so the matching end tag knows which
            // kind of marker it closes.
            Stack<string> nestedMrks = new Stack<string>();
            List<SegmentRangeBuilder> segmentRanges = new List<SegmentRangeBuilder>();

            TagHandler tagHandler = new TagHandler(collectSdlTabWarnings);
            var fmtHandler = new FormatHandler();

            while (!xliff.LocalName.Equals(delimiterName))
            {
                switch (xliff.NodeType)
                {

                    case XmlNodeType.Element:
                        {
                            // Saved before attribute navigation, because the mrk branch needs it
                            // after the reader has moved onto an attribute.
                            bool IsEmptyElement = xliff.IsEmptyElement;
                            string name = xliff.Name;
                            switch (name)
                            {
                                case "x":
                                    // An x element must have an id, but the id's value is not
                                    // used. Only a structural tag is appended.
                                    if (!xliff.MoveToAttribute("id"))
                                    {
                                        throw new Exception($"Segmentpart id is missing. The error occured somewhere before line {xliff.LineNumber} and position {xliff.LinePosition}.");
                                    }
                                    segmentBuilder.AppendStructuralTag(fmtHandler.bold, fmtHandler.italic, fmtHandler.underline, fmtHandler.sup, fmtHandler.sub, tcInfo);
                                    xliff.MoveToElement();
                                    if (xliff.IsEmptyElement)
                                    {
                                        break; 
                                    }
                                    // Skips any content of a non-empty x element and stops on its
                                    // end tag, so the shared Read below moves past it and the
                                    // EndElement branch never sees it.
                                    while (xliff.NodeType != XmlNodeType.EndElement || xliff.Name != "x")
                                    {
                                        xliff.Read();
                                    }
                                    break;
                                case "ph":
                                case "bpt":
                                case "ept":
                                case "it":
                                    {
                                        int linePosition = xliff.LinePosition;
                                        int lineNumber = xliff.LineNumber;
                                        string elementName = xliff.Name;
                                        // Tags whose ctype is one of the five formatting kinds
                                        // produce no inline tag. A bpt of that kind that
                                        // TagHandler parses without errors turns the matching
                                        // format on. Ph, ept or it tags of those kinds are
                                        // dropped.
                                        if (xliff.MoveToAttribute("ctype"))
                                        {
                                            string value = xliff.Value;
                                            if (value == "bold" || value == "italic" || value == "underlined" || value == "x-sub" || value == "x-sup")
                                            {
                                                if (elementName == "bpt")
                                                {
                                                    tagHandler.HandleBptTag(xliff);
                                                    if (tagHandler.GetLastBptTag().TagErrors == TagHandler.PossibleTagErrors.None)
                                                    {
                                                        fmtHandler.SetFormat(tagHandler.GetLastBptTag().Attributes["ctype"]);
                                                    }
                                                }
                                                break;
                                            }
                                        }

                                        // For ept and ph, TagHandler reads the tag and supplies
                                        // its content. For bpt and it, the element's text is read
                                        // directly with ReadString.
                                        string emptyFormatId = null;
                                        if (elementName == "ept")
                                        {
                                            emptyFormatId = tagHandler.HandleEptTag(xliff);
                                        }
                                        if (elementName == "ph")
                                        {
                                            tagHandler.HandlePhTag(xliff);
                                        }
                                        string tagContent;
                                        if (emptyFormatId != null)
                                        {
                                            tagContent = tagHandler.ActualTag.Content;
                                        }
                                        else
                                        {
                                            if (elementName == "ept" || elementName == "ph")
                                            {
                                                tagContent = tagHandler.ActualTag.Content;
                                            }
                                            else
                                            {
                                                tagContent = xliff.ReadString();
                                            }
                                        }
                                        // Content of "{}" yields no inline tag. If it came from an
                                        // ept for which TagHandler returned a format id, that
                                        // format is switched off here, ending a span opened by a
                                        // formatting bpt.
                                        if (tagContent.Trim() == "{}")
                                        {
                                            if (emptyFormatId != null)
                                            {
                                                fmtHandler.ReSetFormat(emptyFormatId);
                                            }
                                            break;
                                        }
                                        var tagParser = new XliffITagParser();
                                        // The positions recorded at the start of the tag let the
                                        // error report both where the tag began and where the
                                        // reader now is.
                                        InlineTag inlineTag = tagParser.ResolveInline(tagContent);
                                        if (inlineTag == null)
                                        {
                                            throw new Exception($"Inline tag could not be parsed. The error occured somewhere between position {linePosition} in line {lineNumber} and position {xliff.LinePosition} in line {xliff.LineNumber}.");
                                        }
                                        // Attributes that the tag definition marks as translatable
                                        // are flagged before the tag is appended.
                                        inlineTag = UpdateInlineTagAccordingToTagdef(inlineTag, tagdef);
                                        segmentBuilder.AppendInlineTag(inlineTag, fmtHandler.bold, fmtHandler.italic, fmtHandler.underline, fmtHandler.sup, fmtHandler.sub, tcInfo);
                                        break;
                                    }
                                case "mrk":
                                    {
                                        string mtypeValue;
                                        if (xliff.MoveToAttribute("mtype"))
                                        {
                                            mtypeValue = xliff.Value;
                                        }
                                        else
                                        {
                                            mtypeValue = "";
                                        }
                                        // A missing mtype is treated as an empty string, so such
                                        // an mrk is still pushed and popped but has no other
                                        // effect.
                                        string text = mtypeValue;
                                        // Only non-empty mrk elements are pushed, because an empty
                                        // one has no end tag that would pop it.
                                        if (!IsEmptyElement)
                                        {
                                            nestedMrks.Push(text);
                                        }
                                        if (xliff.MoveToAttribute("mtype"))
                                        {
                                            // Range markers are read only when the caller passed a
                                            // list. A marker without mq:type or mq:ownerid is
                                            // ignored. new Guid throws FormatException on a
                                            // malformed owner id.
                                            if (text == "x-mq-range" && ranges != null)
                                            {
                                                if (!xliff.MoveToAttribute("mq:type"))
                                                {
                                                    break;
                                                }
                                                bool isStart = xliff.Value == "start";
                                                if (!xliff.MoveToAttribute("mq:ownerid"))
                                                {
                                                    break;
                                                }
                                                var ownerID = new Guid(xliff.Value);
                                                if (isStart)
                                                {
                                                    SegmentRangeBuilder segmentRangeBuilder = new SegmentRangeBuilder();
                                                    segmentRangeBuilder.OwnerID = ownerID;
                                                    // The start is the current built length. For
                                                    // example, after "ab" the start is 2; after "cde"
                                                    // the end marker gives length 5 - 2 = 3.
                                                    segmentRangeBuilder.Start = (CharIndex)segmentBuilder.Length;
                                                    segmentRanges.Add(segmentRangeBuilder);
                                                }
                                                else
                                                {
                                                    // FirstOrDefault matches the first builder with this
                                                    // owner. If an owner id occurs twice, a second end
                                                    // marker again updates the first range, and the
                                                    // second range keeps length zero. An end marker
                                                    // without a start changes nothing.
                                                    SegmentRangeBuilder openRange = segmentRanges.FirstOrDefault((SegmentRangeBuilder p) => p.OwnerID == ownerID);
                                                    if (openRange != null)
                                                    {
                                                        openRange.Length = segmentBuilder.Length - openRange.Start.Value;
                                                    }
                                                }
                                                xliff.MoveToElement();
                                                break;
                                            }
                                            // Only a non-empty change-tracking mrk opens a tracked
                                            // span, since only that kind gets a closing tag that
                                            // ends it.
                                            if (text.Equals("x-mq-tc") && !IsEmptyElement)
                                            {
                                                XliffImportPolicyBase.HandleChangeTrackedData(xliff, delimiterName, transUnitId, out tcInfo, ref outerTcInfo, ref nestedTcInfo);
                                            }
                                        }
                                        break;
                                    }
                            }
                        }
                        break;

                    case XmlNodeType.EndElement:
                        // Any end tag other than mrk ends up in the exception below. Each branch
                        // above must therefore leave the reader on or inside its element's end,
                        // never before an unconsumed end tag.
                        if (xliff.Name == "mrk")
                        {
                            string closedMtype = nestedMrks.Pop();
                            // The innermost open level is closed first. For an insertion holding a
                            // deletion: opening ins sets outer; opening del sets nested and a
                            // combined tcInfo; closing del clears nested and tcInfo goes back to
                            // ins; closing ins leaves tcInfo null.
                            if (closedMtype.Equals("x-mq-tc"))
                            {
                                if (nestedTcInfo != null)
                                {
                                    nestedTcInfo = null;
                                }
                                else
                                {
                                    if (outerTcInfo != null)
                                    {
                                        outerTcInfo = null;
                                    }
                                }
                                tcInfo = outerTcInfo;
                            }
                        }
                        else
                        {
                            throw new ApplicationException("Something went wrong with this file.");
                        }
                        break;

                    case XmlNodeType.Whitespace:
                    case XmlNodeType.SignificantWhitespace:
                    case XmlNodeType.Text:
                        {
                            string text = xliff.Value;
                            // Tabs, carriage returns and line feeds are removed from all text and
                            // whitespace nodes, so layout whitespace in the file never reaches the
                            // segment. For example, "a\r\n\tb" becomes "ab".
                            if (text.Contains("\t") || text.Contains("\r") || text.Contains("\n"))
                            {
                                text = text.Replace("\t", "");
                                text = text.Replace("\r", "");
                                text = text.Replace("\n", "");
                            }
                            segmentBuilder.AppendString(text, fmtHandler.bold, fmtHandler.italic, fmtHandler.underline, fmtHandler.sup, fmtHandler.sub, tcInfo);
                        }
                        break;

                    default:
                        throw new ApplicationException("Something went wrong with this file.");
                }

                // The only general advance. Every branch relies on it to move past the node it
                // left the reader on.
                xliff.Read();
            }

            Segment segment = segmentBuilder.ToSegment();
            if (ranges != null)
            {
                // Ranges are bound to the segment as built, before the mq:ch post-processing
                // below. Each of those steps keeps one position per tag or character, so offsets
                // stay the same.
                ranges.AddRange(SegmentRangeBuilder.GetSegmentListFromBuilderList(segmentRanges, segment));
            }

            segmentWithLog.TagParseLog = tagHandler.GetCompletedTagParseLog();
            // Space-to-tab rewriting of mq:ch tags happens only if TagHandler logged SDL Studio
            // related warnings, and it must run before the conversion below, which may turn those
            // tags into characters.
            segment = ((segmentWithLog.TagParseLog.SDLStudioRelatedWarnings.Count > 0) ? XliffImportPolicyBase.rebuildSegmentReplacingSpaceMqchWithTab(segment) : segment);
            segmentWithLog.Segment = XliffImportPolicyBase.ChangeMqCh2Characters(segment);
            // The inline-tag limit is checked after mq:ch tags are turned into characters, so
            // those converted tags do not count as inline tags.
            if (!itagsAllowd && segmentWithLog.Segment.NumberOfInlineTags > 0)
            {
                throw new Exception("Inline tag not allowed in this context.");
            }
            return segmentWithLog;
        }


        /// <summary>
        /// Turns each mq:ch inline tag marked invalidxmlchar="true" back into a plain character.
        /// Every other tag and character is copied with its formatting flags and change-tracking
        /// info. A segment with no inline tags is returned unchanged, without rebuilding.
        /// </summary>
        internal static Segment ChangeMqCh2Characters(Segment segment)
        {
            if (segment.NumberOfInlineTags == 0)
            {
                return segment;
            }
            SegmentText text = segment.Text;
            SegmentBuilder segmentBuilder = new SegmentBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                CharIndex atPos = new CharIndex(i);
                FormattedChar formattedChar = text[atPos];
                if (formattedChar.IsInlineTag)
                {
                    InlineTag inlineTagAtPos = segment.GetInlineTagAtPos(atPos);
                    if (inlineTagAtPos.Name == "mq:ch" && inlineTagAtPos.Attributes.Contains(new AttrValPair("invalidxmlchar", "true", false)))
                    {
                        // The val attribute must exist and, after its first character, be a
                        // decimal number; otherwise First or int.Parse throws. For example, a val
                        // of "#65" gives 65, the character 'A'.
                        int val = int.Parse(inlineTagAtPos.Attributes.First((AttrValPair x) => x.Name == "val").ValueString.Substring(1));
                        segmentBuilder.AppendFormattedChar(new FormattedChar((char)val, formattedChar.Flags), segment.GetChangeTrackInfoAtPosition(atPos));
                    }
                    else
                    {
                        segmentBuilder.AppendInlineTag(inlineTagAtPos, formattedChar.Flags, segment.GetChangeTrackInfoAtPosition(atPos));
                    }
                }
                else
                {
                    segmentBuilder.AppendFormattedChar(formattedChar, segment.GetChangeTrackInfoAtPosition(atPos));
                }
            }
            return segmentBuilder.ToSegment();
        }

        /// <summary>
        /// Rebuilds the segment, copying every character and every inline tag with its
        /// change-tracking info. In mq:ch tags, a val of a single space is replaced with a tab;
        /// every other attribute is copied unchanged. Tags are recreated as new InlineTag objects
        /// even when nothing changes.
        /// </summary>
        static Segment rebuildSegmentReplacingSpaceMqchWithTab(Segment rawSegment)
        {
            SegmentBuilder segmentBuilder = new SegmentBuilder();

            for (int i = 0; i < rawSegment.Text.Length; i++)
            {
                CharIndex atPos = new CharIndex(i);
                FormattedChar formattedChar = rawSegment.Text[atPos];
                if (formattedChar.IsInlineTag)
                {
                    InlineTag inlineTagAtPos = rawSegment.GetInlineTagAtPos(atPos);
                    var list = new List<AttrValPair>();
                    foreach (AttrValPair attrValPair in inlineTagAtPos.Attributes)
                    {
                        if (inlineTagAtPos.Name == "mq:ch" && attrValPair.Name == "val" && attrValPair.ValueString == " ")
                        {
                            // Keeps the attribute's name and self-contained-translatable flag and
                            // replaces only the value.
                            list.Add(new AttrValPair(attrValPair.Name, "\t", attrValPair.IsSelfContainedTranslatable));
                        }
                        else
                        {
                            list.Add(attrValPair);
                        }
                    }
                    segmentBuilder.AppendInlineTag(new InlineTag(inlineTagAtPos.TagType, inlineTagAtPos.Name, list.ToArray()), rawSegment.GetChangeTrackInfoAtPosition(atPos));
                }
                else
                {
                    segmentBuilder.AppendFormattedChar(formattedChar, rawSegment.GetChangeTrackInfoAtPosition(atPos));
                }
            }
            return segmentBuilder.ToSegment();
        }

        /// <summary>
        /// Opens a change-tracked span for an x-mq-tc mrk and always assigns tcInfo. Errors are
        /// prefixed with the trans-unit id when it is not empty. tagName is the caller's delimiter,
        /// so tracked changes inside startingws or endingws are rejected. Requires mq:tctype ("del"
        /// or "ins"), mq:tcuser and a parseable mq:tctime.
        /// </summary>
        static void HandleChangeTrackedData(XmlTextReader xliff, string tagName, string transUnitId, out SegmentBuilder.ChangeTrackInfo tcInfo, ref SegmentBuilder.ChangeTrackInfo outerTcInfo, ref SegmentBuilder.ChangeTrackInfo nestedTcInfo)
        {
            string errorMessageBeginning = (transUnitId == "") ? "" : "Error in trans-unit \"" + transUnitId + "\". ";
            if (tagName.Equals("startingws") || tagName.Equals("endingws"))
            {
                throw new Exception(errorMessageBeginning + "Change tracked information is not allowed in startingws and endingws.");
            }
            if (!xliff.MoveToAttribute("mq:tctype"))
            {
                throw new Exception(errorMessageBeginning + "Change tracked type must be specified.");
            }
            if (!xliff.Value.Equals("del") && !xliff.Value.Equals("ins"))
            {
                throw new Exception(errorMessageBeginning + "Change tracked type must be \"del\" or \"ins\".");
            }
            bool isDeletion = xliff.Value.Equals("del");
            // Only one nesting is allowed: a deletion inside an insertion. For example, ins then
            // del is accepted; del then anything, ins then ins, or a third level throws.
            if (nestedTcInfo != null || (outerTcInfo != null && (outerTcInfo.IsDeletion || !isDeletion)))
            {
                throw new Exception(errorMessageBeginning + "No change tracked nesting is allowed except deletion in insertion.");
            }
            if (!xliff.MoveToAttribute("mq:tcuser"))
            {
                throw new Exception(errorMessageBeginning + "Change tracked part must have a user.");
            }
            string user = xliff.Value;
            if (!xliff.MoveToAttribute("mq:tctime"))
            {
                throw new Exception(errorMessageBeginning + "Change tracked part must have a time.");
            }
            DateTime time;
            // DateTime.TryParse uses the current culture, so a time that parses on one machine may
            // fail on another.
            if (!DateTime.TryParse(xliff.Value, out time))
            {
                throw new Exception(errorMessageBeginning + "Change tracked part time cannot be parsed.");
            }
            TimeStamp timeStamp = new TimeStamp(time);
            // A first level becomes the outer span. A second level is kept as nested, and the
            // applied info combines outer and nested.
            if (outerTcInfo == null)
            {
                outerTcInfo = new SegmentBuilder.ChangeTrackInfo(user, timeStamp, isDeletion, null);
                tcInfo = outerTcInfo;
            }
            else
            {
                nestedTcInfo = new SegmentBuilder.ChangeTrackInfo(user, timeStamp, isDeletion, null);
                tcInfo = new SegmentBuilder.ChangeTrackInfo(outerTcInfo, nestedTcInfo);
            }
        }

        /// <summary>
        /// Returns a new inline tag with the same type, name and attribute order. An attribute
        /// already marked separate-row translatable is kept as is. Any other attribute whose
        /// definition in tagdef is marked translatable is recreated with its third constructor flag
        /// set to true. Attributes of undefined tags are left unchanged.
        /// </summary>
        internal static InlineTag UpdateInlineTagAccordingToTagdef(InlineTag parsed, TagDefinition tagdef)
        {
            TagDefinitionElement tag = tagdef.GetTag(parsed.Name);
            List<AttrValPair> list = new List<AttrValPair>();
            foreach (var attrValPair in parsed.Attributes)
            {
                AttrValPair item;
                if (attrValPair.IsSeparateRowTranslatable)
                {
                    item = attrValPair;
                }
                else
                {
                    AttrValPair updatedPair = attrValPair;
                    TagDefinitionAttribute tagDefinitionAttribute = null;
                    if (tag != null)
                    {
                        // Name matching follows the definition's case-insensitivity flag, so with
                        // that flag set "HREF" finds a definition for "href".
                        tagDefinitionAttribute = tag.GetAttribute(attrValPair.Name, tagdef.HandleAttributeNamesCaseInsensitive);
                    }
                    if (tagDefinitionAttribute != null && tagDefinitionAttribute.Translatable)
                    {
                        updatedPair = new AttrValPair(attrValPair.Name, attrValPair.ValueString, true);
                    }
                    item = updatedPair;
                }
                list.Add(item);
            }
            return new InlineTag(parsed.TagType, parsed.Name, list.ToArray());
        }


        /// <summary>
        /// Advances past whitespace nodes only; stops on the first other node or at end of file.
        /// </summary>
        public static void ReadWhiteSpace(XmlTextReader xliff)
        {
            while (!xliff.EOF && (xliff.NodeType == XmlNodeType.Whitespace || xliff.NodeType == XmlNodeType.SignificantWhitespace))
            {
                xliff.Read();
            }
        }

        /// <summary>
        /// Decodes the current element's base64 content into a temporary file, in chunks of up to
        /// 32769 bytes, then extracts that file as a zip into targetDir. The temporary file is tied
        /// to the using scope.
        /// </summary>
        protected static void ExtractDirectoryFromBase64(XmlTextReader xliff, string targetDir)
        {
            string tempFile;
            using (TempPathHelper.GetTempFileForScope(out tempFile, null, null))
            {
                byte[] buffer = new byte[32769];
                bool hasData = false;
                using (BinaryWriter binaryWriter = new BinaryWriter(Bridarix.Utils.Utils.BridarixUtilsFileSystem.Default.File.OpenWrite(tempFile)))
                {
                    int bytesRead;
                    while ((bytesRead = xliff.ReadBase64(buffer, 0, buffer.Length)) > 0)
                    {
                        hasData = true;
                        binaryWriter.Write(buffer, 0, bytesRead);
                    }
                }
                // With no decoded bytes nothing is extracted, so targetDir is left as it was.
                if (!hasData)
                {
                    return;
                }
                ZipIOHelper.ExtractFile(tempFile, targetDir);
            }
        }

        /// <summary>
        /// Removes cached previews: for every .repl file in the folder tree that has a same-named
        /// .html next to it, both files are deleted. For example, a/page.repl and a/page.html are
        /// both removed; a .repl without an .html is kept. A null or missing folder does nothing.
        /// </summary>
        protected static void InvalidatePreviewCaches(string previewDirectory)
        {
            if (previewDirectory == null || !Directory.Exists(previewDirectory))
            {
                return;
            }
            DirectoryInfo directoryInfo = new DirectoryInfo(previewDirectory);
            foreach (FileInfo fileInfo in directoryInfo.GetFiles("*.repl", SearchOption.AllDirectories))
            {
                string htmlFile = Path.ChangeExtension(fileInfo.FullName, "html");
                if (File.Exists(htmlFile))
                {
                    IOHelper.DeleteFileRetry(htmlFile);
                    IOHelper.DeleteFileRetry(fileInfo.FullName);
                }
            }
        }


        /// <summary>
        /// Reads header sections in a fixed order: keywords, then optional description,
        /// tagdefinition, isstructural and externalpreviewinfo. Each skip loop stops at the next
        /// expected section or at a header node, so a missing section is passed over, but a section
        /// out of order is missed. Absent sections leave description "", tagdef null, isStructural
        /// false and externalPreviewInfo null.
        /// </summary>
        protected void ReadReferenceDocumentHeader(XmlTextReader xliff, ref TagDefinition tagdef, ref List<string> keyWords, ref bool isStructural, ref ExternalPreviewInfo externalPreviewInfo, ref string description)
        {
            if (xliff.LocalName != "header")
            {
                throw new Exception("This should be a header element.");
            }
            // The header must contain a keywords element; the reader scans forward to it.
            while (xliff.LocalName != "keywords")
            {
                xliff.Read();
            }
            if (!xliff.IsEmptyElement)
            {
                xliff.ReadStartElement();
                // Each text node before the closing keywords tag is added as one keyword, so
                // keyWords must be a non-null list.
                while (xliff.LocalName != "keywords")
                {
                    if (xliff.NodeType == XmlNodeType.Text)
                    {
                        keyWords.Add(xliff.Value);
                    }
                    xliff.Read();
                }
            }
            while (xliff.LocalName != "header" && xliff.LocalName != "description" && xliff.LocalName != "tagdefinition" && xliff.LocalName != "isstructural" && xliff.LocalName != "externalpreviewinfo")
            {
                xliff.Read();
            }
            description = "";
            if (xliff.LocalName == "description")
            {
                description = xliff.ReadElementContentAsString();
            }
            while (xliff.LocalName != "header" && xliff.LocalName != "tagdefinition" && xliff.LocalName != "isstructural" && xliff.LocalName != "externalpreviewinfo")
            {
                xliff.Read();
            }
            tagdef = null;
            if (xliff.LocalName == "tagdefinition")
            {
                tagdef = XliffImportPolicyBase.ReadTagDefinition(xliff);
            }
            while (xliff.LocalName != "header" && xliff.LocalName != "isstructural" && xliff.LocalName != "externalpreviewinfo")
            {
                xliff.Read();
            }
            isStructural = false;
            if (xliff.LocalName == "isstructural")
            {
                // Only the element's first attribute is examined, and it is used only if its name
                // is also isstructural.
                xliff.MoveToNextAttribute();
                if (xliff.LocalName == "isstructural")
                {
                    isStructural = Convert.ToBoolean(xliff.Value);
                }
            }
            while (xliff.LocalName != "header" && xliff.LocalName != "externalpreviewinfo")
            {
                xliff.Read();
            }
            externalPreviewInfo = null;
            // An empty externalpreviewinfo element leaves the value null.
            if (xliff.LocalName == "externalpreviewinfo" && !xliff.IsEmptyElement)
            {
                externalPreviewInfo = readExternalPreviewInfo(xliff);
            }
        }

        /// <summary>
        /// Reads document data and then the ids-by-labels map from an externalpreviewinfo element
        /// in this policy's namespace. Either part is null when it is missing or empty, and
        /// document data must come before the ids map to be found.
        /// </summary>
        ExternalPreviewInfo readExternalPreviewInfo(XmlTextReader xliff)
        {
            ExternalPreviewInfo result = null;
            if (xliff.LocalName != "externalpreviewinfo")
            {
                throw new Exception("External preview info tag not found.");
            }
            // Moves to the externalpreviewinfo element in the policy's namespace. If the current
            // element already matches, the reader does not move.
            while (!xliff.EOF && xliff.LocalName != "header" && (xliff.LocalName != "externalpreviewinfo" || xliff.NamespaceURI != this.NamespaceURI))
            {
                xliff.Read();
            }
            result = new ExternalPreviewInfo(null, null);
            // Stops on previewdocumentdata in the namespace, on any previewidsbylabels, or on the
            // closing externalpreviewinfo tag. In the last two cases the document-data reader
            // returns null.
            while (!xliff.EOF && ((xliff.LocalName != "externalpreviewinfo" || xliff.NodeType != XmlNodeType.EndElement) && xliff.LocalName != "previewidsbylabels" && (xliff.LocalName != "previewdocumentdata" || xliff.NamespaceURI != this.NamespaceURI)))
            {
                xliff.Read();
            }
            result.DocumentData = this.ReadPreviewDocumentData(xliff);
            // Stops on previewidsbylabels in the namespace or on the closing externalpreviewinfo
            // tag. In the latter case the ids reader returns null.
            while (!xliff.EOF && ((xliff.LocalName != "externalpreviewinfo" || xliff.NodeType != XmlNodeType.EndElement) && (xliff.LocalName != "previewidsbylabels" || xliff.NamespaceURI != this.NamespaceURI)))
            {
                xliff.Read();
            }
            result.PreviewIdsByStructuralLabels = this.ReadPreviewIdsByLabels(xliff);

            return result;
        }

        /// <summary>
        /// Returns null unless the reader is on a non-empty previewdocumentdata element. Otherwise
        /// it collects each previewdocumentdataitem in the namespace into a dictionary. A repeated
        /// key makes Dictionary.Add throw ArgumentException.
        /// </summary>
        protected Dictionary<string, string> ReadPreviewDocumentData(XmlTextReader xliff)
        {
            if (xliff.LocalName != "previewdocumentdata" || xliff.IsEmptyElement)
            {
                return null;
            }
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            while (!xliff.EOF && xliff.LocalName != "externalpreviewinfo" && xliff.LocalName != "previewidsbylabels" && (xliff.LocalName != "previewdocumentdataitem" || xliff.NamespaceURI != this.NamespaceURI))
            {
                xliff.Read();
            }
            // Continues while the reader is on an item start tag. After each item, the inner scan
            // moves to the next item or to the previewdocumentdata end, which ends the loop.
            while (xliff.LocalName == "previewdocumentdataitem" && xliff.NodeType == XmlNodeType.Element)
            {
                KeyValuePair<string, string> keyValuePair = this.readPreviewDocumentDataItem(xliff);
                dictionary.Add(keyValuePair.Key, keyValuePair.Value);
                xliff.Read();
                while (!xliff.EOF && xliff.LocalName != "previewdocumentdata" && (xliff.LocalName != "previewdocumentdataitem" || xliff.NodeType != XmlNodeType.Element || xliff.NamespaceURI != this.NamespaceURI))
                {
                    xliff.Read();
                }
            }

            return dictionary;
        }

        /// <summary>
        /// Reads the key and value attributes of one item. Both are required. The reader is
        /// returned to the element so the caller's Read moves past it.
        /// </summary>
        KeyValuePair<string, string> readPreviewDocumentDataItem(XmlTextReader xliff)
        {
            string value = null;
            if (xliff.LocalName != "previewdocumentdataitem")
            {
                throw new Exception("External preview info tag not found.");
            }
            while (!xliff.EOF && xliff.LocalName != "externalpreviewinfo" && xliff.LocalName != "previewidsbylabels" && (xliff.LocalName != "previewdocumentdataitem" || xliff.NamespaceURI != this.NamespaceURI))
            {
                xliff.Read();
            }
            if (!xliff.MoveToAttribute("mq:previewdocumentdataitemkey"))
            {
                throw new Exception("Preview documentdata item key attribute not found.");
            }
            // On an attribute node, ReadContentAsString returns that attribute's value.
            string key = xliff.ReadContentAsString();
            if (!xliff.MoveToAttribute("mq:previewdocumentdataitemvalue"))
            {
                throw new Exception("Preview documentdata item value attribute not found.");
            }
            value = xliff.ReadContentAsString();
            xliff.MoveToElement();

            return new KeyValuePair<string, string>(key, value);
        }

        /// <summary>
        /// Returns null unless the reader is on a non-empty previewidsbylabels element. Otherwise
        /// it maps each previewidbylabel in the namespace from its integer label to its preview id.
        /// Repeated labels throw.
        /// </summary>
        protected Dictionary<int, string> ReadPreviewIdsByLabels(XmlTextReader xliff)
        {
            if (xliff.LocalName != "previewidsbylabels" || xliff.IsEmptyElement)
            {
                return null;
            }
            Dictionary<int, string> dictionary = new Dictionary<int, string>();
            while (!xliff.EOF && xliff.LocalName != "externalpreviewinfo" && (xliff.LocalName != "previewidbylabel" || xliff.NamespaceURI != this.NamespaceURI))
            {
                xliff.Read();
            }
            // Same loop pattern as the document-data reader: runs while on an item start tag and
            // stops at the previewidsbylabels end.
            while (xliff.LocalName == "previewidbylabel" && xliff.NodeType == XmlNodeType.Element)
            {
                KeyValuePair<int, string> keyValuePair = this.readPreviewIdByLabel(xliff);
                dictionary.Add(keyValuePair.Key, keyValuePair.Value);
                xliff.Read();
                while (!xliff.EOF && xliff.LocalName != "previewidsbylabels" && (xliff.LocalName != "previewidbylabel" || xliff.NodeType != XmlNodeType.Element || xliff.NamespaceURI != this.NamespaceURI))
                {
                    xliff.Read();
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Reads one label/id pair. Both attributes are required, and the label must be an integer
        /// or ReadContentAsInt throws. The reader is left on the element.
        /// </summary>
        KeyValuePair<int, string> readPreviewIdByLabel(XmlTextReader xliff)
        {
            string value = null;
            if (xliff.LocalName != "previewidbylabel")
            {
                throw new Exception("Preview id by label tag not found.");
            }
            while (!xliff.EOF && xliff.LocalName != "externalpreviewinfo" && (xliff.LocalName != "previewidbylabel" || xliff.NamespaceURI != this.NamespaceURI))
            {
                xliff.Read();
            }
            if (!xliff.MoveToAttribute("mq:label"))
            {
                throw new Exception("Preview label attribute found.");
            }
            int key = xliff.ReadContentAsInt();
            if (!xliff.MoveToAttribute("mq:previewid"))
            {
                throw new Exception("Preview id attribute not found.");
            }
            value = xliff.ReadContentAsString();
            xliff.MoveToElement();

            return new KeyValuePair<int, string>(key, value);
        }
    }
}
