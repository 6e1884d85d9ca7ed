/*
 * Holds a mutable XML element tree for story markup and carries it through a translation round
 * trip, with the steps editing the child lists in place. ReadElement builds the tree;
 * LinearizeElementContent swaps embedded page items for short-named placeholders linked to them by
 * a linid counter; CatalogiseUFs replaces CharacterStyleRanges with uf elements whose formatting
 * is stored once in a shared dictionary. CreateImportableXml writes paragraphs and catalog texts
 * out, and ReadExportedXml must walk the same tree in the same order so paragraph and alt-text ids
 * match. DecatalogizeUFs and DelinearizeContent then restore CharacterStyleRanges and the stored
 * page items.
 */
namespace RentaZo.DocConverters.IDML
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Xml;
    using RentaZo.DocConverterFramework.Sdk.FontSubstitution;
    using RentaZo.Common;

    /// <summary>
    /// An element node of the tree. Attributes stay in a list in source order and children in a
    /// mixed list of elements, text, processing instructions and CDATA, so the markup can be
    /// written back in the shape it was read. The methods below tell nodes apart by name, either
    /// the qualified source names or the short placeholder names held in the two name maps, and
    /// they rewrite the child list in place instead of building new trees.
    /// </summary>
    [Serializable()]
    internal class IdmlElement : IIdmlNode
    {
        /// <summary>
        /// Kept as a list rather than a dictionary so order survives writing; AddAttribute refuses
        /// a duplicate name, but several methods call attributes.Add directly and skip that check.
        /// </summary>
        private List<IdmlAttribute> attributes = new List<IdmlAttribute>();
        /// <summary>
        /// Mixed child list shared by every traversal; the Childs property hands out this same
        /// list, so edits through it change the tree.
        /// </summary>
        private List<IIdmlNode> childs = new List<IIdmlNode>();

        //names of the element's first level children in which linearization should happen
        private static readonly List<string> FirstLevelNames = new List<string>()          
       {"Properties", "Note",
                    "Table", "TextVariableInstance",
                    "Footnote", "TextFrame",
                    "Oval", "Rectangle",
                    "GraphicLine", "Polygon", 
                    "Group", "EPSText", 
                    "FormField", "Button", 
                    "HyperlinkTextDestination", "ParagraphDestination", 
                     "Change", "XMLElement", 
                    "XMLComment", "XMLObject", 
                    "DTD", "HiddenText", 
                    "HyperlinkTextSource", "CrossReferenceSource",
                    "Content","Br", "PageReference"};

        //---Common
        internal const string ParagraphIndicatorName = "MMQ-Paragraph";
        /// <summary>
        /// The constants from here down are the element and attribute names that the linearization,
        /// catalog and import/export steps use to find each other's output, so a value changed here
        /// must match on both the writing and the reading side.
        /// </summary>
        internal const string ParagraphIndicatorPageItemId = "PageItemSelf";
        internal const string ParagraphIndicatorId = "ParagraphId";
        internal const string CharacterStyleRange = "CharacterStyleRange";
        internal const string ParagraphStyleRange = "ParagraphStyleRange";
        internal const string Content = "Content";
        internal const string Change = "Change";
        internal const string Properties = "Properties";
        /// <summary>
        /// ReadElement keeps a child with this name in the ObjectExportOption property instead of
        /// in childs, so ordinary child traversals do not see it.
        /// </summary>
        internal const string ObjectExportOptionName = "ObjectExportOption";
        internal const string ObjectExportOptionIndicator = "MMQ-ObjectExportOption";
        internal const string ObjectExportOptionSelfId = "SelfId";

        //---Linearization 
        internal const string LinearizationContainer = "LinearizationContainer";
        /// <summary>
        /// Attribute that holds the counter value pairing a placeholder with the element it
        /// replaced; DelinearizeContent joins the two by this value.
        /// </summary>
        internal const string LinearizationId = "linid";


        //Linearized elements
        internal static readonly Dictionary<string, string> IdmlName2MMQ = new Dictionary<string, string>(){
            { "Note", "nt" }, {"Table", "tbl" },
            {"TextVariableInstance", "v"}, {"Footnote", "fn"},
            {"TextFrame", "tf"},{"Oval", "o"}, 
            {"Rectangle", "rect"}, {"GraphicLine", "gl"},
            {"Polygon", "p"}, {"Group", "g"},
            {"EPSText", "eps"}, {"FormField", "field"},
            {"Button", "btn"}, {"HyperlinkTextDestination", "hlinkd"},
            {"ParagraphDestination", "pd"}, {"XMLElemenent", "xe"},
            {"XMLComment", "xc"}, {"XMLObject", "xo"},
            {"DTD", "dtd"}, {"HiddenText", "hdt"},
            {"HyperlinkTextSource", "hlink"}, {"CrossReferenceSource", "xref"}, 
            {"PageReference", "pr"}
        };

        /// <summary>
        /// Reverse of the placeholder map, used to recognise placeholders by their short name; it
        /// also maps "nontrans-hlink" onto HyperlinkTextSource, so two short names lead back to the
        /// same source name and the maps are not exact inverses.
        /// </summary>
        internal static readonly Dictionary<string, string> MMQName2Idml = new Dictionary<string, string>(){
            { "nt", "Note" }, {"tbl", "Table" },
            {"v", "TextVariableInstance"}, {"fn", "Footnote"},
            {"tf", "TextFrame"},{"o", "Oval"}, 
            {"rect", "Rectangle"}, {"gl", "GraphicLine"},
            {"p", "Polygon"}, {"g", "Group"},
            {"eps", "EPSText"}, {"field", "FormField"},
            {"btn", "Button"}, {"hlinkd", "HyperlinkTextDestination"},
            {"pd", "ParagraphDestination"}, {"xe", "XMLElemenent"},
            {"xc", "XMLComment"}, {"xo", "XMLObject"},
            {"dtd", "DTD"}, {"hdt", "HiddenText"},
            {"hlink", "HyperlinkTextSource"}, {"nontrans-hlink", "HyperlinkTextSource"}, {"xref", "CrossReferenceSource"}, 
            {"pr", "PageReference"}
        };

        //idx tags - destinations
        internal const string IndexTopicLevel1 = "tl1";
        /// <summary>
        /// Levels two to four follow the same pattern as level one; a PageReference placeholder
        /// gets one attribute per level of its topic chain, up to four.
        /// </summary>
        internal const string IndexTopicLevel2 = "tl2";
        internal const string IndexTopicLevel3 = "tl3";
        internal const string IndexTopicLevel4 = "tl4";

        //idx tags - sources
        internal const string IndexTopicSelf = "Self";
        /// <summary>
        /// Self carries the catalog key and val the text itself on the payload elements inside
        /// CommentContext; ReadExportedXml reads both back to find and update the catalog entry.
        /// </summary>
        internal const string IndexTopicVal = "val";
        internal const string IndexTopicComment = "comment";
        internal const string IndexTopicName = "IndexTopicName";
        internal const string IndexTopicSortOrder = "IndexTopicSortOrder";
        /// <summary>
        /// Wrapper element that pairs a translatable catalog value with a comment text;
        /// CreateImportableXml writes it out whole and leaves it in the tree.
        /// </summary>
        internal const string CommentContext = "CommentContext";

        //InDesign inline importable content
        internal const string ImportableInlineName = "name";
        /// <summary>
        /// Names of the payload elements for text variable parts and cross-reference format
        /// content; ReadExportedXml switches on these names to pick the update to apply.
        /// </summary>
        internal const string ImportableInline_VariableTextBefore = "VariableTextBefore";
        internal const string ImportableInline_VariableTextAfter = "VariableTextAfter";
        internal const string ImportableInline_VariableDateFormat = "VariableDateFormat";
        internal const string ImportableInline_VariableTextContent = "VariableTextContent";
        internal const string ImportableInline_XRefFormatContent = "XRefFormatContent";

        //---catalogize uninterpreted formatings
        internal const string UFTagName = "uf";
        /// <summary>
        /// Attribute holding the catalog number of an uninterpreted formatting; the value "x" marks
        /// a range that has no catalog entry and gets a bare CharacterStyleRange when
        /// decatalogized.
        /// </summary>
        internal const string UFCatalogizationID = "ufcatid";
        /// <summary>
        /// Font name and font style are copied onto a newly catalogued uf under these short
        /// attribute names, next to its catalog number.
        /// </summary>
        internal const string UFAppliedFont = "f";
        internal const string UFAppliedFontStyle = "fs";

        //---ExportedImportable tree itentification
        internal const string ImportableParagraphId = "ImportableParagraphId";
        /// <summary>
        /// The id attribute name is used both on the exported wrapper element and on the tree
        /// element it came from, which is how reading checks it is at the right place.
        /// </summary>
        internal const string ImportableAltTextId = "ImportableAltTextId";
        /// <summary>
        /// Wrapper tag names in the exported XML; they stay private because only
        /// CreateImportableXml and ReadExportedXml write and read them.
        /// </summary>
        private const string Tag_ImportableParagraph = "ImportableParagraph";
        private const string Tag_ImportableAltText = "ImportableAltText";

        /// <summary>
        /// Reads the element that originates from an IDML file.
        /// </summary>
        /// <param name="orig">The original.</param>
        /// <param name="startNewElement">Whether the reader should step past the end element.</param>
        /// <returns></returns>
        internal static IdmlElement ReadElement(XmlTextReader orig, bool startNewElement = true)
        {
            // Precondition: the reader must sit on an element start tag; any other node type
            // throws before anything is read.
            if (orig.NodeType != XmlNodeType.Element) throw new ApplicationException("Unexpected nodetype.");
            IdmlElement element = new IdmlElement();
            element.Name = orig.Name;
            element.IsEmpty = orig.IsEmptyElement;
            // Attributes are copied in the order the reader reports them, and XmlTextReader
            // reports namespace declarations as attributes too, so prefixes keep their bindings
            // when written back.
            while (orig.MoveToNextAttribute())
            {
                IdmlAttribute attribute = new IdmlAttribute(orig.Name, orig.Value);
                element.attributes.Add(attribute);
            }
            // Moves the reader from its last attribute back to the element node, which
            // IsEmptyElement and the following Read need.
            orig.MoveToElement();
            // A self-closing element has no content; one Read moves past it, and startNewElement
            // has no effect in this case.
            if (orig.IsEmptyElement)
            {
                orig.Read();
                return element;
            }
            // Steps onto the first content node; from here each case below advances the reader
            // itself, either with Read or through the recursive call.
            orig.Read();
            // The loop ends only through the EndElement case or an exception, so input that ends
            // early surfaces as a reader error.
            while (true)
            {
                switch (orig.NodeType)
                {
                    case XmlNodeType.Element:
                        // The recursive call consumes the whole child including its end tag, so no
                        // extra Read is needed here.
                        IdmlElement child = IdmlElement.ReadElement(orig);
                        // A second ObjectExportOption child would replace the first, as the
                        // property holds only one.
                        if (child.Name != ObjectExportOptionName) element.childs.Add(child);
                        else element.ObjectExportOption = child;
                        break;
                    // Whitespace is kept as text nodes, so indentation between elements survives
                    // the round trip; RemoveNonContentTextElements later strips such nodes where
                    // they sit outside Content.
                    case XmlNodeType.Text:
                    case XmlNodeType.Whitespace:
                    case XmlNodeType.SignificantWhitespace:
                        IdmlText text = new IdmlText(orig.Value);
                        element.childs.Add(text);
                        orig.Read();
                        break;
                    case XmlNodeType.ProcessingInstruction:
                        IdmlProcessingInstruction instruction = new IdmlProcessingInstruction(orig.Name, orig.Value);
                        element.childs.Add(instruction);
                        orig.Read();
                        break;
                    case XmlNodeType.CDATA:
                        IdmlCDATA idmlCDATA = new IdmlCDATA(orig.Value);
                        element.childs.Add(idmlCDATA);
                        orig.Read();
                        break;
                    // The end tag must close this element; with startNewElement false the reader
                    // is left on the end tag so a caller can inspect it.
                    case XmlNodeType.EndElement:
                        if (orig.Name != element.Name) throw new ApplicationException("Unexpected nodetype.");
                        if (startNewElement) orig.Read();
                        return element;
                    // Attribute, entity and any other node kinds, XML comments included, raise an
                    // exception instead of being skipped.
                    case XmlNodeType.Attribute:
                    case XmlNodeType.EntityReference:
                    case XmlNodeType.Entity:
                    default:
                        throw new Exception("Unexpected nodetype.", new ApplicationException("Unexpected nodetype."));
                }
            }
        }

        /// <summary>
        /// Linearizes the element content.
        /// </summary>
        /// <param name="paragraph">The paragraph.</param>
        /// <param name="linearizedItemId">The linearized item id.</param>
        /// <returns></returns>
        internal static List<IdmlElement> LinearizeElementContent(IdmlElement paragraph, ref long linearizedItemId, List<IndexCatalogEntry> indexEntries,
                                                                  List<ImportableInlineCatalogEntry> textVariables, List<ImportableInlineCatalogEntry> xRefFormats,
                                                                  InfoNeededForExport infoNeededForExport, bool importHiddenConditionalText)
        {
            // Collects the extracted elements and catalog CommentContext entries found in this
            // subtree; recursive calls add theirs, and the list keeps document order.
            List<IdmlElement> pagItems = new List<IdmlElement>();

            //Linearizing translatable elements from incoming paragraphs. Translatable elements: all IdmlElements whose names are present at IdmlName2MMQ
            for (int i = 0; i < paragraph.childs.Count; i++)
            {
                // Only element children can hold page items; text nodes at this level are passed
                // over.
                if (paragraph.childs[i] is IdmlElement)
                {
                    IdmlElement element = paragraph.childs[i] as IdmlElement;

                    // Content and Br carry text or breaks only, so there is nothing to extract
                    // beneath them.
                    if (element.LocalName == Content)
                        continue;
                    if (element.LocalName == "Br")
                        continue;
                    // A ParagraphStyleRange is scanned here one level down, and items found inside
                    // it are inserted into paragraph's own child list right after position i
                    // instead of into the returned list.
                    if (element.LocalName == ParagraphStyleRange)
                    {
                        //paragraphstylerange object must be searched deeper to find translatable contents.
                        for (int childParagraphs = 0; childParagraphs < element.childs.Count; childParagraphs++)
                        {
                            if (element.childs[childParagraphs] is IdmlElement)
                            {
                                IdmlElement child = element.childs[childParagraphs] as IdmlElement;
                                // A Change element is a track-change wrapper; what happens to its
                                // content depends on ChangeType.
                                if (child.Name == Change)
                                {
                                    if (child.HasAttribute("ChangeType"))
                                    {
                                        switch (child.GetAttribute("ChangeType"))
                                        {
                                            // Deleted text is not translated; the Change and all
                                            // its content are removed below.
                                            case "DeletedText":
                                                //text that is marked as deleted must not be translated.
                                                break;
                                            case "MovedText":
                                            case "InsertedText":
                                                // Moved or inserted text counts as normal text:
                                                // empty ParagraphStyleRanges inside it are dropped,
                                                // then its children are spliced in right after the
                                                // Change so this loop visits them next.
                                                child.DropEmptyElements(ParagraphStyleRange);
                                                element.childs.InsertRange(childParagraphs + 1, child.childs);
                                                break;
                                            default:
                                                // An unknown ChangeType stops the whole conversion,
                                                // while a Change without any ChangeType attribute is
                                                // removed together with its content.
                                                throw new ApplicationException("Unexpected trackchange");
                                        }
                                    }
                                    // Removing the Change and stepping the index back makes the
                                    // loop read the spliced content, which now starts at the same
                                    // index.
                                    element.childs.RemoveAt(childParagraphs);
                                    childParagraphs--;
                                }
                                else if (IdmlElement.IdmlName2MMQ.ContainsKey(child.LocalName) && !child.HasAttribute(LinearizationId))
                                {
                                    // The child is replaced inside the ParagraphStyleRange at
                                    // index childParagraphs, and the returned items go into
                                    // paragraph after position i.
                                    List<IdmlElement> converted = changeNameOfElementToItsInlineForm(element, child, ref linearizedItemId, indexEntries, textVariables, xRefFormats, infoNeededForExport, importHiddenConditionalText, childParagraphs);

                                    // Inserting at i + 1 from the last item backwards keeps their
                                    // order: for [A, B], B goes in first and A is then placed in
                                    // front of it, giving A, B.
                                    for (int l = converted.Count - 1; l >= 0; l--)
                                    {
                                        // The outer loop reaches these items next; their linid
                                        // attribute stops a second conversion, and only their
                                        // inner content is searched.
                                        paragraph.childs.Insert(i + 1, converted[l]);
                                    }
                                }
                                else
                                {
                                    // Other children such as CharacterStyleRanges are searched
                                    // recursively, and their extracted items are inserted after
                                    // position i in the same reversed way.
                                    List<IdmlElement> lowerlev = LinearizeElementContent(child, ref linearizedItemId, indexEntries, textVariables, xRefFormats, infoNeededForExport, importHiddenConditionalText);

                                    for (int l = lowerlev.Count - 1; l >= 0; l--)
                                    {
                                        paragraph.childs.Insert(i + 1, (IIdmlNode)(lowerlev[l]));
                                    }
                                }
                            }
                        }
                        // The ParagraphStyleRange itself stays in place; its relevant children
                        // have been handled above.
                        continue;
                    }

                    // A Change directly below the element being linearized, handled like the
                    // nested case but with an extra unwrapping step.
                    if (element.LocalName == Change)
                    {
                        //For change elements under a csr, the nested csr and psr elements are lifted.
                        if (paragraph.LocalName == CharacterStyleRange)
                        {
                            // Under a CharacterStyleRange, non-deleted change content has its
                            // nested CharacterStyleRange and ParagraphStyleRange wrappers lifted
                            // away, so only their children are spliced into the parent.
                            if (!element.HasAttribute("ChangeType") || element.GetAttribute("ChangeType") != "DeletedText")
                            {
                                List<string> changetag = new List<string>() { CharacterStyleRange, ParagraphStyleRange };
                                element.LiftChilds(changetag);
                            }
                        }
                        if (element.HasAttribute("ChangeType"))
                        {
                            switch (element.GetAttribute("ChangeType"))
                            {
                                case "DeletedText":
                                    //text that is marked as deleted must not be translated.
                                    break;
                                case "MovedText":
                                case "InsertedText":
                                    element.DropEmptyElements(ParagraphStyleRange);
                                    // The content is spliced in after position i, and the loop
                                    // reaches it after the Change is removed below.
                                    paragraph.childs.InsertRange(i + 1, element.childs);
                                    //move and insert text is same as normal text and it must be translated. psr element elements will be dropped.
                                    break;
                                default:
                                    throw new ApplicationException("Unexpected trackchange");
                            }
                        }
                        // Whatever the ChangeType, the Change element itself never remains; i--
                        // makes the next iteration look at the first spliced node.
                        paragraph.childs.RemoveAt(i);
                        i--;
                        continue;
                    }

                    // A page item type that has not been linearized yet is swapped for its
                    // placeholder; the placeholder replaces it at index i and the loop does not
                    // descend into it.
                    if (IdmlElement.IdmlName2MMQ.ContainsKey(element.LocalName) && !element.HasAttribute(LinearizationId))
                    {
                        //The element is replaced with its counterpart in inline form.
                        pagItems.AddRange(changeNameOfElementToItsInlineForm(paragraph, element, ref linearizedItemId, 
                            indexEntries, textVariables, xRefFormats, infoNeededForExport, importHiddenConditionalText, i));
                        continue;
                    }

                    // Any other element, such as a CharacterStyleRange, is searched recursively
                    // for page items.
                    pagItems.AddRange(LinearizeElementContent(element, ref linearizedItemId, indexEntries, textVariables, xRefFormats, infoNeededForExport, importHiddenConditionalText));
                }
            }
            // The caller receives the extracted elements, while the placeholders stay in the
            // paragraph tree.
            return pagItems;
        }
        /// <summary>
        /// Changes the name of element to its inline form
        /// </summary>
        /// <param name="paragraph">The paragraph.</param>
        /// <param name="element">The element.</param>
        /// <param name="pagItemId">The linearized item id.</param>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        private static List<IdmlElement> changeNameOfElementToItsInlineForm(IdmlElement paragraph, IdmlElement element, ref long pagItemId, List<IndexCatalogEntry> indexEntries, List<ImportableInlineCatalogEntry> textVariables, List<ImportableInlineCatalogEntry> xRefFormats, InfoNeededForExport infoNeededForExport, bool importHiddenConditionalText, int index)
        {
            // Returns the element taken out of the paragraph, or its ParagraphStyleRange content,
            // together with any CommentContext entries and nested items that the conversion
            // produced.
            List<IdmlElement> items = new List<IdmlElement>();

            // The placeholder starts empty and gets its short name from the map; both callers
            // check IdmlName2MMQ.ContainsKey first, so the indexer lookup finds the key.
            IdmlElement converted = new IdmlElement();
            converted.Name = IdmlElement.IdmlName2MMQ[element.LocalName]; //the Catalogize() has already check the InDesign element's name
            converted.IsEmpty = true;

            // A hyperlink source takes one of three shapes: paragraph content that stays whole,
            // inline text that stays translatable inside the placeholder, or a bare Br.
            if (element.LocalName == "HyperlinkTextSource")
            {
                // ContainsChild with false searches the whole subtree, so a ParagraphStyleRange at
                // any depth with no Br anywhere selects the whole-paragraph shape.
                if (element.ContainsChild(ParagraphStyleRange, false) == true && element.ContainsChild("Br", false) == false)
                {
                    // For example "hlink" becomes "nontrans-hlink"; the source's attributes are
                    // copied so DelinearizeContent can rebuild a HyperlinkTextSource from the
                    // placeholder alone.
                    converted.Name = "nontrans-" + converted.Name;
                    converted.attributes.AddRange(element.attributes);
                }
                else //in case idml elements has no parastyle ranges and it is not a special similation with br tag the element is simple source text.
                    if (element.ContainsChild(Content, false) == true)
                {
                    // Text hyperlinks keep their text inline, so the placeholder becomes a
                    // non-empty element holding the translatable content.
                    converted.IsEmpty = false;
                    // Empty ParagraphStyleRanges are dropped first so they do not change the
                    // CharacterStyleRange test or carry leftover nodes into the placeholder.
                    element.DropEmptyElements(ParagraphStyleRange);
                    // With no CharacterStyleRange anywhere below, only direct Content and Br
                    // children are taken; text nested deeper is not copied.
                    if (element.ContainsChild(CharacterStyleRange, false) == false) //In this case hlink has only 1 content element. This way the content is added to converted
                    {
                        foreach (var child in element.childs)
                        {
                            if (child is IdmlElement)
                            {
                                IdmlElement cc = child as IdmlElement;
                                // A Content element is unwrapped: its text nodes are placed
                                // straight into the placeholder.
                                if (cc.LocalName == Content)
                                    converted.childs.AddRange((child as IdmlElement).childs);
                                //Br tags can also occur.
                                if (cc.LocalName == "Br")
                                {
                                    // Br elements are copied as elements, in document order among
                                    // the text.
                                    List<IIdmlNode> tmp = new List<IIdmlNode>();
                                    tmp.Add(cc);
                                    converted.childs.AddRange(tmp);
                                }
                            }
                        }

                    }
                    else //If the element has 1 or more csr
                    {
                        // Page items nested inside the hyperlink text are extracted first, so the
                        // children moved into the placeholder next hold only their placeholders.
                        List<IdmlElement> _nestedPsr = LinearizeElementContent(element, ref pagItemId, indexEntries, textVariables, xRefFormats, infoNeededForExport, importHiddenConditionalText);
                        if (_nestedPsr != null && _nestedPsr.Count > 0)
                        {
                            items.AddRange(_nestedPsr);
                        }

                        // The hyperlink's children, CharacterStyleRanges included, move into the
                        // placeholder unchanged.
                        foreach (var child in element.childs)
                        {
                            converted.childs.Add(child);
                        }

                        //Only csr content matters. uf content is not supportted
                        converted.RemoveNonContentTextElements(true);

                    }
                    // The source element is emptied so its text exists only once, inside the
                    // placeholder; this also keeps the Br branch below from adding the same Br
                    // again.
                    element.childs.Clear();
                }

                //Br tags of the hyperlink source are kept inside the converted element.
                if (element.ContainsChild("Br", false) == true)
                {

                    // This branch adds something only when the text branch above did not run,
                    // since that branch leaves the element without children.
                    converted.IsEmpty = false;

                    // GetChildren with false searches the whole subtree but stops at each match,
                    // so every Br below is collected once.
                    List<IdmlElement> brs = element.GetChildren("Br", false);
                    converted.childs.AddRange(brs);
                }
            }



            // A page reference points at an index topic; its topic names and sort orders are
            // offered for translation the first time the topic is met.
            if (element.LocalName == "PageReference" && element.HasAttribute("ReferencedTopic") == true)
            {
                // The returned list is used as the topic chain, with element 0 the first level;
                // null means the referenced topic is not catalogued and nothing is added.
                var refEntry = IndexCatalogEntry.FindEntry(indexEntries, element.GetAttribute("ReferencedTopic"));
                if (refEntry != null)
                {
                    IndexCatalogEntry.FindSeeReferences(indexEntries, refEntry);

                    // Up to four levels become tl1 to tl4 attributes on the placeholder; a longer
                    // chain still gets comments for all levels in the loop below.
                    if (refEntry.Count >= 1)
                        converted.AddAttribute(new IdmlAttribute(IndexTopicLevel1, refEntry[0].Name));
                    if (refEntry.Count >= 2)
                        converted.AddAttribute(new IdmlAttribute(IndexTopicLevel2, refEntry[1].Name));
                    if (refEntry.Count >= 3)
                        converted.AddAttribute(new IdmlAttribute(IndexTopicLevel3, refEntry[2].Name));
                    if (refEntry.Count >= 4)
                        converted.AddAttribute(new IdmlAttribute(IndexTopicLevel4, refEntry[3].Name));

                    // Both resource strings are used as format strings below, filled with the
                    // 1-based level number and the path built so far.
                    string IxIndexName = RentaZoResourceManager.Instance.GetString("IdmlConverter.IndexTranslations.IndexName");
                    string IxIndexSortOrder = RentaZoResourceManager.Instance.GetString("IdmlConverter.IndexTranslations.IndexSortOrder");

                    // The path grows one level per iteration; for topics "Animals" and "Cats" the
                    // comment for level 1 uses "Animals" and the one for level 2 uses "Animals >
                    // Cats".
                    string IndexFullNameSequence = "";
                    //For all names in the entry array the "type" of index is added here
                    for (int j = 0; j < refEntry.Count; j++)
                    {
                        IndexCatalogEntry ic = refEntry[j];
                        if (j > 0)
                            IndexFullNameSequence += " > ";
                        IndexFullNameSequence += ic.Name;
                        // Translated lives on the shared catalog entry, so a topic referenced many
                        // times is written out once; ReadExportedXml clears the flag again after
                        // updating the entry.
                        if (!ic.Translated)
                        {
                            ic.Translated = true;

                            // Each topic gets two CommentContext wrappers, one for its name and
                            // one for its sort order, both keyed by the topic's Self so the reader
                            // can find the entry again.
                            IdmlElement topicChild = new IdmlElement();
                            topicChild.Name = IndexTopicName;
                            topicChild.IsEmpty = true;
                            topicChild.AddAttribute(new IdmlAttribute(IndexTopicVal, ic.Name));
                            topicChild.AddAttribute(new IdmlAttribute(IndexTopicSelf, ic.Self));

                            IdmlElement siblingTopic = new IdmlElement();
                            siblingTopic.Name = CommentContext;
                            siblingTopic.childs.Add(topicChild);
                            siblingTopic.AddAttribute(new IdmlAttribute(IndexTopicComment, string.Format(IxIndexName, j + 1, IndexFullNameSequence)));

                            IdmlElement topicSortOrder = new IdmlElement();
                            topicSortOrder.Name = IndexTopicSortOrder;
                            topicSortOrder.IsEmpty = true;
                            topicSortOrder.AddAttribute(new IdmlAttribute(IndexTopicVal, ic.SortOrder));
                            topicSortOrder.AddAttribute(new IdmlAttribute(IndexTopicSelf, ic.Self));

                            IdmlElement siblingOrder = new IdmlElement();
                            siblingOrder.Name = CommentContext;
                            siblingOrder.childs.Add(topicSortOrder);
                            siblingOrder.AddAttribute(new IdmlAttribute(IndexTopicComment, string.Format(IxIndexSortOrder, j + 1, IndexFullNameSequence)));

                            // These go into the returned list next to the extracted element, so
                            // they reach the export in the same place.
                            items.Add(siblingTopic);
                            items.Add(siblingOrder);
                        }
                    }
                }
            }


            /******  
            Code for importable text variables.
            ******/

            if (element.LocalName == "TextVariableInstance" && element.HasAttribute("AssociatedTextVariable") == true)
            {
                // Text variables are looked up by the AssociatedTextVariable value; a variable not
                // in the catalog gets a placeholder without a name attribute.
                var refEntry = ImportableInlineCatalogEntry.FindEntry(textVariables, element.GetAttribute("AssociatedTextVariable"));
                if (refEntry != null)
                {
                    // The variable name goes onto the placeholder whether or not its parts are
                    // offered for translation this time.
                    converted.AddAttribute(new IdmlAttribute(ImportableInlineName, refEntry.Name));
                    if (!refEntry.Translated)
                    {
                        // The four comment texts are formatted with the variable name before
                        // knowing which parts exist.
                        string IxIndexName = string.Format(RentaZoResourceManager.Instance.GetString("IdmlConverter.TextVariableTranslations.TextBefore"), refEntry.Name);
                        string IxIndexSortOrder = string.Format(RentaZoResourceManager.Instance.GetString("IdmlConverter.TextVariableTranslations.TextAfter"), refEntry.Name);
                        string IindexSortOrder = string.Format(RentaZoResourceManager.Instance.GetString("IdmlConverter.TextVariableTranslations.DateFormat"), refEntry.Name);
                        string IwIndexSortOrder = string.Format(RentaZoResourceManager.Instance.GetString("IdmlConverter.TextVariableTranslations.TextContent"), refEntry.Name);

                        string textVariableVariableTextBefore = null;
                        string textVariableVariableTextAfter = null;
                        string textVariableVariableDateFormat = null;
                        string textVariableVariableTextContent = null;
                        // GetImportableContent fills only the parts this variable has; a part left
                        // null produces no element below.
                        refEntry.GetImportableContent(ref textVariableVariableTextBefore, ref textVariableVariableTextAfter, ref textVariableVariableDateFormat, ref textVariableVariableTextContent);

                        // Translated is set only when at least one part exists, so a variable with
                        // no importable parts is looked at again at its next instance.
                        if (textVariableVariableTextBefore != null)
                        {
                            refEntry.Translated = true;

                            IdmlElement variableTextBefore = new IdmlElement();
                            variableTextBefore.Name = ImportableInline_VariableTextBefore;
                            variableTextBefore.IsEmpty = true;
                            variableTextBefore.AddAttribute(new IdmlAttribute(IndexTopicVal, textVariableVariableTextBefore));
                            variableTextBefore.AddAttribute(new IdmlAttribute(IndexTopicSelf, refEntry.Self));

                            IdmlElement siblingTopic = new IdmlElement();
                            siblingTopic.Name = CommentContext;
                            siblingTopic.childs.Add(variableTextBefore);
                            siblingTopic.AddAttribute(new IdmlAttribute(IndexTopicComment, IxIndexName));

                            items.Add(siblingTopic);
                        }

                        if (textVariableVariableTextAfter != null)
                        {
                            refEntry.Translated = true;

                            IdmlElement variableTextAfter = new IdmlElement();
                            variableTextAfter.Name = ImportableInline_VariableTextAfter;
                            variableTextAfter.IsEmpty = true;
                            variableTextAfter.AddAttribute(new IdmlAttribute(IndexTopicVal, textVariableVariableTextAfter));
                            variableTextAfter.AddAttribute(new IdmlAttribute(IndexTopicSelf, refEntry.Self));

                            IdmlElement siblingTopic = new IdmlElement();
                            siblingTopic.Name = CommentContext;
                            siblingTopic.childs.Add(variableTextAfter);
                            siblingTopic.AddAttribute(new IdmlAttribute(IndexTopicComment, IxIndexSortOrder));

                            items.Add(siblingTopic);
                        }

                        if (textVariableVariableDateFormat != null)
                        {
                            refEntry.Translated = true;

                            IdmlElement variableVariableDateFormat = new IdmlElement();
                            variableVariableDateFormat.Name = ImportableInline_VariableDateFormat;
                            variableVariableDateFormat.IsEmpty = true;
                            variableVariableDateFormat.AddAttribute(new IdmlAttribute(IndexTopicVal, textVariableVariableDateFormat));
                            variableVariableDateFormat.AddAttribute(new IdmlAttribute(IndexTopicSelf, refEntry.Self));

                            IdmlElement siblingTopic = new IdmlElement();
                            siblingTopic.Name = CommentContext;
                            siblingTopic.childs.Add(variableVariableDateFormat);
                            siblingTopic.AddAttribute(new IdmlAttribute(IndexTopicComment, IindexSortOrder));

                            items.Add(siblingTopic);
                        }

                        if (textVariableVariableTextContent != null)
                        {
                            refEntry.Translated = true;

                            IdmlElement variableVariableTextContent = new IdmlElement();
                            variableVariableTextContent.Name = ImportableInline_VariableTextContent;
                            variableVariableTextContent.IsEmpty = true;
                            variableVariableTextContent.AddAttribute(new IdmlAttribute(IndexTopicVal, textVariableVariableTextContent));
                            variableVariableTextContent.AddAttribute(new IdmlAttribute(IndexTopicSelf, refEntry.Self));

                            IdmlElement siblingTopic = new IdmlElement();
                            siblingTopic.Name = CommentContext;
                            siblingTopic.childs.Add(variableVariableTextContent);
                            siblingTopic.AddAttribute(new IdmlAttribute(IndexTopicComment, IwIndexSortOrder));

                            items.Add(siblingTopic);
                        }
                    }
                }
            }


            /******
             * Code for CrossReferences.
            ******/
            if (element.LocalName == "CrossReferenceSource" && element.HasAttribute("AppliedFormat") == true)
            {
                // Cross-references are looked up by their AppliedFormat; one CommentContext
                // carries the whole format content.
                var refEntry = ImportableInlineCatalogEntry.FindEntry(xRefFormats, element.GetAttribute("AppliedFormat"));
                if (refEntry != null)
                {
                    converted.AddAttribute(new IdmlAttribute(ImportableInlineName, refEntry.Name));
                    if (!refEntry.Translated)
                    {
                        // The flag is set before the content is fetched, so each format is offered
                        // once however many cross-references use it.
                        refEntry.Translated = true;
                        // The format content becomes the children of a non-empty element, which is
                        // why ReadExportedXml reads this element back whole with ReadElement.
                        List<IIdmlNode> _nodes = refEntry.GetXRefImportableContent();

                        string IndexFullNameSequence = String.Format(RentaZoResourceManager.Instance.GetString("IdmlConverter.XRefFormatTranslations.Comment"), refEntry.Name);

                        IdmlElement variableTextBefore = new IdmlElement();
                        variableTextBefore.Name = ImportableInline_XRefFormatContent;
                        variableTextBefore.AddAttribute(new IdmlAttribute(IndexTopicSelf, refEntry.Self));
                        variableTextBefore.childs.AddRange(_nodes);

                        IdmlElement siblingTopic = new IdmlElement();
                        siblingTopic.Name = CommentContext;
                        siblingTopic.childs.Add(variableTextBefore);
                        siblingTopic.AddAttribute(new IdmlAttribute(IndexTopicComment, IndexFullNameSequence));

                        items.Add(siblingTopic);
                    }
                }
            }





            //Add linearization ID to Linearized element
            converted.attributes.Add(new IdmlAttribute(IdmlElement.LinearizationId, pagItemId.ToString()));

            //Hidden text that is not imported is stored separately for the export.
            bool skip = false;
            // Hidden text that is not imported is kept out of the returned list and stored under
            // its linid; DelinearizeContent fetches it back by that id. For example, with
            // pagItemId 7 it is stored under "7".
            if (element.LocalName == ("HiddenText") && importHiddenConditionalText == false)
            {
                infoNeededForExport.AddHiddentTextContent(pagItemId.ToString(), element);
                skip = true; //skipping a second addition
            }

            // For the whole-paragraph hyperlink the extracted item is its ParagraphStyleRange
            // content, not the HyperlinkTextSource, whose attributes already sit on the
            // placeholder.
            if (converted.Name == "nontrans-hlink")
            {
                List<IdmlElement> content = element.GetChildren(ParagraphStyleRange, false);
                // A single ParagraphStyleRange carries the linid itself; several are wrapped in a
                // LinearizationContainer so one id reaches them all, and DelinearizeContent
                // unwraps that container again.
                if (content.Count == 1)
                {
                    content[0].AddAttribute(new IdmlAttribute(LinearizationId, pagItemId.ToString()));
                    items.Add(content[0]);
                }
                else
                {
                    IdmlElement container = new IdmlElement();
                    container.Name = LinearizationContainer;
                    container.AddAttribute(new IdmlAttribute(LinearizationId, pagItemId.ToString()));
                    container.IsEmpty = false;
                    container.Childs.AddRange(content);
                    items.Add(container);
                }
            }
            //Common insertation to list
            else
            {
                // The linid on the extracted element is what makes LinearizeElementContent skip it
                // on later passes instead of converting it twice.
                element.attributes.Add(new IdmlAttribute(LinearizationId, pagItemId.ToString()));
                if (!skip)
                    items.Add(element);
            }


            //Counting of linearized elements 
            pagItemId++;

            //The original element is replaced with its inline form.
            paragraph.childs[index] = converted;
            // On return the counter has moved one on and the placeholder stands at index in
            // paragraph's children; for pagItemId 7, both the placeholder and the item carry linid
            // "7" and the counter is 8.
            return items;
        }

        /// <summary>
        /// Removes the empty children with the given name.
        /// </summary>
        /// <param name="tagnameToDrop">Name of the elements to remove.</param>
        private void DropEmptyElements(string tagnameToDrop)
        {
            // Walks backwards so RemoveAt does not shift children that are still to be checked.
            for (int i = this.childs.Count - 1; i >= 0; i--)
            {
                IdmlElement child = this.childs[i] as IdmlElement;
                // Matches on the full Name, prefix included, and only on direct element children.
                if (child != null && child.Name == tagnameToDrop)
                {
                    //Drop all tags that have no content.
                    if (child.childs.Count == 0)
                    {
                        // An element with no children at all is dropped whatever its name.
                        this.childs.RemoveAt(i);
                        continue;
                    }
                    //Drop all psr tags that have only properties element. Properties elements do not have content that needs to be collected.
                    if (tagnameToDrop == ParagraphStyleRange)
                    {
                        // Stays true, and the element is dropped, unless one of FirstLevelNames
                        // other than Properties is found somewhere below it; since Content and Br
                        // are in that list, a range with text survives.
                        bool dontDroptag = true;
                        foreach (string subTag in FirstLevelNames)
                        {
                            if (subTag == Properties)
                                continue;
                            // The search covers the whole subtree, so content nested under a
                            // CharacterStyleRange counts.
                            if (child.ContainsChild(subTag, false) == true)
                            {
                                dontDroptag = false;
                                break;
                            }
                        }
                        if (dontDroptag == true)
                        {
                            this.childs.RemoveAt(i);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lifts the childs of childs to paragraph level when given element type is a texual element-type
        /// </summary>
        /// <param name="liftnames">Names of the elements to lift.</param>
        private void LiftChilds(List<string> liftnames)
        {
            // Walks forwards and steps back after each lift, so lifted children are checked again:
            // a CharacterStyleRange holding a ParagraphStyleRange holding Content ends up as just
            // the Content.
            for (int i = 0; i < this.childs.Count; i++)
            {
                if (this.childs[i] is IdmlElement)
                {
                    if (liftnames.Contains((this.childs[i] as IdmlElement).LocalName))
                    {
                        // The children are inserted right after the wrapper before it is removed,
                        // so they take its place in the same order.
                        this.childs.InsertRange(i + 1, (this.childs[i] as IdmlElement).childs);
                        this.childs.RemoveAt(i);
                        i--;
                    }
                }
            }
        }

        /// <summary>
        /// Compares the full qualified name exactly, with a linear scan; an empty attribute list
        /// gives false.
        /// </summary>
        internal bool HasAttribute(string attname)
        {
            foreach (IdmlAttribute attribute in attributes)
                if (attribute.Name == attname) return true;
            return false;
        }

        /// <summary>
        /// Count of attributes, used where attributes are copied one by one by index.
        /// </summary>
        internal int AttributeCount
        {
            get { return attributes.Count; }
        }

        /// <summary>
        /// Returns the live list, not a copy; adding to it changes this element directly.
        /// </summary>
        internal List<IIdmlNode> Childs
        {
            get { return this.childs; }
        }

        /// <summary>
        /// Qualified name as read, prefix included; several methods compare against it directly and
        /// others against LocalName.
        /// </summary>
        internal string Name { get; set; }


        /// <summary>
        /// Set only by ReadElement when such a child is met; WriteToXml passes it to the writer
        /// separately from childs.
        /// </summary>
        internal IdmlElement ObjectExportOption { get; set; }

        /// <summary>
        /// Part after the first colon; a name without a colon gives IndexOf -1, so Substring(0)
        /// returns the whole name, and "idPkg:Story" gives "Story".
        /// </summary>
        internal string LocalName
        {
            get
            {
                return Name.Substring(Name.IndexOf(':') + 1);
            }
            // Keeps the prefix and replaces the rest, so setting "Note" on "a:Story" gives
            // "a:Note"; without a colon the whole name is replaced.
            set
            {
                Name = Name.Substring(0, Name.IndexOf(':') + 1);
                Name += value;
            }
        }

        /// <summary>
        /// Decides whether the element is written self-closing; placeholders and markers are
        /// created with true, containers with false.
        /// </summary>
        internal bool IsEmpty { get; set; }

        internal IdmlElement()
        {
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            // Renders only the start tag with its attributes, no children; GetFullXmlValue builds
            // on it, so this text becomes part of the uninterpreted formatting catalog keys.
            string result = "<" + Name;
            if (this.attributes.Count > 0)
                result += " ";
            foreach (IdmlAttribute attribute in this.attributes)
            {
                result += attribute.ToString();
                // No space follows the last attribute; the check compares object references with
                // the last list entry.
                if (attribute != this.attributes[this.attributes.Count - 1])
                    result += " ";
            }
            // A self-closing element renders as "<name/>"; otherwise the closing tag is added by
            // GetFullXmlValue.
            if (this.IsEmpty == true)
                result += "/";
            result += ">";
            return result;
        }

        /// <summary>
        /// Entry point that starts the nesting count at zero on the element it is given.
        /// </summary>
        internal static void AssertParagraphNesting(IdmlElement element)
        {
            AssertParagraphNesting(element, 0);
        }

        /// <summary>
        /// Throws when a leaf lies below two or more non-empty ParagraphStyleRanges along its path;
        /// for ParagraphStyleRange &gt; CharacterStyleRange &gt; ParagraphStyleRange &gt; Content
        /// &gt; text the depth at the text is 2, which throws.
        /// </summary>
        private static void AssertParagraphNesting(IIdmlNode node, int nestingDepth)
        {
            if (!(node is IdmlElement))
            {
                // A text or other non-element leaf inside a single paragraph is acceptable.
                if (nestingDepth <= 1)
                    return;

                throw new ApplicationException("Paragraph linearization failed.");
            }
            IdmlElement element = node as IdmlElement;
            // Only non-empty ParagraphStyleRanges raise the depth; a self-closing one adds
            // nothing.
            if (element.LocalName == ParagraphStyleRange && element.IsEmpty == false)
                nestingDepth++;
            // An element without children is a leaf and is checked like text.
            if (element.childs.Count == 0)
            {
                if (nestingDepth <= 1)
                    return;

                throw new ApplicationException("Paragraph linearization failed.");
            }
            foreach (IIdmlNode childnode in element.childs)
            {
                // The depth passes down unchanged to each child, so sibling branches are counted
                // separately.
                AssertParagraphNesting(childnode, nestingDepth);
            }
        }

        /// <summary>
        /// Removes text nodes that are not inside a content element.
        /// </summary>
        /// <param name="skipNameCheck">Whether the linearized name check is skipped on this element.</param>
        internal void RemoveNonContentTextElements(bool skipNameCheck = false)
        {
            // Placeholders stop the search so their own inline text stays; skipNameCheck lets a
            // caller clean the inside of a placeholder itself.
            if (!skipNameCheck && IdmlElement.MMQName2Idml.ContainsKey(this.LocalName))
            {
                return;
            }
            // Content, Properties, cs and struct-cs keep their text and are not searched further.
            if (this.LocalName == Content || this.LocalName == Properties || this.LocalName == "cs" || this.LocalName == "struct-cs")
            {
                return;
            }
            else
            {
                // Backwards so removals do not skip nodes; loose text such as whitespace between
                // range elements is dropped, while element children are cleaned recursively.
                for (int i = this.childs.Count - 1; i >= 0; i--)
                {
                    // Recursion. This subroutine is needed for csr depth > +2 cases
                    if (this.childs[i] is IdmlElement)
                        (this.childs[i] as IdmlElement).RemoveNonContentTextElements();
                    else if (this.childs[i] is IdmlText)
                        this.childs.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Inserts the interpreted formatings in html style below the content elements.
        /// </summary>
        internal void InsertInterpretedFormatingIndicators(FormatingHierarchyStack fhs, bool importHiddenConditionalText)
        {
            // Inside Content the active bold, italic and underline state from the stack is turned
            // into wrapping b, i and u elements around the text.
            if (this.LocalName == Content)
            {
                bool boldactive = false;
                bool italicActive = false;
                bool underlineActive = false;
                fhs.GetActiveBUIFormatings(ref boldactive, ref italicActive, ref underlineActive);
                IdmlElement boldTag = new IdmlElement() { Name = "b", IsEmpty = false };
                IdmlElement italicTag = new IdmlElement() { Name = "i", IsEmpty = false };
                IdmlElement underlineTag = new IdmlElement() { Name = "u", IsEmpty = false };
                IdmlElement outermostTag = null;
                // Tags are nested in the order b, i, u from inside out, so bold plus underline
                // gives u > b > text.
                if (boldactive)
                    outermostTag = boldTag;
                if (italicActive)
                {
                    if (outermostTag == null)
                        outermostTag = italicTag;
                    else
                    {
                        italicTag.childs.Add(outermostTag);
                        outermostTag = italicTag;
                    }
                }
                if (underlineActive)
                {
                    if (outermostTag == null)
                        outermostTag = underlineTag;
                    else
                    {
                        underlineTag.childs.Add(outermostTag);
                        outermostTag = underlineTag;
                    }
                }
                if (outermostTag != null)
                {
                    // Walks down childs[0] to the innermost tag; each tag in the chain has exactly
                    // one child here.
                    IdmlElement innermostTag = outermostTag;
                    while (innermostTag.childs.Count > 0)
                        innermostTag = innermostTag.childs[0] as IdmlElement;
                    // The Content's children move into the innermost tag and the outermost tag
                    // becomes Content's only child.
                    innermostTag.childs.AddRange(this.childs);
                    this.childs.Clear();
                    this.childs.Add(outermostTag);
                }
            }
            else
            {
                // Every other element is pushed onto the formatting stack before its children and
                // popped after them, so their formatting applies only inside it.
                fhs.PushElement(this, importHiddenConditionalText);
                foreach (IIdmlNode child in this.childs)
                {
                    if (child is IdmlElement)
                    {
                        IdmlElement childElement = child as IdmlElement;

                        // A linearized placeholder is formatted with its own stored snapshot of
                        // the stack instead of the current one; a missing snapshot stops
                        // processing.
                        if (IdmlElement.IdmlName2MMQ.ContainsKey(childElement.Name) && childElement.HasAttribute(LinearizationId))
                        {
                            if (!fhs.HasSnapshotForElement(childElement))
                                throw new ApplicationException("Snapshot is missing.");
                            FormatingHierarchyStack snapshot = fhs.GetSnapshotForElement(childElement);
                            childElement.InsertInterpretedFormatingIndicators(snapshot, importHiddenConditionalText);
                            // Snapshots created while processing the placeholder are copied back
                            // into the current stack.
                            fhs.CopyNewSnapshots(snapshot);
                        }
                        else
                            childElement.InsertInterpretedFormatingIndicators(fhs, importHiddenConditionalText);
                    }
                }
                fhs.PopElement(this);
            }
        }

        /// <summary>
        /// Returns the first value with an exactly matching name; a missing attribute throws, so
        /// callers test HasAttribute first where absence is allowed.
        /// </summary>
        internal string GetAttribute(string attname)
        {
            foreach (IdmlAttribute attribute in attributes)
                if (attribute.Name == attname) return attribute.Value;
            throw new ApplicationException("Attribute missing");
        }

        /// <summary>
        /// Removes the soft hyphens.
        /// </summary>
        internal void RemoveSoftHyphens()
        {
            // Recurses through elements and hands each text node its own removal; other node kinds
            // are left alone.
            foreach (IIdmlNode child in childs)
            {
                IdmlElement hlp = child as IdmlElement;
                IdmlText hlpp = child as IdmlText;
                if (hlp != null)
                    hlp.RemoveSoftHyphens();
                else if (hlpp != null)
                    hlpp.RemoveSoftHyphens();
            }
        }

        /// <summary>
        /// Realizes the break-handling options.
        /// </summary>
        /// <param name="specialCharList">The newline list.</param>
        internal void RealizeBreakHandlingOptions(SpecialCharList specialCharList, FormatingMaintenanceSettings fms)
        {
            // Compares the full Name, so only unprefixed CharacterStyleRanges lose the formatting
            // attributes that the settings do not keep.
            if (Name == CharacterStyleRange)
            {
                if (!fms.maintainBaselineShifting)
                    RemoveAttribute("BaselineShift");
                if (!fms.maintainHorizontalScale)
                    RemoveAttribute("HorizontalScale");
                if (!fms.maintainKerning)
                {
                    // Kerning has two attributes and both are removed together.
                    RemoveAttribute("KerningValue");
                    RemoveAttribute("KerningMethod");
                }
                if (!fms.maintainScew)
                    RemoveAttribute("Skew");
                if (!fms.maintainTracking)
                    RemoveAttribute("Tracking");
                if (!fms.maintainVerticalScale)
                    RemoveAttribute("VerticalScale");
                // Leading is stored as a child element under Properties rather than as an
                // attribute, so it is removed through RemoveFormattingElement.
                if (!fms.maintainLeading)
                    RemoveFormattingElement("Leading");
            }
            // Line breaks and tabs are split out only inside Content and inside placeholders,
            // where text is translatable.
            if (Name == Content || MMQName2Idml.ContainsKey(Name))
                RealizeBreakHandlingOptionsInsideContent(specialCharList);
            // Backwards, because a Br may be removed.
            for (int i = childs.Count - 1; i >= 0; i--)
            {
                if (childs[i] is IdmlElement)
                {
                    IdmlElement child = childs[i] as IdmlElement;
                    if (child.Name == "Br")
                    {
                        // A Br becomes an element named by the replacement for U+2029, the
                        // paragraph separator; an empty replacement removes the Br.
                        string replacementString = specialCharList.GetReplacementForChar('\u2029');
                        if (replacementString == "")
                            childs.RemoveAt(i);
                        else
                            child.Name = replacementString;
                    }
                    else
                        child.RealizeBreakHandlingOptions(specialCharList, fms);
                }
            }
            // After the children, ACE processing instructions at this level and below become empty
            // elements named by ACECatalog.
            ConvertACEProcessingInstructionsToTags();
        }

        private void ConvertACEProcessingInstructionsToTags()
        {
            for (int i = 0; i < childs.Count; i++)
            {
                if (childs[i] is IdmlElement)
                    (childs[i] as IdmlElement).ConvertACEProcessingInstructionsToTags();
                else if (childs[i] is IdmlProcessingInstruction)
                {
                    IdmlProcessingInstruction i2 = childs[i] as IdmlProcessingInstruction;
                    if (i2.Name == "ACE")
                    {
                        // A null name means the code is not known to ACECatalog, and the
                        // instruction is left as it is.
                        string kTextChar = ACECatalog.getkTextCharName(i2.Value);
                        if (kTextChar != null)
                        {
                            IdmlElement converted = new IdmlElement();
                            converted.Name = kTextChar;
                            converted.IsEmpty = true;
                            childs[i] = converted;
                        }
                    }
                }
            }
        }

        private void RealizeBreakHandlingOptionsInsideContent(SpecialCharList specialCharList)
        {

            // The replacement for U+2028, the line separator; an empty string means the pieces are
            // kept without an element between them.
            string newLineReplacementString = specialCharList.GetReplacementForChar('\u2028');
            for (int i = 0; i < childs.Count; i++)
            {
                if (childs[i] is IdmlText)
                {
                    string text = childs[i].ToString();
                    // Each text node is replaced by its pieces, with a replacement element between
                    // consecutive pieces.
                    List<string> breaks = IdmlCommon.BreakStringAlongNewLines(childs[i].ToString());
                    childs.RemoveAt(i);
                    // Inserting from the last piece backwards at the same index gives, for pieces
                    // [p0, p1], the order p0, element, p1.
                    for (int j = breaks.Count - 1; j >= 0; j--)
                    {
                        childs.Insert(i, new IdmlText(breaks[j]));
                        if (j > 0 && newLineReplacementString != "")
                        {
                            IdmlElement newLine = new IdmlElement();
                            newLine.Name = newLineReplacementString;
                            newLine.IsEmpty = true;

                            childs.Insert(i, newLine);
                        }
                    }
                }
                // Nested elements, such as text inside a placeholder, get the same splitting.
                if (childs[i] is IdmlElement)
                    (childs[i] as IdmlElement).RealizeBreakHandlingOptionsInsideContent(specialCharList);
            }
            // Tabs are split in a second pass at this level only; nested elements had their tabs
            // handled by their own recursive call above.
            string tabReplacementString = specialCharList.GetReplacementForChar('\t');
            for (int i = 0; i < childs.Count; i++)
            {
                if (childs[i] is IdmlText)
                {
                    string text = childs[i].ToString();
                    List<string> breaks = IdmlCommon.BreakStringAlongTabs(childs[i].ToString());
                    childs.RemoveAt(i);
                    for (int j = breaks.Count - 1; j >= 0; j--)
                    {
                        childs.Insert(i, new IdmlText(breaks[j]));
                        if (j > 0 && tabReplacementString != "")
                        {
                            IdmlElement tab = new IdmlElement();
                            tab.Name = tabReplacementString;
                            tab.IsEmpty = true;

                            childs.Insert(i, tab);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes a formatting element from the properties children; properties left empty are removed too.
        /// </summary>
        /// <param name="formatting">The formatting.</param>
        private void RemoveFormattingElement(string formatting)
        {
            // Backwards, because an emptied Properties element may be removed.
            for (int i = childs.Count - 1; i >= 0; i--)
            {
                if (childs[i] is IdmlElement)
                {
                    if ((childs[i] as IdmlElement).LocalName == IdmlElement.Properties)
                    {
                        (childs[i] as IdmlElement).RemoveChild(formatting);
                        // Properties is removed only when no element child and no attribute
                        // remains; leftover text such as whitespace does not keep it.
                        bool removeProp = true;
                        foreach (IIdmlNode node in (childs[i] as IdmlElement).childs)
                        {
                            if (node is IdmlElement)
                            {
                                removeProp = false;
                                break;
                            }
                        }
                        if ((removeProp && (childs[i] as IdmlElement).attributes.Count == 0))
                            childs.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Removes all children with the given name
        /// </summary>
        /// <param name="childname">The childname.</param>
        private void RemoveChild(string childname)
        {
            // Direct children only, matched by LocalName, and every match is removed.
            for (int i = childs.Count - 1; i >= 0; i--)
            {
                if (childs[i] is IdmlElement)
                {
                    if ((childs[i] as IdmlElement).LocalName == childname)
                        childs.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Removes a single attribute, the last one with that name; a name that is not present
        /// changes nothing.
        /// </summary>
        internal void RemoveAttribute(string attname)
        {
            for (int i = attributes.Count - 1; i >= 0; i--)
            {
                if (attributes[i].Name == attname)
                {
                    attributes.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Collects all CharacterStyleRanges with uninterpreted formatting and determines whether they should be catalogized.
        /// Uses the element's catalogization identifier.
        /// </summary>
        internal void CatalogiseUFs(ref long catalogizedUFId, Dictionary<string, IdmlElement> UninterpretedFormatings)
        {
            // Forward loop that may remove or replace the child at i, adjusting i where needed.
            for (int i = 0; i < childs.Count; i++)
            {
                if (childs[i] is IdmlElement)
                {
                    IdmlElement child = childs[i] as IdmlElement;
                    // Compares the full Name, so a prefixed CharacterStyleRange is recursed into
                    // instead of catalogued.
                    if (child.Name == CharacterStyleRange)
                    {
                        //ignore empty CharacterStyleRanges, other than the last child
                        if (child.IsEmpty && childs.Count != 1)
                        {
                            // The post-decrement removes at i and steps back, so the next
                            // iteration looks at the same index again; an empty range that is the
                            // only child is kept.
                            childs.RemoveAt(i--);
                            continue;
                        }
                        // The new uf takes all of the range's children, and the range itself keeps
                        // only its Properties, so its markup describes the formatting alone.
                        IdmlElement ufElement = new IdmlElement();
                        ufElement.Name = IdmlElement.UFTagName;
                        //Downgrade CharacterStyleRange element to uf element.
                        ufElement.childs.AddRange(child.childs);
                        // Properties is recognised only as the first child; a Properties element
                        // further along goes with the content into the uf.
                        if (ufElement.childs.Count > 0 && ufElement.childs[0] is IdmlElement &&
                            (ufElement.childs[0] as IdmlElement).Name == IdmlElement.Properties)
                        {
                            child.childs.Clear();
                            child.childs.Add(ufElement.childs[0]);
                            ufElement.childs.RemoveAt(0);
                        }
                        else
                        {
                            //Only the properties should be kept in the csr element.
                            child.childs.Clear();
                        }

                        //This string is used only for searching in the dictionary.
                        string ufgetter = child.GetFullXmlValue;
                        // A range that already carries a catalog number keeps it and does not look
                        // at the catalog again.
                        if (child.HasAttribute(IdmlElement.UFCatalogizationID))
                        {
                            string originalCatid = child.GetAttribute(IdmlElement.UFCatalogizationID);
                            ufElement.attributes.Add(new IdmlAttribute(IdmlElement.UFCatalogizationID, originalCatid));
                        }
                        else if (UninterpretedFormatings.ContainsKey(ufgetter))
                        {
                            // The key is the full markup of the range and its Properties, so two
                            // ranges with identical markup share one number, while a different
                            // attribute order gives a different key.
                            IdmlElement originalUFElement = UninterpretedFormatings[ufgetter];
                            //this UF was already catalogized
                            string originalCatid = originalUFElement.GetAttribute(IdmlElement.UFCatalogizationID);
                            ufElement.attributes.Add(new IdmlAttribute(IdmlElement.UFCatalogizationID, originalCatid));
                        }
                        else
                        {

                            // A new entry stores the number on the range, which becomes the
                            // catalog value, and on the uf; with catalogizedUFId 5 both get "5"
                            // and the counter moves to 6.
                            child.attributes.Add(new IdmlAttribute(IdmlElement.UFCatalogizationID,
                                catalogizedUFId.ToString()));
                            ufElement.attributes.Add(new IdmlAttribute(IdmlElement.UFCatalogizationID,
                                catalogizedUFId.ToString()));
                            // Font and font style are looked up only for new entries; reused
                            // numbers do not get these attributes on the uf.
                            string appliedFont = child.GetAppliedFont();
                            if (appliedFont != null)
                                ufElement.attributes.Add(new IdmlAttribute(IdmlElement.UFAppliedFont, appliedFont));
                            string fontstyle = null;
                            if (child.HasAttribute("FontStyle"))
                                fontstyle = child.GetAttribute("FontStyle");
                            if (fontstyle != null)
                                ufElement.attributes.Add(new IdmlAttribute(IdmlElement.UFAppliedFontStyle, fontstyle));
                            catalogizedUFId++;
                            // The dictionary value is the stripped range, whose number
                            // GetCatalogizedFormating later matches.
                            UninterpretedFormatings.Add(ufgetter, child);
                        }

                        //the child must be replaced; otherwise the foreach would fail
                        childs.RemoveAt(i);
                        // The uf takes the range's position, so the loop continues with the next
                        // sibling.
                        childs.Insert(i, ufElement);

                        //unwrapping Content tags 
                        for (int j = ufElement.childs.Count - 1; j >= 0; j--)
                        {
                            // Content wrappers inside the uf are unwrapped so their text sits
                            // directly in it; backwards so indices stay valid while splicing.
                            if (ufElement.childs[j] is IdmlElement && (ufElement.childs[j] as IdmlElement).Name == IdmlElement.Content)
                            {
                                ufElement.childs.InsertRange(j + 1, (IIdmlNode[])(ufElement.childs[j] as IdmlElement).childs.ToArray());
                                ufElement.childs.RemoveAt(j);
                            }
                        }
                    }
                    else
                    {
                        // Non-range elements are searched for ranges at deeper levels.
                        child.CatalogiseUFs(ref catalogizedUFId, UninterpretedFormatings);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the applied font of the first AppliedFont element in this subtree.
        /// </summary>
        private string GetAppliedFont()
        {
            // Depth-first search for an AppliedFont of type string whose first child is text; one
            // that fails the test returns null and the search goes on to later siblings.
            if (this.Name == "AppliedFont")
            {
                if (this.HasAttribute("type") && this.GetAttribute("type") == "string" && this.childs.Count >= 1 && this.childs[0] is IdmlText)
                {
                    return (this.childs[0] as IdmlText).Value;
                }
                return null;
            }
            else
            {
                string result = null;
                foreach (IIdmlNode child in this.childs)
                {
                    if (child is IdmlElement)
                    {
                        result = (child as IdmlElement).GetAppliedFont();
                        if (result != null) return result;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Serialises the subtree as text: start tag from ToString, children in order, closing tag
        /// unless empty. The result is both the catalog key and the text that
        /// GetCatalogizedFormating parses again.
        /// </summary>
        public string GetFullXmlValue
        {
            get
            {
                string res = "";
                res += this.ToString();
                foreach (IIdmlNode item in this.childs)
                    res += (item).GetFullXmlValue;
                if (!this.IsEmpty)
                    res += "</" + this.Name + ">";
                return res;
            }
        }

        /// <summary>
        /// Unites catalogized UFs that are places next to each other.
        /// </summary>
        internal void UniteAndStructuralizeUFs()
        {
            // Each paragraph is processed on its own; other elements only pass the call down to
            // their children.
            if (this.Name == ParagraphStyleRange)
            {
                if (childs.Count == 0)
                    return;

                // Placeholders next to a uf are moved into it first, so they take part in merging.
                MoveFirstLevelElementsUnderNeighbouringUfs();

                // Leading Properties children are skipped; a paragraph with nothing else returns
                // unchanged.
                int startidx = 0;
                for (; startidx < childs.Count; startidx++)
                {
                    if (childs[startidx] is IdmlElement && (childs[startidx] as IdmlElement).Name == Properties)
                        continue;
                    else
                        break;
                }
                if (startidx == childs.Count) return;

                //UNITE
                for (int i = startidx; i < childs.Count; i++)
                {
                    //Ufs
                    if (childs[i] is IdmlElement)
                    {
                        IdmlElement el = childs[i] as IdmlElement;
                        // For a uf at i, the next uf after it is looked at, with non-uf nodes
                        // between them passed over.
                        if (el.Name == IdmlElement.UFTagName)
                        {
                            for (int j = i + 1; j < childs.Count; j++)
                            {
                                //Ufs after the current uf
                                if (childs[j] is IdmlElement)
                                {
                                    IdmlElement el2 = childs[j] as IdmlElement;
                                    if (el2.Name == IdmlElement.UFTagName)
                                    {
                                        // Same catalog number: the nodes between and the second
                                        // uf's children are appended to the first and the second
                                        // uf is removed; [uf#1(a), " ", uf#1(b)] becomes uf#1(a, "
                                        // ", b). i-- then retries the merged uf against the uf
                                        // after it.
                                        if (el.GetAttribute(IdmlElement.UFCatalogizationID) == el2.GetAttribute(IdmlElement.UFCatalogizationID))
                                        {
                                            el.childs.AddRange(childs.GetRange(i + 1, j - i - 1));
                                            childs.RemoveRange(i + 1, j - i - 1);
                                            el.childs.AddRange(el2.childs);
                                            childs.RemoveAt(i + 1);
                                            i--;
                                            break;
                                        }
                                        else
                                        {
                                            // A different number stops the search, so only the
                                            // nearest following uf is ever merged.
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                //STRUTURALIZATION
                IdmlElement topLevelUf = null;
                // If exactly one uf remains among the children, it alone is marked structural; a
                // second uf clears the choice.
                for (int i = 0; i < childs.Count; i++)
                {
                    if (childs[i] is IdmlElement)
                    {
                        IdmlElement el = childs[i] as IdmlElement;
                        if (el.Name == IdmlElement.UFTagName)
                        {
                            if (topLevelUf == null)
                                topLevelUf = el;
                            else
                            {
                                //ufk > 1
                                topLevelUf = null;
                                break;
                            }
                        }
                    }
                }
                if (topLevelUf != null)
                {
                    topLevelUf.Name = "struct-uf";
                }
                else
                {
                    // With two or more ufs, the number at both ends or the more frequent of the
                    // two end numbers is lifted to the paragraph, ties going to the first.
                    int firstUf = FindFirstChild(IdmlElement.UFTagName);
                    int lastUf = FindLastChild(IdmlElement.UFTagName);
                    if (firstUf >= 0 && lastUf > firstUf)
                    {
                        string startuf = (childs[firstUf] as IdmlElement).GetAttribute(IdmlElement.UFCatalogizationID);
                        string enduf = (childs[lastUf] as IdmlElement).GetAttribute(IdmlElement.UFCatalogizationID);
                        string mostuf = "";

                        if (enduf == startuf)
                        {
                            mostuf = startuf;
                        }
                        else
                        {
                            int countFirstUf = 0;
                            int countLastUf = 0;
                            foreach (IIdmlNode child in childs)
                            {
                                if (child is IdmlElement)
                                {
                                    IdmlElement el = child as IdmlElement;

                                    if (el.Name.Replace("struct-", "") == IdmlElement.UFTagName)
                                        if (el.GetAttribute(IdmlElement.UFCatalogizationID) == startuf)
                                            countFirstUf++;

                                    if (el.Name.Replace("struct-", "") == IdmlElement.UFTagName)
                                        if (el.GetAttribute(IdmlElement.UFCatalogizationID) == enduf)
                                            countLastUf++;
                                }
                            }
                            // For ufs numbered [3, 5, 3] the ends match and "3" is chosen; for [3,
                            // 5, 5] the counts are 1 and 2, so "5" wins.
                            if (countFirstUf >= countLastUf)
                                mostuf = startuf;
                            else
                                mostuf = enduf;
                        }

                        // AddAttribute throws if the paragraph already carries a catalog number;
                        // the chosen number becomes the paragraph's default formatting.
                        this.AddAttribute(new IdmlAttribute(IdmlElement.UFCatalogizationID, mostuf));
                        for (int i = 0; i < childs.Count; i++)
                        {
                            if (childs[i] is IdmlElement)
                            {
                                IdmlElement el = childs[i] as IdmlElement;
                                // Ufs with the chosen number are unwrapped into the paragraph, as
                                // their formatting is now implied by the paragraph attribute.
                                if (el.Name.Replace("struct-", "") == IdmlElement.UFTagName)
                                    if (el.GetAttribute(IdmlElement.UFCatalogizationID) == mostuf)
                                    {
                                        childs.InsertRange(i + 1, el.childs);
                                        childs.RemoveAt(i);
                                        // Skips over the inserted children; an uf with no children
                                        // gives -1, so the next iteration looks at the same index.
                                        i += el.childs.Count - 1;
                                    }
                            }
                        }
                    }
                }
                // Every remaining uf surrounded by structural nodes on both sides gets the struct-
                // prefix, once only since any existing prefix is removed first.
                for (int i = FindFirstChild(IdmlElement.UFTagName); i >= 0; i = FindFirstChild(IdmlElement.UFTagName, i + 1))
                {
                    bool isstructural = IsUfStructuralySurrounded(i);
                    if (isstructural)
                        (childs[i] as IdmlElement).Name = "struct-" + (childs[i] as IdmlElement).Name.Replace("struct-", "");
                }

                // A paragraph with no text anywhere below is marked structural as well.
                if (!ContainsNonElementDescendent())
                {
                    Name = "struct-" + Name;
                }

                
            }
            else
            {
                foreach (IIdmlNode child in childs)
                {
                    if (child is IdmlElement)
                        (child as IdmlElement).UniteAndStructuralizeUFs();
                }
            }
        }

        /// <summary>
        /// Moves the contents of the first level (child) elements with linearizable name under a neighbouring uninterpreted formatting if the neighbour also exists.
        /// </summary>
        private void MoveFirstLevelElementsUnderNeighbouringUfs()
        {
            // Backwards so moving an element into a neighbour does not shift unvisited children.
            for (int i = childs.Count - 1; i >= 0; i--)
            {
                IdmlElement el = childs[i] as IdmlElement;
                // The key lookup uses the full Name, so a placeholder with a struct- prefix is not
                // moved.
                if (el != null && IdmlElement.MMQName2Idml.ContainsKey(el.Name) &&
                    el.Name.Replace("struct-", "") != "br")
                {
                    string localname = IdmlElement.MMQName2Idml[el.Name];
                    if (IdmlElement.FirstLevelNames.Contains(localname))
                    {
                        IdmlElement leftsibling = null;
                        IdmlElement rightsibling = null;
                        if (i > 0)
                            leftsibling = childs[i - 1] as IdmlElement;
                        if (i < childs.Count - 1)
                            rightsibling = childs[i + 1] as IdmlElement;
                        // The left neighbour is preferred and receives the element at its end;
                        // otherwise a right neighbour uf takes it at its start. Only direct
                        // neighbours count.
                        if (leftsibling != null && leftsibling.Name == IdmlElement.UFTagName)
                        {
                            leftsibling.childs.Add(el);
                            childs.RemoveAt(i);
                            continue;
                        }
                        if (rightsibling != null && rightsibling.Name == IdmlElement.UFTagName)
                        {
                            rightsibling.childs.Insert(0, el);
                            childs.RemoveAt(i);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether the uf at the given position is surrounded by structural elements on both sides,
        /// either as neighbouring siblings or as its own first and last children.
        /// </summary>
        /// <param name="ufidx">The ufidx.</param>
        /// <returns></returns>
        private bool IsUfStructuralySurrounded(int ufidx)
        {
            // The first child counts as bounded on the left; otherwise the left neighbour or the
            // uf's own first child must carry struct- in its name.
            if (ufidx != 0)
                if (!(childs[ufidx - 1] is IdmlElement && (childs[ufidx - 1] as IdmlElement).Name.Contains("struct-")))
                    if (!((childs[ufidx] as IdmlElement).childs.Count > 0 && (childs[ufidx] as IdmlElement).childs[0] is IdmlElement && ((childs[ufidx] as IdmlElement).childs[0] as IdmlElement).Name.Contains("struct-")))
                        return false;
            // The same rule on the right: last position, a struct- right neighbour, or a struct-
            // last child of the uf.
            if (ufidx != childs.Count - 1)
                if (!(ufidx < childs.Count - 1 && childs[ufidx + 1] is IdmlElement && (childs[ufidx + 1] as IdmlElement).Name.Contains("struct-")))
                    if (!((childs[ufidx] as IdmlElement).childs.Count > 0 && (childs[ufidx] as IdmlElement).childs[(childs[ufidx] as IdmlElement).childs.Count - 1] is IdmlElement && ((childs[ufidx] as IdmlElement).childs[(childs[ufidx] as IdmlElement).childs.Count - 1] as IdmlElement).Name.Contains("struct-")))
                        return false;
            return true;
        }

        /// <summary>
        /// Finds the first child.
        /// </summary>
        /// <param name="childName">Name of the child.</param>
        /// <returns></returns>
        private int FindFirstChild(string childName, int startPosition)
        {
            // Compares names with any struct- prefix removed, so uf and struct-uf both match "uf";
            // -1 means none at or after startPosition.
            for (int i = startPosition; i < childs.Count; i++)
            {
                if (childs[i] is IdmlElement && (childs[i] as IdmlElement).Name.Replace("struct-", "") == childName)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Finds the last child.
        /// </summary>
        /// <param name="childName">Name of the child.</param>
        /// <returns></returns>
        private int FindLastChild(string childName)
        {
            // Same prefix-insensitive match from the end; -1 when none exists.
            for (int i = childs.Count - 1; i >= 0; i--)
            {
                if (childs[i] is IdmlElement && (childs[i] as IdmlElement).Name.Replace("struct-", "") == childName)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Finds the first child.
        /// </summary>
        /// <param name="childName">Name of the child.</param>
        /// <returns></returns>
        private int FindFirstChild(string childName)
        {
            return FindFirstChild(childName, 0);
        }

        /// <summary>
        /// Moves the br and variable tags at the edges of uninterpreted formatings outside them.
        /// </summary>
        internal void MoveBrTagsOutsideUfRanges()
        {
            // Works at the first level where ufs appear among the children; levels above only pass
            // the call down.
            bool hasUf = false;
            for (int i = 0; i < childs.Count; i++)
            {
                IIdmlNode child = childs[i];
                if (child is IdmlElement)
                {
                    if ((child as IdmlElement).LocalName == "uf" || (child as IdmlElement).LocalName == "struct-uf")
                    {
                        hasUf = true;
                        break;
                    }
                }
            }
            if (hasUf)
            {
                int lasti = -1;
                // Passes repeat until one leaves the child count unchanged; moving a break out
                // raises the count, so uf(br, br, text) needs two passes to move both.
                while (childs.Count != lasti)
                {
                    lasti = childs.Count;
                    // For each position the next uf at or after it is found and i jumps there;
                    // with no more ufs the pass ends.
                    for (int i = 0; i < childs.Count; i++)
                    {
                        bool ufExists = false;
                        for (int j = i; j < childs.Count; j++)
                        {
                            IIdmlNode child = childs[j];
                            if (child is IdmlElement)
                            {
                                if ((child as IdmlElement).LocalName == "uf" ||
                                    (child as IdmlElement).LocalName == "struct-uf")
                                {
                                    i = j;
                                    ufExists = true;
                                    break;
                                }
                            }
                        }
                        if (!ufExists)
                            break;

                        IdmlElement currentUF = childs[i] as IdmlElement;
                        // An empty uf is removed unless it is the only child, or the only one
                        // after a leading Properties; [Properties, uf()] keeps it.
                        if (currentUF.childs.Count == 0)
                        {
                            if ((childs.Count > 1 && childs[0] is IdmlElement && ((childs[0] as IdmlElement).Name != "Properties")) ||
                                (childs.Count > 2 && childs[0] is IdmlElement && (childs[0] as IdmlElement).Name == "Properties"))
                            {
                                childs.RemoveAt(i);
                                i--;
                            }
                            continue;
                        }
                        // A leading br or v is placed just before the uf and tagged with its
                        // number so ReformatBrTags can wrap it back later; i++ keeps i on the uf.
                        if (currentUF.childs[0] is IdmlElement)
                            if ((currentUF.childs[0] as IdmlElement).LocalName == "br" ||
                                (currentUF.childs[0] as IdmlElement).LocalName == "struct-br" ||
                                (currentUF.childs[0] as IdmlElement).LocalName == "v" ||
                                (currentUF.childs[0] as IdmlElement).LocalName == "struct-v")
                            {
                                (currentUF.childs[0] as IdmlElement).attributes.Add(
                                    new IdmlAttribute(UFCatalogizationID, currentUF.GetAttribute(UFCatalogizationID)));
                                childs.Insert(i, currentUF.childs[0]);
                                currentUF.childs.RemoveAt(0);
                                i++;
                            }
                        //Fallout prevention. If the removeat is inside the brackets, more removeats can occur
                        if (currentUF.childs.Count == 0)
                        {
                            childs.RemoveAt(i);
                            i--;
                            continue;
                        }
                        // A trailing br or v goes just after the uf with the same tagging.
                        if (currentUF.childs[currentUF.childs.Count - 1] is IdmlElement)
                            if ((currentUF.childs[currentUF.childs.Count - 1] as IdmlElement).LocalName == "br" ||
                                (currentUF.childs[currentUF.childs.Count - 1] as IdmlElement).LocalName == "struct-br" ||
                                (currentUF.childs[currentUF.childs.Count - 1] as IdmlElement).LocalName == "v" ||
                                (currentUF.childs[currentUF.childs.Count - 1] as IdmlElement).LocalName == "struct-v")
                            {
                                (currentUF.childs[currentUF.childs.Count - 1] as IdmlElement).attributes.Add(
                                    new IdmlAttribute(UFCatalogizationID, currentUF.GetAttribute(UFCatalogizationID)));
                                childs.Insert(i + 1, currentUF.childs[currentUF.childs.Count - 1]);
                                currentUF.childs.RemoveAt(currentUF.childs.Count - 1);
                            }
                        //Fallout prevention. If the removeat is inside the brackets, more removeats can occur
                        if (currentUF.childs.Count == 0)
                        {
                            childs.RemoveAt(i);
                            i--;
                        }
                    }
                }
            }
            else
            {
                foreach (IIdmlNode child in childs)
                {
                    if (child is IdmlElement)
                        (child as IdmlElement).MoveBrTagsOutsideUfRanges();
                }
            }
        }

        /// <summary>
        /// Determines whether the IdmlElement structure contains a non-element under itself.
        /// </summary>
        /// <returns></returns>
        private bool ContainsNonElementDescendent()
        {
            // True as soon as text, a processing instruction or CDATA appears anywhere below.
            foreach (IIdmlNode child in childs)
            {
                if (!(child is IdmlElement)) return true;
                IdmlElement chel = child as IdmlElement;
                if (chel.ContainsNonElementDescendent()) return true;
            }
            return false;
        }

        /// <summary>
        /// The default false searches the whole subtree, not just direct children.
        /// </summary>
        internal bool ContainsChild(string childName, bool firstLevelOnly = false)
        {
            IdmlElement ret = GetChild(childName, firstLevelOnly);
            return ret != null;
        }

        /// <summary>
        /// Depth-first, parent before its children, matching LocalName; the recursive call keeps
        /// the deep search.
        /// </summary>
        internal IdmlElement GetChild(string childName, bool firstLevelOnly = false)
        {
            foreach (IIdmlNode child in childs)
            {
                if (child is IdmlElement)
                {
                    IdmlElement el = child as IdmlElement;
                    if (el.LocalName == childName)
                        return el;
                    if (!firstLevelOnly)
                    {
                        IdmlElement ret = el.GetChild(childName);
                        if (ret != null) return ret;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A match is added without searching inside it, so same-name elements nested under a match
        /// are not returned.
        /// </summary>
        internal List<IdmlElement> GetChildren(string childName, bool firstLevelOnly = false)
        {
            List<IdmlElement> ret = new List<IdmlElement>();
            foreach (IIdmlNode child in childs)
            {
                if (child is IdmlElement)
                {
                    IdmlElement el = child as IdmlElement;
                    if (el.LocalName == childName)
                        ret.Add(el);
                    else if (!firstLevelOnly)
                        ret.AddRange(el.GetChildren(childName, firstLevelOnly));
                }
            }
            return ret;
        }

        /// <summary>
        /// Each paragraph's content after its leading Properties is written inside an
        /// ImportableParagraph wrapper and then removed from the tree, so the translation read back
        /// by ReadExportedXml takes its place.
        /// </summary>
        internal void CreateImportableXml(XmlTextWriter dest, ref long importableParagraphId, ref long importableAltTextId)
        {
            // The struct- prefix is ignored, so structural paragraphs are exported too.
            if (Name.Replace("struct-", "") == ParagraphStyleRange) //PS+SPS
            {
                if (childs.Count == 0)
                    return;
                int startidx = 0;
                for (; startidx < childs.Count; startidx++)
                {
                    if (childs[startidx] is IdmlElement && (childs[startidx] as IdmlElement).Name == Properties)
                        continue;
                    break;
                }
                if (startidx == childs.Count) return;

                // The paragraph keeps the id so ReadExportedXml can check it reads the matching
                // wrapper; with importableParagraphId 0 the first paragraph is "0" and the counter
                // becomes 1.
                attributes.Add(new IdmlAttribute(ImportableParagraphId, importableParagraphId.ToString()));

                dest.WriteStartElement(Tag_ImportableParagraph);
                dest.WriteAttributeString(ImportableParagraphId, importableParagraphId.ToString());

                for (int i = startidx; i < childs.Count; i++)
                    childs[i].WriteToXml(dest);
                dest.WriteFullEndElement();

                // Only the written nodes go; leading Properties stay on the paragraph.
                childs.RemoveRange(startidx, childs.Count - startidx);

                importableParagraphId++;
                return;
            }
            // Catalog entries are written whole and stay in the tree.
            if (Name == CommentContext)
            {
                WriteToXml(dest);
                return;

            }
            // Alt text is written inside an ImportableAltText wrapper and the element keeps both
            // its children and a matching id for the reader.
            if (this.Name == ObjectExportOptionName)
            {
                if (childs.Count == 0)
                    return;
                dest.WriteStartElement(Tag_ImportableAltText);
                dest.WriteAttributeString(ImportableAltTextId, importableAltTextId.ToString());

                WriteToXml(dest);
                dest.WriteFullEndElement();

                attributes.Add(new IdmlAttribute(ImportableAltTextId, importableAltTextId.ToString()));

                importableAltTextId++;
                return;
            }
            // Other elements pass the call down, which fixes the order that the reader has to
            // follow.
            foreach (IIdmlNode child in childs)
            {
                if (child is IdmlElement)
                    (child as IdmlElement).CreateImportableXml(dest, ref importableParagraphId, ref importableAltTextId);
            }
        }
        /// <summary>
        /// Writing is done by IdmlElementServices with the element's parts, ObjectExportOption
        /// included.
        /// </summary>
        public void WriteToXml(XmlTextWriter dest)
        {
            IdmlElementServices.WriteToXML(dest, Name, attributes, childs, ObjectExportOption, IsEmpty);
        }

        internal void ReadExportedXml(XmlTextReader orig, List<IndexCatalogEntry> indexCatalogEntries, List<ImportableInlineCatalogEntry> textVariables, List<ImportableInlineCatalogEntry> xRefFormats)
        {
            // Contains also matches struct- and prefixed names, mirroring the writer's prefix
            // stripping.
            if (Name.Contains(ParagraphStyleRange))
            {
                // A paragraph without an id had nothing exported, so nothing is read for it.
                if (this.HasAttribute(ImportableParagraphId) == false)
                    return;
                string paragraphId = this.GetAttribute(ImportableParagraphId);
                // The reader moves to the next wrapper, which must carry the id this paragraph was
                // given; a mismatch means the tree and the file are out of step and throws.
                orig.ReadToFollowing(Tag_ImportableParagraph);
                //Read element reader output: <ImportableParagraph ImportableParagraphId="0">
                if (orig.MoveToAttribute(ImportableParagraphId) == false)
                    throw new ApplicationException("Paragraph id missing");
                string importedParagraphId = orig.Value;
                //Check paragraph ids to match
                if (string.Compare(importedParagraphId, paragraphId) != 0)
                    throw new ApplicationException("Something is wrong with the reading order of paragraphs");
                this.RemoveAttribute(ImportableParagraphId);

                // Moves from the id attribute onto the first node of the translated content.
                orig.Read(); //Read the first child that contains the content
                while (orig.LocalName != ParagraphStyleRange)
                {
                    switch (orig.NodeType)
                    {
                        case XmlNodeType.Element:
                            // Translated elements are read whole, end tags included, and appended
                            // after the paragraph's remaining Properties.
                            IdmlElement child = IdmlElement.ReadElement(orig);
                            childs.Add(child);
                            break;
                        case XmlNodeType.Text:
                        case XmlNodeType.Whitespace:
                        case XmlNodeType.SignificantWhitespace:
                            IdmlText text = new IdmlText(orig.Value);
                            childs.Add(text);
                            orig.Read();
                            break;
                        case XmlNodeType.ProcessingInstruction:
                            IdmlProcessingInstruction instruction = new IdmlProcessingInstruction(orig.Name, orig.Value);
                            childs.Add(instruction);
                            orig.Read();
                            break;
                        case XmlNodeType.CDATA:
                            IdmlCDATA cdata = new IdmlCDATA(orig.Value);
                            childs.Add(cdata);
                            orig.Read();
                            break;
                        // The wrapper's end tag completes the paragraph; a different end tag here
                        // throws.
                        case XmlNodeType.EndElement:
                            if (orig.Name != Tag_ImportableParagraph) throw new ApplicationException("Unexpected nodetype.");

                            // ACE names go back to processing instructions, then formatting tags
                            // are pushed inside the uf markers; the first returned node is the
                            // rebuilt copy of this paragraph, whose children replace the current
                            // ones.
                            RevertACETagsToProcessingInstructions();
                            List<IIdmlNode> tmp = new List<IIdmlNode>(this.ReorderUFandInterpretedFormatingTags());
                            this.childs.Clear();
                            this.childs.AddRange((tmp[0] as IdmlElement).childs);

                            // The uf markers in the translated text are then turned back into uf
                            // containers.
                            this.ConvertExportedUFRanges();
                            return;
                        default:
                            throw new ApplicationException("Unexpected nodetype.");
                    }
                }
                return;
            }
            if (this.Name.Contains(CommentContext))
            {
                // Reads until the end of the CommentContext, handling each payload element and
                // rejecting unknown ones.
                orig.Read(); //CommentContext
                while (orig.LocalName != CommentContext || orig.NodeType != XmlNodeType.EndElement)
                {
                    orig.Read();
                    if (orig.NodeType == XmlNodeType.Element)
                    {
                        switch (orig.LocalName)
                        {
                            case IdmlElement.IndexTopicName:
                                {
                                    string self = orig.GetAttribute(IdmlElement.IndexTopicSelf);
                                    // The chain ends with the topic whose Self was given, so the
                                    // last entry is the one updated; its Translated flag is
                                    // cleared afterwards.
                                    List<IndexCatalogEntry> orderedEntries = IndexCatalogEntry.FindEntry(indexCatalogEntries, self);
                                    orderedEntries[orderedEntries.Count - 1].Name = orig.GetAttribute(IdmlElement.IndexTopicVal);
                                    orderedEntries[orderedEntries.Count - 1].Translated = false;

                                    break;
                                }
                            case IdmlElement.IndexTopicSortOrder:
                                {
                                    string self = orig.GetAttribute(IdmlElement.IndexTopicSelf);
                                    List<IndexCatalogEntry> orderedEntries = IndexCatalogEntry.FindEntry(indexCatalogEntries, self);
                                    orderedEntries[orderedEntries.Count - 1].SortOrder = orig.GetAttribute(IdmlElement.IndexTopicVal);
                                    orderedEntries[orderedEntries.Count - 1].Translated = false;
                                    break;
                                }
                            case ImportableInline_VariableDateFormat:
                                {
                                    string self = orig.GetAttribute(IndexTopicSelf);
                                    ImportableInlineCatalogEntry entry = ImportableInlineCatalogEntry.FindEntry(textVariables, self);
                                    // Each variable part updates its own field in the shared
                                    // entry, keyed by the part name passed here.
                                    entry.UpdateTextVariableImportedContent("Format", orig.GetAttribute(IndexTopicVal));
                                    entry.Translated = false;

                                    break;
                                }
                            case ImportableInline_VariableTextAfter:
                                {
                                    string self = orig.GetAttribute(IndexTopicSelf);
                                    ImportableInlineCatalogEntry entry = ImportableInlineCatalogEntry.FindEntry(textVariables, self);
                                    entry.UpdateTextVariableImportedContent("TextAfter", orig.GetAttribute(IndexTopicVal));
                                    entry.Translated = false;

                                    break;
                                }
                            case ImportableInline_VariableTextBefore:
                                {
                                    string self = orig.GetAttribute(IndexTopicSelf);
                                    ImportableInlineCatalogEntry entry = ImportableInlineCatalogEntry.FindEntry(textVariables, self);
                                    entry.UpdateTextVariableImportedContent("TextBefore", orig.GetAttribute(IndexTopicVal));
                                    entry.Translated = false;

                                    break;
                                }
                            case ImportableInline_VariableTextContent:
                                {
                                    string self = orig.GetAttribute(IndexTopicSelf);
                                    ImportableInlineCatalogEntry entry = ImportableInlineCatalogEntry.FindEntry(textVariables, self);
                                    entry.UpdateTextVariableImportedContent("Contents", orig.GetAttribute(IndexTopicVal));
                                    entry.Translated = false;

                                    break;
                                }
                            case ImportableInline_XRefFormatContent:
                                {
                                    string self = orig.GetAttribute(IndexTopicSelf);
                                    ImportableInlineCatalogEntry entry = ImportableInlineCatalogEntry.FindEntry(xRefFormats, self);

                                    // The reader returns from the attribute to the element so
                                    // ReadElement can read the whole format content, whose
                                    // children become the new format nodes.
                                    orig.MoveToElement();
                                    IdmlElement newel = ReadElement(orig);
                                    entry.UpdateXRefFormatImportedContent(newel.childs);

                                    entry.Translated = false;

                                    break;
                                }
                            default:
                                {
                                    throw new ApplicationException("Unexpected element");
                                }
                        }
                    }
                }

                return;
            }
            if (this.Name.Contains(ObjectExportOptionName))
            {
                // Alt text without an id was not exported; without a Type attribute only the id is
                // removed and nothing is read.
                if (this.HasAttribute(ImportableAltTextId) == false)
                    return;
                if (this.HasAttribute("Type") == false)
                {
                    this.RemoveAttribute(ImportableAltTextId);
                    return;
                }
                string paragraphId = this.GetAttribute(ImportableAltTextId);
                orig.ReadToFollowing(Tag_ImportableAltText);
                // As with paragraphs, the wrapper id must equal this element's id or reading
                // stops.
                if (orig.MoveToAttribute(ImportableAltTextId) == false) throw new ApplicationException("Importable content id missing");
                string importedContentId = orig.Value;
                if (importedContentId != paragraphId) throw new ApplicationException("Something is wrong with the reading order");
                this.RemoveAttribute(ImportableAltTextId);

                orig.Read(); //Read the first child that contains the content
                while (orig.NodeType != XmlNodeType.EndElement)
                {
                    switch (orig.NodeType)
                    {
                        case XmlNodeType.Element:
                            // Each element read inside the wrapper contributes its children, not
                            // itself, to this element.
                            IdmlElement child = IdmlElement.ReadElement(orig);
                            foreach (IIdmlNode node in child.childs)
                                childs.Add(node);
                            break;
                        case XmlNodeType.Text:
                        case XmlNodeType.Whitespace:
                        case XmlNodeType.SignificantWhitespace:
                            IdmlText text = new IdmlText(orig.Value);
                            childs.Add(text);
                            orig.Read();
                            break;
                        default:
                            throw new ApplicationException("Unexpected nodetype.");
                    }
                }
                return;
            }
            // Other elements pass the call down in the same order as CreateImportableXml.
            foreach (IIdmlNode child in childs)
            {
                if (child is IdmlElement)
                    (child as IdmlElement).ReadExportedXml(orig, indexCatalogEntries, textVariables, xRefFormats);
            }
        }

        /// <summary>
        /// Pushes b, i and u wrappers inside uf elements, so b(uf#2(text)) becomes uf#2(b(text));
        /// other nodes under a formatting tag each get their own copy, so i(text1, uf(x)) gives
        /// i(text1), uf(i(x)).
        /// </summary>
        public IEnumerable<IIdmlNode> ReorderUFandInterpretedFormatingTags()
        {
            //Reorders HTML formats to outside translatable elements
            List<string> formatingTagNames = new List<string>() { "b", "i", "u" };
            List<IIdmlNode> oldTreeCollector = new List<IIdmlNode>();
            foreach (var item in childs)
            {
                //  Recursion
                List<IIdmlNode> _newTreeCollector = new List<IIdmlNode>(item.ReorderUFandInterpretedFormatingTags());
                //  uf or b, u or i tags are moved to top level next to the translatable element
                if (formatingTagNames.Contains(Name))
                {
                    foreach (IIdmlNode content in _newTreeCollector)
                    {
                        if (content is IdmlElement && (content as IdmlElement).Name.Replace("struct-", "") == IdmlElement.UFTagName)
                        {
                            // The uf keeps its place and receives a copy of the formatting tag
                            // holding its former children; an empty uf marker stays empty.
                            IdmlElement cloneOfWrapper1 = (this.Clone() as IdmlElement);
                            cloneOfWrapper1.childs.Clear();
                            cloneOfWrapper1.childs.AddRange((content as IdmlElement).childs);
                            (content as IdmlElement).childs.Clear();
                            if (!(content as IdmlElement).IsEmpty)
                                (content as IdmlElement).childs.Add(cloneOfWrapper1);
                            oldTreeCollector.Add((content as IdmlElement));
                        }
                        else
                        {
                            IdmlElement cloneOfWrapper2 = (this.Clone() as IdmlElement);
                            cloneOfWrapper2.childs.Clear();
                            cloneOfWrapper2.childs.Add(content);
                            oldTreeCollector.Add(cloneOfWrapper2);
                        }
                    }
                }
                else
                    oldTreeCollector.AddRange(_newTreeCollector);
            }
            // A non-formatting element returns one copy of itself holding the rebuilt children.
            if (!formatingTagNames.Contains(Name))
            {
                IdmlElement cloneOfWrapper = (this.Clone() as IdmlElement);
                cloneOfWrapper.childs.Clear();
                cloneOfWrapper.childs.AddRange(oldTreeCollector);
                oldTreeCollector.Clear();
                oldTreeCollector.Add(cloneOfWrapper);
                return oldTreeCollector;
            }
            return oldTreeCollector;
        }

        /// <summary>
        /// Reverts the ACE tags to processing instructions.
        /// </summary>
        void RevertACETagsToProcessingInstructions()
        {
            // Reverse of the conversion done during break handling: an empty element whose name
            // ACECatalog knows becomes an ACE processing instruction again.
            for (int i = 0; i < childs.Count; i++)
            {
                if (childs[i] is IdmlElement)
                {
                    IdmlElement child = childs[i] as IdmlElement;
                    if (child.IsEmpty)
                    {
                        string kacechartag = ACECatalog.getkTextCharCode(child.Name);
                        if (kacechartag != null)
                        {
                            IdmlProcessingInstruction instruction = new IdmlProcessingInstruction("ACE", kacechartag);
                            childs[i] = instruction;
                        }
                    }
                    else child.RevertACETagsToProcessingInstructions();
                }
            }
        }

        /// <summary>
        /// Tracks whether an opening uf marker has been met and not yet closed.
        /// </summary>
        private enum ufRangeStatus { otsideUf, insideUf };
        /// <summary>
        /// The translated text holds flat uf markers, an empty uf with a catalog number opening a
        /// range and one without a number closing it. This pass adds markers around unmarked text
        /// and before reopened ranges, then turns each opening marker into a container.
        /// </summary>
        private void ConvertExportedUFRanges()
        {
            int start = -1, end = -1;
            bool starting = false;
            ufRangeStatus status = ufRangeStatus.otsideUf;
            for (int i = 0; i < childs.Count; i++)
            {
                // Before a range is open, the loop looks for the first unmarked node, text or a
                // non-marker element without a number, and remembers it in start.
                if (starting == false)
                {
                    if (start == -1)
                    {
                        if (childs[i] is IdmlElement == false)
                        {
                            start = i;
                            continue;
                        }
                        if (((childs[i] as IdmlElement).Name != UFTagName && (childs[i] as IdmlElement).Name != "struct-uf" &&
                            (childs[i] as IdmlElement).Name !=  Properties && (childs[i] as IdmlElement).Name != "hlink" &&
                            (childs[i] as IdmlElement).HasAttribute(UFCatalogizationID) == false))
                        {
                            start = i;
                            continue;
                        }
                        // An empty uf or struct-uf with a number opens a range; only a plain uf
                        // sets the inside state.
                        if ((childs[i] as IdmlElement).HasAttribute(UFCatalogizationID) == true && 
                            ((childs[i] as IdmlElement).Name == UFTagName || (childs[i] as IdmlElement).Name == "struct-uf") &&
                            (childs[i] as IdmlElement).IsEmpty == true)
                        {
                            starting = true;
                            if ((childs[i] as IdmlElement).Name == UFTagName) status = ufRangeStatus.insideUf;
                        }
                    }
                    else if (end == -1)
                    {
                        // The next uf, struct-uf or hlink ends the unmarked run; the index steps
                        // back so the next iteration wraps it.
                        if (childs[i] is IdmlElement && ((childs[i] as IdmlElement).Name == UFTagName || (childs[i] as IdmlElement).Name == "struct-uf" || (childs[i] as IdmlElement).Name == "hlink"))
                        {
                            end = i - 1;
                            i--;
                            continue;
                        }
                    }
                    else
                    {
                        // Markers added by the wrap shift later children, so i is moved on by the
                        // count returned.
                        i += InsertDummyUFAroundNonFormattedRange(start, end);
                        i--;
                        starting = false;
                        start = -1;
                        end = -1;
                    }
                    continue;
                }
                if (childs[i] is IdmlElement == false)
                    continue;
                // Inside a range, only uf, struct-uf and numbered struct-br nodes change the
                // state.
                if (((childs[i] as IdmlElement).Name != UFTagName && (childs[i] as IdmlElement).Name != "struct-uf" &&
                    !((childs[i] as IdmlElement).Name == "struct-br" &&
                    (childs[i] as IdmlElement).HasAttribute(UFCatalogizationID) == true)))
                    continue;
                if ((childs[i] as IdmlElement).HasAttribute(UFCatalogizationID) == true)
                {
                    if ((childs[i] as IdmlElement).Name != "struct-br")
                        starting = true;
                    else
                        starting = false;

                    if (((childs[i] as IdmlElement).Name == UFTagName || (childs[i] as IdmlElement).Name == "struct-br" || (childs[i] as IdmlElement).Name == "struct-uf") &&
                        status == ufRangeStatus.insideUf) //close the open uf before this uf or struct-br
                    {
                        // A new marker while a uf is open gets a closing marker in front of it;
                        // i++ keeps the marker from being handled twice.
                        insertCloseTag(i); 
                        i++; //to do not catch again
                        if ((childs[i] as IdmlElement).Name != UFTagName)
                            status = ufRangeStatus.otsideUf;
                    }
                }
                else
                {
                    if ((childs[i] as IdmlElement).Name == UFTagName) status = ufRangeStatus.insideUf;
                    starting = false;
                }
            }
            // An unmarked run still open at the end reaches to the last child.
            if (start >= 0)
            {
                end = childs.Count - 1;
                InsertDummyUFAroundNonFormattedRange(start, end); //the return value is not needed here because this is the last call.
            }



            //Remove unidirectional ufnk with attribute,
            for (int i = 0; i < childs.Count; i++)
            {
                if (childs[i] is IdmlElement)
                {
                    IdmlElement elh = childs[i] as IdmlElement;
                    if (elh.Name == UFTagName)
                    {
                        if (elh.HasAttribute(UFCatalogizationID) == true)
                        {
                            int j;
                            IdmlElement sibling = null;
                            for (j = i + 1; j < childs.Count + 1; j++)
                            {
                                if (j < childs.Count && childs[j] is IdmlElement)
                                {
                                    sibling = childs[j] as IdmlElement;
                                    if (sibling.Name == UFTagName || sibling.Name == "struct-uf")
                                        break;
                                }
                            }
                            if (j > childs.Count)
                                j = childs.Count;
                            List<IIdmlNode> removed = new List<IIdmlNode>();
                            for (int k = i + 1; k < j; k++)
                                removed.Add(childs[k]);
                            elh.childs.AddRange(removed);
                            childs.RemoveRange(i + 1, removed.Count);
                            j -= removed.Count;

                            // An opening marker with nothing after it is removed instead of kept
                            // empty.
                            if (removed.Count == 0) //empty element so remove it instead of unidirectionalize it
                            {
                                childs.RemoveAt(i);
                                j--;
                            }
                            else
                                elh.IsEmpty = false;

                            i = j;
                            // A closing marker directly after the taken nodes is removed; a
                            // following opening marker is left for the next iteration.
                            if (sibling != null)
                                if (sibling.Name == UFTagName)
                                    if (!sibling.HasAttribute(UFCatalogizationID))
                                    {
                                        childs.RemoveAt(j);
                                        i--;
                                    }
                                    else
                                        i--;
                        }
                        else //closing uf without a matching opening uf is removed
                        {
                            // A closing marker with no opening before it is removed.
                            childs.RemoveAt(i);
                            i--;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Insert closeUFtag
        /// </summary>
        /// <returns></returns>
        private void insertCloseTag(int index)
        {
            // An empty uf without a number, which the later passes read as a closing marker.
            IdmlElement uf = new IdmlElement();
            uf.Name = UFTagName;
            uf.IsEmpty = true;
            childs.Insert(index, uf);
        }

        /// <summary>
        /// Inserts the dummy uf around non formatted range.
        /// </summary>
        private int InsertDummyUFAroundNonFormattedRange(int nonFormattedRangeStart, int nonformattedRangeEnd)
        {
            // Wraps unnumbered nodes in [start, end] with dummy markers and returns how many nodes
            // were inserted, so callers can adjust their indices.
            int addCount = 0;
            List<int[]> nonFormattedRanges = new List<int[]>();
            int currentStart = nonFormattedRangeStart;
            for (int i = nonFormattedRangeStart; i <= nonformattedRangeEnd; i++)
            {
                // Runs of numbered elements split the range; the pieces between them are collected
                // as separate unformatted subranges.
                if (childs[i] is IdmlElement == false)
                {
                    if (i == nonformattedRangeEnd && i >= currentStart) //end of range
                    {
                        int[] range = { currentStart, i };
                        nonFormattedRanges.Add(range);
                    }
                    continue;
                }
                if ((childs[i] as IdmlElement).HasAttribute(UFCatalogizationID) == true)
                {
                    if (i > currentStart) //we have found a formatted range
                    {
                        int[] range = { currentStart, i - 1 };
                        nonFormattedRanges.Add(range);
                    }
                    // Skips forward over consecutive numbered elements; i is left just before the
                    // first node that is not one.
                    currentStart = i; //look for the end of the formatted range
                    for (; currentStart <= nonformattedRangeEnd; currentStart++)
                    {
                        if (childs[currentStart] is IdmlElement == false)
                        {
                            i = currentStart - 1;
                            break;
                        }
                        if ((childs[currentStart] as IdmlElement).HasAttribute(UFCatalogizationID) == false)
                        {
                            i = currentStart - 1;
                            break;
                        }
                        i++;
                    }
                    continue;
                }
                if (i == nonformattedRangeEnd && i >= currentStart) //the range ends with an unformatted element
                {
                    int[] range = { currentStart, i };
                    nonFormattedRanges.Add(range);
                }

            }

            //we have a single unformatted range
            if (nonFormattedRanges.Count == 1 && nonFormattedRanges[0][0] == nonFormattedRangeStart && nonFormattedRanges[0][1] == nonformattedRangeEnd)
            {
                // A single subrange covering the whole range gets a closing marker after it and an
                // opening marker before it. The number is the element's own, set by
                // UniteAndStructuralizeUFs, or "x" when there is none.
                IdmlElement uf = new IdmlElement();
                uf.Name = UFTagName;
                uf.IsEmpty = true;
                childs.Insert(nonformattedRangeEnd + 1, uf);
                addCount++;
                uf = new IdmlElement();
                uf.Name = UFTagName;
                string id = "x";
                if (HasAttribute(UFCatalogizationID))
                    id = GetAttribute(UFCatalogizationID);
                uf.AddAttribute(new IdmlAttribute(UFCatalogizationID, id));
                uf.IsEmpty = true;
                // The opening marker goes in last, so the end index used for the closing marker is
                // not shifted; range 2..4 gets markers at 5 and 2 and returns 2.
                childs.Insert(nonFormattedRangeStart, uf);
                addCount++;
                return addCount;
            }
            // Several subranges are wrapped from last to first so earlier indices stay valid.
            for (int i = nonFormattedRanges.Count - 1; i >= 0; i--)
            {
                addCount += InsertDummyUFAroundNonFormattedRange(nonFormattedRanges[i][0], nonFormattedRanges[i][1]); //call itself
            }
            return addCount;
        }

        ///<summary>
        /// Wraps br and variable tags that carry a uf catalogization id back into uf elements.
        /// </summary>
        internal void ReformatBrTags()
        {
            // Reverse of MoveBrTagsOutsideUfRanges: a br or v carrying a catalog number is wrapped
            // in a non-empty uf with that number and loses the attribute.
            for (int i = childs.Count - 1; i >= 0; i--)
            {
                if (childs[i] is IdmlElement)
                {
                    IdmlElement child = childs[i] as IdmlElement;
                    if (child.LocalName == "br" || child.LocalName == "struct-br" || child.LocalName == "v" || child.LocalName == "struct-v")
                    {
                        if (child.HasAttribute(UFCatalogizationID))
                        {
                            string ufid = child.GetAttribute(UFCatalogizationID);
                            child.RemoveAttribute(UFCatalogizationID);
                            IdmlElement newch = new IdmlElement();
                            newch.childs.Add(child);
                            newch.Name = UFTagName;
                            newch.attributes.Add(new IdmlAttribute(UFCatalogizationID, ufid));
                            childs[i] = newch;
                        }
                    }
                    else
                        child.ReformatBrTags();
                }
            }
        }

        /// <summary>
        /// Removes structural modifications that are required by uf united structuralization.
        /// </summary>
        internal void DestructuralizeUFs()
        {
            // Removes every struct- in the names of the subtree, which restores the names before
            // decatalogizing.
            Name = Name.Replace("struct-", "");
            foreach (IIdmlNode child in childs)
            {
                if (child is IdmlElement)
                        (child as IdmlElement).DestructuralizeUFs();
            }
        }

        /// <summary>
        /// First pairs opening and closing uf markers into containers, then replaces each uf by a
        /// copy of its catalogued CharacterStyleRange.
        /// </summary>
        internal void DecatalogizeUFs(InfoNeedForDecatalogizeUFs infoNeedForDecatalogizeUFs, string paragraphBasedFont)
        {
            //combine uf-s
            for (int i = childs.Count - 1; i >= 0; i--)
            {
                if (childs[i] is IdmlElement)
                {
                    IdmlElement elh = childs[i] as IdmlElement;
                    // A closing marker searches backwards for the nearest empty uf; non-marker
                    // nodes are passed over.
                    if (elh.LocalName == IdmlElement.UFTagName && elh.IsEmpty && elh.attributes.Count == 0)
                    {
                        int j = i - 1;
                        for (; j >= -1; j--)
                        {
                            if (j == -1)
                                break;
                            if (childs[j] is IdmlElement)
                            {
                                IdmlElement elhPrev = childs[j] as IdmlElement;
                                // Another closing marker found first is merged away by removing
                                // the current one; an opening marker ends the search.
                                if (elhPrev.LocalName == IdmlElement.UFTagName && elhPrev.IsEmpty)
                                    if (elhPrev.attributes.Count != 0)
                                        break;
                                    else
                                    {
                                        childs.RemoveAt(i);
                                        i = j;
                                    }
                            }
                        }
                        // A closing marker with no opening before it is removed; otherwise the
                        // opening marker takes the nodes between, and the closing marker is
                        // removed, so [uf#4/, "a", uf/] becomes uf#4("a").
                        if (j == -1)
                            childs.RemoveAt(i);
                        else
                        {
                            (childs[j] as IdmlElement).childs.AddRange(childs.GetRange(j + 1, i - j - 1));
                            (childs[j] as IdmlElement).IsEmpty = false;
                            childs.RemoveRange(j + 1, i - j);
                            i = j;
                        }
                    }
                }
            }
            for (int i = 0; i < childs.Count; i++)
            {
                if (childs[i] is IdmlElement)
                {
                    IdmlElement elh = childs[i] as IdmlElement;
                    if (elh.LocalName == IdmlElement.UFTagName)
                    {
                        // GetAttribute throws when a uf still has no number at this point.
                        string ufid = elh.GetAttribute(IdmlElement.UFCatalogizationID);
                        IdmlElement catalogueElement;
                        // "x" marks text the catalog never saw, so a bare CharacterStyleRange is
                        // created instead of a catalog copy.
                        if (ufid != "x")
                            catalogueElement = GetCatalogizedFormating(infoNeedForDecatalogizeUFs.UninterpretedFormatting, ufid);
                        else
                        {
                            //for uf-s which has no associated id there isn't formatting in catalog, so its necessary to create them
                            catalogueElement = new IdmlElement();
                            catalogueElement.Name = CharacterStyleRange;
                            catalogueElement.IsEmpty = false;
                        }
                        // Font substitution applies only when the target language's script family
                        // names a substitution font.
                        FstScriptFamily fsf = this.GetFontSubstitutionScriptFamily(infoNeedForDecatalogizeUFs.FontSubstitutionData, infoNeedForDecatalogizeUFs.TargetLanguage);
                        if (fsf.SubstitutionFontName != null)
                        {
                            string currentFont = catalogueElement.GetAppliedFont();
                            // Without its own AppliedFont, the range inherits the font of its
                            // character style or of the paragraph, and GetBaseFont also writes
                            // that font into the range.
                            if (currentFont == null)
                                //inherit font from parrent para style
                                currentFont = this.GetBaseFont(paragraphBasedFont, infoNeedForDecatalogizeUFs.CharacterStyles, catalogueElement);
                            //call substitution only if font was finally determined
                            if (!string.IsNullOrEmpty(currentFont))
                            {
                                // An exception rule listing the current font wins; otherwise the
                                // family's default substitution font is used.
                                string fontSubstitution = fsf.SubstitutionExceptions.FirstOrDefault(f => f.SourceFontNames.Contains(currentFont))?.TargetFontName;
                                fontSubstitution = fontSubstitution ?? fsf.SubstitutionFontName;
                                catalogueElement.DoFontSubtitution(fontSubstitution);
                            }
                        }
                        // The uf's children move into the range, which replaces the uf at the same
                        // index.
                        catalogueElement.childs.AddRange(elh.childs);
                        childs[i] = catalogueElement;

                        // Loose text and processing instructions get their own Content wrapper,
                        // and nested elements are decatalogized in turn.
                        for (int j = 0; j < catalogueElement.childs.Count; j++)
                        {
                            if (catalogueElement.childs[j] is IdmlProcessingInstruction || catalogueElement.childs[j] is IdmlText)
                            {
                                IdmlElement newel = new IdmlElement();
                                newel.Name = Content;
                                newel.childs.Add(catalogueElement.childs[j]);
                                catalogueElement.childs[j] = newel;
                            }
                            if (catalogueElement.childs[j] is IdmlElement)
                                (catalogueElement.childs[j] as IdmlElement).DecatalogizeUFs(infoNeedForDecatalogizeUFs, paragraphBasedFont);
                        }
                    }
                    else
                        elh.DecatalogizeUFs(infoNeedForDecatalogizeUFs, paragraphBasedFont);
                }
            }
            // The paragraph's own catalog number, set by UniteAndStructuralizeUFs, is removed
            // last.
            if (this.HasAttribute(IdmlElement.UFCatalogizationID) == true)
                this.RemoveAttribute(IdmlElement.UFCatalogizationID);
        }

        /// <summary>
        /// Finds the font a range inherits and writes it into the range as a string AppliedFont so
        /// substitution can change it.
        /// </summary>
        internal string GetBaseFont(string paragraphBasedFont, Dictionary<string, Style> characterStyles, IdmlElement catalogizedFormating)
        {
            string font = "";
            // Neither a character style nor a paragraph font: nothing is added and an empty string
            // is returned.
            if (!catalogizedFormating.HasAttribute("AppliedCharacterStyle") && string.IsNullOrEmpty(paragraphBasedFont))
                return font;
            string currentCharacterStyle = catalogizedFormating.HasAttribute("AppliedCharacterStyle") ? catalogizedFormating.GetAttribute("AppliedCharacterStyle") : null;
            // The character style is matched by Self; a style without a font, or no match, falls
            // back to the paragraph font.
            font = characterStyles.Values.FirstOrDefault(cs => cs.Self == currentCharacterStyle)?.AppliedFont;
            font = !string.IsNullOrEmpty(font) ? font : paragraphBasedFont;
            if (!string.IsNullOrEmpty(font))
            {
                //generate unexisting properties and appliedFont elements
                if (catalogizedFormating.GetChild(IdmlElement.Properties, true) == null)
                {
                    IdmlElement props = new IdmlElement();
                    props.Name = IdmlElement.Properties;
                    props.IsEmpty = false;
                    catalogizedFormating.Childs.Add(props);
                }
                IdmlElement appliedFont = new IdmlElement();
                appliedFont.Name = "AppliedFont";
                appliedFont.IsEmpty = false;
                appliedFont.AddAttribute(new IdmlAttribute("type", "string"));
                appliedFont.Childs.Add(new IdmlText(font));
                catalogizedFormating.GetChild(IdmlElement.Properties, true).Childs.Add(appliedFont);
            }
            return font;
        }

        /// <summary>
        /// Language codes are looked up in a static list; an unknown code throws, and the first
        /// match decides the script family.
        /// </summary>
        internal FstScriptFamily GetFontSubstitutionScriptFamily(FontSubstitutionData fontSubstitutionData, string targetLanguageCode)
        {
            var f = FontSubstitutionData.AllLanguagesWithScriptFamilies.Where(x => x.LanguageCode == targetLanguageCode);
            if (!f.Any())
                throw new Exception("The given source language was not found.");
            return fontSubstitutionData.GetScriptFamily(f.First().ScriptFamilyNameEnum);
        }

        /// <summary>
        /// Every element child is followed at each level, so each AppliedFont in this subtree is
        /// changed.
        /// </summary>
        internal void DoFontSubtitution(string targetFont)
        {
            // Every string AppliedFont in the subtree gets its text replaced; an AppliedFont is
            // not searched below.
            if (this.Name == "AppliedFont")
            {
                if (this.HasAttribute("type") && this.GetAttribute("type") == "string" && this.childs.Count >= 1 && this.childs[0] is IdmlText)
                {
                    (this.childs[0] as IdmlText).Value = targetFont;
                }
            }
            else
            {
                foreach (IIdmlNode child in this.childs)
                {
                    if (child is IdmlElement)
                    {
                        (child as IdmlElement).DoFontSubtitution(targetFont);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the catalog entry by number, parses its markup key back into a tree and returns a
        /// fresh copy that callers can extend.
        /// </summary>
        private IdmlElement GetCatalogizedFormating(System.Collections.Generic.Dictionary<string, IdmlElement> UninterpretedFormatings, string ufid)
        {
            //the catalog is keyed by the formatting xml, so the entry has to be searched by its catalogization id
            System.Collections.Generic.Dictionary<string, IdmlElement>.Enumerator en = UninterpretedFormatings.GetEnumerator();
            string ufgetter = null;
            while (en.MoveNext())
                if (en.Current.Value.GetAttribute(IdmlElement.UFCatalogizationID) == ufid)
                {
                    ufgetter = en.Current.Key;
                    break;
                }
            // An unknown number throws a dedicated exception.
            if (ufgetter == null)
                throw new UnknownIDRelatedExportException("Uninterpreted formating not found in the catalog.");
            // The key text is written to a memory stream and read by an XmlTextReader, so it must
            // be well-formed XML on its own.
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            System.IO.StreamWriter sw = new System.IO.StreamWriter(ms);
            sw.Write(ufgetter);
            sw.Flush();
            ms.Position = 0; //rewind
            System.Xml.XmlTextReader xtr = new System.Xml.XmlTextReader(ms);
            // One Read moves onto the root element, which ReadElement requires.
            xtr.Read();
            IdmlElement fragment = IdmlElement.ReadElement(xtr) as IdmlElement;
            return fragment.Clone() as IdmlElement;
        }
        /// <summary>
        /// Deep copy of name, empty flag, attributes and children, with new attribute objects.
        /// </summary>
        public IIdmlNode Clone()
        {
            IdmlElement element = new IdmlElement();
            element.Name = this.Name;
            element.IsEmpty = this.IsEmpty;
            foreach (IdmlAttribute item in attributes)
                element.attributes.Add(new IdmlAttribute(item.Name, item.Value));
            foreach (var item in childs)
                element.childs.Add(item.Clone());
            return element;
        }

        /// <summary>
        /// Converts the NewLine, Tab and paragraph break tags back to their original form inside IdmlElement
        /// </summary>
        /// <param name="isTheParrentContentOrProperties">Whether this element is a content or properties element.</param>
        /// <param name="tagInversion">The tag names to invert.</param>
        internal void InvertBreakHandlingOptions(bool isTheParrentContentOrProperties, SpecialCharList.InvertionSettings tagInversion)
        {
            // Reverse of break handling: newline tags become U+2028 text, tab tags become a tab
            // and paragraph break tags become Br again.
            for (int i = 0; i < this.childs.Count; i++)
            {
                IdmlElement child = this.childs[i] as IdmlElement;
                if (child != null)
                {
                    if (child.Name == tagInversion.NewLineTagName)
                    {
                        IdmlText newLine = new IdmlText(('\u2028').ToString());
                        // Outside Content or Properties, text must sit in a Content element, so a
                        // new Content wraps it.
                        if (!isTheParrentContentOrProperties)
                        {
                            IdmlElement content = new IdmlElement();
                            content.Name = IdmlElement.Content;
                            content.childs.Add(newLine);
                            childs[i] = content;
                        }
                        else childs[i] = newLine;
                        continue;
                    }
                    if (child.Name == tagInversion.TabTagName)
                    {
                        IdmlText textContent = new IdmlText("\t");
                        if (!isTheParrentContentOrProperties)
                        {
                            IdmlElement content = new IdmlElement();
                            content.Name = IdmlElement.Content;
                            content.childs.Add(textContent);
                            childs[i] = content;
                        }
                        else childs[i] = textContent;
                        continue;
                    }
                    if (child.Name == tagInversion.ParagraphBreakTagName)
                    {
                        child.Name = "Br";
                        continue;
                    }
                    // Recursion tells each child whether it is itself Content or Properties, so
                    // its direct text replacements need no wrapper.
                    child.InvertBreakHandlingOptions(child.Name == IdmlElement.Content || child.Name == IdmlElement.Properties, tagInversion);
                }
            }
        }

        /// <summary>
        /// Reverse of InsertInterpretedFormatingIndicators: a CharacterStyleRange holding b, i or u
        /// tags is split into one range per piece, and the list replaces it in the parent.
        /// </summary>
        internal List<IIdmlNode> ProcessInterpretedFormatingIndicators()
        {
            if (this.Name == IdmlElement.CharacterStyleRange)
            {
                //find out whether interpreted formatings markers are inserted
                bool markersexist = false;
                foreach (IIdmlNode child in this.childs)
                {
                    if (child is IdmlElement)
                    {
                        string name = (child as IdmlElement).Name;
                        if (string.Compare(name, "b") == 0 || string.Compare(name, "i") == 0 || string.Compare(name, "u") == 0)
                        {
                            markersexist = true;
                            break;
                        }
                    }
                }
                // A range without formatting tags returns null and is left unchanged.
                if (!markersexist)
                    return null;

                //generate csrs from where marker csrs must be split
                List<IIdmlNode> csrContents = new List<IIdmlNode>();
                // The header copy keeps only the attributes and a leading Properties; every new
                // range is cloned from it.
                IdmlElement csrHeader = this.Clone() as IdmlElement;
                if (csrHeader.childs.Count > 0 && csrHeader.childs[0] is IdmlElement && (csrHeader.childs[0] as IdmlElement).Name == IdmlElement.Properties)
                    csrHeader.childs.RemoveRange(1, csrHeader.childs.Count - 1);
                else
                    csrHeader.childs.Clear();
                // Backwards, inserting results at the front, so the new ranges keep document
                // order.
                for (int i = this.childs.Count - 1; i >= 0; i--)
                {
                    if (!(this.childs[i] is IdmlElement))
                        throw new ApplicationException("There should be just elements in here");
                    IdmlElement child = this.childs[i] as IdmlElement;
                    // Children of a range are not ranges, so a split below here throws.
                    List<IIdmlNode> foo = child.ProcessInterpretedFormatingIndicators();
                    if (foo != null)
                        throw new ApplicationException("This should be null");
                    string name = child.Name;
                    if (string.Compare(name, "b") == 0 || string.Compare(name, "i") == 0 || string.Compare(name, "u") == 0)
                    {
                        //this is where formattinged csr-s are going to be inserted
                        List<IIdmlNode> formattedCSRs = new List<IIdmlNode>();
                        //start deducing csrs
                        CreateFormattedCSRList(child, csrHeader, formattedCSRs, false, false, false);
                        csrContents.InsertRange(0, formattedCSRs);
                    }
                    else
                    {
                        // Properties is dropped here since the header already carries it;
                        // [Properties, Content a, b(Content c)] gives two ranges, each with
                        // Properties and one Content.
                        if (child.Name != IdmlElement.Properties)
                        {
                            //no need for splitting; the child gets its own copy of the header
                            IdmlElement hli = csrHeader.Clone() as IdmlElement;
                            hli.childs.Add(child);
                            csrContents.Insert(0, hli);
                        }
                    }
                }
                return csrContents;
            }
            for (int i = 0; i < this.childs.Count; i++)
            {
                IIdmlNode child = this.childs[i];
                if (child is IdmlElement)
                {
                    IdmlElement el = child as IdmlElement;
                    // Formatting tags outside a range are unwrapped in place.
                    if (string.Compare(el.Name, "b") == 0 || string.Compare(el.Name, "i") == 0 || string.Compare(el.Name, "u") == 0)
                    {
                        this.childs.InsertRange(i + 1, el.childs);
                        this.childs.RemoveAt(i);
                        i--;
                        continue;
                    }
                    // A child range that was split is replaced by its new ranges.
                    List<IIdmlNode> foo = el.ProcessInterpretedFormatingIndicators();
                    if (foo != null)
                    {
                        this.childs.InsertRange(i + 1, foo);
                        this.childs.RemoveAt(i);
                        i--;
                        continue;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Walks down nested formatting tags until a non-tag node is reached, which gets its own
        /// header copy; text is wrapped in Content first.
        /// </summary>
        private static void CreateFormattedCSRList(IIdmlNode child, IdmlElement CSRHeader, List<IIdmlNode> formattedCSRs, bool b, bool i, bool u)
        {
            bool isMarkerTag = false;
            bool isIdmlElement = false;
            if (child is IdmlElement)
            {
                isIdmlElement = true;
                string name = (child as IdmlElement).Name;
                if (string.Compare(name, "b") == 0 || string.Compare(name, "i") == 0 || string.Compare(name, "u") == 0)
                    isMarkerTag = true;
            }
            if (!isMarkerTag)
            {
                //inner tag reached start generating
                IdmlElement formattedCSR = CSRHeader.Clone() as IdmlElement;
                //finally insert the child somewhere
                if (!isIdmlElement)
                {
                    //insert it into a content tag
                    IdmlElement content = new IdmlElement();
                    content.Name = IdmlElement.Content;
                    content.childs.Add(child);
                    formattedCSR.childs.Add(content);
                }
                else
                    formattedCSR.childs.Add(child);
                formattedCSRs.Add(formattedCSR);
                return; // here is the end of an independent csr deducing recursion
            }
            //follows a marker tag: accumulate the values and resume recursion
            IdmlElement markertag = child as IdmlElement;
            // The flags gather the formatting tags seen on the way down and are passed to deeper
            // calls.
            if (markertag.Name == "b")
                b = true;
            if (markertag.Name == "i")
                i = true;
            if (markertag.Name == "u")
                u = true;
            foreach (IIdmlNode grandchild in markertag.childs)
                CreateFormattedCSRList(grandchild, CSRHeader, formattedCSRs, b, i, u);
        }

        /// <summary>
        /// Turns the three flags into Underline and FontStyle attributes; an existing Underline
        /// throws, an existing FontStyle is kept.
        /// </summary>
        private void AddFormatingAttributes(bool b, bool i, bool u)
        {
            if (this.Name != CharacterStyleRange)
                throw new ApplicationException("CSR element expected here");
            if (!this.HasAttribute("Underline"))
            {
                if (u)
                    this.attributes.Add(new IdmlAttribute("Underline", "true"));
                else
                    this.attributes.Add(new IdmlAttribute("Underline", "false"));
            }
            else
                throw new ApplicationException("This attribute should not be here.");
            if (!this.HasAttribute("FontStyle"))
            {
                // Bold and italic give "Bold Italic", italic alone "Italic", bold alone "Bold",
                // neither "Regular".
                if (b & i)
                    this.attributes.Add(new IdmlAttribute("FontStyle", "Bold Italic"));
                else if (!b & i)
                    this.attributes.Add(new IdmlAttribute("FontStyle", "Italic"));
                else if (b)
                    this.attributes.Add(new IdmlAttribute("FontStyle", "Bold"));
                else
                    this.attributes.Add(new IdmlAttribute("FontStyle", "Regular"));
            }
        }

        /// <summary>
        /// Delinearizes the content.
        /// </summary>
        /// <param name="linearizedElements">The linearized elements.</param>
        internal void DelinearizeContent(Dictionary<string, IdmlElement> linearizedElements, InfoNeededForExport infoNeededForExport, bool importHiddenConditionalText)
        {
            // Backwards and children first, so nested placeholders are restored before their
            // parents are inspected.
            for (int i = this.childs.Count - 1; i >= 0; i--)
            {
                if (this.childs[i] is IdmlElement)
                {
                    IdmlElement element = this.childs[i] as IdmlElement;
                    element.DelinearizeContent(linearizedElements, infoNeededForExport, importHiddenConditionalText);
                    // Placeholders are exchanged for stored elements; other elements with a linid
                    // are stored and removed.
                    if (element.HasAttribute(LinearizationId))
                    {
                        //MMQElements switch to IdmlElements 
                        if (IdmlElement.MMQName2Idml.ContainsKey(element.Name))
                        {
                            //Linearization indentificator read from linearized element
                            string linid = element.GetAttribute(LinearizationId);
                            // Hidden text that was not imported comes back from the side store and
                            // loses its linid.
                            if (infoNeededForExport != null && element.Name == "hdt" && !importHiddenConditionalText)
                            {
                                this.childs[i] = infoNeededForExport.GetHiddenTextContent(linid);
                                if ((this.childs[i] as IdmlElement).HasAttribute(LinearizationId))
                                    (this.childs[i] as IdmlElement).RemoveAttribute(LinearizationId);
                                continue;
                            }
                            // A placeholder whose linid has not been stored yet throws.
                            if (!linearizedElements.ContainsKey(linid))
                                throw new UnknownIDRelatedExportException("Linearized element not found");
                            //Linearized element appears as a IdmlElement
                            IdmlElement replacement = linearizedElements[linid];
                            // A hyperlink placeholder takes the siblings up to the next closing
                            // hlink, wrapping loose nodes in Content, and that closing hlink is
                            // removed together with them.
                            if (element.LocalName == "hlink")
                            {
                                int j;
                                for (j = i + 1; j < this.childs.Count + 1; j++)
                                {
                                    if (j == this.childs.Count)
                                        break;
                                    IdmlElement child = this.childs[j] as IdmlElement;
                                    if (child != null && child.LocalName == "hlink" && child.HasAttribute(LinearizationId) == false)
                                        break;
                                }
                                List<IIdmlNode> nodes = this.childs.GetRange(i + 1, j - i - 1);
                                for (int k = 0; k < nodes.Count; k++)
                                {
                                    IIdmlNode child = nodes[k];
                                    if (!(child is IdmlElement && (child as IdmlElement).Name == IdmlElement.CharacterStyleRange) &&
                                        !(child is IdmlElement && (child as IdmlElement).Name == IdmlElement.Content) &&
                                        !(child is IdmlElement && (child as IdmlElement).LocalName == "Br"))
                                    {
                                        IdmlElement newn = new IdmlElement() { Name = IdmlElement.Content };
                                        newn.childs.Add(child);
                                        nodes[k] = newn;
                                    }
                                }
                                replacement.childs.AddRange(nodes);
                                if (j == this.childs.Count)
                                    this.childs.RemoveRange(i + 1, this.childs.Count - i - 1);
                                else
                                    this.childs.RemoveRange(i + 1, j - i);
                            }
                            else if (element.LocalName == "nontrans-hlink")
                            {
                                // The whole-paragraph hyperlink is rebuilt as a
                                // HyperlinkTextSource with the placeholder attributes except the
                                // linid, and a container is unwrapped.
                                IdmlElement tmp = new IdmlElement();
                                tmp.Name = "HyperlinkTextSource";

                                foreach (IdmlAttribute att in element.attributes)
                                {

                                    if (att.Name != LinearizationId)
                                    {
                                        tmp.AddAttribute(att);
                                    }
                                }
                                if (replacement.Name == LinearizationContainer)
                                    tmp.childs.AddRange(replacement.childs);
                                else
                                    tmp.childs.Add(replacement);
                                replacement = tmp;
                            }
                            this.childs[i] = replacement;
                            // Each stored element is used once and then removed from the
                            // dictionary.
                            linearizedElements.Remove(linid);
                        }
                        else
                        {
                            //Linearized elements are removed and added to a list for usage
                            string linid = element.GetAttribute(LinearizationId);
                            element.RemoveAttribute(LinearizationId);
                            // Add throws if the same linid is stored twice.
                            linearizedElements.Add(linid, element);
                            this.childs.RemoveAt(i);
                        }
                    }
                }
            }
            //remove empty hyperlink elements
            this.childs.RemoveAll(delegate (IIdmlNode x) { return ((x is IdmlElement) && (x as IdmlElement).LocalName == "hlink" && (x as IdmlElement).IsEmpty == true && (x as IdmlElement).childs.Count == 0); });
        }

        /// <summary>
        /// Throws on a duplicate name; direct attributes.Add calls elsewhere skip this check.
        /// </summary>
        internal void AddAttribute(IdmlAttribute idmlAttribute)
        {
            if (this.HasAttribute(idmlAttribute.Name))
                throw new ApplicationException("Attribute already added.");
            this.attributes.Add(idmlAttribute);

        }

        /// <summary>
        /// Changes the first matching attribute; a missing name throws.
        /// </summary>
        internal void ChangeAttributeValue(string attname, string val)
        {
            for (int i = 0; i < attributes.Count; i++)
            {
                IdmlAttribute attribute = attributes[i];
                if (attribute.Name == attname)
                {
                    attribute.Value = val;
                    return;
                }
            }
            throw new ApplicationException("Attribute missing");
        }

        /// <summary>
        /// Same attribute count and matching name and value for each, in any order.
        /// </summary>
        internal bool IsIdenticalAcordingToAttributes(IdmlElement next)
        {
            if (attributes.Count != next.attributes.Count) return false;
            foreach (IdmlAttribute att in attributes)
            {
                if (!next.HasAttribute(att.Name)) return false;
                if (next.GetAttribute(att.Name) != att.Value) return false;
            }
            return true;
        }

        /// <summary>
        /// Makes sure that when a ufnk contains a ufk, no text is left out
        /// </summary>
        internal void StraightenUFs()
        {
            // Splits a uf that holds another uf as a direct child, so the inner one becomes a
            // sibling.
            for (int i = 0; i < childs.Count; i++)
            {
                IdmlElement child = childs[i] as IdmlElement;
                if (child != null)
                {
                    if (child.Name == UFTagName && child.ContainsChild(UFTagName, true))
                    {
                        int ufidx = 0, start = -1, end = -1;
                        // Scans up to the first inner uf, noting an opening hlink with a linid or
                        // a closing hlink without one.
                        for (int j = 0; j < child.childs.Count; j++)
                        {
                            if (child.childs[j] is IdmlElement && (child.childs[j] as IdmlElement).Name == UFTagName)
                            {
                                ufidx = j;
                                break;

                            }
                            if (child.childs[j] is IdmlElement && (child.childs[j] as IdmlElement).Name == "hlink")
                            {
                                if ((child.childs[j] as IdmlElement).HasAttribute(IdmlElement.LinearizationId))
                                    start = j;
                                else
                                    end = j;
                            }
                        }
                        bool insertNormalUf = true;
                        if (ufidx != child.childs.Count)
                        {
                            // Without hyperlink markers, or with a closing hlink before the inner
                            // uf, the inner marker becomes a container and the rest goes into a
                            // copy placed after: uf#1(a, uf#2/, b, uf/, c) becomes uf#1(a),
                            // uf#2(b), uf#1(c).
                            if ((start == -1 && end == -1) || (end != -1 && end < ufidx))
                            {
                                child.ImplodeUfAtPosition(ufidx);
                                IdmlElement newuf = new IdmlElement() {IsEmpty = child.IsEmpty,
                                    Name = child.Name,
                                    attributes = child.attributes.ToList(),
                                    childs = child.childs.GetRange(ufidx + 1, child.childs.Count - 1 - ufidx).ToList() };
                                child.childs.RemoveRange(ufidx + 1, child.childs.Count - 1 - ufidx);
                                childs.Insert(i + 1, newuf);
                            }
                            else if(ufidx != child.childs.Count && start != -1 && end == -1)
                            {
                                // An open hyperlink around the inner uf needs the split to keep
                                // the hyperlink markers balanced.
                                HandleUfInsideHlink(child, i, ufidx, start, end);
                                insertNormalUf = false;
                            }

                        }
                        if (insertNormalUf)
                        {
                            // The inner uf moves out to just after its former parent.
                            childs.Insert(i + 1, child.childs[ufidx]);
                            child.childs.RemoveAt(ufidx);
                        }
                    }
                    // The loop continues into the child and later reaches the inserted siblings.
                    child.StraightenUFs();
                }
            }
        }


        private void HandleUfInsideHlink(IdmlElement e, int i, int ufIdx, int hlinkOpeningIdx, int hlinkClosingIdx)
        {
            // Finds the closing hlink after the inner uf; without one nothing is changed.
            for (int j = ufIdx; j < e.childs.Count; j++)
            {
                IdmlElement t = e.childs[j] as IdmlElement;
                if (t != null && t.Name == "hlink" && !t.HasAttribute(IdmlElement.LinearizationId))
                {
                    hlinkClosingIdx = j;
                    break;
                }
            }
            if (hlinkClosingIdx == -1)
                return;
            // The nodes after the closing hlink go into a copy of the outer uf placed after it.
            IdmlElement newUf = new IdmlElement()
            {
                IsEmpty = e.IsEmpty,
                Name = e.Name,
                attributes = e.attributes.ToList(),
                childs = e.childs.GetRange(hlinkClosingIdx+1, e.childs.Count - 1-hlinkClosingIdx).ToList()
            };
            childs.Insert(i + 1, newUf);
            var childrenOfHlink = AdjustChildrenOfHlink(e, hlinkOpeningIdx, hlinkClosingIdx);

            // Inserting backwards at i + 1 keeps the adjusted nodes in order between the outer uf
            // and its copy.
            for (int j = childrenOfHlink.Count - 1; j >= 0; j--)
            {
                childs.Insert(i + 1, childrenOfHlink[j]);
            }
            
            // The outer uf keeps only what came before the opening hlink.
            e.childs.RemoveRange(hlinkOpeningIdx, e.childs.Count - hlinkOpeningIdx);


            return;
        }

        /// <summary>
        /// Modfies the children of the hlink in a way so that the xml-structure remains valid.
        /// </summary>
        /// <returns></returns>
        private List<IIdmlNode> AdjustChildrenOfHlink(IdmlElement e, int hlinkOpeningIdx, int hlinkClosingIdx)
        {
            // Both marker templates are named like e, an uf: one reopens with e's attributes, the
            // other closes. Loose text outside an open marker gets wrapped in the pair, so it
            // keeps the outer formatting.
            bool isUfLast = false;

            List<IIdmlNode> replacementList = new List<IIdmlNode>();
            IdmlElement emptyHlinkTag = new IdmlElement()
            {
                IsEmpty = true,
                Name = e.Name,
                attributes = e.attributes.ToList()
            };
            IdmlElement tmpHlinkForNonUfTag = new IdmlElement()
            {
                Name = e.Name,
                IsEmpty = true
            };
            for (int i = hlinkOpeningIdx; i <= hlinkClosingIdx; i++)
            {
                IdmlElement elementAtIndex = e.childs[i] as IdmlElement;
                if (elementAtIndex != null && elementAtIndex.Name == IdmlElement.UFTagName)
                {
                    // A numbered marker opens a range and an unnumbered one closes it; the last
                    // one seen decides whether text needs wrapping.
                    if (elementAtIndex.HasAttribute(IdmlElement.UFCatalogizationID))
                    {
                        isUfLast = true; 
                    }
                    else
                    {
                        isUfLast = false; 
                    }
                    replacementList.Add(e.childs[i]);
                    continue;
                }
                if (e.childs[i] is IdmlElement == false && !isUfLast)
                {
                    replacementList.Add(emptyHlinkTag.Clone());
                    replacementList.Add(e.childs[i]);
                    replacementList.Add(tmpHlinkForNonUfTag.Clone());
                    continue;
                }
                replacementList.Add(e.childs[i]);
            }
            
            return replacementList;
        }

        internal void StraightenXRefs()
        {
            // Splits a uf whose direct child is a cross-reference into the part before it, the
            // xref itself and a copy with the rest: uf#2(a, xref, b) becomes uf#2(a), xref,
            // uf#2(b).
            for (int i = 0; i < childs.Count; i++)
            {
                IdmlElement child = childs[i] as IdmlElement;
                if (child != null)
                {
                    if (child.Name == UFTagName && child.ContainsChild("xref", true) && child.childs.Count > 1)
                    {
                        int s = 0;
                        for (; s < child.childs.Count; s++)
                        {
                            if (child.childs[s] is IdmlElement && (child.childs[s] as IdmlElement).Name == "xref")
                                break;
                        }
                        IdmlElement newuf = new IdmlElement();
                        newuf.IsEmpty = child.IsEmpty;
                        newuf.Name = child.Name;
                        for (int j = 0; j < child.AttributeCount; j++)
                            newuf.AddAttribute(new IdmlAttribute(child.attributes[j].Name, child.attributes[j].Value));
                        childs.Insert(i + 1, child.childs[s]);
                        newuf.childs.AddRange(child.childs.GetRange(s + 1, child.childs.Count - 1 - s));
                        child.childs.RemoveRange(s, child.childs.Count - s);
                        // The copy comes right after the xref, and the loop reaches it two steps
                        // later, so a second xref inside it is split off too.
                        childs.Insert(i + 2, newuf);
                    }
                    else if (child.Childs.Count > 1 && child.ContainsChild("xref"))
                        child.StraightenXRefs();
                }
            }

        }

        private void ImplodeUfAtPosition(int ufIdx)
        {
            // Turns an empty opening marker at ufIdx into a container of the nodes up to the next
            // uf.
            IdmlElement uf = childs[ufIdx] as IdmlElement;
            if (uf == null || uf.Name != IdmlElement.UFTagName)
                throw new Exception("This should be an uf element.");
            // A non-empty uf is already a container, and one without a number is a closing marker;
            // both are left as they are.
            if (!uf.IsEmpty)
                return;
            bool isEmpty = !uf.HasAttribute(IdmlElement.UFCatalogizationID);
            if (isEmpty)
                return;
            int nextUfIdx = ufIdx + 1;
            for (; nextUfIdx < childs.Count; nextUfIdx++)
            {
                if (childs[nextUfIdx] is IdmlElement && (childs[nextUfIdx] as IdmlElement).Name == IdmlElement.UFTagName)
                {
                    break;
                }
            }

            IdmlElement nextNextUf = null;
            if (nextUfIdx < childs.Count)  
                nextNextUf = childs[nextUfIdx] as IdmlElement;
            uf.childs.AddRange(childs.GetRange(ufIdx + 1, nextUfIdx - ufIdx - 1)); //push what is between ufs into the uf
            uf.IsEmpty = false;
            // A closing marker right after the taken nodes is removed with them; an opening marker
            // there is kept for later.
            if (nextNextUf != null && !nextNextUf.HasAttribute(IdmlElement.UFCatalogizationID)) // uf without attribute is a closing uf
            {
                childs.RemoveRange(ufIdx + 1, nextUfIdx - ufIdx);
            }
            else
            {
                childs.RemoveRange(ufIdx + 1, nextUfIdx - ufIdx - 1); //dont remove the uf without attribute
            }
        }
    }
}
