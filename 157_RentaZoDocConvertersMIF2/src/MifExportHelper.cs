/*
 * Writes translated section content back into an XML form of a MIF document. Each public Export
 * method walks placeholder nodes that carry a "Guid" attribute, finds the in-memory element with
 * that Guid, rebuilds its content from the sections' target characters and inline tags, and swaps
 * the placeholder for the element's own XML. Paragraphs and text lines go through
 * addContentToTarget, which turns a character stream into String, Char, Font and inline element
 * nodes. Referenced elements, element definitions and index entries instead get a flat string from
 * getSectionStringForm. Section numbers are one-based, because every lookup reads
 * sections[SectionNumber - 1].
 */
using RentaZo.DocConverters;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.MIF2;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace RentaZo.DocConverters.MIF2
{
    /// <summary>
    /// Keeps a font format helper for catalog and Pgf lookups, the index-marker option passed on to
    /// marker translation, and a flag that, once set, stays set for the life of the instance.
    /// </summary>
    public class MifExportHelper
    {
        /// <summary>
        /// In the code shown, this is only used to build fontFormatHelper in the constructor.
        /// </summary>
        private MifImportHelper mifImportHelper;
        private FontFormatHelper fontFormatHelper;
        /// <summary>
        /// Passed to MifMarker.TranslateIndexEntries for Index and IndxMainRef markers met in
        /// translated content.
        /// </summary>
        private bool indexMarkersImported;
        /// <summary>
        /// Set to true in addContentToTarget when an "mq:ch" tag holds anything other than a tab;
        /// nothing in this class resets it.
        /// </summary>
        private bool unknownTagFound;

        public bool UnknownTagFound
        {
            get {
                return unknownTagFound;
            }
        }

        /// <summary>
        /// A null import helper is rejected at once, because the font format helper is built from
        /// it.
        /// </summary>
        public MifExportHelper(MifImportHelper mifImportHelper, bool importIndexMarkers)
        {
            if (mifImportHelper == null)
                throw new ArgumentNullException("mifImportHelper");
            this.mifImportHelper = mifImportHelper;
            this.fontFormatHelper = new FontFormatHelper(this.mifImportHelper);
            this.indexMarkersImported = importIndexMarkers;
        }

        /// <summary>
        /// For each section origin, builds the source and the target string forms and stores the
        /// target text as the TranslatedDefinition of the matching IndexEntry. Three lookups are
        /// tried in order, and the first hit wins: by section number, only when the entry
        /// collection was read from the package; then by a colon-joined key built from the marker's
        /// entries; then by the raw source text. If none matches, that section is skipped without
        /// any error.
        /// </summary>
        public void StoreTranslatedIndexEntries(List<TranslatableSection> sections, IEnumerable<SectionOrigin> secOrigins, MifElementStore mifElementStore)
        {
            // index entries come from markers
            foreach (SectionOrigin secOrig in secOrigins)
            {
                // The source form escapes '>' in building blocks and font blocks, so its text can
                // line up with how index entry definitions are keyed.
                WrappedStringBuilder sourceSectionStringForm = getSectionStringForm(secOrig, sections, mifElementStore, source: true, escapeGreaterThanSignInBuildingBlocksAndFonts: true);
                WrappedStringBuilder targetSectionStringForm = getSectionStringForm(secOrig, sections, mifElementStore, source: false);
                // Switches off the backslash and '>' escaping that ToString would otherwise apply
                // to the source form; only its inner string is used below, as a lookup key.
                sourceSectionStringForm.EscapeBackSlashAndGreaterThanSignAtToString = false;

                IndexEntry actualIndexEntry;

                // The section-number lookup comes first because it does not depend on matching
                // text; the two text-based keys are fallbacks.
                if (mifElementStore.IndexEntryCollectionReadFromPackage && mifElementStore.TryGetValueOfIndexEntryBySectionNumber(secOrig.SectionNumber, out actualIndexEntry))
                    actualIndexEntry.TranslatedDefinition = targetSectionStringForm.ToString();
                else if (mifElementStore.IndexEntryCollection.TryGetValue(getIndexEntryCollectionKey(secOrig.OriginGuid, mifElementStore.MarkerCollection, sourceSectionStringForm.GetInnerString()), out actualIndexEntry))
                    actualIndexEntry.TranslatedDefinition = targetSectionStringForm.ToString();
                else if (mifElementStore.IndexEntryCollection.TryGetValue(sourceSectionStringForm.GetInnerString(), out actualIndexEntry))
                    actualIndexEntry.TranslatedDefinition = targetSectionStringForm.ToString();
            }
        }

        /// <summary>
        /// Finds the marker by Guid, then builds a colon-joined prefix of its index entry
        /// definitions. It stops at the first entry that matches the given definition and is not
        /// already translated. Before the comparison, U+240D characters in the stored definition
        /// are turned into carriage returns. For example, entries "A", "B", "C" with definition "B"
        /// give the key "A:B". If the marker is missing or no entry matches, string.Empty is
        /// returned.
        /// </summary>
        private string getIndexEntryCollectionKey(Guid markerGuid, List<MifMarker> markerCollection, string definition)
        {
            MifMarker actualMarker = markerCollection.Find(el => el.Guid.Equals(markerGuid));

            if (actualMarker != null)
            {
                string key = string.Empty;

                foreach (IndexEntry indexEntry in actualMarker.IndexEntries)
                {
                    if (!string.IsNullOrEmpty(key))
                        key += ":";
                    key += indexEntry.Definition;

                    // Earlier entries stay in the key even when they are already translated; only
                    // the entry that matches must still be untranslated.
                    if (indexEntry.Definition.Replace('\u240D', '\r') == definition && !indexEntry.AlreadyTranslated)
                        return key;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// The generic type argument must be exactly MifPara or MifTextLine for any translation to
        /// happen; any other element type is only re-serialized. A placeholder whose Guid matches
        /// no element is left in the document as it is.
        /// </summary>
        public void ExportParasOrTextLinesToXml<ElementType>(
            XmlNodeList mmqReplacedNodes,
            List<ElementType> elementCollection,
            MifElementStore mifElementStore,
            List<TranslatableSection> sections,
            XmlDocument doc)
            where ElementType : MifElement, IHaveGuid
        {
            // One font object is shared by every text line handled in this call, so the font set
            // in one line carries into the next. It starts non-null because addContentToTarget
            // only updates it from inline font tags when it arrives non-null.
            MifFont lastUsedTextLineFont = (MifFont)MifFont.EmptyFontElement.Clone();

            foreach (XmlNode node in mmqReplacedNodes)
            {
                // Every node in the list must carry a Guid attribute, because its Value is read
                // without a null check.
                ElementType actualElement = elementCollection.Find(x => x.Guid.ToString() == node.Attributes["Guid"].Value);

                if (actualElement != null)
                {
                    if (typeof(ElementType) == typeof(MifPara))
                        addTranslatedSectionToPara(actualElement, sections, mifElementStore);

                    if (typeof(ElementType) == typeof(MifTextLine))
                        addTranslatedSectionToTextLine(actualElement, sections, mifElementStore, ref lastUsedTextLineFont);

                    // The placeholder is replaced in place, so the element keeps its position
                    // among its siblings.
                    node.ParentNode.ReplaceChild(actualElement.GetXmlNode(doc), node);
                }
            }
        }

        /// <summary>
        /// For each hidden conditional-content placeholder, finds the ConditionEntity by Guid and
        /// wraps its content in a stand-alone MifPara. It then translates only the sections flagged
        /// ComesFromHiddenCondition and splices the resulting ParaLine children in place of the
        /// placeholder. When the last such placeholder under a parent is gone, the enclosing
        /// paragraph is parsed again from its XML. It is then split at hard returns and replaces
        /// the old paragraph node.
        /// </summary>
        public void ExportHiddenCondTextToXml(
            XmlNodeList mmqReplacedConditionalContents,
            MifElementStore mifElementStore,
            List<TranslatableSection> sections,
            XmlDocument doc
            )
        {
            foreach (XmlNode node in mmqReplacedConditionalContents)
            {
                ConditionEntity cond = mifElementStore.ConditionEntities.Find(x => x.Guid.ToString() == node.Attributes["Guid"].Value);

                if (cond != null)
                {
                    MifPara fictivePara = cond.PutMyContentIntoPara();

                    // Passing true restricts the sections to those that came from hidden
                    // conditions, which keeps them apart from the visible text of the same para.
                    addTranslatedSectionToPara(fictivePara, sections, mifElementStore, true);

                    // Each node is inserted before the placeholder, so the spliced nodes keep
                    // their original order.
                    foreach (MifElement paraLine in fictivePara.Children.Where(x => x.Name == "ParaLine"))
                        foreach (IMifNode par in paraLine.Children)
                            node.ParentNode.InsertBefore(par.GetXmlNode(doc), node);

                    XmlNode fatherNode = node.ParentNode;
                    fatherNode.RemoveChild(node);

                    // The paragraph is only rebuilt once no sibling placeholders are left. For
                    // example, with two placeholders under one parent, nothing happens on the
                    // first pass, and the rebuild runs on the second.
                    if (fatherNode.SelectNodes("mmqReplacedConditionalContent").Count == 0)
                    {
                        XmlDocument exportedDoc = new XmlDocument();
                        // The grandparent, which is the paragraph node, is copied into a separate
                        // document so that an XmlNodeReader can parse it as a MifPara.
                        exportedDoc.LoadXml(fatherNode.ParentNode.OuterXml);
                        MifPara exportedPara;

                        using (XmlNodeReader reader = new XmlNodeReader(exportedDoc))
                        {
                            // Moves the reader onto the first node, where ReadElement expects to
                            // start.
                            reader.Read();
                            exportedPara = (MifPara)MifPara.ReadElement(reader, mifElementStore, new FontFormat(), new FontFormat());
                        }

                        // Without a ParaLine, the old paragraph node is left unchanged.
                        MifElement originalParaLine = (MifElement)exportedPara.Children.Find(x => x.Name == "ParaLine");

                        if (originalParaLine != null)
                        {
                            this.divideParaLinesByHardReturns(exportedPara, originalParaLine);

                            // fatherNode.ParentNode is the old paragraph node. The rebuilt para is
                            // inserted before it in its container, and then the old one is
                            // removed.
                            fatherNode.ParentNode.ParentNode.InsertBefore(exportedPara.GetXmlNode(doc), fatherNode.ParentNode);
                            fatherNode.ParentNode.ParentNode.RemoveChild(fatherNode.ParentNode);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each math placeholder is replaced by its MifMath after TranslateMathFullForm has applied
        /// the sections. Placeholders with no matching Guid stay as they are.
        /// </summary>
        public void ExportMathsToXml(XmlNodeList mmqReplacedMathElements, MifElementStore mifElementStore, List<TranslatableSection> sections, XmlDocument doc)
        {
            foreach (XmlNode mathNode in mmqReplacedMathElements)
            {
                MifMath actualMath = mifElementStore.MathCollection.Find(x => x.Guid.ToString() == mathNode.Attributes["Guid"].Value);

                if (actualMath != null)
                {
                    actualMath.TranslateMathFullForm(sections, mifElementStore);
                    mathNode.ParentNode.ReplaceChild(actualMath.GetXmlNode(doc), mathNode);
                }
            }
        }

        /// <summary>
        /// Collects the paragraph's base font format, first from the paragraph catalog named by
        /// PgfTag and then from any inline Pgf block, into one FontFormat. It then picks the
        /// sections for this para, filtered by whether they came from hidden conditions. The old
        /// text is removed only when such sections exist. The new content is written into the
        /// ParaLine, and that ParaLine is split at hard returns.
        /// </summary>
        private void addTranslatedSectionToPara(MifElement mifParaAsMifElement, List<TranslatableSection> sections, MifElementStore mifElementStore, bool fictiveConditionalParaReceived = false)
        {
            MifPara mifPara = (MifPara)mifParaAsMifElement;
            FontFormat lastPgfFontFormat = new FontFormat();
            MifElement pgfTag = (MifElement)mifPara.Children.Find(x => x.Name == "PgfTag");
            MifElement pgfReference = (MifElement)mifPara.Children.Find(x => x.Name == "Pgf");

            if (pgfTag != null && !string.IsNullOrEmpty(pgfTag.GetAttributeValue("val")))
                fontFormatHelper.GetFontFormatsFromPgfCatalog(pgfTag.GetAttributeValue("val"), mifElementStore, lastPgfFontFormat);

            if (pgfReference != null && !string.IsNullOrEmpty(pgfReference.GetAttributeValue("val")))
            {
                XmlDocument doc;

                // The inline Pgf element is turned into an XmlDocument because
                // GetFontFormatsFromPgf reads its formats from XML.
                pgfReference.ConvertMifElementToXmlDocument(out doc);
                fontFormatHelper.GetFontFormatsFromPgf(doc, lastPgfFontFormat);
            }

            // Only the first ParaLine is rebuilt; a para without one is left untouched.
            MifElement paralineOriginal = (MifElement)mifPara.Children.Find(x => x.Name == "ParaLine");

            if (paralineOriginal != null)
            {
                IEnumerable<SectionOrigin> sectionsForElement = mifElementStore.GetSectionOrigins(mifPara.Guid);

                if (fictiveConditionalParaReceived)
                    sectionsForElement = sectionsForElement.Where(x => x.ComesFromHiddenCondition);
                else
                    sectionsForElement = sectionsForElement.Where(x => x.ComesFromHiddenCondition == false);

                // When there are no sections, the original text stays, and addContentToTarget only
                // re-escapes its String values.
                if (sectionsForElement.Count() > 0)
                    deleteOriginalTextFromPara(paralineOriginal, insideXRef: false);

                addContentToParaTarget(sections, sectionsForElement, paralineOriginal, mifElementStore, lastPgfFontFormat);

                // The split runs even without translated sections, so a HardReturn Char already in
                // the line still starts a new ParaLine.
                this.divideParaLinesByHardReturns(mifPara, paralineOriginal);
            }
        }

        /// <summary>
        /// Deletes the original text from the para, leaves inline tags behind.
        /// </summary>
        private void deleteOriginalTextFromPara(MifElement mifParaLine, bool insideXRef)
        {
            // Recursive calls pass on the XRef state of the parent scan, so a child reached inside
            // an XRef keeps all of its text.
            if (insideXRef)
                return;

            // there isn't any reference here -> deletes all text between new line and end of new line
            if (!mifParaLine.Children.Any(y => y.Name == "XRef"))
            {
                mifParaLine.Children.RemoveAll(y => y.Name == "String" || y.Name == "Char" || y.Name == "Font");
                // Each Font element is followed by an "end of Font" MifComment, so both are
                // removed together and no stray end marker is left behind.
                mifParaLine.Children.RemoveAll(y => y.Name == "RentaZoMifComment" && ((MifComment)y).Value == "end of Font");
                return;
            }

            // Slow path: walks the children in order and tracks whether the scan is between XRef
            // and XRefEnd. String, Char and Font nodes outside that range are removed, and those
            // inside it are kept.
            for (int i = 0; i < mifParaLine.Children.Count; i++)
            {
                if (mifParaLine.Children[i] is MifElement)
                {
                    MifElement child = (MifElement)mifParaLine.Children[i];

                    if ((child.Name == "String" || child.Name == "Char" || child.Name == "Font") && !insideXRef)
                    {
                        mifParaLine.Children.Remove(child);
                        // Steps back after a removal so that the node that moved into slot i is
                        // not skipped.
                        i--;
                        continue;
                    }

                    if (child.Name == "XRef")
                        insideXRef = true;
                    else if (child.Name == "XRefEnd")
                        insideXRef = false;

                    // Nested children are scanned with the current XRef state, so text inside an
                    // open XRef is kept at any depth.
                    if (child.Children.Count > 0)
                        deleteOriginalTextFromPara(child, insideXRef);
                }
            }
        }

        /// <summary>
        /// Passes a null carried-over font, so paragraphs never inherit a font from an earlier
        /// element. It supplies the paragraph's own format as the starting font format.
        /// </summary>
        private void addContentToParaTarget(
            List<TranslatableSection> sections,
            IEnumerable<SectionOrigin> sectionsForElement,
            MifElement contentTarget,
            MifElementStore mifElementStore,
            FontFormat lastPgfFontFormat)
        {
            MifFont lastUsedTextLineFont = null;

            addContentToTarget(sections, sectionsForElement, contentTarget, mifElementStore, ref lastUsedTextLineFont, lastPgfFontFormat);
        }

        /// <summary>
        /// Gives no paragraph format, so a text line starts from an empty FontFormat, while the
        /// font carried across lines is updated through the ref.
        /// </summary>
        private void addContentToTextLineTarget(
            List<TranslatableSection> sections,
            IEnumerable<SectionOrigin> sectionsForElement,
            MifElement contentTarget,
            MifElementStore mifElementStore,
            ref MifFont lastUsedTextLineFont)
        {
            addContentToTarget(sections, sectionsForElement, contentTarget, mifElementStore, ref lastUsedTextLineFont);
        }

        /// <summary>
        /// For each section, joins the inline tags before it, its target characters and the tags
        /// after it, then walks them in order. Text characters collect in a buffer. When the
        /// formatting changes, the buffer is flushed and a Font element plus an "end of Font"
        /// comment is emitted. Each inline tag flushes the buffer and either moves the original
        /// element out of contentTarget to this point or creates a new element. The nodes built for
        /// a section are appended to the end of contentTarget's children.
        /// </summary>
        private void addContentToTarget(
            List<TranslatableSection> sections,
            IEnumerable<SectionOrigin> sectionsForElement,
            MifElement contentTarget,
            MifElementStore mifElementStore,
            ref MifFont lastUsedTextLineFont,
            FontFormat lastPgfFontFormat = null)
        {
            // Starting from the paragraph format means that text already in that format needs no
            // Font element at the start of the line.
            FontFormat lastFontFormat = lastPgfFontFormat != null ? lastPgfFontFormat.Clone() : new FontFormat();
            // Read once, so only callers that passed a non-null font have it replaced by inline
            // font tags. For paragraphs it stays null, and the fallback below uses the inline tag
            // font or an empty font.
            bool lastUsedTextLineFontWasNotNull = lastUsedTextLineFont != null;
            // XRef and Variable nodes are lifted out only when there are sections. They are stored
            // by Unique id and re-inserted where their "xref" and "v" tags appear.
            Dictionary<string, List<IMifNode>> variableAndXRefCollection = separateVariablesAndXRefFromContent(contentTarget, (sectionsForElement.Count() > 0));

            foreach (SectionOrigin secOrigin in sectionsForElement)
            {
                WrappedStringBuilder buffer = new WrappedStringBuilder();
                List<IMifNode> mifNodes = new List<IMifNode>();
                List<SectionChar> inlineTagsWithTextContent = new List<SectionChar>();

                inlineTagsWithTextContent.AddRange(secOrigin.GetInlineTagsBeforeSection());
                // SectionNumber is one-based.
                inlineTagsWithTextContent.AddRange(sections[secOrigin.SectionNumber - 1].Target.Chars);
                inlineTagsWithTextContent.AddRange(secOrigin.GetInlineTagsAfterSection());

                MifFont inlineTagFont = null;
                bool lastTagWasEndOfFont = false;

                for (int i = 0; i < inlineTagsWithTextContent.Count; i++)
                {
                    SectionChar secChar = inlineTagsWithTextContent[i];
                    FontFormat currentFontFormat = new FontFormat(secChar);

                    // Font tags skip the format-change check because the "font" case emits their
                    // Font element itself.
                    if (secChar.ITag == null || secChar.ITag.Name != "font")
                    {
                        // For example, the chars "ab" in plain format followed by a bold "c": at
                        // 'c' the format differs, so "ab" is flushed as String elements, and a
                        // Font element with bold formatting and its end comment are added before
                        // 'c' is buffered. After a font close tag, the next char forces a new Font
                        // element even if its format is unchanged.
                        if (lastFontFormat.Equals(currentFontFormat) == false || lastTagWasEndOfFont)
                        {
                            mifNodes.AddRange(buffer.GenerateElements());
                            buffer.Remove(0, buffer.Length);

                            if (inlineTagFont != null & lastUsedTextLineFontWasNotNull)
                                lastUsedTextLineFont = (MifFont)inlineTagFont.Clone();

                            // The base font is chosen in this order: the carried-over text line
                            // font, then the open inline tag font, then the empty font. A clone is
                            // used each time, so AddFormatElementsToFont never changes the shared
                            // instances.
                            MifFont fontClone = lastUsedTextLineFont != null ? (MifFont)lastUsedTextLineFont.Clone() : (inlineTagFont != null ? (MifFont)inlineTagFont.Clone() : (MifFont)MifFont.EmptyFontElement.Clone());
                            // Tells the font merge whether the inline font already has an
                            // FUnderlining child.
                            bool actualInlineFontHasAlreadyLinesUnderText = inlineTagFont == null ? false : inlineTagFont.Children.Find(x => x.Name == "FUnderlining") != null;

                            fontClone.AddFormatElementsToFont(currentFontFormat, actualInlineFontHasAlreadyLinesUnderText, inlineTagFont);

                            mifNodes.Add(fontClone);
                            mifNodes.Add(new MifComment("end of Font"));
                        }
                    }

                    // The format is updated for every item, font tags included, so the next
                    // comparison uses the most recent format.
                    lastFontFormat = currentFontFormat;

                    if (secChar.Char != null)
                    {
                        buffer.Append(secChar.Char);
                        lastTagWasEndOfFont = false;
                    }

                    if (secChar.ITag != null)
                    {
                        // Text before the tag is emitted first so that the tag's element lands
                        // after it. The buffer is cleared after the switch.
                        mifNodes.AddRange(buffer.GenerateElements());

                        lastTagWasEndOfFont = false;

                        switch (secChar.ITag.Name)
                        {
                        case "cond":
                            int conditional = 0;
                            string condGuid = string.Empty;

                            // The id is an index into ConditionalStatementCollection. If it does
                            // not parse, the tag emits nothing.
                            if (int.TryParse(secChar.ITag.Attributes.Find(x => x.Name == "id").Value, out conditional))
                            {
                                mifNodes.Add(mifElementStore.ConditionalStatementCollection[conditional]);
                                condGuid = mifElementStore.ConditionalStatementCollection[conditional].GetAttributeValue("Guid");
                                // The target must still hold a Conditional with this Guid, because
                                // First throws otherwise. Its position is used to find and drop
                                // its old "end of Conditional" comment.
                                int conditionalPositionIndex = contentTarget.Children.IndexOf(contentTarget.Children.FindAll(y => y.Name == "Conditional" && ((MifElement)y).GetAttributeValue("Guid") == condGuid).First());
                                contentTarget.Children.RemoveAll(y => y.Name == "Conditional" && ((MifElement)y).GetAttributeValue("Guid") == condGuid);

                                // moveEndingComment adds a fresh "end of Conditional" comment
                                // after the moved element in the output.
                                this.moveEndingComment(conditionalPositionIndex, contentTarget.Children, mifNodes, "end of Conditional");
                            }
                            break;

                        case "cent":
                            string condEntGuid = secChar.ITag.Attributes.Find(x => x.Name == "guid").Value;
                            // The placeholder for hidden conditional content is moved into the
                            // output at the tag's position. If it is missing, nothing is emitted.
                            IMifNode mmqReplacedConditionalContent = contentTarget.Children.Find(y => y.Name == "mmqReplacedConditionalContent" && ((MifElement)y).GetAttributeValue("Guid") == condEntGuid);

                            if (mmqReplacedConditionalContent == null)
                                break;

                            contentTarget.Children.Remove(mmqReplacedConditionalContent);
                            mifNodes.Add(mmqReplacedConditionalContent);
                            break;

                        case "s-beg":
                            string elementBeginId = secChar.ITag.Attributes.Find(x => x.Name == "id").Value;
                            // ElementBegin nodes are matched by the value of their Unique child,
                            // not by an attribute.
                            IEnumerable<IMifNode> elementBeginNode = contentTarget.Children.Where(y => y.Name == "ElementBegin" && ((MifElement)y).GetChildsValueWhenExists("Unique", "val", string.Empty).First() == elementBeginId);

                            if (elementBeginNode.Count() > 0)
                            {
                                MifElement elementB = (MifElement)elementBeginNode.First();
                                int elementBeginPositionIndex = contentTarget.Children.IndexOf(elementBeginNode.First());

                                contentTarget.Children.RemoveAll(y => y.Name == "ElementBegin" && ((MifElement)y).GetChildsValueWhenExists("Unique", "val", string.Empty).First() == elementBeginId);

                                mifNodes.Add(elementB);
                                this.moveEndingComment(elementBeginPositionIndex, contentTarget.Children, mifNodes, "end of ElementBegin");
                            }
                            break;

                        case "s-end":
                            string elementEndName = secChar.ITag.Attributes.Find(x => x.Name == "name").Value;

                            // Any ElementEnd with this name is dropped from the target and
                            // recreated at the tag's position.
                            contentTarget.Children.RemoveAll(y => y.Name == "ElementEnd" && ((MifElement)y).GetAttributeValue("val") == elementEndName);
                            mifNodes.Add(new MifElement("ElementEnd", elementEndName));
                            break;

                        // Footnotes, frames and tables are handled the same way: old references
                        // with the id are removed, and a new one with the same id is added at the
                        // tag's position.
                        case "fnote":
                            string fNoteId = secChar.ITag.Attributes.Find(x => x.Name == "id").Value;

                            contentTarget.Children.RemoveAll(y => y.Name == "FNote" && ((MifElement)y).GetAttributeValue("val") == fNoteId);
                            mifNodes.Add(new MifElement("FNote", fNoteId));
                            break;

                        case "font":
                            // An open tag emits the font from the collection, with the next char's
                            // format merged in, and makes it the current inline font. For text
                            // lines, that font also becomes the one carried into later lines.
                            if (secChar.ITag.TagType == SectionTag.Types.Open)
                            {
                                // The next item is passed so that its formatting can be applied to
                                // the font; null is passed at the end of the list.
                                MifElement fontElement = this.ExportFontElement(secChar, mifElementStore.FontCollection, ref inlineTagFont, i < inlineTagsWithTextContent.Count - 1 ? inlineTagsWithTextContent[i + 1] : null);
                                if (fontElement != null)
                                {
                                    mifNodes.Add(fontElement);
                                    mifNodes.Add(new MifComment("end of Font"));
                                }

                                if (inlineTagFont != null & lastUsedTextLineFontWasNotNull)
                                    lastUsedTextLineFont = (MifFont)inlineTagFont.Clone();
                            }

                            // A close tag forces a new Font element before the next text and
                            // clears the inline font. When the close is the very last item and no
                            // font is being carried over, an empty Font element resets the
                            // formatting at the end of the line.
                            if (secChar.ITag.TagType == SectionTag.Types.Close)
                            {
                                lastTagWasEndOfFont = true;
                                inlineTagFont = null;
                                if (i == inlineTagsWithTextContent.Count - 1 && !lastUsedTextLineFontWasNotNull)
                                {
                                    mifNodes.Add((MifFont)MifFont.EmptyFontElement.Clone());
                                    mifNodes.Add(new MifComment("end of Font"));
                                }
                            }
                            break;

                        case "frm":
                            string frameId = secChar.ITag.Attributes.Find(x => x.Name == "id").Value;

                            contentTarget.Children.RemoveAll(y => y.Name == "AFrame" && ((MifElement)y).GetAttributeValue("val") == frameId);
                            mifNodes.Add(new MifElement("AFrame", frameId));
                            break;

                        // Hard returns and hyphens become Char elements through CharacterMapping.
                        case "hr":
                        case "hy":
                            mifNodes.Add(CharacterMapping.Instance.GenerateCharElement(secChar.ITag));
                            break;

                        case "mq:ch":
                            // Only a tab is mapped to a Char element; any other value emits
                            // nothing and sets unknownTagFound.
                            if (secChar.ITag.Attributes.Find(x => x.Name == "val").Value == "\t")
                            {
                                mifNodes.Add(CharacterMapping.Instance.GenerateCharElement(secChar.ITag));
                            }
                            else
                            {
                                this.unknownTagFound = true;
                            }
                            break;

                        case "m":
                        {
                            // The marker is matched on its Unique value. How it is translated
                            // depends on its type: index markers translate their entries,
                            // header/footer markers translate their MText from the sections, and
                            // hypertext markers take an MText attribute from the tag when one is
                            // present.
                            MifMarker actualMarker = mifElementStore.MarkerCollection.Find(x => x.Unique == secChar.ITag.Attributes.Find(y => y.Name == "Unique").Value);

                            if (actualMarker != null)
                            {
                                if (actualMarker.MType == MarkerType.Index || actualMarker.MType == MarkerType.IndxMainRef)
                                    actualMarker.TranslateIndexEntries(indexMarkersImported);
                                else if (actualMarker.MType == MarkerType.HeaderFooter1 || actualMarker.MType == MarkerType.HeaderFooter2)
                                    actualMarker.TranslateMText(sections, mifElementStore);
                                else if (actualMarker.MType == MarkerType.Hypertext)
                                {
                                    if (secChar.ITag.Attributes.Any(x => x.Name == "MText"))
                                        actualMarker.SetMTextFromString(secChar.ITag.Attributes.First(x => x.Name == "MText").Value);
                                    else
                                        actualMarker.MTextToString();
                                }
                                else
                                    actualMarker.MTextToString();
                            }

                            // If the target has no Marker node with this Unique, nothing is
                            // emitted, even though the marker object may already have been
                            // translated.
                            IMifNode correspondingMarkerNode = contentTarget.Children.Find(x => x.Name == "Marker" && ((MifElement)x).GetChildsValueWhenExists("Unique", "val", string.Empty).First() == secChar.ITag.Attributes.Find(y => y.Name == "Unique").Value);

                            if (correspondingMarkerNode == null)
                                break;

                            int markerPositionIndex = contentTarget.Children.IndexOf(correspondingMarkerNode);
                            contentTarget.Children.Remove(correspondingMarkerNode);

                            // The translated marker from the collection is preferred, and the
                            // original node is used only when the collection has no match.
                            if (actualMarker != null)
                                mifNodes.Add(actualMarker);
                            else
                                mifNodes.Add(correspondingMarkerNode);

                            // Keeps exactly one "end of Marker" comment after the marker in its
                            // new position.
                            this.moveEndingComment(markerPositionIndex, contentTarget.Children, mifNodes, "end of Marker");
                            break;
                        }

                        // Prefix end, suffix begin, text inset end and unconditional tags all
                        // follow the same pattern: every old node of that name is removed, and one
                        // new empty node is added.
                        case "pr-end":
                            contentTarget.Children.RemoveAll(y => y.Name == "PrefixEnd");
                            mifNodes.Add(new MifElement("PrefixEnd", string.Empty));
                            break;

                        case "sl":
                            // The buffer still holds text that was already emitted before the
                            // switch, so it is cleared before the tag's own value is added.
                            buffer.Remove(0, buffer.Length);
                            buffer.Append(secChar.ITag.Attributes.Find(x => x.Name == "val").Value);
                            mifNodes.AddRange(buffer.GenerateElements());
                            break;

                        case "sf-beg":
                            contentTarget.Children.RemoveAll(y => y.Name == "SuffixBegin");
                            mifNodes.Add(new MifElement("SuffixBegin", string.Empty));
                            break;

                        case "tbl":
                            string tblId = secChar.ITag.Attributes.Find(x => x.Name == "id").Value;

                            contentTarget.Children.RemoveAll(y => y.Name == "ATbl" && ((MifElement)y).GetAttributeValue("val") == tblId);
                            mifNodes.Add(new MifElement("ATbl", tblId));
                            break;

                        case "txi":
                            IEnumerable<IMifNode> textInsets = contentTarget.Children.Where(x => x.Name == "TextInset");
                            int correspondingPosition = -1;

                            // If several TextInset nodes share the Unique, the last match wins
                            // because each hit overwrites the position.
                            foreach (MifElement textI in textInsets)
                            {
                                IEnumerable<string> actualUniqueIdList = textI.GetChildsValueWhenExists("Unique", "val", string.Empty).Where(x => x == secChar.ITag.Attributes.Find(y => y.Name == "Unique").Value);

                                if (actualUniqueIdList.Count() > 0)
                                    correspondingPosition = contentTarget.Children.IndexOf(textI);
                            }

                            if (correspondingPosition > -1)
                            {
                                mifNodes.Add(contentTarget.Children[correspondingPosition]);
                                contentTarget.Children.RemoveAt(correspondingPosition);
                            }
                            break;

                        case "txie":
                            contentTarget.Children.RemoveAll(y => y.Name == "TextInsetEnd");
                            mifNodes.Add(new MifElement("TextInsetEnd", string.Empty));
                            break;

                        case "xref":
                        case "v":
                            // The nodes stored earlier for this Unique are re-inserted here: an
                            // XRef with everything through its XRefEnd, or a Variable with its end
                            // comment. The entry is then removed, so a second tag with the same
                            // id, or an id that was never stored, throws.
                            if (variableAndXRefCollection.ContainsKey(secChar.ITag.Attributes.Find(y => y.Name == "Unique").Value))
                            {
                                foreach (IMifNode node in variableAndXRefCollection[secChar.ITag.Attributes.Find(y => y.Name == "Unique").Value])
                                    mifNodes.Add(node);

                                variableAndXRefCollection.Remove(secChar.ITag.Attributes.Find(y => y.Name == "Unique").Value);
                            }
                            else
                                throw new Exception("Variable or XRef with \"" + secChar.ITag.Attributes.Find(y => y.Name == "Unique").Value + "\" id was not found!");

                            break;

                        case "ucond":
                            contentTarget.Children.RemoveAll(y => y.Name == "Unconditional");
                            mifNodes.Add(new MifElement("Unconditional", string.Empty));
                            break;
                        }

                        // Any text appended by the tag itself (the "sl" case) was emitted in that
                        // case, so the buffer is cleared here. Text before the tag was already
                        // emitted at the top of this block.
                        buffer.Remove(0, buffer.Length);
                    }
                }

                // Flushes any text left after the last tag.
                mifNodes.AddRange(buffer.GenerateElements());

                // The section's nodes go after whatever non-text children are still in the target,
                // so moved inline elements keep the order of the tags.
                foreach (var node in mifNodes)
                    contentTarget.Children.Add(node);

                mifNodes.Clear();
            }

            // With no sections, no text was replaced, and the existing String values are only
            // re-escaped.
            if (sectionsForElement.Count() == 0)
            {
                foreach (IMifNode node in contentTarget.Children)
                    if (node.Name == "String")
                        for (int i = 0; i < ((MifElement)node).Attributes.Count(); i++)
                            if (((MifElement)node).Attributes[i].Name == "val")
                                ((MifElement)node).Attributes[i].Value = getEscapedValueOfString(((MifElement)node).Attributes[i].Value);
            }
        }

        /// <summary>
        /// Separates the variables and XRef children from the content.
        /// </summary>
        /// <param name="content">Contains the MIF element's children.</param>
        /// <param name="needToSeparate">Determines if there are new tags in the translated content.</param>
        /// <returns>A collection that contains the removed variables and XRef's with their Unique id.</returns>
        private Dictionary<string, List<IMifNode>> separateVariablesAndXRefFromContent(MifElement content, bool needToSeparate)
        {
            // Keyed by Unique id; Add throws if two XRef or Variable nodes share an id.
            Dictionary<string, List<IMifNode>> variableAndXRefCollection = new Dictionary<string, List<IMifNode>>();

            if (needToSeparate)
            {
                // Reverse copies the matches into a buffer on first use, so removing nodes from
                // Children inside the loop does not break the enumeration.
                IEnumerable<IMifNode> varsAndXRefs = content.Children.Where(x => x.Name == "XRef" || x.Name == "Variable").Reverse();

                foreach (MifElement nodevarOrXRef in varsAndXRefs)
                {
                    // The first Unique value is used, or string.Empty when the element has none.
                    string uniqueId = nodevarOrXRef.GetChildsValueWhenExists("Unique", "val", string.Empty).First();

                    variableAndXRefCollection.Add(uniqueId, new List<IMifNode>());
                    int varNodeIndex = content.Children.IndexOf(nodevarOrXRef);
                    variableAndXRefCollection[uniqueId].Add(content.Children[varNodeIndex]);

                    string elementName = content.Children[varNodeIndex].Name;
                    content.Children.RemoveAt(varNodeIndex);

                    // For an XRef, the following nodes up to and including XRefEnd are moved into
                    // the same list. If the children run out first, an exception is thrown.
                    if (elementName == "XRef")
                    {
                        bool xRefEndFound = false;
                        while (!xRefEndFound)
                        {
                            if (varNodeIndex >= content.Children.Count)
                                throw new Exception("XRef element not closed!");
                            variableAndXRefCollection[uniqueId].Add(content.Children[varNodeIndex]);

                            if (content.Children[varNodeIndex] is MifElement && ((MifElement)content.Children[varNodeIndex]).Name == "XRefEnd")
                                xRefEndFound = true;

                            content.Children.RemoveAt(varNodeIndex);
                        }
                    }
                    else
                    {
                        // For a Variable, the old "end of Variable" comment is dropped and a fresh
                        // one is added to the stored list.
                        moveEndingComment(varNodeIndex, content.Children, variableAndXRefCollection[uniqueId], "end of Variable");
                    }
                }
            }

            return variableAndXRefCollection;
        }

        /// <summary>
        /// Scans forward from index to the first MifComment or MifElement. If that node is the
        /// comment with the given text, it is removed. A new comment is always appended to
        /// elementBuffer, so the moved element is followed by exactly one such comment in its new
        /// place. For example, with the marker already removed from index 3 and "end of Marker" now
        /// at 3, that comment is removed and re-added after the marker in the output.
        /// </summary>
        private void moveEndingComment(int index, List<IMifNode> children, List<IMifNode> elementBuffer, string comment)
        {
            if (children.Count >= 1)
            {
                while (index < children.Count && !(children[index] is MifComment || children[index] is MifElement))
                    index++;

                if (index < children.Count && children[index].Name == MifComment.MifCommentInternalElementName && ((MifComment)children[index]).Value == comment)
                    children.RemoveAt(index);
            }

            elementBuffer.Add(new MifComment(comment));
        }

        /// <summary>
        /// Copies the value char by char into a WrappedStringBuilder and returns the escaping used
        /// for String elements that were not translated.
        /// </summary>
        private string getEscapedValueOfString(string value)
        {
            WrappedStringBuilder buffer = new WrappedStringBuilder();
            foreach (char c in value)
            {
                buffer.Append(c);
            }
            return buffer.ToStringWithoutUnnecessaryEscapesForNotTranslatedStringElements();
        }

        /// <summary>
        /// Old String, Char, Font and "end of Font" nodes are removed only when there are sections
        /// for this line. The carried-over font is passed by ref so that the next text line sees
        /// any change.
        /// </summary>
        private void addTranslatedSectionToTextLine(MifElement mifTextLineAsMifElement, List<TranslatableSection> sections, MifElementStore mifElementStore, ref MifFont lastUsedTextLineFont)
        {
            MifTextLine mifTextLine = (MifTextLine)mifTextLineAsMifElement;

            IEnumerable<SectionOrigin> sectionsForElement = mifElementStore.GetSectionOrigins(mifTextLine.Guid);

            if (sectionsForElement.Count() > 0)
            {
                mifTextLine.Children.RemoveAll(y => y.Name == "String" || y.Name == "Char" || y.Name == "Font");
                mifTextLine.Children.RemoveAll(y => y.Name == "RentaZoMifComment" && ((MifComment)y).Value == "end of Font");
            }

            addContentToTextLineTarget(sections, sectionsForElement, mifTextLine, mifElementStore, ref lastUsedTextLineFont);
        }

        /// <summary>
        /// Rebuilds the definition child named by DefinitionElementName for each referenced
        /// element. With sections, its val is written from the target string form; without them,
        /// the existing val is only re-escaped. The placeholder is then replaced by the element's
        /// XML.
        /// </summary>
        public void ExportElementToXml<ElementType>(
            XmlNodeList mmqReplacedElementNodes,
            List<ElementType> elementCollection,
            MifElementStore mifElementStore,
            List<TranslatableSection> sections,
            XmlDocument doc)
            where ElementType : MifElement, IReferencedMifElement, IHaveGuid
        {
            foreach (XmlNode elementNode in mmqReplacedElementNodes)
            {
                ElementType mifElement = elementCollection.Find(x => x.Guid.ToString() == elementNode.Attributes["Guid"].Value);

                if (mifElement != null)
                {
                    IEnumerable<SectionOrigin> sectionsForElement = mifElementStore.GetSectionOrigins(mifElement.Guid);

                    if (sectionsForElement.Count() > 0)
                    {
                        foreach (var item in sectionsForElement)
                        {
                            MifElement definition = (MifElement)mifElement.Children.Find(x => x.Name == mifElement.DefinitionElementName);

                            if (definition != null)
                            {
                                WrappedStringBuilder targetSectionStringForm = getSectionStringForm(item, sections, mifElementStore);

                                if (definition.Attributes.Find(x => x.Name == "val") != null)
                                    definition.Attributes.Find(x => x.Name == "val").Value = targetSectionStringForm.ToString();
                            }
                        }
                    }
                    else
                    {
                        MifElement definition = (MifElement)mifElement.Children.Find(x => x.Name == mifElement.DefinitionElementName);

                        if (definition != null)
                        {
                            if (definition.Attributes.Find(x => x.Name == "val") != null)
                            {
                                // UsedForReferencedElement selects the escaping used for
                                // referenced elements, which is the same builder setting that
                                // getSectionStringForm uses.
                                WrappedStringBuilder buffer = new WrappedStringBuilder() { UsedForReferencedElement = true };

                                foreach (char c in definition.Attributes.Find(x => x.Name == "val").Value)
                                {
                                    buffer.Append(c);
                                }

                                definition.Attributes.Find(x => x.Name == "val").Value = buffer.ToStringWithoutUnnecessaryEscapes();
                            }
                        }
                    }

                    elementNode.ParentNode.ReplaceChild(mifElement.GetXmlNode(doc), elementNode);
                }
            }
        }

        /// <summary>
        /// Flattens one section, with its surrounding inline tags, into a single string. Building
        /// blocks become "&lt;$name&gt;", or "&lt;$name\&gt;" when escaping is requested; "ebb" and
        /// "num" become "&lt;val&gt;"; an open font tag becomes a font block from the helper. A
        /// hard return becomes "\r", a hyphen goes through ReplaceUnicodeWithAscii, "mq:ch"
        /// contributes only a tab, and "sl" adds its value as is. All other tags add nothing.
        /// </summary>
        private WrappedStringBuilder getSectionStringForm(SectionOrigin sectionOrigin, List<TranslatableSection> sections, MifElementStore mifElementStore, bool source = false, bool escapeGreaterThanSignInBuildingBlocksAndFonts = false)
        {
            WrappedStringBuilder buffer = new WrappedStringBuilder() { UsedForReferencedElement = true };

            List<SectionChar> inlineTagsAndContent = new List<SectionChar>();

            inlineTagsAndContent.AddRange(sectionOrigin.GetInlineTagsBeforeSection());

            if (source)
                inlineTagsAndContent.AddRange(sections[sectionOrigin.SectionNumber - 1].Source.Chars);
            else
                inlineTagsAndContent.AddRange(sections[sectionOrigin.SectionNumber - 1].Target.Chars);

            inlineTagsAndContent.AddRange(sectionOrigin.GetInlineTagsAfterSection());

            foreach (SectionChar secChar in inlineTagsAndContent)
            {
                if (secChar.Char != null)
                    buffer.Append(secChar.Char);

                if (secChar.ITag != null)
                {
                    switch (secChar.ITag.Name)
                    {
                        case "bb":
                            buffer.Append("<$");
                            buffer.Append(secChar.ITag.Attributes.Find(x => x.Name == "name").Value);

                            if (escapeGreaterThanSignInBuildingBlocksAndFonts)
                                buffer.Append("\\>");
                            else
                                buffer.Append(">");

                            break;

                        case "ebb":
                        case "num":
                            buffer.Append("<");
                            buffer.Append(secChar.ITag.Attributes.Find(x => x.Name == "val").Value);
                            buffer.Append(">");
                            break;

                        case "font":
                            // Close tags and tags without an id add nothing; continue here skips
                            // to the next item in the foreach.
                            if (secChar.ITag.TagType == SectionTag.Types.Close)
                                continue;

                            SectionAttribute idAttribute = secChar.ITag.Attributes.Find(x => x.Name == "id");

                            if (idAttribute == null)
                                continue;

                            int fontId = -1;

                            int.TryParse(idAttribute.Value, out fontId);
                            buffer.Append(fontFormatHelper.GenerateFontBlock(fontId, mifElementStore.FontCollection, escapeGreaterThanSignInBuildingBlocksAndFonts));
                            break;

                        case "hr":
                            buffer.Append("\r");
                            break;

                        case "hy":
                            buffer.Append(CharacterMapping.Instance.ReplaceUnicodeWithAscii("\u2010", AsciiConversionTypeEnum.Everything));
                            break;

                        case "mq:ch":
                            if (secChar.ITag.Attributes.Find(x => x.Name == "val") == null)
                                continue;

                            if (secChar.ITag.Attributes.Find(x => x.Name == "val").Value == "\t")
                                buffer.Append("\t");

                            break;

                        case "sl":
                            buffer.Append(secChar.ITag.Attributes.Find(x => x.Name == "val").Value);
                            break;
                    }
                }
            }

            return buffer;
        }

        /// <summary>
        /// For each placeholder, finds the element definition by parsed Guid. Each translatable
        /// content is rebuilt: with sections, the target string forms of all its sections are
        /// joined; without them, the current definition is re-escaped. The result is pushed back
        /// with TranslateContent. After every placeholder has been replaced, PgfNumFormat values
        /// across the whole document are re-escaped.
        /// </summary>
        public void ExportElementDefToXml(XmlNodeList mmqReplacedElementDefNodes, List<MifElementDef> elementDefCollection, MifElementStore mifElementStore, List<TranslatableSection> sections, XmlDocument doc)
        {
            foreach (XmlNode mmqReplacedElementDefNode in mmqReplacedElementDefNodes)
            {
                // Guid.Parse throws on a malformed Guid attribute.
                Guid parsedElementNodeGuid = Guid.Parse(mmqReplacedElementDefNode.Attributes["Guid"].Value);
                MifElementDef actualElementDef = elementDefCollection.Find(x => x.Guid == parsedElementNodeGuid);

                if (actualElementDef != null)
                {
                    foreach (MifElementDefContent elDefContent in actualElementDef.TranslatableContentList)
                    {
                        IEnumerable<SectionOrigin> sectionsForDefinition = mifElementStore.GetSectionOrigins(elDefContent.Guid);

                        if (sectionsForDefinition.Count() > 0)
                        {
                            // Cleared first so that the forms from several sections are
                            // concatenated in order instead of being added to the old text.
                            elDefContent.Definition = string.Empty;

                            foreach (SectionOrigin item in sectionsForDefinition)
                            {
                                WrappedStringBuilder targetSectionStringForm = getSectionStringForm(item, sections, mifElementStore);
                                elDefContent.Definition += targetSectionStringForm.ToString();
                            }
                        }
                        else
                        {
                            WrappedStringBuilder buffer = new WrappedStringBuilder();

                            foreach (char c in elDefContent.Definition)
                                buffer.Append(c);

                            elDefContent.Definition = buffer.ToStringWithoutUnnecessaryEscapes();
                        }

                        actualElementDef.TranslateContent(elDefContent.Guid, elDefContent.Definition);
                    }

                    mmqReplacedElementDefNode.ParentNode.ReplaceChild(actualElementDef.GetXmlNode(doc), mmqReplacedElementDefNode);
                }
            }

            // This runs once over the whole document, not just over the element definitions
            // handled above.
            escapePfgNumFormatInElementDef(doc);
        }

        /// <summary>
        /// Re-escapes the val of every PgfNumFormat whose parent is not a Pgf element, using the
        /// referenced-element escaping; PgfNumFormat directly under Pgf is left as it is.
        /// </summary>
        private void escapePfgNumFormatInElementDef(XmlDocument doc)
        {
            XmlNodeList pfgNumFormatList = doc.GetElementsByTagName("PgfNumFormat");

            foreach (XmlNode node in pfgNumFormatList)
            {
                if (node.ParentNode.Name != "Pgf")
                {
                    foreach (XmlAttribute attrib in node.Attributes)
                    {
                        if (attrib.Name == "val")
                        {
                            WrappedStringBuilder buffer = new WrappedStringBuilder() { UsedForReferencedElement = true };
                            foreach (char c in attrib.Value)
                                buffer.Append(c);
                            attrib.Value = buffer.ToStringWithoutUnnecessaryEscapes();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null unless the tag is a font tag with an id. The font is looked up by id and
        /// cloned, so the shared collection entry is never changed. inlineTagFont gets a second,
        /// unmerged clone, and the returned clone has the next char's format merged in. If the id
        /// is missing from the collection, null is returned and inlineTagFont keeps its previous
        /// value.
        /// </summary>
        public MifElement ExportFontElement(SectionChar fontTag, Dictionary<int, MifFont> fontColletion, ref MifFont inlineTagFont, SectionChar nextChar = null)
        {
            if (fontTag.ITag.Name != "font" || fontTag.ITag.Attributes.Find(y => y.Name == "id") == null)
                return null;

            int fontId = -1;

            int.TryParse(fontTag.ITag.Attributes.Find(x => x.Name == "id").Value, out fontId);

            MifFont mifFont = null;
            fontColletion.TryGetValue(fontId, out mifFont);

            if (mifFont != null)
                mifFont = (MifFont)mifFont.Clone();

            if (mifFont != null)
                inlineTagFont = (MifFont)mifFont.Clone();

            if (mifFont != null && nextChar != null)
            {
                FontFormat actualInlineFontFormat = new FontFormat(nextChar);

                // inlineTagFont is the clone set just above, so this reflects whether the
                // collection font itself has an FUnderlining child.
                bool actualInlineFontHasAlreadyLinesUnderText = inlineTagFont == null ? false : inlineTagFont.Children.Find(x => x.Name == "FUnderlining") != null;

                mifFont.AddFormatElementsToFont(actualInlineFontFormat, actualInlineFontHasAlreadyLinesUnderText, inlineTagFont);
            }

            return mifFont;
        }

        /// <summary>
        /// Splits a ParaLine after each HardReturn Char. For example, [String a, Char HardReturn,
        /// String b] becomes ParaLine[a, HardReturn], an "end of ParaLine" comment and ParaLine[b],
        /// and then the original is removed. Without any hard return, one ParaLine holding every
        /// child replaces the original. A trailing HardReturn still leaves an empty final ParaLine.
        /// </summary>
        public void divideParaLinesByHardReturns(MifPara mifPara, MifElement originalParaLine)
        {
            List<IMifNode> newParaLine = new List<IMifNode>();

            foreach (IMifNode node in originalParaLine.Children)
            {
                newParaLine.Add(node);

                if (node.Name == "Char" && ((MifElement)node).GetAttributeValue("val") == "HardReturn")
                {
                    MifElement paraLine = new MifElement() { Name = "ParaLine" };
                    paraLine.Children.AddRange(newParaLine);
                    newParaLine = new List<IMifNode>();

                    // Each new line is inserted before the original, which stays in the list until
                    // the end, so the lines keep their order.
                    mifPara.Children.InsertBefore(originalParaLine, paraLine);
                    mifPara.Children.InsertBefore(originalParaLine, new MifComment("end of ParaLine"));
                }
            }

            //adds automatically the remaining part of the originalParaLine when no hardreturns are found; adds also the nodes after the last hardreturn
            MifElement remainingParaLine = new MifElement() { Name = "ParaLine" };
            remainingParaLine.Children.AddRange(newParaLine);
            mifPara.Children.InsertBefore(originalParaLine, remainingParaLine);

            mifPara.Children.Remove(originalParaLine);
        }

        /// <summary>
        /// Picks an ASCII conversion mode, and the first matching rule wins: an empty value gives
        /// None, a file version below 7 gives Everything for any element except DocFileInfo, a
        /// start-of-heading marker gives Everything, XRefSrcText copies the referenced-element
        /// behavior, and the three number or punctuation elements get
        /// OnlySpecialWhiteSpaceCharacter when they contain a special whitespace char. For example,
        /// a PgfNumFormat holding such a char gives OnlySpecialWhiteSpaceCharacter at version 7 or
        /// above, and Everything below 7.
        /// </summary>
        public AsciiConversionTypeEnum GetAsciiConversionType (string elementName, string attributeValue, bool ProcessedFileVersionBelow7)
        {
            if (String.IsNullOrEmpty(attributeValue))
                return AsciiConversionTypeEnum.None;

            if (ProcessedFileVersionBelow7 && elementName != "DocFileInfo")
                return AsciiConversionTypeEnum.Everything;

            if (attributeValue.Contains("<mmqReplacedStartOfHeadingCharacter>"))
                return AsciiConversionTypeEnum.Everything;

            if (elementName == "XRefSrcText")
                return AsciiConversionTypeEnum.ImitateReferencedElementExportBehavior;

            List<string> definitionValueElements = new List<string>() { "PgfNumString", "PgfNumFormat", "PgfRunInDefaultPunct" };

            bool containsSpecialWhiteSpaces = false;

            // Stops at the first special whitespace char, because one is enough to choose the
            // mode.
            foreach (char c in attributeValue)
            {
                if (CharacterMapping.Instance.IsSpecialWhiteSpaceChar(c))
                {
                    containsSpecialWhiteSpaces = true;
                    break;
                }
            }

            if (definitionValueElements.Contains(elementName) && containsSpecialWhiteSpaces)
                return AsciiConversionTypeEnum.OnlySpecialWhiteSpaceCharacter;

            return AsciiConversionTypeEnum.None;
        }
    }
}
