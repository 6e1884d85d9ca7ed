using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Common;
using RentaZo.Common.Resources;
using System.Linq;
using System.IO;

namespace RentaZo.DocConverters.XLIFF
{
    /// <summary>
    /// Represents the content of a trans-unit element
    /// </summary>
    internal class TransUnit
    {


        private string id;

        private TransUnitPart source;
        private TransUnitPart segsource;
        private TransUnitPart target;
        private List<XLIFFElement> rest1; // note, context
        private List<XLIFFElement> rest2; // note, context
        private List<XLIFFElement> rest3; // note, context
        private List<XLIFFElement> rest4; // note, context
        private StringBuilder comment;
        private string context;
        private string rigiContext;
        private List<object> readOrder;
        private int depthRelativeToTransUnit = 0;



        /// <summary>
        /// This TU came from an XLIFF which was already RentaZo-exported-to-XLIFF-and-XLIFF-enriched-now-
        /// reimported-back-into-RentaZo format.
        /// </summary>
        internal bool NoteOriginallyPresentInTransUnit = false;

        /// <summary>
        /// This is currently only used for the export of notes to specific locations,
        /// so e.g. it may become necessary to change this into UnitedRest1234 + TargetPart + SegSourcePart + SourcePart,
        /// or something similar.
        /// </summary>
        internal List<XLIFFElement> UnitedRest
        {
            get
            {
                List<XLIFFElement> ret = new List<XLIFFElement>();
                if (rest1 != null)
                    ret.AddRange(rest1);
                if (rest2 != null)
                    ret.AddRange(rest2);
                if (rest3 != null)
                    ret.AddRange(rest3);
                if (rest4 != null)
                    ret.AddRange(rest4);
                return ret;
            }
        }

        internal MinRequiredVersion MinRequiredVersion = MinRequiredVersion.NotSpecified;



        /// <summary>
        /// Read a trans-unit from an xml reader
        /// The last thing in the xml reader should be the 'trans-unit' start tag.
        /// </summary>
        public TransUnit(XmlSpaceStack spaceStack, ContextOptions co, XLIFFConverter.XLIFFFlavors xliffFlavor)
        {

            source = null;
            target = null;
            segsource = null;
            rest1 = null;
            rest2 = null;
            rest3 = null;
            rest4 = null;

            readOrder = new List<object>();
            this.comment = new StringBuilder();
            context = null;

            switch (xliffFlavor)
            {
                case XLIFFConverter.XLIFFFlavors.Vanilla: // this is the case till Mozilla
                    if (XLIFFConverter.MoveToProcessinSpecificAttribute(spaceStack.XmlReader, "id"))
                    {
                        this.id = spaceStack.XmlReader.Value;
                    }

                    switch (co)
                    {


                        case ContextOptions.ResnameAsContext:
                            if (XLIFFConverter.MoveToProcessinSpecificAttribute(spaceStack.XmlReader, "resname"))
                            {
                                context = spaceStack.XmlReader.Value;
                            }
                            break;
                        case ContextOptions.IdAsContext:
                            if (XLIFFConverter.MoveToProcessinSpecificAttribute(spaceStack.XmlReader, "id"))
                            {
                                context = spaceStack.XmlReader.Value;
                            }
                            break;
                        case ContextOptions.NoContext:
                            break;
                        default:
                            throw new ArgumentOutOfRangeException("co");
                    }
                    break;
                case XLIFFConverter.XLIFFFlavors.WorldServer:
                case XLIFFConverter.XLIFFFlavors.SdlXliff:
                    context = null;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // the current position of the xmlreader is 'trans-unit'
            spaceStack.Read();

            // Rest elements read before the first source, target or seg-source go into rest1. Each
            // structural element read afterwards opens a new rest list, so a unit that needs more
            // than three structural elements exceeds the four lists and throws.
            List<XLIFFElement> actrest = SelectNewActRestList();

            // until the closing 'trans-unit' is reached.
            while (!spaceStack.XmlReader.EOF &&
                  !(XLIFFConverter.GetProcessingSpecificName(spaceStack.XmlReader) == "trans-unit" &&
                     spaceStack.XmlReader.NodeType == XmlNodeType.EndElement))
            {

                // The reader position is stored so that a pass that consumes nothing can be
                // detected. Without this check, an element that neither loop accepts would make
                // the outer loop spin forever.
                int currlinenbr = spaceStack.XmlReader.LineNumber;
                int currlinepos = spaceStack.XmlReader.LinePosition;

                // Non-structural nodes are collected into the current rest list until a top-level
                // source, target or seg-source appears, or the closing trans-unit is reached.
                while (
                    !IsStructuralTUElement(XLIFFConverter.GetProcessingSpecificName(spaceStack.XmlReader)) &&
                    XLIFFConverter.GetProcessingSpecificName(spaceStack.XmlReader) != "trans-unit")
                {
                    ReadRest(spaceStack, actrest);
                }

                // The rest list is added to readOrder even when it is empty. The writers rely on
                // rest lists and structural parts alternating in document order.
                if (actrest != null)
                    readOrder.Add(actrest);

                // Each structural element is followed by a fresh rest list. This keeps notes and
                // context separated by where they sat relative to source, seg-source and target.
                while (IsStructuralTUElement(XLIFFConverter.GetProcessingSpecificName(spaceStack.XmlReader)) &&
                     XLIFFConverter.GetProcessingSpecificName(spaceStack.XmlReader) != "trans-unit")
                {

                    readOrder.Add(ReadStructuralElement(spaceStack));
                    actrest = SelectNewActRestList();
                }
                // This throws only when neither loop moved the reader during the whole pass.
                if (currlinenbr == spaceStack.XmlReader.LineNumber && currlinepos == spaceStack.XmlReader.LinePosition)
                {
                    throw new Exception(RentaZoResourceManager.Instance.GetString("Xliff.ReadingCycleStuck"));
                }
            }


            // An empty target is created when the unit has none. It is inserted into readOrder
            // right after seg-source, or after source when there is no seg-source. If neither was
            // read, the target is never added to readOrder, so the writers never emit it.
            if (target == null)
            {
                target = TransUnitPart.CreateEmptyTargetPart();
                TransUnitPart srcPart = null;
                srcPart = (segsource != null) ? segsource : source;

                for (int i = 0; i < readOrder.Count; i++)
                {
                    if (readOrder[i] == srcPart)
                    {
                        readOrder.Insert(i + 1, target);
                        break;
                    }
                }
            }
            else if (xliffFlavor == XLIFFConverter.XLIFFFlavors.SdlXliff)
            {
                // if target contains any deleted or added segments then delete them (SDL XLIFF specific).
                Stack<XLIFFTag> mrkDelAddStack = new Stack<XLIFFTag>();
                var newTargetParts = new List<XLIFFElement>();
                string mrkDelAddType = null;
                foreach (XLIFFElement xlfe in target.Parts)
                {
                    // Outside a tracked region, only an opening mrk whose mtype is x-sdl-added or
                    // x-sdl-deleted starts a region. Every other element is kept as it is.
                    if (mrkDelAddStack.Count == 0)
                    {
                        if (xlfe is XLIFFTag
                            && (xlfe as XLIFFTag).Name == "mrk"
                            && (xlfe as XLIFFTag).Type == ExITagType.Open
                            && ((xlfe as XLIFFTag).GetAttributeValue("mtype") == "x-sdl-added"
                                || (xlfe as XLIFFTag).GetAttributeValue("mtype") == "x-sdl-deleted"))
                        {
                            mrkDelAddType = (xlfe as XLIFFTag).GetAttributeValue("mtype");
                            mrkDelAddStack.Push(xlfe as XLIFFTag);

                            // SDL add/del tag should not be copied to the output:
                            continue;
                        }
                    }
                    else
                    {
                        if (xlfe is XLIFFTag)
                        {
                            XLIFFTag tag = xlfe as XLIFFTag;
                            if (tag.Name == "mrk" && tag.Type == ExITagType.Close)
                                mrkDelAddStack.Pop();
                            else if (tag.Name == "mrk" && tag.Type == ExITagType.Open)
                                mrkDelAddStack.Push(tag);
                        }

                        // Once the region's own close tag empties the stack, the type is reset, so
                        // that close tag is dropped through the null check below. Inside an added
                        // region everything is kept except the wrapper tags. Inside a deleted
                        // region the content is dropped too.
                        if (mrkDelAddStack.Count == 0)
                            mrkDelAddType = null;
                        // the closing SDL add/del tag and the deleted content should not be copied to the output
                        if (mrkDelAddType == null || mrkDelAddType == "x-sdl-deleted")
                            continue;
                    }

                    newTargetParts.Add(xlfe);
                }
                // The list is rebuilt and then swapped in, rather than changed inside the foreach,
                // because changing target.Parts while enumerating it would throw.
                target.Parts.Clear();
                target.Parts.AddRange(newTargetParts);
            }

            BuildComment();
        }


        // BuildComment builds the comment based on the action rests rest1,..., rest4.
        void BuildComment()
        {
            // Notes are joined in rest-list order, which follows document order.
            BuildComment(rest1);
            BuildComment(rest2);
            BuildComment(rest3);
            BuildComment(rest4);

        }

        /// <summary>
        /// Text is taken only while inside a note, or inside a context whose context-type is
        /// x-rigi. Text inside nested tags within a note is appended as well.
        /// </summary>
        void BuildComment(List<XLIFFElement> rest)
        {
            if (rest == null)
                return;

            bool doAppend = false;
            bool doAppendSdlContext = false;

            foreach (XLIFFElement xe in rest)
            {
                if (doAppend && xe is XLIFFText)
                    this.comment.Append((xe as XLIFFText).Value);

                if (doAppendSdlContext && xe is XLIFFText)
                    rigiContext = (xe as XLIFFText).Value;

                if (xe is XLIFFTag)
                {
                    XLIFFTag xt = xe as XLIFFTag;
                    if (xt.Type == ExITagType.Open && xt.LocalName == "note")
                    {
                        // Notes after the first are separated by CRLF. The comment has no leading
                        // separator.
                        if (this.comment.Length > 0)
                            this.comment.Append("\r\n");
                        doAppend = true;
                    }

                    if (xt.Type == ExITagType.Open && xt.LocalName == "context" && xt.HasAttribute("context-type"))
                    {
                        doAppendSdlContext = xt.GetAttributeValue("context-type") == "x-rigi";
                    }

                    if (xt.Type == ExITagType.Close && xt.LocalName == "note")
                        doAppend = false;

                    if (xt.Type == ExITagType.Close && xt.LocalName == "context")
                        doAppendSdlContext = false;

                }
            }
        }

        public string Comment
        {
            get { return this.comment.ToString(); }
        }

        public string Context
        {
            get
            {
                return this.context;
            }
        }

        public string RigiContext
        {
            get
            {
                return rigiContext;
            }
        }

        /// <summary>
        /// Selects the current list of "rest" elements that have been read so far.
        /// This means it takes the last created rest group.
        /// </summary>
        /// <returns>The list-object of action rest-elements, that have been read so far</returns>
        List<XLIFFElement> SelectNewActRestList()
        {
            // This returns the first list that is still null, filling rest1 to rest4 in order. It
            // throws on a fifth request.
            if (rest1 == null)
            {
                rest1 = new List<XLIFFElement>();
                return rest1;
            }
            if (rest2 == null)
            {
                rest2 = new List<XLIFFElement>();
                return rest2;
            }
            if (rest3 == null)
            {
                rest3 = new List<XLIFFElement>();
                return rest3;
            }
            if (rest4 == null)
            {
                rest4 = new List<XLIFFElement>();
                return rest4;
            }
            throw new Exception("More than 4 restlist needed!");
        }

        /// <summary>
        /// Reads the current element from the xmlreader and adds it to the actual action rest list
        /// </summary>
        void ReadRest(XmlSpaceStack spaceStack, List<XLIFFElement> actrest)
        {
            XLIFFElement xe;
            bool mustNotRead = false;

            switch (spaceStack.XmlReader.NodeType)
            {
                case XmlNodeType.Text:
                case XmlNodeType.Whitespace:
                case XmlNodeType.SignificantWhitespace:
                    xe = new XLIFFText(spaceStack.XmlReader.Value, spaceStack.Normalize, false);
                    break;
                case XmlNodeType.CDATA:
                    xe = new XLIFFText(spaceStack.XmlReader.Value, spaceStack.Normalize, true);
                    break;
                case XmlNodeType.Element:
                case XmlNodeType.EndElement:
                    // Depth is counted only for non-structural elements. It lets a source or
                    // target nested inside something like alt-trans be read as plain rest content,
                    // not as this unit's own part. Empty elements produce no end tag, so they do
                    // not change the depth.
                    if (!IsStructuralTUElement(XLIFFConverter.GetProcessingSpecificName(spaceStack.XmlReader)))
                    {
                        if (spaceStack.XmlReader.NodeType == XmlNodeType.Element && !spaceStack.XmlReader.IsEmptyElement)
                            depthRelativeToTransUnit++;
                        if (spaceStack.XmlReader.NodeType == XmlNodeType.EndElement)
                            depthRelativeToTransUnit--;
                    }
                    string nm = XLIFFConverter.GetProcessingSpecificName(spaceStack.XmlReader);
                    // Composite markup reads its whole subtree and leaves the reader after it, so
                    // the extra Read below must be skipped.
                    if (nm == "bpt" || nm == "ept" || nm == "ph" || nm == "it")
                    {
                        xe = new XLIFFCompositeMarkup(spaceStack);
                        mustNotRead = true;
                    }
                    else
                        xe = new XLIFFTag(spaceStack);
                    break;
                case XmlNodeType.ProcessingInstruction:
                    xe = new XLIFFProcessingInstruction(spaceStack);
                    break;
                // Comments inside the unit are dropped and are not written back.
                case XmlNodeType.Comment:
                    xe = null;
                    spaceStack.Read();
                    mustNotRead = true;
                    break;
                default:
                    xe = null;
                    throw new Exception("Unexpected element!");
            }



            if (xe != null)
                actrest.Add(xe);

            if (!mustNotRead)
                spaceStack.Read();
        }

        bool IsStructuralTUElement(string name)
        {
            // Only children at depth 0 count as structural. A target inside alt-trans stays inside
            // the rest list, which GetReferenceTranslations depends on.
            return (name == "source" || name == "target" || name == "seg-source") && depthRelativeToTransUnit == 0;
        }

        TransUnitPart ReadStructuralElement(XmlSpaceStack spaceStack)
        {
            TransUnitPart newpart = null;
            switch (XLIFFConverter.GetProcessingSpecificName(spaceStack.XmlReader))
            {
                case "source":
                    this.source = new TransUnitPart(spaceStack);
                    newpart = this.source;
                    break;
                case "target":
                    this.target = new TransUnitPart(spaceStack);
                    newpart = this.target;
                    break;
                case "seg-source":
                    // A seg-source after the target is rejected. The writers split output at the
                    // target and assume seg-source comes before it.
                    if (this.target != null)
                    {
                        throw new Exception(string.Format(RentaZoResourceManager.Instance.GetString("XLIFFConverter.NotRecommendedOrderOfElements"), id));
                    }
                    this.segsource = new TransUnitPart(spaceStack);
                    newpart = this.segsource;
                    break;
            }

            // TransUnitPart leaves the reader on the part's end tag, or on the empty element
            // itself. This Read moves past it.
            spaceStack.Read();
            return newpart;
        }

        public TransUnitPart Source
        {
            get
            {
                return source;
            }
        }
        public TransUnitPart Target
        {
            get
            {
                return target;
            }
        }
        public TransUnitPart SegSource
        {
            get
            {
                return segsource;
            }
        }

        /// <summary>
        /// Writes the parts BEFORE the target tag to the xmlwriter dest
        /// </summary>
        public void WritePartsBeforeTargetToStream(CloseTagValidatingXmlTextWriter dest)
        {
            // Output stops at the first target. The target itself and everything after it are left
            // to the other writers.
            foreach (object o in readOrder)
            {
                if (o is List<XLIFFElement>)
                    WriteRestXToXml(o as List<XLIFFElement>, dest);
                else if (o is TransUnitPart && (o as TransUnitPart).LocalName != "target")
                    (o as TransUnitPart).WriteToXmlStream(dest);
                else
                    break;
            }
        }

        /// <summary>
        /// Writes the parts AFTER the target tag to the xmlwriter dest
        /// </summary>
        public void WritePartsAfterTargetToStream(CloseTagValidatingXmlTextWriter dest)
        {

            // writeIt turns false once the target is reached. Only elements after it are written.
            bool writeIt = true;
            bool alreadyWrittenNoteLocation = false;

            foreach (object o in readOrder)
            {
                if (o is List<XLIFFElement>)
                {
                    if (!writeIt)
                    {
                        // When the notes were replaced by a mmq-notelocation marker in
                        // RemoveNotes, the marker already sits in the rest list. The list is
                        // written back unchanged.
                        if (NoteOriginallyPresentInTransUnit)
                        {
                            // If I had exported this TU (with notes attached at a specific location) and the user reimported the exported xliff into RentaZo,
                            // then (if he is still using a recent enough server) these special notes must be written back at the exact same place.
                            WriteRestXToXml(o as List<XLIFFElement>, dest);
                        }
                        else
                        {
                            // this TU came from a non-rentazo-exported xliff

                            // don't put it into any alt-trans located tags
                            bool isInAltTrans = false;
                            foreach (XLIFFElement xe in (o as List<XLIFFElement>))
                            {
                                // isInAltTrans follows the most recent alt-trans tag seen in this
                                // list, so nested alt-trans is not tracked.
                                if (xe is XLIFFTag && ((xe as XLIFFTag).LocalName.Equals("alt-trans")))
                                    isInAltTrans = ((xe as XLIFFTag).Type == RentaZo.DocConverterFramework.Sdk.ExITagType.Open);

                                // The marker goes just before the first non-XLIFF tag outside
                                // alt-trans after the target. If there is no such tag, it is
                                // written once at the end instead.
                                if (!alreadyWrittenNoteLocation && !isInAltTrans)
                                {
                                    // require that at least one alt-trans section must be exported before exporting any neither notes nor xliff segment context/metadata.
                                    if (xe is XLIFFTag && !(xe as XLIFFTag).IsXliffElement)
                                    {
                                        // at this point we know that we cannot write out any tags INTO the alt-trans section anymore.
                                        // Instead, let's print the special element that marks where notes were attached (and which is not an original alt-trans section)

                                        WriteNoteLocationToStream(dest);
                                        alreadyWrittenNoteLocation = true;
                                    }
                                }

                                xe.WriteToXmlStream(dest);
                            }
                        }
                    }
                }
                else if (o is TransUnitPart && (o as TransUnitPart).LocalName != "target")
                {
                    if (!writeIt)
                        (o as TransUnitPart).WriteToXmlStream(dest);
                }
                else
                    writeIt = false;
            }

            // This guarantees that a unit whose notes were not removed still gets exactly one
            // note-location marker.
            if (!NoteOriginallyPresentInTransUnit && !alreadyWrittenNoteLocation)
            {
                WriteNoteLocationToStream(dest);
            }
        }

        private void WriteRestXToXml(List<XLIFFElement> restx, CloseTagValidatingXmlTextWriter dest)
        {
            if (restx == null)
                return;
            foreach (XLIFFElement xe in restx)
            {
                xe.WriteToXmlStream(dest);
            }
        }

        /// <summary>
        /// Writes the target to the xmlwriter dest followed by everything that is AFTER the target
        /// </summary>
        internal void WriteTargetAndPartsAfterToStream(CloseTagValidatingXmlTextWriter dest)
        {
            bool writeIt = true;

            foreach (object o in readOrder)
            {
                if (o is List<XLIFFElement>)
                {
                    if (!writeIt)
                        WriteRestXToXml(o as List<XLIFFElement>, dest);
                }
                else if (o is TransUnitPart && (o as TransUnitPart).LocalName != "target")
                {
                    if (!writeIt)
                        (o as TransUnitPart).WriteToXmlStream(dest);
                }
                else
                {
                    // The target entry is written and then switches on writing of everything that
                    // follows it.
                    writeIt = false;
                    (o as TransUnitPart).WriteToXmlStream(dest);
                }
            }
        }



        /// <summary>
        /// This function looks for alt-trans elements in the trans-unit, that contain the reference translations
        /// It returns a list containing the references (colon -> ' (lang): "translation" ' part;  prefix e.g 'proposal') found
        /// </summary>
        internal List<string> GetReferenceTranslations()
        {
            List<string> retList = new List<string>();
            retList.AddRange(this.GetReferenceTranslations(rest1));
            retList.AddRange(this.GetReferenceTranslations(rest2));
            retList.AddRange(this.GetReferenceTranslations(rest3));
            retList.AddRange(this.GetReferenceTranslations(rest4));
            return retList;
        }

        /// <summary>
        /// Called by GetReferenceTranslations, reads a rest return found references in a list
        /// </summary>
        private IEnumerable<string> GetReferenceTranslations(List<XLIFFElement> rest)
        {
            List<string> retItems = new List<string>();
            if (rest == null) return retItems;
            // Matches are tracked one alt-trans at a time. After a closing tag is found, both
            // positions reset, so later alt-trans elements in the same list are also collected.
            int firstMatchBegin = -1;                   // the position of the first alt-trans begin tag
            int firstMatchEnd = -1;                     // the position of the first alt-trans end tag
            string matchPrefix = "";                    // the reference type (proposal,..)

            // find alt-trans elements
            for (int i = 0; i < rest.Count; i++)
            {
                if (firstMatchBegin < 0)                // if no opening tag is found yet
                    if (rest[i] is XLIFFTag)            // if current element is a tag-
                        if ((rest[i] as XLIFFTag).LocalName == "alt-trans")	        // - and it's an alt-trans -
                            if ((rest[i] as XLIFFTag).Type == ExITagType.Open)	// - opening one
                            {
                                XLIFFTag act = rest[i] as XLIFFTag;
                                firstMatchBegin = i;
                                if (act.HasAttribute("alttranstype"))       // reference type is stored
                                    matchPrefix = act.GetAttributeValue("alttranstype");        // in an attribute or not
                                else						// (it has no importance)
                                    matchPrefix = "proposal";				// so I write proposal
                            }

                if (firstMatchBegin >= 0)               // if opening tag is found
                    if (firstMatchEnd < 0)				// and no closing tag was found yet
                        if (rest[i] is XLIFFTag)        // if current element is a tag-
                            if ((rest[i] as XLIFFTag).LocalName == "alt-trans")      // - and it's an alt-trans -
                                if ((rest[i] as XLIFFTag).Type == ExITagType.Close) // - closing one
                                    firstMatchEnd = i;  // remember it's position

                // if both opening and closing tags are found, we can search for a target tag child-element
                if (firstMatchBegin >= 0 && firstMatchEnd >= 0)
                {
                    int targetpos;                      // position of target opening tag
                    // The loop runs up to rest.Count inclusive so that targetpos == rest.Count
                    // means no target was found. The search is limited to this alt-trans, so
                    // it cannot pick up a target from a later one.
                    for (targetpos = firstMatchBegin; targetpos <= rest.Count; targetpos++)
                    {
                        if (targetpos < firstMatchEnd)
                            if (rest[targetpos] is XLIFFTag)
                                if ((rest[targetpos] as XLIFFTag).LocalName == "target")
                                    if ((rest[targetpos] as XLIFFTag).Type == ExITagType.Open)	// - opening one
                                        break; // if we find a target opening tag, we'll go with what we have
                    }




                    if (targetpos < rest.Count)		// if there is a target tag opening
                    {
                        string xmlLang = "";
                        if ((rest[targetpos] as XLIFFTag).HasAttribute("xml:lang"))
                            xmlLang = (rest[targetpos] as XLIFFTag).GetAttributeValue("xml:lang");

                        // The result looks like: proposal (de): "text". Without xml:lang, only
                        // the quoted text follows the reference type.
                        string act = matchPrefix + " ";	        // add reference type to empty string

                        if (!string.IsNullOrEmpty(xmlLang))     // if xml:lang attribute is found
                            act += "(" + xmlLang + "): \"";		// output it, next to the reference type
                        else
                            act += "\"";

                        while (targetpos < rest.Count)			// browse the tag ...
                        {

                            if (rest[targetpos] is XLIFFTag)
                                if ((rest[targetpos] as XLIFFTag).LocalName == "target")
                                    if ((rest[targetpos] as XLIFFTag).Type == ExITagType.Close) // - until closing one
                                        break;

                            // Only text is gathered. Inline markup adds only its inner text value.
                            if (rest[targetpos] is XLIFFCompositeMarkup)
                                act += (rest[targetpos] as XLIFFCompositeMarkup).GetInnerXLIFFTextValue();

                            if (rest[targetpos] is XLIFFText)
                                act += (rest[targetpos] as XLIFFText).Value;

                            targetpos++;
                        }

                        act += "\"";				// close quotes
                        retItems.Add(act);				// and add it to the array

                    }
                    firstMatchEnd = -1;					//reset marking positions
                    firstMatchBegin = -1;
                }
            }
            return retItems;

        }

        internal void RemoveNotes()
        {
            RemoveNotes(rest1);
            RemoveNotes(rest2);
            RemoveNotes(rest3);
            RemoveNotes(rest4);
        }



        void RemoveNotes(List<XLIFFElement> rest)
        {
            if (rest == null)
                return;

            // Only the first removed note in a list is replaced by a marker. Later notes in the
            // same list are removed without one.
            bool noteMarkerWritten = false;

            int firstMatchBegin = -1;                   // the position of the first note begin tag
            int firstMatchEnd = -1;                     // the position of the first note end tag

            for (int i = 0; i < rest.Count; i++)
            {
                if (firstMatchBegin < 0)               
                    if (rest[i] is XLIFFTag)           
                        if ((rest[i] as XLIFFTag).LocalName == "note")	      
                            if ((rest[i] as XLIFFTag).Type == ExITagType.Open)
                            {
                                firstMatchBegin = i;
                            }

                if (firstMatchBegin >= 0)                // if opening tag is found
                    if (firstMatchEnd < 0)				 // and no closing tag was found yet
                        if (rest[i] is XLIFFTag)         // if current element is a tag-
                            if ((rest[i] as XLIFFTag).LocalName == "note")      // - and it's an note -
                                if ((rest[i] as XLIFFTag).Type == ExITagType.Close) // - closing one
                                    firstMatchEnd = i;   // remember it's position

                // if both opening and closing tags are found, we can clear segment
                if (firstMatchBegin >= 0 && firstMatchEnd >= 0)
                {
                    // For example, a note whose tags are at 2 and 5 removes 4 elements, and i goes
                    // from 5 to 1. The loop increment then resumes scanning at index 2, where the
                    // next element now sits.
                    rest.RemoveRange(firstMatchBegin, firstMatchEnd - firstMatchBegin + 1);
                    i -= (firstMatchEnd - firstMatchBegin + 1);

                    firstMatchEnd = -1;					//reset marking positions
                    firstMatchBegin = -1;
                    
                    if (!noteMarkerWritten)
                    {
                        noteMarkerWritten = true;

                        MinRequiredVersion = ServerMinVersions.XLIFF1_ExportNotesAtSpecificLocation_MinReqVersion;
                        // The marker is inserted where the removed note began. The index is
                        // advanced first so the marker is skipped and not scanned.
                        ++i;

                        // Even if there were more than one note share of a target segment, we'll only put one marking element to the exported XLIFF,
                        // and we'll remember its place, no matter that it could have been originally more than one.
                        rest.Insert(i, new XLIFFTag("mmq-notelocation", RentaZo.DocConverterFramework.Sdk.ExITagType.OpenClose));

                        NoteOriginallyPresentInTransUnit = true;

                    }
                }
            }
        }



        internal void WriteInnerTargetContentToStream(CloseTagValidatingXmlTextWriter bufferXml)
        {
            if (target == null)
                return;
            foreach (XLIFFElement xe in target.Parts)
            {
                xe.WriteToXmlStream(bufferXml); 
            }
        }


        /// <summary>
        /// The hash goes on the first matching status tag outside alt-trans, searching rest1
        /// through rest4 in order. When there is no match, nothing is changed.
        /// </summary>
        internal void AddTargetHashToIwsStatus(int targetHash, string worldServerNSAbbrev)
        {
            //if >=3.8, then the right status element will be in rest. Checking it in <3.8 case too, just in case
            if (rest1 != null && AddTargetHashToIwsStatus(rest1, targetHash, worldServerNSAbbrev))
                return;
            if (rest2 != null && AddTargetHashToIwsStatus(rest2, targetHash, worldServerNSAbbrev))
                return;
            if (rest3 != null && AddTargetHashToIwsStatus(rest3, targetHash, worldServerNSAbbrev))
                return;
            if (rest4 != null && AddTargetHashToIwsStatus(rest4, targetHash, worldServerNSAbbrev))
                return;
        }

        private static bool AddTargetHashToIwsStatus(List<XLIFFElement> rest, int targetHash, string worldServerNSAbbrev)
        {
            bool isInAlt_trans = false;
            foreach (XLIFFElement xe in rest)
            {
                XLIFFTag xt = xe as XLIFFTag;
                if (xt != null)
                {
                    //IWS status element can only be directly in trans-unit (like <wst-tag:Status>), but not in alt-trans (<doc.wst-wst-tag:Status>)
                    //so skip if it's in alt-trans tag
                    if (xt.Name.Equals("alt-trans"))
                        isInAlt_trans = (xt.Type == RentaZo.DocConverterFramework.Sdk.ExITagType.Open);

                    // The tag name must match the prefixed form exactly, so the namespace prefix
                    // passed in must be the one used in the file.
                    if (!isInAlt_trans && xt.Name == worldServerNSAbbrev + ":status")
                    {
                        xt.Attributes.Add(new XLIFFAtt("mmq-targethash", targetHash.ToString()));
                        return true;
                    }
                }
            }
            return false;
        }

        private void WriteNoteLocationToStream(CloseTagValidatingXmlTextWriter dest)
        {
            XLIFFTag emptyNoteLocationTag = new XLIFFTag("mmq-notelocation", RentaZo.DocConverterFramework.Sdk.ExITagType.OpenClose);
            emptyNoteLocationTag.WriteToXmlStream(dest);
            MinRequiredVersion = ServerMinVersions.XLIFF1_ExportNotesAtSpecificLocation_MinReqVersion;
        }

    }

    /// <summary>
    /// Source, or target elements
    /// </summary>
    internal class TransUnitPart : XLIFFTag
    {
        private List<XLIFFElement> parts;
        TransUnitPart()
        {
        }
        public TransUnitPart(XmlSpaceStack spaceStack)
            : base(spaceStack)
        {
            parts = new List<XLIFFElement>();

            // An empty element has no content or end tag to read. It is marked empty unless the
            // file already carries the attribute.
            if (this.Type == ExITagType.OpenClose)
            {
                if (!HasAttribute("onlyCDATAorEmpty")) //don't overwrite 'onlyCDATAorEmpty' attribute for XLIFF v2
                {
                    this.Attributes.Add(new XLIFFAtt("onlyCDATAorEmpty", "empty"));
                }
                return;
            }

            spaceStack.Read();

            bool containsElementWithContents = false;
            bool containsOnlyWhiteSpaceInAnyElements = false;
            while (IsInsideTransUnitPart(spaceStack))
            {
                XmlNodeType currNodeType = spaceStack.XmlReader.NodeType;
                ReadTransUnitPart(spaceStack);

                // The whitespace flag becomes true when the first content node is CDATA and no
                // real content has been seen yet. It stays true only while elements follow. Any
                // other node clears it.
                if ((!containsElementWithContents && currNodeType == XmlNodeType.CDATA) ||
                    (containsOnlyWhiteSpaceInAnyElements &&
                     (currNodeType == XmlNodeType.Element || currNodeType == XmlNodeType.EndElement)))
                    containsOnlyWhiteSpaceInAnyElements = true;
                else
                    containsOnlyWhiteSpaceInAnyElements = false;

                if (currNodeType != XmlNodeType.Whitespace && currNodeType != XmlNodeType.SignificantWhitespace)
                {
                    // Inline tags in target or seg-source do not make the part count as having
                    // content. A target that holds only a tag and whitespace is therefore still
                    // marked empty.
                    if ((Name == "target" || Name == "seg-source") &&
                        (currNodeType == XmlNodeType.Element || currNodeType == XmlNodeType.EndElement))
                    {
                        // target and seg-source elements that nearly only contain whitespaces, but have a single tag in them
                        // should not be assumed to be non-empty
                    }
                    else
                        containsElementWithContents = true;
                }

            }//while not end of element
            if (containsOnlyWhiteSpaceInAnyElements)
            {
                if (!HasAttribute("onlyCDATAorEmpty")) //don't overwrite 'onlyCDATAorEmpty' attribute for XLIFF v2
                {
                    Attributes.Add(new XLIFFAtt("onlyCDATAorEmpty", "CDATA"));
                }

                //force the inner texts to be written out as CDATA, because otherwise it is wasteful if only whitespaces are found
                //an outside tool (like TRADOS) could eliminate these whitespaces (which is unwanted for RentaZo)
                foreach (XLIFFElement part in parts)
                {
                    if (part is XLIFFText)
                    {
                        var xlfT = part as XLIFFText;
                        // Only text that is not whitespace-only is switched to CDATA.
                        if (xlfT.Value.Trim().Length > 0)
                        {
                            xlfT.WriteAsCDATA = true;
                        }
                    }
                }
            }
            else if (!containsElementWithContents && !HasAttribute("onlyCDATAorEmpty")) //don't overwrite 'onlyCDATAorEmpty' attribute for XLIFF v2
            {
                this.Attributes.Add(new XLIFFAtt("onlyCDATAorEmpty", "empty"));
            }

            postProcessPartsForWSes();
        }



        /// <summary>
        /// An outside tool (like Trados) could collapse whitespace-only text between an opening
        /// seg mrk tag and its closing tag. Such text is replaced here by an "x-mmq-ws" placeholder
        /// x tag that keeps the whitespace in its equiv-text attribute.
        /// </summary>
        private void postProcessPartsForWSes()
        {
            // The first and last parts are skipped because each candidate needs a neighbour on
            // both sides.
            for (int i = 1; (i < parts.Count - 1); i++)
            {
                var elem = parts[i];
                if (elem is XLIFFText)
                {
                    var firstNeighbour = parts[i - 1];
                    var secondNeighbour = parts[i + 1];
                    if (firstNeighbour is XLIFFTag && secondNeighbour is XLIFFTag)
                    {
                        var firstNeighbourTag = firstNeighbour as XLIFFTag;
                        var secondNeighbourTag = secondNeighbour as XLIFFTag;
                        if (firstNeighbourTag.Name == "mrk" && firstNeighbourTag.Type == ExITagType.Open &&
                            firstNeighbourTag.Attributes.Any(p => p.Name == "mtype" && p.Value == "seg") &&
                            secondNeighbourTag.Name == "mrk" && secondNeighbourTag.Type == ExITagType.Close)
                        {
                            var elemText = elem as XLIFFText;
                            if (elemText.Value.Trim().Length == 0)
                            {
                                XLIFFTag newWsPlaceHolderForRentaZo = new XLIFFTag("x", ExITagType.OpenClose);
                                newWsPlaceHolderForRentaZo.Attributes.Add(new XLIFFAtt("id", "x-mmq-ws"));
                                newWsPlaceHolderForRentaZo.Attributes.Add(new XLIFFAtt("equiv-text", elemText.Value));

                                parts[i] = newWsPlaceHolderForRentaZo;
                            }
                        }
                    }
                }
            }
        }

        internal static TransUnitPart CreateEmptyTargetPart()
        {
            // The parameterless constructor leaves the fields unset, so every field the writers
            // read must be filled in here.
            TransUnitPart ret = new TransUnitPart()
                {
                    name = "target",
                    type = ExITagType.Open,
                    atts = new List<XLIFFAtt>(),
                    parts = new List<XLIFFElement>()
                };
            ret.atts.Add(new XLIFFAtt("onlyCDATAorEmpty", "empty"));
            return ret;
        }

        // returns true if the current xml element is part of a source or target
        bool IsInsideTransUnitPart(XmlSpaceStack spaceStack)
        {
            switch (spaceStack.XmlReader.NodeType)
            {
                case XmlNodeType.Text:
                case XmlNodeType.CDATA:
                case XmlNodeType.Whitespace:
                case XmlNodeType.SignificantWhitespace:
                    return true;

                case XmlNodeType.ProcessingInstruction:
                case XmlNodeType.Comment:
                    // ok, it's part of a source or target, but we ignore it.
                    return true;

                case XmlNodeType.Element:
                case XmlNodeType.EndElement:
                    switch (XLIFFConverter.GetProcessingSpecificName(spaceStack.XmlReader))
                    {
                        case "bx": //"V1-2"
                        case "ex": //"V1-2"
                        case "ph": //"V1-2"
                        case "it": //V1-3 + V2-draft
                        case "bpt": //-- "" --
                        case "ept": //-- "" --
                        case "mrk":
                        case "g"://v2-drafts
                        case "x"://v2-drafts
                            return true;

                        default:
                            // Unexpected element, but we are inside a source or target.
                            // A tool wants to use something else. :(
                            return false;
                    }

                case XmlNodeType.EntityReference:
                    throw new Exception(string.Format(RentaZoResourceManager.Instance.GetString("XLIFFConverter.ForbiddenEntityReferenceInTU"), spaceStack.XmlReader.Name));
                default:
                    return false;
            }
        }

        // Reads a single element from the xmlreader: a text, a tag...
        // The reader position in the xmlreader got is a non-processing type element,
        // and the reader position in the xmlreader, at the end of the processing,
        // should be the next start or end xml element (not a text, nor an xml element like '<bx>'),
        // or any of the xml element types that can appear inside a source or target tag.
        void ReadTransUnitPart(XmlSpaceStack spaceStack)
        {
            XLIFFElement newelement = null;
            switch (spaceStack.XmlReader.NodeType)
            {
                case XmlNodeType.Text:
                case XmlNodeType.Whitespace:
                case XmlNodeType.SignificantWhitespace:
                    newelement = new XLIFFText(spaceStack.XmlReader.Value, spaceStack.Normalize, false);
                    spaceStack.Read();
                    break;

                case XmlNodeType.CDATA:
                    // CDATA content is stored as plain text here. CDATA output is decided later
                    // through WriteAsCDATA.
                    newelement = new XLIFFText(spaceStack.XmlReader.Value, spaceStack.Normalize, false);
                    spaceStack.Read();
                    break;
                case XmlNodeType.ProcessingInstruction:
                case XmlNodeType.Comment:
                    // We ignore this comment, as those are not part of XLIFF (I'm speaking under correction). 
                    //Turn on the notification if there was any comment or processnisg instruction here.
                    spaceStack.CommentsAndPIsIgnored = true;
                    // An empty text is added so that the null check below does not treat the
                    // skipped node as an unexpected element.
                    newelement = new XLIFFText("", spaceStack.Normalize, false);

                    // if the file is not well-formed, for example there are 2 roots, then the current node cannot be moved any further
                    // and we're stuck inside the cycle with a comment or processing element.
                    // TRADOS 7 generates this kind of DOCTYPE-s all the times.
                    // For this reason the reader is moved on here.
                    spaceStack.Read();
                    break;

                case XmlNodeType.Element:
                case XmlNodeType.EndElement:
                    switch (XLIFFConverter.GetProcessingSpecificName(spaceStack.XmlReader))
                    {
                        case "bx":
                        case "ex":
                        case "mrk":
                        case "g":
                        case "x":

                            newelement = new XLIFFTag(spaceStack);
                            spaceStack.Read();
                            break;

                        case "ph":
                        case "it":
                        case "bpt":
                        case "ept":
                            newelement = new XLIFFCompositeMarkup(spaceStack);
                            break;
                    }
                    break;
                default:
                    throw new Exception("Unexpected inline element.");
            }
            if (newelement == null)
                throw new Exception("Unexpected inline element.");

            parts.Add(newelement);
        }

        public override void WriteToXmlStream(CloseTagValidatingXmlTextWriter dest)
        {
            dest.SetDefaultNameSpaceListValues();
            dest.WriteStartElement(this.Name);
            foreach (XLIFFAtt att in this.Attributes)
                dest.WriteAttributeString(att.Name, att.Value);
            foreach (XLIFFElement elem in parts)
            {
                elem.WriteToXmlStream(dest);
            }
            // A full end element is always written, so an empty part comes out as an open and
            // close pair, not as a self-closing tag.
            dest.WriteFullEndElement(this.Name);
        }

        public List<XLIFFElement> Parts
        {
            get { return this.parts; }
        }

        /// <summary>
        /// The hash is taken from the serialized XML text, so two parts with the same output hash
        /// the same. string.GetHashCode is not guaranteed to be stable across processes or
        /// runtimes.
        /// </summary>
        public override int GetHashCode()
        {
            using (var s = new MemoryStream())
            using (var x = new CloseTagValidatingXmlTextWriter(s, Encoding.UTF8))
            {
                this.WriteToXmlStream(x);
                x.Flush();
                s.Position = 0;
                var content = new StreamReader(s, Encoding.UTF8).ReadToEnd();
                return content.GetHashCode();
            }
        }
    }
}
