/*
 * Walks an XML fragment node by node and splits it into text sections plus a skeleton string that
 * keeps everything outside those sections. Before each node is handled, ParsingStateTracker
 * decides whether the parser is in ordinary content, inside a non-translatable structural element,
 * or inside a non-translatable inline element; the matching handler then acts on the node. Text
 * and inline tags build up in the current SectionText until a structural tag, a segment-breaking
 * newline or the end of input closes it. Closing decides whether the section is kept or written
 * back into the skeleton as raw text. Tag definitions gathered along the way go to the
 * TagDefinitionConverter at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml;
using RentaZo.CoreStructures;
using RentaZo.DocConverters.XML;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MuLiXML
{
    public class NodeParser
    {
        #region Constructors
        /// <summary>
        /// sourceSections is optional. When it is given, closeCurrentSection compares each closed
        /// section with the entry of sourceSections at the same position as in allSections. That
        /// position counts whitespace-only sections and attribute sections too.
        /// </summary>
        public NodeParser(MuLiXMLConfig filterConfiguration, WSHandlingType rootWhiteSpaceHandling, List<SectionText> sourceSections = null)
        {
            this.filterConfiguration = filterConfiguration;
            this.rootWhiteSpaceHandling = rootWhiteSpaceHandling;
            this.sourceSections = sourceSections;
        }
        #endregion

        #region Private fields

        readonly MuLiXMLConfig filterConfiguration;
        readonly WSHandlingType rootWhiteSpaceHandling;
        /// <summary>
        /// Raw text, tag strings and processing instructions seen inside an inline non-translatable
        /// element. closeAndAddNonTransTag turns them into one mq:nt tag and clears the builder.
        /// </summary>
        StringBuilder inlineNonTransValueBuilder;
        SectionText currentSection;
        ParsingStateTracker stateTracker;
        /// <summary>
        /// Raw form of the current section's whitespace, newlines and processing instructions, in
        /// document order. If the section turns out to have no translatable content, this text is
        /// written to the skeleton instead of a label.
        /// </summary>
        StringBuilder contentBuffer;
        /// <summary>
        /// These flags are not cleared by reset, so each of these definitions is added at most once
        /// for the life of the NodeParser instance.
        /// </summary>
        bool piTagAddedToTagDefinition;
        bool nonTransTagAddedToTagDefinition;
        /// <summary>
        /// parsedSections holds only the sections kept for translation. allSections holds every
        /// closed section, and its count is the index used to find the matching entry in
        /// sourceSections.
        /// </summary>
        List<SectionText> parsedSections;
        List<SectionText> allSections;
        List<SectionText> sourceSections;
        /// <summary>
        /// skeletonBuffer holds labels and raw strings for the open section. They reach
        /// skeletonContent on flush, or are dropped if the section has no translatable content.
        /// </summary>
        StringBuilder skeletonContent;
        StringBuilder skeletonBuffer;
        List<TagDefinitionElement> tagdefinitionElements;
        SegmentPartLists segmentParts;
        //For empty original source texts with non empty target, use this.
        private string targetTextForEmptySource;

        #endregion

        #region Initialization

        /// <summary>
        /// Runs at the start of every Parse, so one NodeParser can parse several fragments. The two
        /// tag-definition flags and sourceSections are left as they are.
        /// </summary>
        private void reset()
        {
            stateTracker = new ParsingStateTracker(filterConfiguration, rootWhiteSpaceHandling);
            currentSection = new SectionText();
            parsedSections = new List<SectionText>();
            allSections = new List<SectionText>();
            inlineNonTransValueBuilder = new StringBuilder();
            tagdefinitionElements = new List<TagDefinitionElement>();
            skeletonContent = new StringBuilder();
            skeletonBuffer = new StringBuilder();
            contentBuffer = new StringBuilder();
            segmentParts = new SegmentPartLists();
            targetTextForEmptySource = null;
        }

        #endregion

        #region Parsing

        public ParsingResults Parse(string innerXml, TagDefinitionConverter tagDefinitionCollector)
        {
            // Wrapping the fragment in one element gives the reader a single root, so a fragment
            // with several top-level nodes or bare text still parses. The wrapper's end tag is
            // what finishes the loop.
            using (var reader = new XmlTextReader(new StringReader("<a>" + innerXml + "</a>")))
                return Parse(reader, tagDefinitionCollector);
        }

        public ParsingResults Parse(XmlReader reader, TagDefinitionConverter tagDefinitionCollector)
        {
            reset();

            // The first Read lands on the wrapper start tag and the second on its first child, so
            // the wrapper start is never handled. For an empty fragment, "<a></a>", the second
            // Read already lands on the wrapper's end tag.
            reader.Read();
            reader.Read();

            // The tracker starts with Base above Finished, and the wrapper's end tag pops the root
            // whitespace stack and Base, leaving Finished. Each handler either advances the reader
            // or leaves it on a node that the next state consumes.
            while (stateTracker.State != ParserState.Finished)
                handleNode(reader);

            // Closes the text left after the last structural tag and flushes pending skeleton
            // text.
            closeCurrentSection();

            // Definitions are handed over only once the whole fragment has been read.
            tagDefinitionCollector.ConvertList(tagdefinitionElements);

            return createResults();
        }

        private ParsingResults createResults()
        {
            return new ParsingResults
                {
                    Sections = parsedSections,
                    SkeletonContent = skeletonContent.ToString(),
                    SegmentParts = segmentParts,
                    AllSections = allSections,
                    TargetTextForEmptySource = targetTextForEmptySource
                };
        }

        #endregion

        #region Main parsing

        /// <summary>
        /// The tracker updates its stacks for the current node first; then the handler for the
        /// previous state runs. Those handlers read stateTracker.State again and so see the new
        /// state, for example StructuralNonTrans just pushed for a non-translatable structural
        /// element.
        /// </summary>
        private void handleNode(XmlReader reader)
        {
            switch (stateTracker.State)
            {
                case ParserState.Base:
                    stateTracker.DetermineNextStateInBaseState(reader);
                    handleNodeInBaseState(reader);
                    break;
                case ParserState.StructuralNonTrans:
                    stateTracker.DetermineNextStateInStructuralNonTransState(reader);
                    handleNodeInStructuralNonTransState(reader);
                    break;
                case ParserState.InlineNonTrans:
                    stateTracker.DetermineNextStateInInlineNonTransState(reader);
                    handleNodeInInlineNonTransState(reader);
                    break;
                case ParserState.InlineNonTransEnded:
                    stateTracker.DetermineNextStateInInlineNonTransEndedState(reader);
                    handleNodeInInlineNonTransEndedState(reader);
                    break;
                case ParserState.InlineNonTransClosed:
                    stateTracker.DetermineNextStateInInlineNonTransClosedState(reader);
                    handleNodeInInlineNonTransClosedState(reader);
                    break;
            }
        }

        private void handleNodeInBaseState(XmlReader reader)
        {
            switch (reader.NodeType)
            {
                case XmlNodeType.Element:
                    handleElementInBaseState(reader);
                    break;
                case XmlNodeType.Text:
                case XmlNodeType.CDATA:
                case XmlNodeType.SignificantWhitespace:
                case XmlNodeType.Whitespace:
                    handleTextInBaseState(reader);
                    break;
                case XmlNodeType.ProcessingInstruction:
                    handleProcessingInstructionInBaseState(reader);
                    break;
                case XmlNodeType.EndElement:
                    handleEndElementInBaseState(reader);
                    break;
            }
            // In StructuralNonTrans the reader must stay on the start tag, so the next pass can
            // copy the whole element with ReadOuterXml.
            if (stateTracker.State != ParserState.StructuralNonTrans)
                reader.Read();
        }

        private void handleElementInBaseState(XmlReader reader)
        {
            // mq:ch elements follow their own config switch; every other element follows its tag
            // settings.
            bool isInline = reader.Name == "mq:ch"
                                ? filterConfiguration.IsMqChInline()
                                : filterConfiguration.IsInlineTag(reader);

            // An inline element stays inside the current section as an open tag and adds one tag
            // definition per occurrence.
            if (isInline)
            {
                var tag = StaticMethods.ElementToSectionTag(reader);
                appendTagToCurrentSection(tag);
                updateTagDefinition(tag);
                return;
            }

            // A non-inline element ends the current section.
            closeCurrentSection();

            // The tracker has already pushed Base for a translatable structural element and pushes
            // nothing for an empty one, so both are written to the skeleton with their
            // translatable attributes. A non-translatable structural element is instead copied on
            // the next pass by ReadOuterXml.
            if (stateTracker.State == ParserState.Base
                || (stateTracker.State != ParserState.StructuralNonTrans && reader.IsEmptyElement))
            {
                appendTagToSkeleton(reader);
                parseTranslatableAttributesInElement(reader);
            }
        }

        /// <summary>
        /// Attributes the configured tag does not list, and all attributes of an unknown tag, are
        /// marked neither filtered nor required. An unknown tag gets RequiredType.Normal.
        /// </summary>
        private void updateTagDefinition(SectionTag sectionElement)
        {
            var tag = filterConfiguration.GetTag(sectionElement.Name);
            var tagDefinitionAttributes = new List<TagDefinitionAttribute>();
            foreach (var attribute in sectionElement.Attributes)
            {
                XmlAttribute_v2 tagAttribute = null;
                if (tag != null)
                    tagAttribute = tag.GetAttribute(attribute.Name);
                bool isFiltered = tagAttribute != null && tagAttribute.Filtered;
                bool isRequired = tagAttribute != null && tagAttribute.Required;
                var tagDefAttribute = new TagDefinitionAttribute(attribute.Name, isFiltered, isRequired, false, true);
                tagDefinitionAttributes.Add(tagDefAttribute);
            }
            var requiredType = tag == null ? TagDefinitionElement.RequiredType.Normal : tag.Required;
            var tagDefinitionTag = new TagDefinitionElement(sectionElement.Name, requiredType, tagDefinitionAttributes);
            tagdefinitionElements.Add(tagDefinitionTag);
        }

        /// <summary>
        /// Each translatable attribute present on the element becomes its own section, in
        /// configuration order. It is added to both section lists, so it also moves the
        /// sourceSections index, and it closes a segment part.
        /// </summary>
        private void parseTranslatableAttributesInElement(XmlReader reader)
        {
            List<XmlAttribute_v2> translatableAttributesInCurrentElement = getTranslatableAttributesOfElement(reader);
            if (translatableAttributesInCurrentElement == null)
                return;

            foreach (var attribute in translatableAttributesInCurrentElement)
            {
                if (reader.MoveToAttribute(attribute.Name))
                {
                    SectionText sectionText = StaticMethods.ToSectionText(reader.Value);
                    parsedSections.Add(sectionText);
                    allSections.Add(sectionText);
                    segmentParts.CloseCurrent();
                }
            }
            // Moves the reader from the last attribute back to the element, so the main loop's
            // Read and IsEmptyElement work on the element node.
            reader.MoveToElement();
        }

        private List<XmlAttribute_v2> getTranslatableAttributesOfElement(XmlReader reader)
        {
            XmlTag_v2 currentTag = filterConfiguration.GetTag(reader);
            // An unknown tag yields an empty list.
            return currentTag == null ? new List<XmlAttribute_v2>() : currentTag.GetAllAttributes().Where(a => a.Translatable == AttributeTranslatabilityType.yes).ToList();
        }

        private void handleEndElementInBaseState(XmlReader reader)
        {
            // Finished here means the tracker has just popped its root entries, which happens on
            // the wrapper's end tag, so that tag is not written to the skeleton.
            if (stateTracker.State == ParserState.Finished)
                return;

            if (filterConfiguration.IsInlineTag(reader))
            {
                appendTagToCurrentSection(StaticMethods.EndElementToSectionTag(reader));
                return;
            }

            // A structural end tag closes the section first, so the section's label or raw text
            // lands ahead of the tag in the skeleton.
            closeCurrentSection();
            appendTagToSkeleton(reader);
        }

        private void appendTagToSkeleton(XmlReader reader)
        {
            // Flushing at once places the tag after any labels or raw strings still buffered.
            skeletonBuffer.Append(StaticMethods.TagToString(reader));
            flushSkeletonBuffer();
        }

        private void handleTextInBaseState(XmlReader reader)
        {
            // The whitespace mode is the innermost one tracked for the enclosing elements.
            if (stateTracker.WhiteSpaceHandling == WSHandlingType.Normalize)
                parseAndNormalizeText(reader.Value);
            else
                parseText(reader.Value);
        }

        /// <summary>
        /// Each run of whitespace becomes one space in the section, while every original whitespace
        /// character goes to contentBuffer. Example: a, space, tab, space, b gives section chars "a
        /// b" and contentBuffer space, tab, space, provided EndsWithSpace sees the trailing space.
        /// </summary>
        private void parseAndNormalizeText(string text)
        {
            foreach (var c in text)
            {
                bool isPossibleNewline = CharType.IsWhiteSpace(c) || Char.IsWhiteSpace(c);
                if (isPossibleNewline)
                {
                    if (!StaticMethods.EndsWithSpace(currentSection))
                        appendCharToCurrentSection(' ');
                    contentBuffer.Append(c);
                }
                else
                    appendCharToCurrentSection(c);
            }
        }

        /// <summary>
        /// Whitespace is kept: CR, LF and tab become mq:ch tags or segment breaks, and everything
        /// else goes in as plain characters. Example: x, CR, LF, y yields x, one mq:ch whose val is
        /// CR LF (i jumps by 2), then y.
        /// </summary>
        private void parseText(string text)
        {
            int i = 0;
            while (i < text.Length)
            {
                if (isMqChWrappableAtPosition(text, i))
                {
                    string wrappable = getMqChWrappableAtPosition(text, i);
                    parseMqChWrappable(wrappable);
                    i += wrappable.Length;
                }
                else
                {
                    parseCharacter(text[i]);
                    i++;
                }
            }
        }

        private bool isMqChWrappableAtPosition(string text, int i)
        {
            char c = text[i];
            return c == '\r' || c == '\n' || c == '\t';
        }

        private string getMqChWrappableAtPosition(string text, int i)
        {
            // At the last character there is no pair to check, which also keeps text[i + 1] in
            // range.
            if (i == text.Length - 1)
                return Char.ToString(text[i]);
            // A CR LF or LF CR pair counts as one newline, while CR CR stays two.
            if (text[i] == '\r' && text[i + 1] == '\n')
                return "\r\n";
            if (text[i] == '\n' && text[i + 1] == '\r')
                return "\n\r";
            return Char.ToString(text[i]);
        }

        private void parseMqChWrappable(string wrappable)
        {
            contentBuffer.Append(wrappable);
            // With TreatNewLineAsSegmentBreak a newline, but not a tab, ends the section and then
            // goes to the skeleton after whatever the close wrote.
            if (isNewLine(wrappable) && filterConfiguration.TreatNewLineAsSegmentBreak)
            {
                closeCurrentSection();
                skeletonBuffer.Append(wrappable);
                return;
            }

            // Otherwise the whitespace stays in the section as an mq:ch tag whose val holds the
            // raw characters; hasTranslatableContent treats such a tag as whitespace.
            var tag = new SectionTag(SectionTag.Types.Open, "mq:ch");
            tag.Attributes.Add(new SectionAttribute("val", wrappable));
            currentSection.AppendITag(tag);
        }

        private void parseCharacter(char character)
        {
            // Whitespace is also kept raw in contentBuffer, so a whitespace-only section can be
            // written back unchanged.
            if (CharType.IsWhiteSpace(character) || Char.IsWhiteSpace(character))
                contentBuffer.Append(character);
            appendCharToCurrentSection(character);
        }

        private void handleProcessingInstructionInBaseState(XmlReader reader)
        {
            // As inline tags, processing instructions stay in the section text.
            if (filterConfiguration.ImportPIsAsInlineTags)
            {
                appendTagToCurrentSection(createMqPiTag(reader));
                if (!piTagAddedToTagDefinition)
                {
                    addPITagToTagDefinition();
                    piTagAddedToTagDefinition = true;
                }
            }
            else
            {
                // Otherwise the instruction splits the section: a structural tag marks the spot,
                // the instruction string joins the current segment part, and label plus
                // instruction go to the skeleton buffer. Example: text, instruction P, text ends
                // as label, P, label once closed. A section with only spaces and P instead writes
                // contentBuffer and drops the buffer.
                appendStructuralTagToCurrentSection();
                string pi = StaticMethods.ProcessingInstructionToString(reader);
                segmentParts.AddToCurrent(pi);
                appendLabelToSkeleton();
                appendRawStringToSkeleton(pi);
                contentBuffer.Append(pi);
            }
        }

        private SectionTag createMqPiTag(XmlReader reader)
        {
            var tag = new SectionTag(SectionTag.Types.Open, "mq:pi");
            // For <?xml-stylesheet href="a.css"?> this gives ?xml-stylesheet href="a.css"? without
            // the angle brackets.
            var inst = String.Format("?{0} {1}?", reader.Name, reader.Value);
            tag.Attributes.Add(new SectionAttribute("instruction", inst));
            tag.Attributes.Add(new SectionAttribute("name", reader.Name));
            tag.Attributes.Add(new SectionAttribute("value", reader.Value));
            return tag;
        }

        private void addPITagToTagDefinition()
        {
            tagdefinitionElements.Add(createPITagDefinitionElement());
        }

        private TagDefinitionElement createPITagDefinitionElement()
        {
            // Only instruction is required; name and value are optional, and none is filtered.
            var attributes = new List<TagDefinitionAttribute>
                {
                    new TagDefinitionAttribute("instruction", false, true, false, true),
                    new TagDefinitionAttribute("name", false, false, false, true),
                    new TagDefinitionAttribute("value", false, false, false, true)
                };
            return new TagDefinitionElement("mq:pi", TagDefinitionElement.RequiredType.Normal, attributes);
        }

        private void appendRawStringToSkeleton(string content)
        {
            skeletonBuffer.Append(content);
        }

        #endregion

        #region Parsing in state -  SructuralNonTrans

        private void handleNodeInStructuralNonTransState(XmlReader reader)
        {
            appendNodeToSkeleton(reader);
        }

        private void appendNodeToSkeleton(XmlReader reader)
        {
            // ReadOuterXml returns the element with all its content and moves the reader past it,
            // so no Read follows. It writes straight to skeletonContent because the section was
            // closed and flushed when the element was entered.
            skeletonContent.Append(reader.ReadOuterXml());
        }

        #endregion

        #region Parsing in state - InlineNonTrans

        private void handleNodeInInlineNonTransState(XmlReader reader)
        {
            switch (reader.NodeType)
            {
                case XmlNodeType.Element:
                case XmlNodeType.EndElement:
                    handleTagInInlineNonTransState(reader);
                    break;
                case XmlNodeType.Text:
                case XmlNodeType.CDATA:
                case XmlNodeType.Whitespace:
                case XmlNodeType.SignificantWhitespace:
                    handleTextInInlineNonTransState(reader);
                    break;
                case XmlNodeType.ProcessingInstruction:
                    handleProcessingInstructionInInlineNonTransState(reader);
                    break;
            }

            // On Ended or Closed the reader stays on the node that caused it, so the next pass can
            // write that tag.
            if (stateTracker.State != ParserState.InlineNonTransEnded
                && stateTracker.State != ParserState.InlineNonTransClosed)
                reader.Read();
        }

        private void handleTagInInlineNonTransState(XmlReader reader)
        {
            if (reader.NodeType != XmlNodeType.Element && reader.NodeType != XmlNodeType.EndElement)
                throw new InvalidOperationException("The reader must stand on an Element or EndElement node.");

            // Only inline tags join the value. After a structural child the state is already
            // InlineNonTransClosed, and that tag is handled on the next pass.
            if (filterConfiguration.IsInlineTag(reader) && stateTracker.State == ParserState.InlineNonTrans)
                inlineNonTransValueBuilder.Append(StaticMethods.TagToString(reader));
        }

        private void handleTextInInlineNonTransState(XmlReader reader)
        {
            inlineNonTransValueBuilder.Append(reader.Value);
        }

        private void handleProcessingInstructionInInlineNonTransState(XmlReader reader)
        {
            inlineNonTransValueBuilder.Append(StaticMethods.ProcessingInstructionToString(reader));
        }

        /// <summary>
        /// Reached on the end tag of the inline non-translatable element. The collected content
        /// goes in as one mq:nt tag, then the closing tag, so the section reads open tag, mq:nt,
        /// end tag.
        /// </summary>
        private void handleNodeInInlineNonTransEndedState(XmlReader reader)
        {
            closeAndAddNonTransTag();

            appendTagToCurrentSection(StaticMethods.EndElementToSectionTag(reader));
            reader.Read();
        }

        /// <summary>
        /// Handles a structural child inside an inline non-translatable element: the collected
        /// content is added as mq:nt and the section closes. The child tag then goes to the
        /// skeleton, unless it is non-translatable, in which case the reader is left for
        /// ReadOuterXml.
        /// </summary>
        private void handleNodeInInlineNonTransClosedState(XmlReader reader)
        {
            closeAndAddNonTransTag();

            closeCurrentSection();
            if (stateTracker.State != ParserState.StructuralNonTrans)
            {
                appendTagToSkeleton(reader);
                reader.Read();
            }
        }

        private void closeAndAddNonTransTag()
        {
            // Nothing is added for an element with no content.
            if (inlineNonTransValueBuilder.Length > 0)
            {
                var tag = new SectionTag(SectionTag.Types.Open, "mq:nt");
                tag.Attributes.Add(new SectionAttribute("val", inlineNonTransValueBuilder.ToString()));
                currentSection.AppendITag(tag);
                inlineNonTransValueBuilder.Clear();
                if (!nonTransTagAddedToTagDefinition)
                {
                    addNonTransTagToTagDefinition();
                    nonTransTagAddedToTagDefinition = true;
                }
            }
        }

        private void addNonTransTagToTagDefinition()
        {
            tagdefinitionElements.Add(createNonTransTagDefinitionElement());
        }

        private TagDefinitionElement createNonTransTagDefinitionElement()
        {
            var valAttribute = new TagDefinitionAttribute("val", false, true, false, true);
            var attributes = new List<TagDefinitionAttribute> { valAttribute };

            // The val attribute is required, and the tag itself is RequiredType.Required.
            return new TagDefinitionElement("mq:nt", TagDefinitionElement.RequiredType.Required, attributes);
        }

        #endregion

        #region Helper functions

        private void closeCurrentSection()
        {
            // Decides what a finished section becomes. It is kept if it, or the source section at
            // the same index, has content other than whitespace and structural tags. With
            // sourceSections given and an empty source section, its plain text is escaped into the
            // skeleton instead of a label and stored as targetTextForEmptySource. A section with
            // nothing to translate goes back as contentBuffer. Example: source "Hello", "" and
            // target "", "Text" keep both: the first gets a label, the second writes Text.
            if (currentSection != null)
            {
                //Translation original text (neccessarry for parsedsections)
                bool currentSectionHasTranslatableContent = hasTranslatableContent(currentSection);
                //Check the actual: If empty original source text but First file opened for manual translation etc.
                // . source sections is null, then this  false and currentsectionhac is useded instead
                bool isTheDocOpenedFirstTime = sourceSections != null;
                //Inserting the non translatable cont from the original original xliff source inside the original
                // empty target content 
                bool currentSourceOriginalSectionHasTransContent = isTheDocOpenedFirstTime
                    && allSections.Count < sourceSections.Count
                    && hasTranslatableContent(sourceSections[allSections.Count]);

                // wheter the current section and current original source
                // section is both empty then this  is not inserted into the  parsedsections
                if (currentSectionHasTranslatableContent || currentSourceOriginalSectionHasTransContent)
                {
                    parsedSections.Add(currentSection);
                    if (isTheDocOpenedFirstTime && !currentSourceOriginalSectionHasTransContent)
                    {
                        //Empty inner xml source:
                        string sourcesectionContent = string.Empty;
                        foreach (var item in currentSection.Chars)
                        {
                            //Check only: This valid here only in empty source so no inline tags should be empty
                            if (!item.Char.HasValue)
                            {
                                // Tags cannot be written out as plain text, so any tag here stops
                                // the parse.
                                throw new ArgumentException("No structural or inline tags expected here.");
                            }
                            else
                            {
                                sourcesectionContent += item.Char.ToString();
                            }
                        }
                        // SecurityElement.Escape turns <, >, &, quote and apostrophe into
                        // entities, so the text stays valid XML in the skeleton.
                        appendRawStringToSkeleton(SecurityElement.Escape(sourcesectionContent));
                        if (currentSectionHasTranslatableContent)
                        {
                            // When several sections take this path, the last one's text is what is
                            // returned.
                            targetTextForEmptySource = sourcesectionContent;
                        }
                    }
                    else
                    {
                        appendLabelToSkeleton();
                    }
                    segmentParts.CloseCurrent();
                }
                else
                {
                    // Raw whitespace and instructions replace any pending label, and the pending
                    // segment part is dropped.
                    skeletonContent.Append(contentBuffer);
                    skeletonBuffer.Clear();
                    segmentParts.DismissCurrent();
                }
                // Every section is counted here, kept or not, which keeps the index into
                // sourceSections aligned.
                allSections.Add(currentSection);
            }
            contentBuffer.Clear();
            // Flushed after any label was appended, so the label comes before anything added
            // later.
            flushSkeletonBuffer();
            currentSection = new SectionText();
        }

        private void flushSkeletonBuffer()
        {
            skeletonContent.Append(skeletonBuffer);
            skeletonBuffer.Clear();
        }

        /// <summary>
        /// Placeholder written to the skeleton where a kept section, or one side of a split
        /// instruction, was taken out.
        /// </summary>
        private void appendLabelToSkeleton()
        {
            skeletonBuffer.Append("MMQLABEL");
        }

        private bool isEmptySection(SectionText section)
        {
            return section == null || section.Length == 0;
        }

        /// <summary>
        /// Content means any character or inline tag that is not whitespace; structural tags never
        /// count, nor do mq:ch tags holding only whitespace. A null or empty section has none.
        /// </summary>
        private bool hasTranslatableContent(SectionText section)
        {
            if (isEmptySection(section))
                return false;
            return section.Chars.Any(sectionChar => !sectionChar.IsStructuralTag && !isWhiteSpaceCharacter(sectionChar));
        }

        private bool isWhiteSpaceCharacter(SectionChar sectionChar)
        {
            if (sectionChar.ITag != null)
                return isWhiteSpaceMqChTag(sectionChar.ITag);
            if (sectionChar.Char != null)
                return CharType.IsWhiteSpace(sectionChar.Char.Value) || Char.IsWhiteSpace(sectionChar.Char.Value);
            return false;
        }

        private bool isWhiteSpaceMqChTag(SectionTag sectionTag)
        {
            // Reads the first attribute, which is val for mq:ch tags built by parseMqChWrappable;
            // the check uses CharType.IsWhiteSpace alone.
            return sectionTag.Name == "mq:ch" && isWhiteSpaceOnly(sectionTag.Attributes[0].Value);
        }

        private bool isWhiteSpaceOnly(string value)
        {
            return value.All(CharType.IsWhiteSpace);
        }

        private void appendCharToCurrentSection(SectionChar sectionChar)
        {
            currentSection.Chars.Add(sectionChar);
        }

        private void appendCharToCurrentSection(char character)
        {
            appendCharToCurrentSection(SectionChar.CreateChar(character));
        }

        private void appendTagToCurrentSection(SectionTag sectionTag)
        {
            appendCharToCurrentSection(SectionChar.CreateITag(sectionTag));
        }

        private void appendStructuralTagToCurrentSection()
        {
            currentSection.AppendStructuralTag();
        }

        private bool isNewLine(string whiteSpace)
        {
            // Tab is not a newline here, so it never breaks a segment.
            return whiteSpace == "\r" || whiteSpace == "\n" || whiteSpace == "\r\n" || whiteSpace == "\n\r";
        }

        #endregion
    }
}
