/*
 * Reads an XLIFF 2 document node by node, copying its markup into a skeleton writer while building
 * a tree of units, segments, source and target elements, text, CDATA and inline or annotation
 * tags, then turns each stored unit into a TranslatableSection with metas, comments and tag
 * definitions. processXML has to run first, because toTranslatableSections works only on the units
 * list that processXML fills. Conversion runs from processSegments through processElement, which
 * recurses via processInlineTags and processAnnotationTag and uses processWhiteSpaces for text, to
 * createSection, which either splits a segment at line-break tags or gives it one meta. The
 * isSegmentCDATA and canResegment dictionaries are cleared and refilled on each conversion and can
 * be written to text files in a storage directory.
 */
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Text;
using System.IO;
using Bridarix.Utils.Utils;
using Bridarix.Utils;
using RentaZo.Common;
using X =RentaZo.DocConverters.XLIFF2; 

namespace RentaZo.DocConverters.XLIFF2
{


    [Serializable]
    public class XLIFF2FileObject
    {
        /// <summary>
        /// Tab, carriage return and line feed are the characters processWhiteSpaces turns into
        /// standalone mq:ch tags, so none of them reach the SectionText as plain characters; tab is
        /// listed here but not in NewLineChararcters, so a tab tag never ends a line in
        /// segmentAtBr.
        /// </summary>
        private static char[] BreakingWsCharacters = new char[] { '\t', '\r', '\n' };
        /// <summary>
        /// Values that count as a line break: processWhiteSpaces tests two-character substrings
        /// against this set, so only "\r\n" can match there and becomes a single tag, while
        /// segmentAtBr compares the val attribute of tags against it to decide where a line ends.
        /// </summary>
        private static string[] NewLineChararcters = new string[] { "\r", "\n", "\r\n" };
        /// <summary>
        /// Element names handled as inline codes; they are only ever tested with Contains, so
        /// membership is all that counts. Inside a segment they become tree nodes, are echoed to
        /// the skeleton only within a source, and are converted to mq:xliff2 tags by
        /// processInlineTags.
        /// </summary>
        private static string[] InlineTags = new string[] { "ph", "pc", "sc", "ec", "sc", "ec" };
        /// <summary>
        /// Annotation element names; parsing treats them like inline codes, but conversion goes
        /// through processAnnotationTag, which also flattens translate="no" markers.
        /// </summary>
        private static string[] AnnotationTags = new string[] { "mrk", "sm", "em" };
        /// <summary>
        /// Settings read throughout parsing and conversion: EmptySource and OnlyWSSource decide
        /// which segments are imported and labelled, ImportWS controls edge-space trimming, and
        /// SegmentationMode, ReflectSegmentation, NewLineBreak, AppendSegmentIDs and the state
        /// mapping shape the sections.
        /// </summary>
        internal XLIFF2Configuration config;

        /// <summary>
        /// Units in document order, appended by processXML when a unit end tag is read; units
        /// copied whole to the skeleton because of pgs:switch never enter this list.
        /// </summary>
        public List<XLIFF2Unit> units { get; }
        /// <summary>
        /// Keyed by the group-prefixed unit id and the index among the unit's imported segments;
        /// skipped segments do not advance that index. The value pair says whether the source and
        /// the target consist only of CDATA, and the first entry for a key is kept.
        /// </summary>
        public Dictionary<(string, int), Tuple<bool, bool>> isSegmentCDATA { get; }
        /// <summary>
        /// Keyed by the context id passed to createSection and the part label the meta received;
        /// the value is the segment's effective canResegment flag. The first entry for a key wins,
        /// so segments sharing a label under ReflectSegmentation record only the first value.
        /// </summary>
        public Dictionary<(string, int), bool> canResegment { get; }
        //NewLine BreakStuff
        private Dictionary<string, string> unitsWithNewLineBreaks;
        /// <summary>
        /// When true, createSection never splits segments at line breaks, whatever
        /// config.NewLineBreak says.
        /// </summary>
        private bool canEmitBreakingWS;
        /// <summary>
        /// Set by processXML when the root xliff element carries pgs:switch="on"; nothing in this
        /// class sets it back to false.
        /// </summary>
        public bool IsPgsFeatureUsed;

        /// <summary>
        /// Maps a context id to a quoted preview of the first source line; breakAfterNewLines fills
        /// it only when the source has more than one line and the source and target line counts
        /// differ.
        /// </summary>
        public Dictionary<string, string> UnitsWithNewLineBreaks
        {
            // Returns the field itself, so callers see entries added by later conversions.
            get { return unitsWithNewLineBreaks; }
        }

        /// <summary>
        /// Only stores settings and creates empty collections; processXML and
        /// toTranslatableSections fill them later.
        /// </summary>
        public XLIFF2FileObject(XLIFF2Configuration config, bool canEmitBreakingWS = false)
        {
            this.config = config;
            this.canEmitBreakingWS = canEmitBreakingWS;
            units = new List<XLIFF2Unit>();
            isSegmentCDATA = new Dictionary<(string, int), Tuple<bool, bool>>();
            canResegment = new Dictionary<(string, int), bool>();
            //BreakAfterNewLines
            unitsWithNewLineBreaks = new Dictionary<string, string>();
        }

        // Add Unit
        public void addUnit(XLIFF2Unit unit)
        {
            // Appends to the same list processXML fills, so units added here are converted
            // together with parsed ones.
            units.Add(unit);
        }

        // Process XML
        public void processXML(XmlTextReader reader, XmlTextWriter skeleton)
        {

            //Doesn't occur more than once.
            int labelCounter = 0;
            // Makes note keys unique across the document: each stored note is keyed as its id, or
            // "noteID" plus the counter when it has none, followed by " | " and the counter; a
            // note with id "n1" stored while the counter is 3 gets "n1 | 3", one without id gets
            // "noteID3 | 3".
            int keyCounter = 0;

            //Occur more than once
            bool isInSource = false;
            // True between the start and end tags of a non-empty target inside a segment; while
            // set, target text is kept out of the skeleton unless the segment will not be
            // imported.
            bool isInTarget = false;
            // While inside originalData, text nodes are stored as unit data under the id of the
            // last data element instead of being treated as content.
            bool isOriginalData = false;
            // While inside notes, text nodes become note entries built from the attributes
            // collected at the last note start.
            bool isNoteStuff = false;
            // While inside metaGroup, text nodes are appended to the collector's "text" entry, one
            // line per node.
            bool metaGroupActive = false;
            // Source, target, text and inline tags are recorded in the tree only while this is
            // false, that is between a segment's start and end tags; those inside an ignorable are
            // only copied to the skeleton.
            bool outsideSegment = true;
            // Both flags are set true at each source start and narrowed by the source's content,
            // giving three states once the source is read: empty (true, true), whitespace only
            // (false, true) and with content (false, false). Text, inline tags and whitespace
            // clear this one; a CDATA node sets it to whether its value is empty.
            bool anyTargetMarkedAsNeeded = false;
            // Stays true while every source text node is whitespace; non-blank text or an inline
            // tag clears it, and a CDATA node overwrites it with whether its own value is blank,
            // so a later blank CDATA can set it back to true.
            bool allTragetsHaveText = false;
            // The unit id prefixed by every open group id, each followed by '-': groups "g1" and
            // "g2" with unit "u5" give "g1-g2-u5"; a group without id contributes just "-".
            string acctualUnitId = "";
            // Id of the last data element; originalData text is stored under it.
            string currentDataRefKey = "";
            // Stack of open group ids, pushed at a group start and popped at its end.
            List<string> groupIDs = new List<string>();
            // Serves both note attributes and metaGroup text; each note or metaGroup start
            // replaces it, so its content always belongs to the latest of them.
            Dictionary<string, string> noteCollector = new Dictionary<string, string>();
            // Stacks of the effective canResegment and translate value for each open file, group
            // and unit, and for canResegment also segment; each group, unit or segment inherits
            // the top value unless it says yes or no, and its end tag pops it.
            List<bool> canResegmentList = new List<bool>();
            List<bool> translateList = new List<bool>();
            // One note list per open file or group, pushed and popped with them; notes read
            // outside a unit go into the innermost list and are copied into each unit that starts
            // later within that scope.
            List<List<Dictionary<string, string>>> fileNotes = new List<List<Dictionary<string, string>>>();
            // Holds metaGroup text found outside a unit, one list per open file or group, copied
            // into later units the same way as fileNotes.
            List<List<Dictionary<string, string>>> groupNotes = new List<List<Dictionary<string, string>>>();
            // currentUnit receives notes and original data; topLevel is the tree node new children
            // attach to and is null before the first unit, and the note handlers treat a non-null
            // topLevel as an open unit; prev is the node just created.
            XLIFF2Unit currentUnit = null;
            XLIFF2Element topLevel = null;
            XLIFF2Element prev = null;

            // The first node is read before the loop and every later Read happens at the end of
            // the loop body, so a case that already advanced the reader has to skip that Read.
            bool nextExists = reader.Read();

            while (nextExists)
            {
                XmlNodeType type = reader.NodeType;
                switch (type)
                {
                    // On element
                    case XmlNodeType.Element:
                        // Element-specific bookkeeping; afterwards every element still passes
                        // through the inline-tag or skeleton-copy block below.
                        switch (reader.LocalName)
                        {
                            // pgs feature used
                            case "xliff":
                                // Only the exact value "on" enables the flag; the root element
                                // itself is copied to the skeleton by the generic block
                                // afterwards.
                                string val = reader.GetAttribute("pgs:switch");
                                    if (val != null && val.Equals("on"))
                                    {
                                        IsPgsFeatureUsed = true;
                                    }
                                
                                break;

                            // A file starts the canResegment and translate stacks with true unless
                            // its attribute says no; group, unit and segment starts call Last() on
                            // these stacks, so they need an enclosing file.
                            case "file":
                                // collect can resegment, get it out of the stack by closing the file element tag
                                canResegmentList.Add(checkAtrYesNoValue(reader, "canResegment", true));
                                // collect translate, get it out of the stack by closing the file element tag
                                translateList.Add(checkAtrYesNoValue(reader, "translate", true));

                                fileNotes.Add(new List<Dictionary<string, string>>());
                                groupNotes.Add(new List<Dictionary<string, string>>());
                                break;

                            case "group":
                                // collect or add can resegment, get it out of the stack by closing the group element tag
                                canResegmentList.Add(checkAtrYesNoValue(reader, "canResegment", canResegmentList.Last()));
                                // collect or add translate, get it out of the stack by closing the group element tag
                                translateList.Add(checkAtrYesNoValue(reader, "translate", translateList.Last()));

                                fileNotes.Add(new List<Dictionary<string, string>>());
                                groupNotes.Add(new List<Dictionary<string, string>>());

                                // Null when the group has no id; the id building below then adds
                                // only the separator.
                                groupIDs.Add(reader.GetAttribute("id"));
                                break;

                            case "unit":
                                // Handling for PGS feature 
                                if (reader.GetAttribute("pgs:switch") != null)
                                {
                                    // A unit with a pgs:switch attribute is copied whole into the
                                    // skeleton; WriteNode leaves the reader on the node after the
                                    // unit, so continue skips the Read at the loop end, which
                                    // would otherwise drop that node. Such a unit gets no tree,
                                    // stack entries or notes.
                                    skeleton.WriteNode(reader, true);
                                    continue;
                                }
                                // collect or add can resegment, get it out of the stack by closing the unit element tag
                                canResegmentList.Add(checkAtrYesNoValue(reader, "canResegment", canResegmentList.Last()));
                                // collect or add translate, get it out of the stack by closing the unit element tag
                                translateList.Add(checkAtrYesNoValue(reader, "translate", translateList.Last()));
                                acctualUnitId = "";
                                foreach (string groupID in groupIDs)
                                {
                                    acctualUnitId += groupID + '-';
                                }
                                acctualUnitId += reader.GetAttribute("id");
                                // create currentUnit depending on the current canResegment and translate attribute collector list.
                                // IMPORTANT! The canResegment and translate list only get updated with the group and unit element!
                                // So the canResegment and translate collector lists fit only to the currentUnit.
                                currentUnit = new XLIFF2Unit(reader.LocalName, null, reader.IsEmptyElement ? SectionTag.Types.Standalone : SectionTag.Types.Opening, acctualUnitId, canResegmentList.Last(), translateList.Last());
                                addAllAttributes(currentUnit, reader);
                                // Copies every note collected outside units into the new unit,
                                // outermost level first and, per level, file notes before
                                // metaGroup notes; empty dictionaries are skipped and each copy
                                // takes a new keyCounter value, so the same note gets a different
                                // key in each unit.
                                for (int i = 0; i < fileNotes.Count; i++)
                                {
                                    List<Dictionary<string, string>> notes = fileNotes[i];
                                    foreach (Dictionary<string, string> note in notes)
                                    {
                                        if (note.Count != 0)
                                        {
                                            currentUnit.addUnitNote(note.TryGetValueOrReturn("id", ("noteID" + keyCounter)) + " | " + keyCounter, note);
                                            keyCounter++;
                                        }
                                    }
                                    notes = groupNotes[i];
                                    foreach (Dictionary<string, string> note in notes)
                                    {
                                        if (note.Count != 0)
                                        {
                                            currentUnit.addUnitNote(note.TryGetValueOrReturn("id", ("noteID" + keyCounter)) + " | " + keyCounter, note);
                                            keyCounter++;
                                        }
                                    }
                                }
                                // Segments and ignorables attach to the unit from here on.
                                topLevel = currentUnit;
                                break;

                            case "segment":
                                // collect or add can resegment, get it out of the stack by closing the segment element tag
                                canResegmentList.Add(checkAtrYesNoValue(reader, "canResegment", canResegmentList.Last()));
                                // Opens the region in which source, target, text and inline tags
                                // are recorded in the tree.
                                outsideSegment = false;
                                string segID = reader.GetAttribute("id");
                                prev = new XLIFF2Segment(reader.LocalName, topLevel, !reader.IsEmptyElement ? SectionTag.Types.Opening : SectionTag.Types.Standalone, canResegmentList.Last(), segID);
                                addAllAttributes(prev, reader);
                                // Needs an open unit as insertion point; topLevel is null before
                                // the first unit.
                                topLevel.addChild(prev);
                                topLevel = prev;
                                break;

                            // An ignorable becomes a child of the unit but does not touch
                            // outsideSegment, so its content is not recorded; processSegments
                            // skips it and getSegmentModes uses it as a split marker.
                            case "ignorable":
                                prev = new XLIFF2Element(reader.LocalName, topLevel, !reader.IsEmptyElement ? SectionTag.Types.Opening : SectionTag.Types.Standalone);
                                addAllAttributes(prev, reader);
                                topLevel.addChild(prev);
                                topLevel = prev;
                                break;

                            case "source":
                                // Reset for every source, even one outside a segment; the content
                                // handlers below narrow the flags as the source is read.
                                anyTargetMarkedAsNeeded = true;
                                allTragetsHaveText = true;
                                if (!outsideSegment)
                                {
                                    // A self-closing source leaves isInSource false, so the flags
                                    // keep the empty state (true, true).
                                    isInSource = !reader.IsEmptyElement;
                                    prev = new XLIFF2Element(reader.LocalName, topLevel, !reader.IsEmptyElement ? SectionTag.Types.Opening : SectionTag.Types.Standalone);
                                    addAllAttributes(prev, reader);
                                    topLevel.addChild(prev);
                                    topLevel = prev;
                                }
                                break;

                            case "target":
                                if (!outsideSegment)
                                {
                                    // A self-closing target never sets isInTarget; its label is
                                    // written by the generic block below.
                                    isInTarget = !reader.IsEmptyElement;
                                    prev = new XLIFF2Element(reader.LocalName, topLevel, !reader.IsEmptyElement ? SectionTag.Types.Opening : SectionTag.Types.Standalone);
                                    addAllAttributes(prev, reader);
                                    topLevel.addChild(prev);
                                    topLevel = prev;
                                }
                                break;

                            case "originalData":
                                isOriginalData = true;
                                break;

                            case "data":
                                // Later originalData text is stored under this id.
                                currentDataRefKey = reader.GetAttribute("id");
                                break;

                            case "notes":
                                isNoteStuff = true;
                                break;

                            case "note":
                                // Each note gets a fresh collector holding all its attributes by
                                // qualified name, such as id, category, type or appliesTo;
                                // MoveToElement returns the reader to the element so the block
                                // below still sees the note's name and emptiness.
                                noteCollector = new Dictionary<string, string>();
                                for (int i = 0; i < reader.AttributeCount; i++)
                                {
                                    reader.MoveToAttribute(i);
                                    noteCollector.Add(reader.Name, reader.Value);
                                }
                                reader.MoveToElement();
                                break;

                            case "metaGroup":
                                metaGroupActive = true;
                                // The "text" entry starts empty so each meta can append to it; a
                                // metaGroup that gathers nothing stays empty and is dropped at its
                                // end tag.
                                noteCollector = new Dictionary<string, string>();
                                noteCollector.Add("text", "");
                                break;

                            case "meta":
                                reader.MoveToAttribute("type");
                                // Prefixes the meta's text with its type in brackets, so type
                                // "client" followed by text "X" gives "[client:] X" plus a
                                // newline. Without a type attribute the reader stays on the
                                // element, whose empty value yields "[:] ".
                                noteCollector["text"] += "[" + reader.Value + ":] ";
                                reader.MoveToElement();
                                break;
                        }

                        //Inline and annotation tags inside a segment.
                        if (!outsideSegment && (InlineTags.Contains(reader.LocalName) || AnnotationTags.Contains(reader.LocalName)))
                        {
                            // Any inline or annotation tag in the source counts as content and
                            // moves the flags to the (false, false) state; in a target the flags
                            // are left alone.
                            anyTargetMarkedAsNeeded = isInSource ? false : anyTargetMarkedAsNeeded;
                            allTragetsHaveText = isInSource ? false : allTragetsHaveText;

                            prev = new XLIFF2Element(reader.LocalName, topLevel, reader.IsEmptyElement ? SectionTag.Types.Standalone : SectionTag.Types.Opening);
                            addAllAttributes(prev, reader);
                            topLevel.addChild(prev);
                            topLevel = prev;

                            // In the source the tag is also echoed to the skeleton; in the target
                            // it stays out of the skeleton, matching the end-tag handling. A
                            // self-closing tag has no end tag to step back from it, so topLevel
                            // returns to the parent at once.
                            if (isInSource)
                            {
                                skeleton.WriteStartElement(reader.LocalName, reader.NamespaceURI);
                                skeleton.WriteAttributes(reader, false);
                                if (reader.IsEmptyElement)
                                {
                                    skeleton.WriteEndElement();
                                    topLevel = topLevel.parent;
                                }
                            }
                            else
                            {
                                if (reader.IsEmptyElement)
                                {
                                    topLevel = topLevel.parent;
                                }
                            }
                        }
                        else
                        {
                            // Every other element, including unit, segment, source and target, is
                            // copied with its attributes; a non-empty element gets its end tag
                            // from the EndElement case.
                            skeleton.WriteStartElement(reader.LocalName, reader.NamespaceURI);
                            skeleton.WriteAttributes(reader, false);
                            if (reader.IsEmptyElement)
                            {
                                if (reader.LocalName == "target")
                                {
                                    // Writes a label placeholder into a self-closing target when
                                    // the segment will be imported: a source with content, an
                                    // empty source with EmptySource on, or a whitespace-only
                                    // source with OnlyWSSource on. These correspond to the skip
                                    // tests in processSegments, so skipped segments keep their
                                    // original target instead.
                                    if (!anyTargetMarkedAsNeeded && !allTragetsHaveText || (anyTargetMarkedAsNeeded && config.EmptySource) || allTragetsHaveText && !anyTargetMarkedAsNeeded && config.OnlyWSSource)
                                    {
                                        // Labels are numbered across the whole document as L1, L2
                                        // and so on.
                                        labelCounter++;
                                        skeleton.WriteStartElement("mmq-label");
                                        skeleton.WriteAttributeString("id", "L" + labelCounter);
                                        skeleton.WriteEndElement();
                                        isInTarget = false;
                                    }
                                }
                                skeleton.WriteEndElement();
                                // Update topLevel
                                if (reader.LocalName == "unit" || reader.LocalName == "segment" || (topLevel != null && topLevel.parent != null && topLevel.parent.name == "segment" && (reader.LocalName == "source" || reader.LocalName == "target")))
                                {
                                    // Steps back out of a self-closing unit or segment, or a
                                    // self-closing source or target directly under a segment,
                                    // since each of these was made the insertion point above.
                                    topLevel = topLevel.parent;
                                }
                            }
                        }
                        break;

                    case XmlNodeType.CDATA:
                        // In the source a CDATA node sets the empty flag to whether its value is
                        // empty and the whitespace flag to whether it is blank, overwriting
                        // earlier values.
                        anyTargetMarkedAsNeeded = isInSource ? reader.Value == "" : anyTargetMarkedAsNeeded;
                        allTragetsHaveText = isInSource ? string.IsNullOrWhiteSpace(reader.Value) : allTragetsHaveText;
                        // Outside a target, or outside a segment, CDATA is always echoed; inside a
                        // target it is echoed only when the segment will not be imported.
                        if (!isInTarget || outsideSegment)
                        {
                            skeleton.WriteCData(reader.Value);
                        }
                        else if (isInTarget && ((anyTargetMarkedAsNeeded && !config.EmptySource) || (!anyTargetMarkedAsNeeded && allTragetsHaveText && !config.OnlyWSSource)))
                        {
                            skeleton.WriteCData(reader.Value);
                        }

                        // Stored as a "cdata" node so processElement and isSegmentCDATA can tell
                        // it from plain text.
                        if (topLevel != null && !outsideSegment)
                        {
                            prev = new XLIFF2Element("cdata", topLevel, SectionTag.Types.Standalone);
                            prev.value = reader.Value;
                            topLevel.addChild(prev);
                        }
                        break;

                    case XmlNodeType.Text:
                        // Any text node in the source makes it non-empty.
                        anyTargetMarkedAsNeeded = isInSource ? false : anyTargetMarkedAsNeeded;
                        if (isInSource)
                        {
                            // Once cleared, the whitespace flag stays cleared for later text nodes
                            // of the same source.
                            allTragetsHaveText = allTragetsHaveText ? string.IsNullOrWhiteSpace(reader.Value) : allTragetsHaveText;
                        }

                        // Text outside a target or a segment is routed by context and always
                        // echoed to the skeleton.
                        if (!isInTarget || outsideSegment)
                        {
                            if (isOriginalData)
                            {
                                // Relies on the enclosing unit's currentUnit; a data element with
                                // id "d1" and text "x" stores "x" under "d1", which
                                // processInlineTags later looks up through dataRef attributes.
                                currentUnit.addUnitData(currentDataRefKey, reader.Value);
                            }
                            else if (metaGroupActive)
                            {
                                // Each text node becomes one line, ended by Environment.NewLine.
                                noteCollector["text"] += reader.Value + System.Environment.NewLine;
                            }
                            else if (isNoteStuff)
                            {
                                // Builds the note text as a "[value:] " prefix for each category
                                // or type attribute, in the order the collector yields them,
                                // followed by the text: category "x" and text "Hi" give "[x:] Hi".
                                // All attributes are copied next to "text".
                                Dictionary<string, string> newDic = new Dictionary<string, string>();
                                string noteText = "";
                                foreach (var pair in noteCollector)
                                {
                                    if (pair.Key == "category" || pair.Key == "type")
                                    {
                                        noteText += "[" + pair.Value + ":] ";
                                    }
                                    newDic.Add(pair.Key, pair.Value);
                                }
                                noteText += reader.Value;
                                newDic.Add("text", noteText);
                                // Inside a unit the note goes straight to it; outside, it waits in
                                // the innermost file or group list to be copied into later units.
                                if (topLevel != null)
                                {
                                    currentUnit.addUnitNote(noteCollector.TryGetValueOrReturn("id", ("noteID" + keyCounter)) + " | " + keyCounter, newDic);
                                    keyCounter++;
                                }
                                else
                                {
                                    fileNotes.Last().Add(newDic);
                                }
                            }
                            skeleton.WriteString(reader.Value);
                        }
                        else if (isInTarget && ((anyTargetMarkedAsNeeded && !config.EmptySource) || (!anyTargetMarkedAsNeeded && allTragetsHaveText && !config.OnlyWSSource)))
                        {
                            // Target text is echoed only for a segment processSegments will skip:
                            // an empty source with EmptySource off, or a whitespace-only source
                            // with OnlyWSSource off; imported segments get a label instead.
                            skeleton.WriteString(reader.Value);
                        }

                        // Store text of source and target in the tree
                        if (topLevel != null && ((isInTarget || isInSource) && !outsideSegment))
                        {
                            // Source and target text inside a segment is stored as "text" nodes
                            // for processElement.
                            prev = new XLIFF2Element("text", topLevel, SectionTag.Types.Standalone);
                            prev.value = reader.Value;
                            topLevel.addChild(prev);
                        }
                        break;

                    case XmlNodeType.EndElement:

                        switch (reader.LocalName)
                        {
                            case "file":
                                // A file end pops every per-file stack level.
                                canResegmentList.Remove(canResegmentList.Last());
                                translateList.Remove(translateList.Last());
                                fileNotes.Remove(fileNotes.Last());
                                groupNotes.Remove(groupNotes.Last());
                                break;

                            case "group":
                                canResegmentList.Remove(canResegmentList.Last());
                                translateList.Remove(translateList.Last());
                                fileNotes.Remove(fileNotes.Last());
                                groupNotes.Remove(groupNotes.Last());
                                groupIDs.Remove(groupIDs.Last());
                                break;

                            // A unit end pops the unit's stack levels, moves topLevel to the
                            // unit's parent and adds the finished unit to units.
                            case "unit":
                                canResegmentList.Remove(canResegmentList.Last());
                                translateList.Remove(translateList.Last());
                                topLevel = topLevel.parent;
                                units.Add(currentUnit);
                                break;

                            case "segment":
                                if (topLevel.children.Count == 1)
                                {
                                    prev = new XLIFF2Element(reader.LocalName, topLevel, !reader.IsEmptyElement ? SectionTag.Types.Opening : SectionTag.Types.Standalone);
                                    addAllAttributes(prev, reader);
                                    topLevel.addChild(prev);
                                    skeleton.WriteStartElement("target");
                                    if ((!anyTargetMarkedAsNeeded && !allTragetsHaveText) || (anyTargetMarkedAsNeeded && config.EmptySource) || allTragetsHaveText && !anyTargetMarkedAsNeeded && config.OnlyWSSource)
                                    {
                                        labelCounter++;
                                        skeleton.WriteStartElement("mmq-label");
                                        skeleton.WriteAttributeString("id", "L" + labelCounter);
                                        skeleton.WriteEndElement();
                                    }
                                    skeleton.WriteEndElement();
                                }
                                // Leaving the segment stops tree recording; a segment pushed only
                                // onto the canResegment stack, so translate is not popped here.
                                outsideSegment = true;
                                canResegmentList.Remove(canResegmentList.Last());
                                topLevel = topLevel.parent;
                                break;

                            case "ignorable":
                                topLevel = topLevel.parent;
                                break;

                            case "source":
                                if (!outsideSegment)
                                {
                                    // The enclosing segment becomes the insertion point again.
                                    isInSource = false;
                                    topLevel = topLevel.parent;
                                }
                                break;

                            case "target":
                                if (!outsideSegment)
                                {
                                    // The label goes after any target content already echoed,
                                    // under the same condition as for a self-closing target.
                                    if ((!anyTargetMarkedAsNeeded && !allTragetsHaveText) || (anyTargetMarkedAsNeeded && config.EmptySource) || (allTragetsHaveText && !anyTargetMarkedAsNeeded && config.OnlyWSSource))
                                    {
                                        labelCounter++;
                                        skeleton.WriteStartElement("mmq-label");
                                        skeleton.WriteAttributeString("id", "L" + labelCounter);
                                        skeleton.WriteEndElement();
                                    }
                                    isInTarget = false;
                                    topLevel = topLevel.parent;
                                }
                                break;

                            case "originalData":
                                isOriginalData = false;
                                break;

                            case "notes":
                                isNoteStuff = false;
                                break;

                            case "metaGroup":
                                if (metaGroupActive)
                                {
                                    metaGroupActive = false;
                                    // A metaGroup whose metas produced nothing has an empty "text"
                                    // and adds no note; its note carries no id, so inside a unit
                                    // the key takes the "noteID" form.
                                    string metaText = noteCollector.TryGetOrNull("text");
                                    if (metaText != null && metaText.Length != 0)
                                    {
                                        Dictionary<string, string> newDic = new Dictionary<string, string>();
                                        newDic.Add("text", metaText);
                                        if (topLevel != null)
                                        {

                                            currentUnit.addUnitNote(noteCollector.TryGetValueOrReturn("id", ("noteID" + keyCounter)) + " | " + keyCounter, newDic);
                                            keyCounter++;
                                        }
                                        else
                                        {
                                            // Outside a unit the metaGroup text is kept at the
                                            // innermost file or group level and copied into later
                                            // units.
                                            groupNotes[groupNotes.Count - 1].Add(newDic);
                                        }
                                    }
                                }
                                break;
                        }


                        // An inline end tag inside a segment leaves the tag's node and adds a
                        // separate Closing node as its next sibling; processElement relies on this
                        // Opening, content, Closing order to pair display strings. In the source
                        // the end tag also goes to the skeleton.
                        if (!outsideSegment && (InlineTags.Contains(reader.LocalName) || AnnotationTags.Contains(reader.LocalName)))
                        {
                            if (isInSource)
                            {
                                skeleton.WriteEndElement();
                            }
                            topLevel = topLevel.parent;
                            prev = new XLIFF2Element(reader.LocalName, topLevel, SectionTag.Types.Closing);
                            topLevel.addChild(prev);
                        }
                        else
                        {
                            // Every other end tag is written, matching the start tag written by
                            // the generic block.
                            skeleton.WriteEndElement();
                        }
                        break;

                    case XmlNodeType.Whitespace:
                    case XmlNodeType.SignificantWhitespace:
                        // Whitespace in the source makes it non-empty but leaves the whitespace
                        // flag alone.
                        anyTargetMarkedAsNeeded = isInSource ? false : anyTargetMarkedAsNeeded;
                        if (topLevel != null && ((isInTarget || isInSource) && !outsideSegment))
                        {
                            prev = new XLIFF2Element("text", topLevel, SectionTag.Types.Standalone);
                            prev.value = reader.Value;
                            topLevel.addChild(prev);
                            // Stored whitespace is echoed from a source always, and from a target
                            // only when the source is whitespace-only and OnlyWSSource is off, the
                            // case in which processSegments skips the segment.
                            if (isInSource || (isInTarget && allTragetsHaveText && !anyTargetMarkedAsNeeded && !config.OnlyWSSource))
                            {
                                skeleton.WriteString(reader.Value);
                            }
                        }
                        else
                        {
                            skeleton.WriteString(reader.Value);
                        }
                        break;

                    // Others
                    case XmlNodeType.ProcessingInstruction:
                    // Declarations and processing instructions are both copied through
                    // WriteProcessingInstruction with their name and value.
                    case XmlNodeType.XmlDeclaration:
                        skeleton.WriteProcessingInstruction(reader.Name, reader.Value);
                        break;

                    case XmlNodeType.Comment:
                        skeleton.WriteComment(reader.Value);
                        break;

                    default:
                        // Any other node type, such as a document type declaration, stops parsing
                        // with an exception.
                        throw new Exception("Unexpected node type.");
                }
                nextExists = reader.Read();
            }
        }

        // Get all atribute from element and add them so the memeber atributes. Make reader jump back to root.
        private void addAllAttributes(XLIFF2Element element, XmlTextReader reader)
        {
            // Copies attributes by qualified name, so prefixed names such as xml:space keep their
            // prefix, and namespace declarations are copied as attributes too.
            for (int i = 0; i < reader.AttributeCount; i++)
            {
                reader.MoveToAttribute(i);
                element.addAttribute(reader.Name, reader.Value);
            }
            // Returns the reader to the element, since callers read LocalName and IsEmptyElement
            // right after.
            reader.MoveToElement();
        }

        // Check Can/Translate attribute value of element.
        private bool checkAtrYesNoValue(XmlTextReader reader, string atrName, bool defaultValue)
        {
            // Only the exact lower-case "yes" and "no" are recognised; a missing attribute or any
            // other value, such as "No", falls back to the inherited default.
            switch (reader.GetAttribute(atrName))
            {
                case "yes":
                    return true;
                case "no":
                    return false;
                case null:
                    return defaultValue;
                default:
                    return defaultValue;
            }
        }

        // Make TranslatableSections
        public (List<TranslatableSection> sections, List<TagDefinitionElement> tagdef) toTranslatableSections(string storageDir = "")
        {
            // Collects one section per unit that has at least one imported segment.
            List<TranslatableSection> ret = new List<TranslatableSection>();

            // Set for File TagsStuff
            List<TagDefinitionElement> tgdef = new List<TagDefinitionElement>();
            // Starts the tag definitions with mq:ch, used for line-break and tab tags with
            // attribute val, and mq:xliff2 for converted inline and annotation tags;
            // processInlineTags and processAnnotationTag merge every attribute name they meet into
            // mq:xliff2, so the returned list reflects all tags seen.
            List<TagDefinitionAttribute> tgdefAttr = new List<TagDefinitionAttribute>();
            tgdefAttr.Add(new TagDefinitionAttribute("val", true, true, false, true));
            tgdef.Add(new TagDefinitionElement("mq:ch", TagDefinitionElement.RequiredType.Unknown, tgdefAttr));
            tgdefAttr = new List<TagDefinitionAttribute>();
            tgdefAttr.Add(new TagDefinitionAttribute("mq:medium", true, true, false, true));
            tgdefAttr.Add(new TagDefinitionAttribute("mq:filtered", true, true, false, true));
            tgdefAttr.Add(new TagDefinitionAttribute("mq:long", true, true, false, true));
            tgdefAttr.Add(new TagDefinitionAttribute("mq:export", true, false, false, true));
            tgdef.Add(new TagDefinitionElement("mq:xliff2", TagDefinitionElement.RequiredType.Unknown, tgdefAttr));

            // Reset dictionary
            if (isSegmentCDATA.Count != 0)
            {
                // Both dictionaries are cleared so a repeated call starts fresh; their ContainsKey
                // guards would otherwise keep values from an earlier run.
                isSegmentCDATA.Clear();
            }
            if (canResegment.Count != 0)
            {
                canResegment.Clear();
            }

            // To set up new lines
            int lineIndex = 0;

            foreach (var unit in units)
            {
                // Setting new line at source -  target.
                if (config.ReflectSegmentation)
                {
                    // Under ReflectSegmentation each unit starts a new part label, which its
                    // resegmentable segments then share.
                    lineIndex += 1;
                }
                // Process the Segment set its chancke atributes.
                TranslatableSection section = processSegments(unit, ref lineIndex, tgdef);

                // Add Notes to every part.
                if (section != null)
                {
                    // Every unit note is added to every meta of the unit's section, iterating the
                    // notes from last to first.
                    foreach (var meta in section.MetaList)
                    {
                        for (int i = unit.unitNotes.Count - 1; i >= 0; i--)
                        {
                            var note = unit.unitNotes.ElementAt(i);
                            var noteAppliesTo = note.Value.TryGetOrNull("appliesTo");
                            // A missing appliesTo gives SourceAndTarget, "source" gives Source and
                            // any other value gives Target.
                            var appliesTo = noteAppliesTo != null ? noteAppliesTo == "source" ? CommentAppliesTo.Source : CommentAppliesTo.Target : CommentAppliesTo.SourceAndTarget;
                            meta.AddComment(new Comment(note.Value.TryGetOrNull("text"), "XLIFF 2 filter", new TimeStamp(DateTime.Now.ToUniversalTime()), 0, CommentOrigin.Regular, appliesTo));
                        }
                    }
                    // Units whose segments were all skipped yield null and are left out.
                    ret.Add(section);
                }
            }

            // Save cdata settings in config
            if (storageDir != "")
            {
                // One line per entry: the unit id with each comma replaced by MQCOMMAQM so commas
                // only separate fields, the segment index and the two CDATA flags; unit "a,b" at
                // index 0 with CDATA-only source gives "aMQCOMMAQMb,0,True,False".
                using (var writer = new StreamWriter(DocConverterFileSystem.Default.File.Create(Path.Combine(storageDir, "cdata_settings.txt"))))
                {
                    foreach (var cdata in isSegmentCDATA)
                    {
                        writer.WriteLine("{0},{1},{2},{3}", cdata.Key.Item1.Replace(",", "MQCOMMAQM"), cdata.Key.Item2, cdata.Value.Item1, cdata.Value.Item2);
                    }
                }
            }

            //Save resegment setting  in config
            if (storageDir != "")
            {
                // One line per entry with context id, part label and flag; here the id is written
                // without comma replacement.
                using (var writer = new StreamWriter(DocConverterFileSystem.Default.File.Create(Path.Combine(storageDir, "canResegment_settings.txt"))))
                {
                    foreach (var canReseg in canResegment)
                    {
                        writer.WriteLine("{0},{1},{2}", canReseg.Key.Item1, canReseg.Key.Item2, canReseg.Value);
                    }
                }
            }
            // Returns the sections together with the tag definition list as extended during
            // conversion.
            return (ret, tgdef);
        }

        // Process the lowest Level Elements and set the specified Atribut parts of the TranslatableSection
        private TranslatableSection processSegments(XLIFF2Unit unit, ref int index, List<TagDefinitionElement> tgdef)
        {
            // Section where text is stored, index of segments and element where the splitJoin mode for unit is detected.
            TranslatableSection section = null;
            // Counts only segments that pass the skip tests, matching the isSegmentCDATA keys.
            int segIndex = 0;
            // Unit-wide mode given to a newly created section; Frozen unless the configured mode
            // changes it.
            SectionSegmentationMode unitSegmode = SectionSegmentationMode.Frozen;
            XLIFF2Configuration.Xliff2SegmentationMode mode = config.SegmentationMode;

            // Setting segmentation modes for unit
            switch (mode)
            {
                case X.XLIFF2Configuration.Xliff2SegmentationMode.IfThereIsNoTarget:
                    // In IfThereIsNoTarget mode the unit becomes updatable only if it is
                    // translatable and at least one non-ignorable child has a source with children
                    // that is not whitespace-only.
                    if (unit.translate && (unit.children.Any(segment => segment.name != "ignorable" && segment.children[0].children.Count != 0 && !checkIfElementContainsOnlyWs(segment.children[0]))))
                    {
                        unitSegmode = SectionSegmentationMode.UpdateWhileTranslating;
                    }
                    break;

                case X.XLIFF2Configuration.Xliff2SegmentationMode.WheneverSameNumberOfSegments:
                    unitSegmode = SectionSegmentationMode.UpdateWhileTranslating;
                    break;

                case X.XLIFF2Configuration.Xliff2SegmentationMode.Never:
                    //This is default for section
                    break;

                default:
                    break;
            }

            // Detect sets wih empty and only WS source
            for (int i = 0; i < unit.children.Count; i++)
            {
                // Verification of element in unit
                if (unit.children[i].name == "ignorable")
                {
                    continue;
                }
                // Whitespace-only sources are skipped unless OnlyWSSource is on and empty sources
                // unless EmptySource is on; processXML used corresponding conditions on its source
                // flags to keep the target text or write a label.
                if (checkIfElementContainsOnlyWs(unit.children[i].children[0]) && !config.OnlyWSSource)
                {
                    continue;
                }
                if (unit.children[i].children[0].children.Count == 0 && !config.EmptySource)
                {
                    continue;
                }

                // Collecting infos from element
                XLIFF2Segment child = unit.children[i] as XLIFF2Segment;
                SectionText src = new SectionText();
                SectionText trg = new SectionText();
                string startingWs = "";
                string endingWs = "";
                string traglastWS = "";    //not used
                string traglastWS2 = "";   //not used
                bool hasOnlyCdataSource = false;
                bool hasOnlyCdataTarget = false;
                // With ImportWS off, spaces at the edges of source and target are cut off, and the
                // source's cut spaces go to the meta; a whitespace-only source is kept whole.
                bool hideWS = !config.ImportWS && !checkIfElementContainsOnlyWs(child.children[0]);

                // Get data from souce and target
                (src, startingWs, endingWs, hasOnlyCdataSource) = processElement(child.children[0], unit, hideWS, src, tgdef, new List<Tuple<string, string>>());
                if (child.children.Count != 1)
                {
                    (trg, traglastWS, traglastWS2, hasOnlyCdataTarget) = processElement(child.children[1], unit, hideWS, trg, tgdef, new List<Tuple<string, string>>());
                }
                // An empty target makes processElement report false, so it takes the source's
                // CDATA flag instead.
                if (child.children[1].children.Count == 0)
                {
                    hasOnlyCdataTarget = hasOnlyCdataSource;
                }
                

                // add isSegmentCdata 
                if (!isSegmentCDATA.ContainsKey((unit.unitId, segIndex)))
                {
                    // The first entry for a key is kept.
                    isSegmentCDATA.Add((unit.unitId, segIndex), new Tuple<bool,bool>(hasOnlyCdataSource,hasOnlyCdataTarget));
                }

                // Set Segment and split/join modes
                (SectionSegmentationMode segmode, SectionSplitJoinMode splitmode) = getSegmentModes(unit, trg.Length, i);
                // Get canResegment atribute from translate unit
                var atrCanResegment = child.attributes.FirstOrDefault(atr => atr.Key == "canResegment").Value;
                // A segment attribute counts as true only for "yes", so any other value gives
                // false, unlike checkAtrYesNoValue, which falls back to the default; without the
                // attribute the unit's inherited value applies.
                var segCanResegment = (atrCanResegment == null) ? unit.canResegment : (atrCanResegment == "yes");
                // With AppendSegmentIDs and a segment id the context becomes unit id, '-' and
                // segment id, for example "g1-u5-s2"; otherwise it is the unit id alone.
                var cachetTestedUnitId = (child.id != null && config.AppendSegmentIDs) ? unit.unitId + '-' + child.id : unit.unitId;

                // True when no later child of the unit will be imported: each remaining one is
                // ignorable or fails the same skip tests as above. The last imported segment
                // therefore gets no trailing structural tag.
                var isLast = i+1 == unit.children.Count || unit.children.GetRange(i+1, unit.children.Count - i-1).All(item=>item.name == "ignorable" || (checkIfElementContainsOnlyWs(item.children[0]) && !config.OnlyWSSource) || item.children[0].children.Count == 0 && !config.EmptySource);

                // Add Section, note that the section is updated, not overwritten.
                section = createSection(src, trg, ref index, startingWs, endingWs, segCanResegment, unit.translate, unitSegmode, segmode, splitmode, section, cachetTestedUnitId, isLast, getRentazoState(child)) ;

                // Advances only for imported segments.
                segIndex++;
            }
            // Null when every segment was skipped.
            return section;
        }

        //Check if Element contains ony WS parts
        private bool checkIfElementContainsOnlyWs(XLIFF2Element element)
        {
            // An element without children is not whitespace-only, so empty sources are left to the
            // separate empty test.
            if (element.children.Count == 0)
            {
                return false;
            }
            foreach (var item in element.children)
            {
                // Any tag child disqualifies the element, and every text and CDATA value must
                // consist of whitespace; children "  " and CDATA "\n" give true.
                if (item.name != "cdata" && item.name != "text")
                {
                    return false;
                }
                if (!item.value.All(c => Char.IsWhiteSpace(c)))
                {
                    return false;
                }
            }
            return true;
        }

        // Get segment mode and split join mode for every child
        private (SectionSegmentationMode segmode, SectionSplitJoinMode splitmode) getSegmentModes(XLIFF2Unit unit, int trgLength, int index)
        {
            // Under IfThereIsNoTarget only a segment whose target SectionText is empty becomes
            // updatable, under WheneverSameNumberOfSegments every segment does, otherwise it stays
            // Frozen.
            SectionSegmentationMode segmode = SectionSegmentationMode.Frozen;
            switch (config.SegmentationMode)
            {
                case X.XLIFF2Configuration.Xliff2SegmentationMode.IfThereIsNoTarget:
                    if (trgLength == 0)
                    {
                        segmode = SectionSegmentationMode.UpdateWhileTranslating;
                    }
                    break;

                case X.XLIFF2Configuration.Xliff2SegmentationMode.WheneverSameNumberOfSegments:
                    segmode = SectionSegmentationMode.UpdateWhileTranslating;
                    break;

                case X.XLIFF2Configuration.Xliff2SegmentationMode.Never:
                    //This is default for section
                    break;
            }
            bool isLastChildOfSeg = false;
            // index counts all unit children, including ignorables and skipped segments; a segment
            // followed directly by an ignorable gets SplitAlways, so children [segment, ignorable,
            // segment] give SplitAlways for index 0 and Default for index 2.
            if (index + 1 < unit.children.Count)
            {
                isLastChildOfSeg = unit.children[index + 1].name == "ignorable";
            }
            var splitmode = isLastChildOfSeg ? SectionSplitJoinMode.SplitAlways : SectionSplitJoinMode.Default;
            return (segmode, splitmode);
        }

        // Process elements to build skeleton and text tree. An update of section is reqired if just some of the strings should be hidden or full
        private (SectionText, string, string, bool) processElement(XLIFF2Element element, XLIFF2Unit unit, bool hideWS, SectionText ret, List<TagDefinitionElement> tgdef, List<Tuple<string, string>> closeTagDisp)
        {
            // Used to remeber last stored tags in a file, get updated in processWhitesap
            string startingWs = "";
            string endingWs = "";
            // Starts true and is cleared by the first text, CDATA or tag child, so only a leading
            // text or CDATA child has its starting spaces cut.
            bool isNotFirstText = true;
            // Starts true for a non-empty element and is cleared by any "text" child, including
            // stored whitespace, or by text nested in an inline or annotation tag; tags alone keep
            // it, so CDATA followed by an empty ph stays true.
            bool hasOnlyCData = element.children.Count != 0 ? true : false;
            // Becomes false after a translate="no" annotation, so the next annotation-tag child at
            // this level, normally its Closing node, is passed over, after which it resets to
            // true.
            bool isNotFirstAnnoTag = true;

            if (element.children.Count != 0)
            {
                for (int i = 0; i < element.children.Count; i++)
                {
                    var child = element.children[i];

                    // Ending spaces are cut only from the last child; startingWs and endingWs end
                    // up holding what the last text or CDATA child produced.
                    bool isLastChild = (i == (element.children.Count - 1));
                    switch (child.name)
                    {
                        // Text bricks
                        case "cdata":
                            (ret, startingWs, endingWs) = processWhiteSpaces(child.value, ret, hideWS && isNotFirstText, hideWS && isLastChild);
                            if (isNotFirstText)
                            {
                                isNotFirstText = false;
                            }
                            break;

                        case "text":
                            hasOnlyCData = false;
                            (ret, startingWs, endingWs) = processWhiteSpaces(child.value, ret, hideWS && isNotFirstText, hideWS && isLastChild);
                            if (isNotFirstText)
                            {
                                isNotFirstText = false;
                            }
                            break;
                    }

                    // ITags
                    if (InlineTags.Contains(child.name))
                    {
                        if (isNotFirstText)
                        {
                            isNotFirstText = false;
                        }
                        // processInlineTags also recurses into the tag's content, sharing
                        // closeTagDisp and updating the CDATA flag.
                        processInlineTags(child, unit, ref ret, tgdef, closeTagDisp, ref hasOnlyCData);
                    }
                    if (AnnotationTags.Contains(child.name))
                    {
                        if (isNotFirstText)
                        {
                            isNotFirstText = false;
                        }
                        if (isNotFirstAnnoTag)
                        {
                            // An mrk with translate="no" and text becomes one standalone tag here
                            // and returns false, so its Closing sibling is not turned into a
                            // second tag.
                            isNotFirstAnnoTag = processAnnotationTag(child, unit, ref ret, tgdef, closeTagDisp, ref hasOnlyCData);
                        }
                        else
                        {
                            isNotFirstAnnoTag = true;
                        }
                    }
                }
            }
            return (ret, startingWs, endingWs, hasOnlyCData);
        }

        // Process inline tags to sectionTexts
        private void processInlineTags(XLIFF2Element child, XLIFF2Unit unit, ref SectionText ret, List<TagDefinitionElement> tgdef, List<Tuple<string, string>> closeTagDisp, ref bool isCdata)
        {
            // Add attributes to tagdefs
            var tagindex = tgdef.FindIndex(t => t.Name == "mq:xliff2");
            // Merges this element's attribute names into the mq:xliff2 definition; the list must
            // hold that definition, as created in toTranslatableSections.
            tgdef[tagindex] = tgdef[tagindex].CloneAndMerge(new TagDefinitionElement("mq:xliff2", TagDefinitionElement.RequiredType.Unknown, getTagDefinitionAttributes(child)));

            //Create tag
            SectionTag newTag = new SectionTag(child.type, "mq:xliff2");

            // Each tag gets mq:medium, mq:filtered and mq:long display attributes, with mq:long
            // always the element name.
            switch (child.type)
            {
                case SectionTag.Types.Standalone:
                    // Standalone display order is the disp attribute, then the original data named
                    // by dataRef, then the element name; a ph with dataRef "d1" shows the text
                    // stored under "d1", or "ph" when nothing is stored there.
                    if (child.attributes.ContainsKey("disp"))
                    {
                        newTag.Attributes.Add(new SectionAttribute("mq:medium", child.attributes.TryGetOrNull("disp")));
                        newTag.Attributes.Add(new SectionAttribute("mq:filtered", child.attributes.TryGetOrNull("disp")));
                        newTag.Attributes.Add(new SectionAttribute("mq:long", child.name));
                    }
                    else if (child.attributes.ContainsKey("dataRef"))
                    {
                        //search refId in unit.UnitData wich has Dictionary<string, string> and return the string with the key -> child.attributes refId. If Null then return Elementname
                        var dataRef = unit.unitData.TryGetOrNull(child.attributes.TryGetOrNull("dataRef"));
                        var dispString = dataRef != null ? dataRef : child.name;
                        newTag.Attributes.Add(new SectionAttribute("mq:medium", dispString));
                        newTag.Attributes.Add(new SectionAttribute("mq:filtered", dispString));
                        newTag.Attributes.Add(new SectionAttribute("mq:long", child.name));

                    }
                    else
                    {
                        newTag.Attributes.Add(new SectionAttribute("mq:medium", child.name));
                        newTag.Attributes.Add(new SectionAttribute("mq:filtered", child.name));
                        newTag.Attributes.Add(new SectionAttribute("mq:long", child.name));
                    }
                    break;

                case SectionTag.Types.Opening:
                    // Opening tags use dispStart and dataRefStart in the same way.
                    if (child.attributes.ContainsKey("dispStart"))
                    {
                        newTag.Attributes.Add(new SectionAttribute("mq:medium", child.attributes.TryGetOrNull("dispStart")));
                        newTag.Attributes.Add(new SectionAttribute("mq:filtered", child.attributes.TryGetOrNull("dispStart")));
                        newTag.Attributes.Add(new SectionAttribute("mq:long", child.name));
                    }
                    else if (child.attributes.ContainsKey("dataRefStart"))
                    {
                        //search refId in unit.UnitData wich has Dictionary<string, string> and return the string with the key -> child.attributes refId. If Null then return Elementname
                        var dataRefStart = unit.unitData.TryGetOrNull(child.attributes.TryGetOrNull("dataRefStart"));
                        var dispString = dataRefStart != null ? dataRefStart : child.name;
                        newTag.Attributes.Add(new SectionAttribute("mq:medium", dispString));
                        newTag.Attributes.Add(new SectionAttribute("mq:filtered", dispString));
                        newTag.Attributes.Add(new SectionAttribute("mq:long", child.name));
                    }
                    else
                    {
                        newTag.Attributes.Add(new SectionAttribute("mq:medium", child.name));
                        newTag.Attributes.Add(new SectionAttribute("mq:filtered", child.name));
                        newTag.Attributes.Add(new SectionAttribute("mq:long", child.name));
                    }

                    // The display for the matching Closing node is pushed here from dispEnd,
                    // dataRefEnd or the element name, so nested pairs close in reverse order.
                    if (child.attributes.ContainsKey("dispEnd"))
                    {
                        string dispEndTest = child.attributes.TryGetOrNull("dispEnd");
                        closeTagDisp.Add(new Tuple<string, string>(dispEndTest, dispEndTest));
                    }
                    else if (child.attributes.ContainsKey("dataRefEnd"))
                    {
                        //search refId in unit.UnitData wich has Dictionary<string, string> and return the string with the key -> child.attributes refId. If Null then return Elementname
                        var dataRefEnd = unit.unitData.TryGetOrNull(child.attributes.TryGetOrNull("dataRefEnd"));
                        closeTagDisp.Add(new Tuple<string, string>(dataRefEnd != null ? dataRefEnd : child.name, dataRefEnd != null ? dataRefEnd : child.name));
                    }
                    else
                    {
                        closeTagDisp.Add(new Tuple<string, string>(child.name, child.name));
                    }
                    break;

                case SectionTag.Types.Closing:
                    // A Closing node takes the most recently pushed pair, shared through recursion
                    // with annotation tags of the same side; self-closing sc and ec are Standalone
                    // nodes, so only elements with end tags use this stack.
                    var comparer = closeTagDisp.Last();
                    newTag.Attributes.Add(new SectionAttribute("mq:medium", comparer.Item1));
                    newTag.Attributes.Add(new SectionAttribute("mq:filtered", comparer.Item2));
                    newTag.Attributes.Add(new SectionAttribute("mq:long", child.name));
                    closeTagDisp.Remove(comparer);

                    break;
                default:
                    throw new Exception("Unknown Tag Type!");
            }

            // Adding the other attributs and settiöng them in the SectionTag
            foreach (var key in child.attributes.Keys)
            {
                // All original attributes follow the three display attributes, and the tag is
                // appended at the current position of the SectionText.
                newTag.Attributes.Add(new SectionAttribute(key, child.attributes.TryGetValueOrReturn(key, "")));
            }
            ret.AppendITag(newTag);

            // Create Tag content recursivly
            if (child.children.Count != 0)
            {
                // Content is processed with trimming off and the same close-tag list; nested text
                // clears the caller's CDATA flag, while CDATA-only content leaves it.
                bool dummyisCdata = false;
                string dummyStartingWs, dummyEndingws;
                (ret, dummyStartingWs, dummyEndingws, dummyisCdata) = processElement(child, unit, false, ret, tgdef, closeTagDisp);
                if (!dummyisCdata)
                    isCdata = dummyisCdata;
            }
        }

        // Process annotation tags to sectionTexts
        private bool processAnnotationTag(XLIFF2Element child, XLIFF2Unit unit, ref SectionText ret, List<TagDefinitionElement> tgdef, List<Tuple<string, string>> closeTagDisp, ref bool isCdata)
        {
            // Add attributes to tagdefs
            var tagindex = tgdef.FindIndex(t => t.Name == "mq:xliff2");
            // Same attribute merge into mq:xliff2 as for inline tags.
            tgdef[tagindex] = tgdef[tagindex].CloneAndMerge(new TagDefinitionElement("mq:xliff2", TagDefinitionElement.RequiredType.Unknown, getTagDefinitionAttributes(child)));

            //Create tag
            SectionTag newTag = new SectionTag(child.type, "mq:xliff2");

            switch (child.type)
            {
                case SectionTag.Types.Standalone:
                case SectionTag.Types.Opening:
                    // Set mq:medium, mq:filtered and mq:long part for standalone and opening attributes.
                    var type = child.attributes.TryGetOrNull("type");
                    var translate = child.attributes.TryGetOrNull("translate");
                    string medium = "";
                    string filtered = "";
                    string longDis = "";
                    // if tag should not be translated create an placeholder tag of the form as the input. Dump placeholdertag in ret (Section text). Then return false no next annotation tag alowd.
                    if (translate == "no")
                    {
                        // A translate="no" marker is flattened into one standalone tag: mq:export
                        // holds its markup rebuilt as an mrk element with the original attributes
                        // and content, mq:medium the content text and mq:filtered the type plus
                        // content, so type "term" and text "Foo" give "term: Foo". Its content is
                        // not recursed into.
                        string export = "<mrk";
                        foreach (var atr in child.attributes)
                        {
                            newTag.Attributes.Add(new SectionAttribute(atr.Key, atr.Value));
                            export += " " + atr.Key + "=\"" + atr.Value + "\"";
                        }

                        export += ">";
                        var exportText = getNonTransaltableText(child, ref export);
                        medium = exportText;
                        filtered = type + ": " + exportText;
                        longDis = child.name;
                        export += "</mrk>";

                        newTag.Attributes.Add(new SectionAttribute("mq:medium", medium));
                        newTag.Attributes.Add(new SectionAttribute("mq:filtered", filtered));
                        newTag.Attributes.Add(new SectionAttribute("mq:long", longDis));
                        newTag.Attributes.Add(new SectionAttribute("mq:export", export));
                        // Forced standalone so no Closing pair is expected; returning false makes
                        // processElement skip the next annotation tag.
                        newTag.TagType = SectionTag.Types.Standalone;

                        ret.AppendITag(newTag);
                        return false;
                    }
                    else
                    {
                        // Other markers show their name unless typed: "term" shows "term: " plus
                        // value, else ref, else nothing, and "comment" shows "comment: " plus
                        // value, so type comment with value "check" gives filtered "comment:
                        // check".
                        var value = child.attributes.TryGetOrNull("value");
                        var refe = child.attributes.TryGetOrNull("ref");
                        medium = child.name;
                        filtered = child.name;
                        longDis = child.name;
                        if (type == "term")
                        {
                            medium = "term";
                            filtered = "term: " + (value != null ? value : (refe != null ? refe : ""));
                        }
                        else if (type == "comment")
                        {
                            medium = "comment";
                            filtered = "comment: " + (value != null ? value : "");
                        }
                        newTag.Attributes.Add(new SectionAttribute("mq:medium", medium));
                        newTag.Attributes.Add(new SectionAttribute("mq:filtered", filtered));
                        newTag.Attributes.Add(new SectionAttribute("mq:long", longDis));
                        // Only Opening markers push a display pair; standalone markers leave the
                        // stack untouched.
                        if (child.type == SectionTag.Types.Opening)
                            closeTagDisp.Add(new Tuple<string, string>(medium, filtered));
                    }
                    break;
                // For every closing tag set the corresoionding closing placeholder
                case SectionTag.Types.Closing:
                    // Takes the pair pushed by the matching Opening marker or inline tag, as in
                    // processInlineTags.
                    var comparer = closeTagDisp.Last();
                    newTag.Attributes.Add(new SectionAttribute("mq:medium", comparer.Item1));
                    newTag.Attributes.Add(new SectionAttribute("mq:filtered", comparer.Item2));
                    newTag.Attributes.Add(new SectionAttribute("mq:long", child.name));
                    closeTagDisp.Remove(comparer);
                    break;

                default:
                    throw new Exception("Unknown Tag Type!");
            }

            // Create Tag infos for tagdefs
            foreach (var key in child.attributes.Keys)
            {
                newTag.Attributes.Add(new SectionAttribute(key, child.attributes.TryGetValueOrReturn(key, "")));
            }
            ret.AppendITag(newTag);

            // Create Tag content including exporting content recursivle   
            if (child.children.Count != 0)
            {
                bool dummyisCdata = false;
                string dummyStartingWs, dummyEndingws;
                (ret, dummyStartingWs, dummyEndingws, dummyisCdata) = processElement(child, unit, false, ret, tgdef, closeTagDisp);
                if (!dummyisCdata)
                    isCdata = dummyisCdata;
            }

            // true lets the next annotation tag be processed normally.
            return true;
        }

        // Special function for translate = "no", to retrieve content and attributes
        private string getNonTransaltableText(XLIFF2Element element, ref string export)
        {
            // Builds the returned display text and, through the ref parameter, the export markup
            // at the same time; text is escaped for &, < and > in both, while CDATA is copied raw.
            string realContent = "";
            foreach (var child in element.children)
            {
                switch (child.name)
                {
                    case "cdata":
                        realContent += child.value;
                        export += child.value;
                        break;

                    case "text":
                        realContent += child.value.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
                        export += child.value.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
                        break;
                }
                if (InlineTags.Contains(child.name) || AnnotationTags.Contains(child.name))
                {
                    // Nested tags are rebuilt as markup, Closing nodes as end tags and Standalone
                    // ones self-closed, and their content joins the display text after a space;
                    // text "a", then a pc with id "1" holding "b", then its Closing node give
                    // display "a b " and export a<pc id="1">b</pc>.
                    export += child.type == SectionTag.Types.Closing ? ("</" + child.name) : ("<" + child.name);
                    foreach (var atr in child.attributes)
                    {
                        export += " " + atr.Key + "=\"" + atr.Value + "\"";
                    }
                    export += child.type == SectionTag.Types.Standalone ? "/>" : ">";
                    realContent += " " + getNonTransaltableText(child, ref export);
                }
            }
            return realContent;
        }

        private ushort getRentazoState(XLIFF2Element segment)
        {
            // A segment without state counts as "missing"; an exact match in the configured
            // mapping wins, otherwise the "other" entry, otherwise NotStarted.
            string segState = segment.attributes.FirstOrDefault(atr => atr.Key == "state").Value ?? "missing";
            Xliff2RentazoStateMapping mapping = null;
            var mappingList = config.Xliff2RentaZoStateMapping.ToList();
            //If mapping exits in config, get it, else use 'other's mapping
            if (mappingList.Any(item => item.XliffState == segState))
            {
                mapping = mappingList.Find(item => item.XliffState == segState);
            }
            else
            {
                mapping = mappingList.Find(item => item.XliffState == "other");
            }
            // If still mapping not found, return NotStarted
            if (mapping != null)
            {
                return TranslationStatusWrapper.ToCommonTranslatonState(mapping.RentaZoStateEnum);
            }
            return TranslationStatusWrapper.ToCommonTranslatonState(TranslationStatusWrapper.TranslationState.NotStarted);
        }

        // Set Section texts to the translable sections. If new section create one
        private TranslatableSection createSection(SectionText srcST, SectionText trgST, ref int index, string startingWs, string endingWs, bool segCanResegment, bool translate, SectionSegmentationMode unitSegmode, SectionSegmentationMode segMode, SectionSplitJoinMode splitJoinMode, TranslatableSection section, string unitId, bool isLast, ushort rentazoState = 7001)
        {
            // Divide Section if new lines are not allowed.
            section = (config.NewLineBreak && !(this.canEmitBreakingWS) && translate) ?
                breakAfterNewLines(srcST, trgST, ref index, startingWs, endingWs, segCanResegment, unitSegmode, segMode, splitJoinMode, section, unitId, isLast, rentazoState):
                noBreakAfterNewLines(srcST, trgST, ref index, startingWs, endingWs, segCanResegment, translate, unitSegmode, segMode, splitJoinMode, section, unitId, isLast, rentazoState);
            // Splitting at line breaks applies only when NewLineBreak is on, canEmitBreakingWS is
            // off and the unit is translatable; both paths update and return the section passed
            // in, creating it when null, so processSegments threads one section through a whole
            // unit.
            return section;
        }

        // Create sections with additional Metas that contains a whole segment.
        private TranslatableSection noBreakAfterNewLines(SectionText srcST, SectionText trgST, ref int index, string startingWs, string endingWs, bool segCanResegment, bool translate, SectionSegmentationMode unitSegmode, SectionSegmentationMode segMode, SectionSplitJoinMode splitJoinMode, TranslatableSection section, string unitId, bool isLast, ushort rentazoState)
        {
            // Check if IfThereIsNoTarget Segmationmode is selected. 
            // Setting flag for empty and wsonly source respectivle.
            SectionText trgST2 = config.SegmentationMode == XLIFF2Configuration.Xliff2SegmentationMode.IfThereIsNoTarget && trgST.Length == 0 ? new SectionText() : trgST;
            // Counts only when EmptySource is on; empty sources are otherwise already skipped by
            // processSegments.
            bool isEmptySource = srcST.Length == 0 && config.EmptySource;
            // All holds for an empty source, so with OnlyWSSource on an empty source also counts
            // as whitespace-only; tabs and line breaks became mq:ch tags with no Char, so a source
            // containing them fails this test.
            bool isWsOnlySource = srcST.Chars.All(item => item.Char != null && Char.IsWhiteSpace((item.Char)??'\0')) && config.OnlyWSSource;


            // Under ReflectSegmentation a segment that cannot resegment must be cut off from
            // earlier text: if the section's last source end point does not follow a structural
            // tag, one is appended and that end point moved to the new end, and likewise on the
            // target when this target has text.
            if (section != null && config.ReflectSegmentation && !segCanResegment)
            {
                if (!section.Source.Chars[section.SourceSegEndPoints.Last() - 1].IsStructuralTag)
                {
                    section.Source.AppendStructuralTag(false, false, false, false, false);
                    section.SourceSegEndPoints.Remove(section.SourceSegEndPoints.Last());
                    section.SourceSegEndPoints.Add(section.Source.Length);
                    if (trgST.Length != 0)
                    {
                        section.Target.AppendStructuralTag(false, false, false, false, false);
                        section.TargetSegEndPoints.Remove(section.TargetSegEndPoints.Last());
                        section.TargetSegEndPoints.Add(section.Target.Length);
                    }
                }
            }

            // Create new Section if non exits (firts unit and after reset through <group>, <unit>, <file>)
            if (section == null)
            {
                // The first imported segment creates the section; in IfThereIsNoTarget mode with
                // an empty target, trgST2 is a fresh empty SectionText.
                section = new TranslatableSection(srcST, trgST2, unitSegmode, SectionSplitJoinMode.Default, !config.ImportWS);
                // A structural tag separates this segment from the next unless it is the last
                // imported one; under ReflectSegmentation resegmentable segments get no separator
                // and run together. The target gets one only when it has text.
                if (!isLast && (!config.ReflectSegmentation || !segCanResegment))
                {
                    section.Source.AppendStructuralTag(false, false, false, false, false);
                    if (trgST.Length != 0)
                        section.Target.AppendStructuralTag(false, false, false, false, false);
                }
            }
            else
            // Append new text if section already exits
            {
                // Later segments are appended; an empty target adds nothing, so target lengths can
                // lag behind the source.
                section.Source.AppendSectionText(srcST);
                if (trgST.Length != 0)
                {
                    section.Target.AppendSectionText(trgST2);
                }
                if (!isLast)
                {
                    if (!config.ReflectSegmentation || !segCanResegment)
                    {
                        section.Source.AppendStructuralTag(false, false, false, false, false);
                        if (trgST.Length != 0)
                        {
                            section.Target.AppendStructuralTag(false, false, false, false, false);
                        }
                    }
                }
            }

            // Create Meta counterpart by adding offset to endpoints. Then set segmentations as detected before.
            SectionMeta meta = section.CreateNewMeta(false, section.Source.Length, section.Target.Length, SectionSegmentationMode.Default, SectionSplitJoinMode.Inherit);
            // The meta's end points are the current source and target lengths; it carries the
            // context id.
            meta.Context = unitId;
            // Untranslatable units give locked metas that keep the modes given to CreateNewMeta;
            // translatable ones freeze empty or whitespace-only sources and otherwise use the
            // segment mode.
            if (!translate)
            {
                meta.Locked = !translate;
            }
            else
            {
                meta.SegmentSegmentationMode = ((isEmptySource || isWsOnlySource) ? SectionSegmentationMode.Frozen : segMode);
                meta.SegmentSplitJoinMode = splitJoinMode;
            }
            // Activate state
            if (rentazoState != 7001)
            {
                meta.TranslationState = rentazoState;
            }
            //Set empty and wsonly fi necessary.
            meta.EmptySource = isEmptySource;
            meta.WsOnlySource = isWsOnlySource;

            //Increment Device for next group. Only once per Sec if resegmentation is alowed, For every Segment otherwise.
            if (!config.ReflectSegmentation || !segCanResegment)
            {
                // Without ReflectSegmentation every segment takes the next label. With it, the
                // unit start adds one, resegmentable segments reuse the current label and others
                // get their own with one added before and after: from 0, segments A
                // (resegmentable), B (not) and C (resegmentable) get 1, 2 and 3, leaving 3, so the
                // next unit starts at 4.
                index++;
            }
            meta.PartLabels.Add(index);

            // Hide starting or ending Ws if configured
            if (!config.ImportWS)
            {
                // The cut leading and trailing spaces are stored on the meta with their counts.
                var temp = new SectionText();
                temp.AppendString(startingWs, false, false, false, false, false);
                meta.StartingWs = temp;
                meta.StartingWsCount = temp.Length;

                temp = new SectionText();
                temp.AppendString(endingWs, false, false, false, false, false);
                meta.EndingWs = temp;
                meta.EndingWsCount = temp.Length;
            }

            //For export
            if (!canResegment.ContainsKey((unitId, index)))
            {
                // Recorded under the label just assigned.
                canResegment.Add((unitId, index), segCanResegment);
            }

            //Index must be again incremented if in not reflect segmentation mode and resegmentation is allowed. Consider that resegmentation allowed only is possible if unreflect segmentation
            if (config.ReflectSegmentation && !segCanResegment)
            {
                index++;
            }

            return section;
        }

        // Main fuction of stuff with NewLineBreak set. Cut the Group at br's and create an section with the cutted up element for rentaZo storage. Set the proper meta segmentation mode at end.
        private TranslatableSection breakAfterNewLines(SectionText srcST, SectionText trgST, ref int index, string startingWs, string endingWs, bool segCanResegment, SectionSegmentationMode unitSegmode, SectionSegmentationMode segMode, SectionSplitJoinMode splitJoinMode, TranslatableSection section, string unitId, bool isLast, ushort rentazoState)
        {
            // Cutt up sectionTexts at multiple new lines or \r or \n accuring chars so that all new lines are at the end. The last element has not to be closed by a new line.
            var srcSegmented = segmentAtBr(srcST);
            // Both sides are cut into lines; the target may have more or fewer lines than the
            // source.
            var trgSegmented = segmentAtBr(trgST);
            // Number of source lines; after the loop it marks where leftover target lines begin.
            int counter = srcSegmented.Count;

            // Reflect segmentation to match with target and source, if neccesarry.
            if (section != null && config.ReflectSegmentation && !segCanResegment && !section.Source.Chars[section.SourceSegEndPoints.Last() - 1].IsStructuralTag)
            {
                section.Source.AppendStructuralTag(false, false, false, false, false);
                section.SourceSegEndPoints.Remove(section.SourceSegEndPoints.Last());
                section.SourceSegEndPoints.Add(section.Source.Length);
                if (trgST.Length != 0)
                {
                    section.Target.AppendStructuralTag(false, false, false, false, false);
                    section.TargetSegEndPoints.Remove(section.TargetSegEndPoints.Last());
                    section.TargetSegEndPoints.Add(section.Target.Length);
                }
            }

            // Increment Line index after sectionstart.
            if (!config.ReflectSegmentation || !segCanResegment)
            {
                // One increment before the lines and one after each line: without
                // ReflectSegmentation, from 0 a two-line segment gets labels 1 and 2 and leaves 3,
                // so the next segment starts at 4.
                index++;
            }

            //Add Information to unitsWithNewLineBreaks if there were new lines in the unit.
            if (!(srcSegmented.Count == trgSegmented.Count) && !unitsWithNewLineBreaks.ContainsKey(unitId))
            {
                if (srcSegmented.Count > 1)
                {
                    // Preview of the first source line: 50 characters, or all but its last one
                    // when shorter, which is usually its break tag; tag positions add nothing, so
                    // "Hello" plus a break tag gives "\"Hello[...]\"".
                    unitsWithNewLineBreaks.Add(unitId, "\"" + getSectionTextAsString(srcSegmented[0], 0, srcSegmented[0].Length > 50 ? 50 : srcSegmented[0].Length - 1) + "[...]\"");
                }
            }

            for (int i = 0; i < srcSegmented.Count; i++)
            {
                // Factors that specifiy the segmentaion of a part.
                bool isEmptySource = srcSegmented[i].Length == 0 && config.EmptySource;
                bool isWsOnlySource = srcSegmented[i].Chars.All(item => item.Char != null && Char.IsWhiteSpace((item.Char)??'\0')) && config.OnlyWSSource;
                SectionText corresBl;
                // Source lines beyond the target lines pair with an empty text; target lines
                // beyond the source lines are appended after the loop.
                if (i >= trgSegmented.Count)
                {
                    corresBl = new SectionText();
                }
                else
                {
                    corresBl = trgSegmented[i];
                }

                // Create new Section if non exits (first unit and after reset through <group>, <unit>, <file>)
                if (section == null)
                {
                    section = new TranslatableSection(srcSegmented[i], corresBl, unitSegmode, SectionSplitJoinMode.Default, !config.ImportWS);
                    // The structural tag goes only after the last line and not for the last
                    // imported segment; lines inside a segment are separated by their own break
                    // tags.
                    if (i + 1 == srcSegmented.Count && !isLast && (!config.ReflectSegmentation || !segCanResegment))
                    {
                        section.Source.AppendStructuralTag(false, false, false, false, false);
                        if (trgST.Length != 0)
                            section.Target.AppendStructuralTag(false, false, false, false, false);
                    }
                }

                // Append new text if section already exits
                else
                {
                    // Each line is appended and gets its own meta; target lines are appended only
                    // while there are any.
                    section.Source.AppendSectionText(srcSegmented[i]);
                    if (i < trgSegmented.Count)
                        section.Target.AppendSectionText(corresBl);
                    if (i + 1 == srcSegmented.Count && !isLast)
                    {                        
                        if (!config.ReflectSegmentation || !segCanResegment)
                        {
                            section.Source.AppendStructuralTag(false, false, false, false, false);
                            if (trgST.Length != 0)
                            {
                                section.Target.AppendStructuralTag(false, false, false, false, false);
                            }
                        }
                    }
                }

                // Create Meta counterpart by adding offset to endpoints. Then set segmentations as detected before.
                SectionMeta meta = section.CreateNewMeta(false, section.Source.Length, section.Target.Length, SectionSegmentationMode.Default, SectionSplitJoinMode.Inherit);
                meta.Context = unitId;
                // Empty or whitespace-only lines are frozen; others use the segment mode.
                meta.SegmentSegmentationMode = ((isEmptySource || isWsOnlySource) ? SectionSegmentationMode.Frozen : segMode);
                // Every line meta starts with Default; after the loop only the last one receives
                // the computed split/join mode.
                meta.SegmentSplitJoinMode = SectionSplitJoinMode.Default;

                // Always open at MQ, when new text added. Also needed to hide WS later in rentaZo.
                var state = (corresBl.Length == 0 || textContainsOnlyBrTag(corresBl)) ? TranslationStatusWrapper.TranslationState.NotStarted : TranslationStatusWrapper.TranslationState.PreTranslated;

                // A single-line segment keeps the mapped XLIFF state; split segments get
                // NotStarted for an empty or break-only target, else PreTranslated (the wrapper's names for the
                // not-translated and fuzzy states).
                meta.TranslationState = (srcSegmented.Count == 1) ? rentazoState : (TranslationStatusWrapper.ToCommonTranslatonState(state));
                //Set empty and wsonly fi necessary.
                meta.EmptySource = isEmptySource;
                meta.WsOnlySource = isWsOnlySource;

                // Each line gets its own label, advanced at the end of the loop body.
                meta.PartLabels.Add(index);

                // Hide starting or ending Ws if configured
                if (!config.ImportWS)
                {
                    //Start
                    var temp = new SectionText();
                    // Cut spaces belong to the segment edges: starting spaces go to the first
                    // line's meta and ending spaces to the last line's, the others get empty
                    // texts.
                    if (i == 0)
                    {
                        temp.AppendString(startingWs, false, false, false, false, false);
                    }
                    meta.StartingWs = temp;
                    meta.StartingWsCount = temp.Length;

                    // End
                    temp = new SectionText();
                    if (i == srcSegmented.Count - 1)
                    {
                        temp.AppendString(endingWs, false, false, false, false, false);
                    }
                    meta.EndingWs = temp;
                    meta.EndingWsCount = temp.Length;

                }

                // Increment index, par section
                index++;
            }

            //Set the expected segmentation mode for meta.
            section.MetaList[section.MetaList.Count - 1].SegmentSplitJoinMode = splitJoinMode;

            // If the last line as source has no new lines add the left target lines to TranslatableSectioN.
            if (counter < trgSegmented.Count)
            {
                // When the target has more lines than the source, the leftovers join the last
                // meta: a structural tag at its target end point is removed, the remaining lines
                // appended and the end point moved to the new length, so one source line with
                // three target lines gives one meta holding all three.
                int lenghtCounter = section.TargetSegEndPoints.Count - 1;
                if (section.Target.Chars[section.TargetSegEndPoints[lenghtCounter] - 1].IsStructuralTag)
                {
                    section.Target.Chars.RemoveAt(section.TargetSegEndPoints[lenghtCounter] - 1);
                }
                while (counter < trgSegmented.Count)
                {
                    section.Target.AppendSectionText(trgSegmented[counter]);
                    counter++;
                }
                section.TargetSegEndPoints[lenghtCounter] = section.Target.Length;
            }

            //For export
            if (!canResegment.ContainsKey((unitId, index)))
            {
                // Recorded under the label after the last line.
                canResegment.Add((unitId, index), segCanResegment);
            }

            //If resegment is allowed and not reflect segmentation mode increment is required again, because this reflects start and end This can result in -1 on target side if the resegment option is on.
            if (config.ReflectSegmentation && !segCanResegment)
            {
                // Same extra step as in noBreakAfterNewLines for a segment that cannot resegment.
                index++;
            }
            return section;
        }

        private bool textContainsOnlyBrTag(SectionText text)
        {
            // True only for a single mq:ch tag whose val is CR, LF or CRLF; a lone tab tag does
            // not count, so such a target is treated as having text.
            if (text.Length == 1 && text.Chars[0].ITag != null && text.Chars[0].ITag.Name == "mq:ch" && (text.Chars[0].ITag.Attributes.Find(item => item.Name == "val").Value == "\r\n" || text.Chars[0].ITag.Attributes.Find(item => item.Name == "val").Value == "\n" || text.Chars[0].ITag.Attributes.Find(item => item.Name == "val").Value == "\r"))
            {
                return true;
            }

            return false;
        }

        // cut up sectionText
        private List<SectionText> segmentAtBr(SectionText text)
        {
            // Splits a SectionText after each line-break tag, keeping the break at the end of its
            // line, and adds the final line only if non-empty; the result always has at least one
            // entry: "a", break, "b" give two lines, "a", break gives one, and empty input one
            // empty line.
            List<SectionText> segTexts = new List<SectionText>();
            SectionText currentText = new SectionText();
            StringBuilder simpleText = new StringBuilder();

            if (text.Length == 0)
            {
                segTexts.Add(currentText);
                return segTexts;
            }

            for (int i = 0; i < text.Length; i++)
            {
                SectionChar element = text.Chars[i];
                if (element.ITag != null)
                {
                    var typeAttribute = element.ITag.Attributes.FirstOrDefault(x => x.Name == "val");
                    // A tag whose val attribute is CR, LF or CRLF ends a line; other tags, tab
                    // tags included, stay inside it. Pending plain characters are flushed first to
                    // keep their order.
                    if (typeAttribute != null && NewLineChararcters.Contains(typeAttribute.Value))
                    {
                        currentText.AppendString(simpleText.ToString(), false, false, false, false, false);
                        currentText.AppendITag(element.ITag);
                        segTexts.Add(currentText);
                        currentText = new SectionText();
                    }
                    else
                    {
                        currentText.AppendString(simpleText.ToString(), false, false, false, false, false);
                        currentText.AppendITag(element.ITag);
                    }
                    simpleText.Clear();
                }
                else
                {
                    simpleText.Append(element.Char);
                }
            }
            if (simpleText.Length != 0)
            {
                currentText.AppendString(simpleText.ToString());
            }
            if (currentText.Length != 0)
            {
                segTexts.Add(currentText);
            }

            return segTexts;
        }

        private string getSectionTextAsString(SectionText st, int index, int count)
        {
            // count is an end index, not a length; tag positions have a null Char, which
            // StringBuilder appends as nothing.
            StringBuilder stb = new StringBuilder();
            for (int i = index; i < count; i++)
            {
                var el = st.Chars[i];
                stb.Append(el.Char);
            }
            return stb.ToString();
        }

        // PH tags plus productName field
        private List<TagDefinitionAttribute> getTagDefinitionAttributes(XLIFF2Element element)
        {
            List<TagDefinitionAttribute> attributes = new List<TagDefinitionAttribute>();
            foreach (var key in element.attributes.Keys)
            {
                // Every attribute name becomes a definition with the same flags as mq:medium.
                attributes.Add(new TagDefinitionAttribute(key, true, false, false, true));
            }
            return attributes;
        }

        // Trim needed whites at beginning and end. Write them not in skeleton, but let handeling on rentazo side.
        private (SectionText, string, string) processWhiteSpaces(string text, SectionText textST, bool hideWStartingWs, bool hideEndingWs)
        {
            // If [\r,\t,\n] ocour don't write them to skeleton.
            string startingWs = "";
            string endingWs = "";

            // Only the space character is cut here; tabs and line breaks at the edges stay and
            // become tags below, so "  a" with starting trim gives startingWs "  " and text "a".
            if (hideWStartingWs)
            {
                var dummy = getStartingWs(text);
                startingWs = dummy[0];
                text = dummy[1];
            }
            if (hideEndingWs)
            {
                var dummy = getEndingWs(text);
                endingWs = dummy[0];
                text = dummy[1];
            }

            // Write the text, if newlines ocure convert them in the right rentaZo tags. Possible new lines: \r,\n,and \r\n
            int current = 0;
            while (current < text.Length)
            {
                // The rest is split at tab, CR and LF, each becoming a standalone mq:ch tag whose
                // val holds the break; "a\r\nb\tc" gives "a", a "\r\n" tag, "b", a "\t" tag and
                // "c".
                int min = text.IndexOfAny(BreakingWsCharacters, current);
                if (min < 0)
                {
                    min = text.Length;
                }
                textST.AppendString(text.Substring(current, min - current));
                current = min;

                if (min < text.Length)
                {
                    // Two characters are taken only for the pair "\r\n"; "\n\r" yields two tags.
                    int lenght = min + 1 < text.Length && NewLineChararcters.Contains(text.Substring(min, 2)) ? 2 : 1;
                    SectionTag brTag = new SectionTag(SectionTag.Types.Standalone, "mq:ch");
                    brTag.Attributes.Add(new SectionAttribute("val", text.Substring(min, lenght)));
                    textST.AppendITag(brTag);
                    current += lenght;
                }
            }
            return (textST, startingWs, endingWs);
        }

        //Returns starting ws and rest of the text in a tuple.
        private string[] getStartingWs(string text)
        {
            int counter = 0;
            // Counts leading spaces; an empty text gives two empty strings and an all-space text
            // moves entirely into the first element, so "   " gives "   " and "".
            while (text.Length != 0 && text[counter] == ' ')
            {
                counter++;
                if (counter >= text.Length)
                {
                    break;
                }
            }
            string[] result = new string[2];
            result[0] = text.Substring(0, counter);
            result[1] = text.Substring(counter, text.Length - counter);
            return result;
        }

        //same as getStartingWS but reversed
        private string[] getEndingWs(string text)
        {
            if (text.Length == 0)
            {
                return new string[2] { "", text };
            }

            int counter = text.Length;
            // Counts back over trailing spaces, so "ab  " gives "  " and "ab".
            while (counter > 0 && text[counter - 1] == ' ')
            {
                counter--;
            }

            string[] result = new string[2];
            result[0] = text.Substring(counter, text.Length - counter);
            result[1] = text.Substring(0, counter);
            return result;
        }
    }
}
