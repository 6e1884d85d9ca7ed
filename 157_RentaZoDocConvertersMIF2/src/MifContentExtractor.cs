/*
 * Turns the parsed MIF document held in a MifElementStore into the translatable sections of a
 * ParagraphBasedImportResult. CreateSecTexts first emits definition sections for variables,
 * cross-reference formats, paragraph formats and element definitions set to come before the
 * document, then walks the selected pages, whose children call back into this class.
 * AddParaContentToResult reads each paragraph's ParaLine into a TagNormalizer and hands the
 * buffered text to MifImportHelper to become sections. AlreadyImported flags on paragraphs,
 * definitions, frames and condition entities stop content from being imported twice. The store's
 * collections and the MIF element tree itself are changed during the walk.
 */
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace RentaZo.DocConverters.MIF2
{
    /// <summary>
    /// Reduces related small responsibilities from the MifElementStore to here in a new station.
    /// </summary>
    public class MifContentExtractor
    {
        /// <summary>
        /// Kept only to supply the font id generator exposed through GetUniqueFontId.
        /// </summary>
        private MifXmlManipulator myXmlManipulator;
        /// <summary>
        /// Shared helper that builds tags and text in TagNormalizer buffers and turns them into
        /// result sections; almost every output step goes through it.
        /// </summary>
        private MifImportHelper mifImportHelper;
        /// <summary>
        /// Reads through to the manipulator on each access; AddParaContentToResult passes it to
        /// AppendFontTag when it meets a Font node.
        /// </summary>
        public int GetUniqueFontId
        {
            get
            {
                return myXmlManipulator.GetUniqueFontId;
            }
        }

        /// <summary>
        /// Both collaborators are required: a null argument throws ArgumentNullException before any
        /// field is set.
        /// </summary>
        public MifContentExtractor(MifXmlManipulator mifXmlManipulator, MifImportHelper mifImportHelper)
        {
            if (mifXmlManipulator == null)
            {
                throw new ArgumentNullException("mifXmlManipulator");
            }

            if (mifImportHelper == null)
            {
                throw new ArgumentNullException("mifImportHelper");
            }

            myXmlManipulator = mifXmlManipulator;
            this.mifImportHelper = mifImportHelper;
        }

        /// <summary>
        /// Entry point for the document body. Definition collections set to EveryBeforeDocument are
        /// emitted before any page content, so their sections get the lowest section numbers. The
        /// page walk follows, in PageCollection order.
        /// </summary>
        public void CreateSecTexts(MifElementStore mifElementStore, ref ParagraphBasedImportResult result, MIF2Config config)
        {
            // Variables imported every before
            if (config.VariableImportOption == VariableImportOptions.EveryBeforeDocument)
            {
                // The last argument skips font normalization for variable definitions;
                // cross-reference formats are handled the same way just below.
                CreateSecTextsFromElements<MifVariableFormat>(mifElementStore, mifElementStore.VariableCollection, ref result, config, config.ImportOnlyUsedVariables, true);
            }

            // XRefs imported every before
            if (config.XRefFormatImportOption == VariableImportOptions.EveryBeforeDocument)
            {
                CreateSecTextsFromElements<MifXRefFormat>(mifElementStore, mifElementStore.XRefCollection, ref result, config, config.ImportOnlyUsedXRefFormats, true);
            }

            // Pgfs imported every before
            if (config.PgfImportOption == VariableImportOptions.EveryBeforeDocument)
            {
                CreateSecTextsFromElements<MifPgf>(mifElementStore, mifElementStore.PgfCollection, ref result, config, config.ImportOnlyUsedXRefFormats);
            }

            // ElementDefinitions imported every before - this is a little bit more difficult in 2 steps
            if (config.ElementDefImportOption == VariableImportOptions.EveryBeforeDocument)
            {
                // Each element definition holds several translatable parts, so the definitions are
                // emitted one list per definition rather than as a single collection.
                foreach (MifElementDef mifED in mifElementStore.ElementDefCollection)
                {
                    CreateSecTextsFromElements<MifElementDefContent>(mifElementStore, mifED.TranslatableContentList, ref result, config, config.ImportOnlyUsedElementDefinitions);
                }
            }

            // Decides which pages are imported. The starting value admits only pages whose type is
            // NotSet. Each enabled flag then widens the set, except ImportBodyPages, which
            // replaces the starting value. With every flag off, only NotSet pages pass. With only
            // ImportBodyPages on, body pages pass and NotSet pages do not.
            Func<MifPage, bool> pageFilterPredicate = delegate (MifPage p)
            {
                bool pagePredicate = p.Type == MifPageType.NotSet;
                if (config.ImportBodyPages) { pagePredicate = p.Type == MifPageType.BodyPage; }
                // The left, right and other master page types are enabled together by the single
                // master pages flag.
                if (config.ImportMasterPages) { pagePredicate = pagePredicate || p.Type == MifPageType.LeftMasterPage || p.Type == MifPageType.OtherMasterPage || p.Type == MifPageType.RightMasterPage; }
                if (config.ImportReferencePages) { pagePredicate = pagePredicate || p.Type == MifPageType.ReferencePage; }
                if (config.ImportHiddenPages) { pagePredicate = pagePredicate || p.Type == MifPageType.HiddenPage; }
                return pagePredicate;
            };

            // Where is evaluated lazily, so the predicate reads config while the loop runs.
            foreach (MifPage mifPage in mifElementStore.PageCollection.Where(pageFilterPredicate))
            {
                AddPageAndFrameContentToResult(mifPage, mifElementStore, ref result, config);
            }
        }

        /// <summary>
        /// Imports the contents of a page or a frame in document order. Text rectangles, text
        /// lines, math objects and nested frames are gathered into one list, sorted by
        /// OrderInDocument, and each item then adds its own content, with this extractor passed
        /// along to it.
        /// </summary>
        public void AddPageAndFrameContentToResult(IMifPageOrFrame pageOrFrame, MifElementStore mifElementStore, ref ParagraphBasedImportResult result, MIF2Config config)
        {
            List<ICanBeContainedByPageOrFrame> childsInOrder = new List<ICanBeContainedByPageOrFrame>();
            childsInOrder.AddRange(pageOrFrame.TextRects.Cast<ICanBeContainedByPageOrFrame>());
            childsInOrder.AddRange(pageOrFrame.TextLines.Cast<ICanBeContainedByPageOrFrame>());
            childsInOrder.AddRange(pageOrFrame.Maths.Cast<ICanBeContainedByPageOrFrame>());
            childsInOrder.AddRange(pageOrFrame.Frames.Cast<ICanBeContainedByPageOrFrame>());
            // OrderBy is a stable sort. If two children share an OrderInDocument, they keep the
            // gathering order: text rects, then text lines, maths, frames.
            IOrderedEnumerable<ICanBeContainedByPageOrFrame> childsInOrderOrdered = childsInOrder.OrderBy(x => x.OrderInDocument);

            foreach (ICanBeContainedByPageOrFrame childOfPage in childsInOrderOrdered)
            {
                // Each child decides how its content reaches the result; the extractor is passed
                // so the child can call back into the methods here.
                childOfPage.AddMyContentToResult(this, mifElementStore, ref result, config);
            }
        }

        // Now we grab the first paragraph's children to flow it into the buffer, and watch the order for further processing later, using a linq extension
        public void AddParaContentToResult(IOrderedEnumerable<MifPara> orderedParaCollection, MifElementStore mifElementStore, ref ParagraphBasedImportResult result, MIF2Config config, SectionOrigin hiddenConditionContentOrigin = null, OpenedFontInfo openedFontInfo = null)
        {
            // Converts paragraphs to sections. For each paragraph not yet imported, it walks the
            // ParaLine children, buffers text and inline tags in a TagNormalizer, and flushes the
            // buffer as one section. After that it adds any collected index entries, then the
            // tables and frames anchored in the paragraph, and finally removes the Conditional
            // nodes that had no content. The condition state and the last Conditional guid are
            // declared outside the loop, so they carry over from one paragraph to the next.
            ConditionIsShownByWhom hiddenConditionIsShownGlobal = new ConditionIsShownByWhom(true, ConditionIsShownSetBy.OrdinaryCondition);
            // Holds the InCondition values currently in force; a Conditional node replaces it and
            // an Unconditional node resets it.
            List<string> hiddenConditionIsnotShownConditionCollection = new List<string> { "" };
            // Origin used for the flushed paragraph text. A caller importing hidden conditional
            // content passes its own origin, which then applies to every paragraph in the call.
            SectionOrigin sectionOriginForContentOfConditional = new SectionOrigin();
            // Guid of the most recent Conditional node. Its matching Unconditional node copies it,
            // so both nodes can be removed together later.
            Guid usedConditionalGuid = Guid.Empty;

            // A list is needed because footnote paragraphs are inserted into it while the loop
            // runs.
            List<MifPara> orderedParaCollectionAsList = orderedParaCollection.ToList();
            // Count is re-read on every pass, so the inserted footnote paragraphs are visited
            // directly after the paragraph that references them.
            for (int i = 0; i < orderedParaCollectionAsList.Count; i++)
            {
                MifPara mifPara = orderedParaCollectionAsList[i];
                // Skips paragraphs that were already imported, for example through a table, a
                // footnote or an earlier call.
                if (mifPara.AlreadyImported == false)
                {
                    // A fresh buffer per paragraph. When the caller passes openedFontInfo, a copy
                    // of it is taken so that the caller's own instance is not changed.
                    TagNormalizer secText = new TagNormalizer(this.mifImportHelper, mifElementStore.FontCollection, config, false);
                    if (openedFontInfo != null)
                    {
                        secText.OpenedFontTagInfo = openedFontInfo.CopyMe();
                    }

                    // Per-paragraph list of Conditional guids whose InCondition children were all
                    // track-change entries.
                    List<Guid> conditionalGuidsWithoutContent = new List<Guid>();

                    if (hiddenConditionContentOrigin != null)
                    {
                        sectionOriginForContentOfConditional = hiddenConditionContentOrigin;
                    }
                    else
                    {
                        sectionOriginForContentOfConditional = new SectionOrigin { Origin = TextSourceType.Para, OriginGuid = mifPara.Guid };
                    }
                    // May add the paragraph format's definition section to the result before the
                    // paragraph text.
                    getTextFromPgf(mifPara, mifElementStore, config.PgfImportOption, ref result, config);

                    // Collects definition sections created on first use of a variable,
                    // cross-reference or element definition; it is handed over together with the
                    // paragraph text on every flush.
                    ParagraphBasedImportResult embeddedContent = new ParagraphBasedImportResult { Sections = new List<TranslatableSection>() };
                    List<SectionOrigin> embeddedContentSectionOrigins = new List<SectionOrigin>();
                    // Set at an XRef and cleared at XRefEnd. While it is set, Conditional and
                    // Unconditional tags are not written, and the string and char helpers receive
                    // the flag.
                    bool elementIsWithinEmbeddedCondition = false;

                    // The loop below reads mifParaLine.Children, so a paragraph is expected to
                    // have a ParaLine child.
                    MifElement mifParaLine = (MifElement)mifPara.Children.Find(x => x.Name == "ParaLine");

                    // Sets the show or hide state for this paragraph before its children are read.
                    // Text-bearing nodes are dropped while the state says hidden.
                    hiddenConditionIsShownGlobal = mifPara.UpdateConditionIsShownState(hiddenConditionIsShownGlobal, mifElementStore, hiddenConditionIsnotShownConditionCollection, false, config.ImportHiddenPages, config.ImportHiddenCondText);
                    List<ATblOrAFrameId> tblOrFrameIds = new List<ATblOrAFrameId>();
                    List<IndexMarkerContentWithItsRelatedSectionOrigin> indexEntri = new List<IndexMarkerContentWithItsRelatedSectionOrigin>();

                    // Children are handled in stream order. Text, characters and fonts go straight
                    // into secText. Markers, conditional entities and frames can flush secText
                    // early, which splits the paragraph into several sections.
                    foreach (IMifNode child in mifParaLine.Children)
                    {
                        switch (child.Name)
                        {
                            case "String":
                                if (!hiddenConditionIsShownGlobal.ConditionIsShown)
                                {
                                    break;
                                }

                                mifImportHelper.AddMifStringElementToSecText((MifElement)child, ref secText, elementIsWithinEmbeddedCondition);
                                break;

                            case "Char":
                                if (!hiddenConditionIsShownGlobal.ConditionIsShown)
                                {
                                    break;
                                }

                                // Forced hyphens are either imported or skipped, and when imported
                                // they are written as text or as a tag, depending on the two
                                // config flags.
                                mifImportHelper.ConvertCharElementsToInlineTags((MifElement)child, elementIsWithinEmbeddedCondition, ref secText, config.ImportForcedHyphens, config.ImportForcedHyphenAsTag);
                                break;

                            // Font changes are recorded even inside hidden conditional text, so
                            // font tags keep their balance.
                            case "Font":
                                secText.AppendFontTag((MifElement)child, GetUniqueFontId);
                                break;

                            // The cross-reference tag is written only while the text is shown. The
                            // embedded flag is set either way, so later tags up to XRefEnd are
                            // treated as part of the reference.
                            case "XRef":
                                if (hiddenConditionIsShownGlobal.ConditionIsShown)
                                {
                                    getTextFromElement<MifXRefFormat>((MifElement)child, "XRefName", "xref", mifElementStore.XRefCollection, mifElementStore, config.XRefFormatImportOption, ref secText, ref embeddedContent, config, embeddedContentSectionOrigins);
                                }
                                elementIsWithinEmbeddedCondition = true;
                                break;

                            case "Variable":
                                if (!hiddenConditionIsShownGlobal.ConditionIsShown)
                                {
                                    break;
                                }

                                getTextFromElement<MifVariableFormat>((MifElement)child, "VariableName", "v", mifElementStore.VariableCollection, mifElementStore, config.VariableImportOption, ref secText, ref embeddedContent, config, embeddedContentSectionOrigins);
                                break;

                            // The footnote tag is written whatever the condition state, and the
                            // footnote paragraphs are moved into the walk. int.Parse throws if the
                            // val attribute is not a number.
                            case "FNote":
                                string fNoteId = ((MifElement)child).GetAttributeValue("val");
                                FontFormat fNoteFormat = getElementFormat((MifElement)child);
                                mifImportHelper.AppendSectionTagToSecText(secText, "fnote", fNoteFormat, "id", fNoteId, SectionTag.Types.Empty);
                                // Footnote paragraphs are matched to this reference through
                                // FNoteID.
                                List<MifPara> footnoteParas = mifElementStore.ParaCollection.Where(x => x.FNoteID == int.Parse(fNoteId)).ToList();
                                // Inserting at i + j + 1 keeps them in their original order. For
                                // example, with i = 3 and two footnote paragraphs, they go to
                                // positions 4 and 5.
                                for (int j = 0; j < footnoteParas.Count; j++)
                                {
                                    orderedParaCollectionAsList.Insert(i + j + 1, footnoteParas[j]);
                                }
                                break;

                            case "Marker":
                                if (hiddenConditionIsShownGlobal.ConditionIsShown == false)
                                {
                                    break;
                                }

                                //this sends the Marker Node to a Marker Object
                                ((MifElement)child).ConvertMifElementToXmlDocument(out var xmlDocMarker);
                                // The marker node is turned into an XmlDocument so that
                                // MifMarker.ReadElement can parse it with an XmlReader.
                                // ReadElement also receives the index entry collection.
                                MifMarker mifMarker = null;
                                using (XmlNodeReader xmlReaderMarker = new XmlNodeReader(xmlDocMarker))
                                {
                                    // The first Read moves the reader onto the root element before
                                    // parsing starts.
                                    xmlReaderMarker.Read();

                                    mifMarker = MifMarker.ReadElement(xmlReaderMarker, mifElementStore.IndexEntryCollection);
                                }

                                // both begin and end adds tags to secText
                                if (mifMarker != null)
                                {
                                    FontFormat markerFormat = getElementFormat((MifElement)child);
                                    // Every parsed marker is recorded in the store, whether or not
                                    // its content is imported.
                                    mifElementStore.MarkerCollection.Add(mifMarker);
                                    switch (mifMarker.MType)
                                    {
                                        case MarkerType.HeaderFooter1:
                                        case MarkerType.HeaderFooter2:
                                            mifImportHelper.AppendSectionTagToSecText(secText, "m", markerFormat, "type", "hf", SectionTag.Types.Empty, "Unique", mifMarker.Unique);
                                            // The marker's text becomes its own section. Any text
                                            // already buffered is flushed first, so the paragraph
                                            // text before the marker keeps its own section.
                                            if (config.ImportHeaderFooterMarkers)
                                            {
                                                //Adding buffer string
                                                if (secText.Length > 0)
                                                {
                                                    this.mifImportHelper.AddSecTextToParagraphBasedImportResult(mifElementStore, ref secText, ref embeddedContent, sectionOriginForContentOfConditional.Copy(), ref embeddedContentSectionOrigins, ref result, config);
                                                }
                                                //Adding contentes
                                                this.mifImportHelper.AddStringToSectionText(mifMarker.MText, ref secText);

                                                // If Unique is not a number, TryParse sets the value
                                                // to 0.
                                                int markerUniqueNumber = -1;
                                                int.TryParse(mifMarker.Unique, out markerUniqueNumber);
                                                SectionOrigin markerLocation = new SectionOrigin { Origin = mifMarker.TextSourceType, OriginGuid = mifMarker.Guid, MarkerUniqueNumber = markerUniqueNumber };

                                                // The Origin decides the label: HeaderOrFooter1
                                                // gives the first marker label, and every other
                                                // origin gives the second.
                                                this.mifImportHelper.AddSecTextToParagraphBasedImportResult(mifElementStore, ref secText, ref embeddedContent, markerLocation.Copy(), ref embeddedContentSectionOrigins, ref result, config, markerLocation.Origin == TextSourceType.HeaderOrFooter1 ? "Header/Footer $1 marker" : "Header/Footer $2 marker");
                                            }
                                            break;

                                        case MarkerType.Index:
                                        case MarkerType.IndxMainRef:
                                            mifImportHelper.AppendSectionTagToSecText(secText, "m", markerFormat, "type", "Index", SectionTag.Types.Empty, "Unique", mifMarker.Unique);
                                            // Index entries are normalized now and stored, then
                                            // added as sections after the paragraph text. Entries
                                            // that are already imported or have an empty
                                            // definition come back as null and are skipped.
                                            if (config.ImportIndexMarkers)
                                            {
                                                foreach (IndexEntry indexer in mifMarker.IndexEntries)
                                                {
                                                    TagNormalizer indexMarkerContent = this.tagNormalizeItem<IndexEntry>(indexer, mifElementStore.FontCollection, config, true);

                                                    if (indexMarkerContent == null)
                                                    { continue; }

                                                    // We need this 2 because the markers are self-closed tags, but the index marker content needs to use a SectionOrigin object (with its number)
                                                    int markerUniqueNumber = -1;
                                                    int.TryParse(mifMarker.Unique, out markerUniqueNumber);
                                                    SectionOrigin markerLocation = new SectionOrigin { Origin = mifMarker.TextSourceType, OriginGuid = mifMarker.Guid, MarkerUniqueNumber = markerUniqueNumber };

                                                    // Each entry keeps its marker's origin and the
                                                    // DefinitionWithParentValue key, which is used later
                                                    // when the entry is added to the result.
                                                    indexEntri.Add(new IndexMarkerContentWithItsRelatedSectionOrigin(indexMarkerContent, markerLocation, indexer.DefinitionWithParentValue));
                                                }
                                            }
                                            break;

                                        case MarkerType.ConditionalText:
                                            mifImportHelper.AppendSectionTagToSecText(secText, "m", markerFormat, "type", "Conditional Text", SectionTag.Types.Empty, "Unique", mifMarker.Unique);
                                            // Only an MText of '+' followed by at least one more
                                            // character refers to condition entities. For example,
                                            // "+12" passes and is read as ID 12, while "+" or "12"
                                            // stop here.
                                            if (mifMarker.MText.Length <= 1 || mifMarker.MText[0] != '+') { break; }
                                            int condTextNumber = -1;
                                            // If the rest is not a number, TryParse sets
                                            // condTextNumber to 0, and entities are then looked up
                                            // with ID 0.
                                            int.TryParse(mifMarker.MText.Substring(1, mifMarker.MText.Length - 1), out condTextNumber);
                                            List<ConditionEntity> conditionalEntities = mifElementStore.ConditionEntities.FindAll(x => x.ID == condTextNumber);
                                            foreach (ConditionEntity enity in conditionalEntities)
                                            {
                                                if (enity != null && enity.AlreadyImported == false)
                                                {
                                                    // The entity is imported if its condition is shown,
                                                    // or if hidden conditional text is imported anyway.
                                                    if (mifImportHelper.ConditionIsShown(mifElementStore, enity.InCondition) || config.ImportHiddenCondText)
                                                    {
                                                        // The open font state is copied before the flush. It
                                                        // is given to the entity's content and then
                                                        // restored, so text after the marker carries on with
                                                        // the same open font.
                                                        OpenedFontInfo fontTagInfo1 = secText.OpenedFontTagInfo.CopyMe();
                                                        this.mifImportHelper.AddSecTextToParagraphBasedImportResult(mifElementStore, ref secText, ref embeddedContent, sectionOriginForContentOfConditional.Copy(), ref embeddedContentSectionOrigins, ref result, config);
                                                        // Marking the entity as imported stops a second
                                                        // marker with the same ID from importing it again.
                                                        enity.AddMyContentToResult(this, mifElementStore, ref result, config, fontTagInfo1);
                                                        enity.AlreadyImported = true;
                                                        secText.OpenedFontTagInfo = fontTagInfo1.CopyMe();
                                                    }
                                                }
                                            }
                                            break;

                                        // Hypertext markers keep their MText in the tag, unlike
                                        // the plain Other markers below, but both use type
                                        // "Other".
                                        case MarkerType.Hypertext:
                                            mifImportHelper.AppendSectionTagToSecText(secText, "m", markerFormat, "type", "Other", SectionTag.Types.Empty, "Unique", mifMarker.Unique, "MText", mifMarker.MText);
                                            break;

                                        case MarkerType.Other:
                                            mifImportHelper.AppendSectionTagToSecText(secText, "m", markerFormat, "type", "Other", SectionTag.Types.Empty, "Unique", mifMarker.Unique);
                                            break;
                                    }
                                }
                                break;

                            case "SuffixBegin":
                                FontFormat suffixBeginFormat = getElementFormat((MifElement)child);
                                mifImportHelper.AppendSectionTagToSecText(secText, "sf-beg", suffixBeginFormat, null, null, SectionTag.Types.Empty);
                                break;

                            case "TextInset":
                                // Uses the first value returned for Unique. The inset tag is
                                // written only when that value is non-empty.
                                string unique = ((MifElement)child).GetChildsValueWhenExists("Unique", "val", "").First();
                                if (string.IsNullOrEmpty(unique) )
                                {
                                    break;
                                }

                                FontFormat txiElementFormat = getElementFormat((MifElement)child);
                                mifImportHelper.AppendSectionTagToSecText(secText, "txi", txiElementFormat, "Unique", unique, SectionTag.Types.Empty);
                                break;

                            case "TextInsetEnd":
                                FontFormat txieElementFormat = getElementFormat((MifElement)child);
                                mifImportHelper.AppendSectionTagToSecText(secText, "txie", txieElementFormat, null, null, SectionTag.Types.Empty);
                                break;

                            // Tables are only noted here; their paragraphs are imported after this
                            // paragraph's text is flushed. If parsing fails, TryParse sets atblNum
                            // to 0.
                            case "ATbl":
                                int atblNum = -1;
                                int.TryParse(((MifElement)child).GetAttributeValue("val"), out atblNum);
                                // The table placeholder tag is written only when text is already
                                // buffered.
                                if (secText.Length > 0)
                                {
                                    this.mifImportHelper.AppendSectionTagToSecText(secText, "tbl", null, "id", atblNum.ToString(), SectionTag.Types.Empty);
                                }
                                tblOrFrameIds.Add(new ATblOrAFrameId { Id = atblNum, IdType = ATblOrAFrame.ATbl });
                                break;

                            // The frame tag needs both a numeric id and buffered text, but the id
                            // is recorded either way. If parsing fails, the recorded id is 0.
                            case "AFrame":
                                int aframeNum = -1;
                                if (int.TryParse(((MifElement)child).GetAttributeValue("val"), out aframeNum) && secText.Length > 0)
                                {
                                    this.mifImportHelper.AppendSectionTagToSecText(secText, "frm", null, "id", aframeNum.ToString(), SectionTag.Types.Empty);
                                }
                                tblOrFrameIds.Add(new ATblOrAFrameId { Id = aframeNum, IdType = ATblOrAFrame.AFrame });
                                break;

                            // Element definition content set to first use is created when it is
                            // first referenced here; otherwise only an s-beg tag is written.
                            case "ElementBegin":
                                if (!hiddenConditionIsShownGlobal.ConditionIsShown)
                                {
                                    break;
                                }

                                getTextFromElementBegin((MifElement)child, mifElementStore, config.ElementDefImportOption, ref secText, ref embeddedContent, config, embeddedContentSectionOrigins);
                                break;

                            // Closing tags for structured elements with no name are left out.
                            case "ElementEnd":
                                string elen = ((MifElement)child).GetAttributeValue("val");
                                if (string.IsNullOrEmpty(elen))
                                {
                                    break;
                                }

                                FontFormat elenFormat = getElementFormat((MifElement)child);
                                mifImportHelper.AppendSectionTagToSecText(secText, "s-end", elenFormat, "name", elen, SectionTag.Types.Empty);
                                break;

                            // Closes the current Conditional. The ucond tag is left out when that
                            // Conditional had only track-change conditions, or when inside a
                            // cross-reference.
                            case "Unconditional":
                                FontFormat UnconditionalFormat = getElementFormat((MifElement)child);
                                // conditionalGuidsWithoutContent holds only this paragraph's
                                // guids, while usedConditionalGuid can still carry a guid from an
                                // earlier paragraph.
                                if (!conditionalGuidsWithoutContent.Contains(usedConditionalGuid) && !elementIsWithinEmbeddedCondition)
                                {
                                    mifImportHelper.AppendSectionTagToSecText(secText, "ucond", UnconditionalFormat, null, null, SectionTag.Types.Empty);
                                }
                                ((MifElement)child).Attributes.Add(new MifAttribute("Guid", usedConditionalGuid.ToString()));
                                // The guid written as an attribute on this node is what lets the
                                // cleanup step find it later; after that the guid is cleared.
                                usedConditionalGuid = Guid.Empty;
                                // this is for the cases, when an UnConditional occures after a Conditional
                                hiddenConditionIsnotShownConditionCollection = new List<string> { "" };
                                // The true argument tells UpdateConditionIsShownState that this
                                // update comes from an Unconditional node.
                                hiddenConditionIsShownGlobal = mifPara.UpdateConditionIsShownState(hiddenConditionIsShownGlobal, mifElementStore, hiddenConditionIsnotShownConditionCollection, true, config.ImportHiddenPages, config.ImportHiddenCondText);

                                break;

                            // Opens conditional text. It tags the node with a new guid, applies
                            // its InCondition values to the show or hide state, and drops
                            // track-change conditions.
                            case "Conditional":

                                FontFormat ConditionalFormat = getElementFormat((MifElement)child);
                                usedConditionalGuid = Guid.NewGuid();
                                ((MifElement)child).Attributes.Add(new MifAttribute("Guid", usedConditionalGuid.ToString()));
                                // Replaces the InCondition set in force with this node's values;
                                // the state update on the next line reads it.
                                hiddenConditionIsnotShownConditionCollection = ((MifElement)child).GetChildsValueWhenExists("InCondition", "val", "");
                                hiddenConditionIsShownGlobal = mifPara.UpdateConditionIsShownState(hiddenConditionIsShownGlobal, mifElementStore, hiddenConditionIsnotShownConditionCollection, false, config.ImportHiddenPages, config.ImportHiddenCondText);
                                ((MifElement)child).Children.RemoveAll(x => x.Name == "InCondition" && (((MifElement)x).GetAttributeValue("val").Contains("_TRACK_CHANGES_ADDED") || ((MifElement)x).GetAttributeValue("val").Contains("_CHANGES_DELETED")));

                                // storing the guid in a list, so we will know to remove it if there are no other InConditionNodes
                                // so we do not trim any Paragraph Designer Formating codes, if the Conditional node only contains tracked Changes to be ignored
                                if (((MifElement)child).Children.Where(x => x.Name == "InCondition").Count() == 0)
                                {
                                    // If no InCondition remains, this Conditional, and the
                                    // Unconditional carrying the same guid, are removed from the
                                    // ParaLine once the paragraph is done.
                                    conditionalGuidsWithoutContent.Add(usedConditionalGuid);
                                }
                                else
                                {
                                    mifElementStore.ConditionalStatementCollection.Add((MifElement)child);
                                    if (elementIsWithinEmbeddedCondition == false)
                                    {
                                        // The id is the node's index in the store collection. For
                                        // example, the first Conditional stored gets id 0, the
                                        // third gets id 2.
                                        this.mifImportHelper.AppendSectionTagToSecText(secText, "cond", ConditionalFormat, "id", (mifElementStore.ConditionalStatementCollection.Count - 1).ToString(), SectionTag.Types.Empty);
                                    }
                                }
                                break;

                            case "PrefixEnd":
                                FontFormat PrefixEndFormat = getElementFormat((MifElement)child);
                                mifImportHelper.AppendSectionTagToSecText(secText, "pr-end", PrefixEndFormat, null, null, SectionTag.Types.Empty);
                                break;

                            // Ends the cross-reference span that began at the XRef node.
                            case "XRefEnd":
                                elementIsWithinEmbeddedCondition = false;
                                break;

                            // Placeholder for a condition entity, matched to it through the Guid
                            // attribute written on it.
                            case "mmqReplacedConditionalContent":
                                if (((MifElement)child).Attributes.Find(x => x.Name == "Guid") != null)
                                {
                                    // Finding the right conditional entity object
                                    ConditionEntity enity = mifElementStore.ConditionEntities.Find(x => x.Guid.ToString() == ((MifElement)child).Attributes.Find(y => y.Name == "Guid").Value);
                                    this.mifImportHelper.AppendSectionTagToSecText(secText, "cent", null, "guid", enity.Guid.ToString(), SectionTag.Types.Empty);

                                    // The entity's content is imported only when hidden pages are
                                    // imported. The same save, flush and restore of font state is
                                    // used as for conditional text markers.
                                    if (config.ImportHiddenPages && enity != null && enity.AlreadyImported == false)
                                    {
                                        OpenedFontInfo fontTagInfo2 = secText.OpenedFontTagInfo.CopyMe();
                                        this.mifImportHelper.AddSecTextToParagraphBasedImportResult(mifElementStore, ref secText, ref embeddedContent, sectionOriginForContentOfConditional.Copy(), ref embeddedContentSectionOrigins, ref result, config);
                                        enity.AddMyContentToResult(this, mifElementStore, ref result, config, fontTagInfo2);
                                        enity.AlreadyImported = true;
                                        secText.OpenedFontTagInfo = fontTagInfo2.CopyMe();
                                    }
                                }
                                break;
                        }
                    }

                    // Flushes what is left of the paragraph, together with any first-use
                    // definitions gathered in embeddedContent.
                    mifImportHelper.AddSecTextToParagraphBasedImportResult(mifElementStore, ref secText, ref embeddedContent, sectionOriginForContentOfConditional.Copy(), ref embeddedContentSectionOrigins, ref result, config);

                    // First adding the result buffer secText sections from the Marker content to the result here, so this will not disturb the section numbering!
                    foreach (IndexMarkerContentWithItsRelatedSectionOrigin indexMarker in indexEntri)
                    {
                        TagNormalizer indexMarkerContent = indexMarker.IndexMarkerContent;
                        SectionOrigin indexMarkerSectionOrigin = indexMarker.IndexMarkerSectionOrigin;

                        // The label depends on whether the origin is an ordinary index marker or a
                        // main reference entry.
                        mifImportHelper.AddSecTextToParagraphBasedImportResult(mifElementStore, ref indexMarkerContent, ref embeddedContent, indexMarkerSectionOrigin.Copy(), ref embeddedContentSectionOrigins, ref result, config, indexMarkerSectionOrigin.Origin == TextSourceType.IndexMarker ? "Index entry" : "Index main ref entry", indexMarker.IndexEntryCollectionKey);
                    }

                    // Frames and tables are imported after the paragraph that anchors them, in the
                    // order their anchors appeared.
                    foreach (ATblOrAFrameId tblOrFrameId in tblOrFrameIds)
                    {
                        if (tblOrFrameId.IdType == ATblOrAFrame.AFrame)
                        {
                            // Only frames found by ID are imported; an id that matches no frame is
                            // skipped.
                            MifFrame elementsFrame = mifElementStore.FrameCollection.Find(x => x.ID == tblOrFrameId.Id);
                            if (elementsFrame != null)
                            {
                                AddPageAndFrameContentToResult(elementsFrame, mifElementStore, ref result, config);
                            }
                        }
                        if (tblOrFrameId.IdType == ATblOrAFrame.ATbl)
                        {
                            // Recursive call for the table's paragraphs, taken in document order.
                            // It starts with a fresh condition state and no origin or font handed
                            // over.
                            AddParaContentToResult(mifElementStore.ParaCollection.Where(x => x.SourceName == ParaSource.Tbl && x.SourceID == tblOrFrameId.Id).OrderBy(y => y.OrderInDocument), mifElementStore, ref result, config);
                        }
                    }

                    // Removes the Conditional and Unconditional pairs that ended up with no
                    // conditions, matched by the Guid attribute both received.
                    foreach (Guid cond in conditionalGuidsWithoutContent)
                    {
                        mifParaLine.Children.RemoveAll(x => (x.Name == "Conditional" || x.Name == "Unconditional") && ((MifElement)x).GetAttributeValue("Guid") == cond.ToString());
                    }

                    // Set only after the whole paragraph has been processed, including its
                    // anchored tables and frames.
                    mifPara.AlreadyImported = true;
                }
            }
        }

        /// <summary>
        /// Builds a FontFormat from an element's formatting attributes. A missing or empty
        /// attribute gives false; any other value goes to bool.Parse, which accepts only true or
        /// false, ignoring case, and throws FormatException on anything else.
        /// </summary>
        private FontFormat getElementFormat(MifElement element)
        {
            string bold = element.GetAttributeValue("Bold");
            string italic = element.GetAttributeValue("Italic");
            string underline = element.GetAttributeValue("underline");
            string notInterpretedUnderline = element.GetAttributeValue("notinterpretedunderline");
            string subscript = element.GetAttributeValue("subscript");
            string superscript = element.GetAttributeValue("superscript");

            return new FontFormat
            {
                Bold = (!string.IsNullOrEmpty(bold) && bool.Parse(bold)),
                Italic = (!string.IsNullOrEmpty(italic) && bool.Parse(italic)),
                Underline = (!string.IsNullOrEmpty(underline) && bool.Parse(underline)),
                NotInterpretedUnderline = (!string.IsNullOrEmpty(notInterpretedUnderline) && bool.Parse(notInterpretedUnderline)),
                Subscript = (!string.IsNullOrEmpty(subscript) && bool.Parse(subscript)),
                Superscript = (!string.IsNullOrEmpty(superscript) && bool.Parse(superscript))
            };
        }

        /// <summary>
        /// Imports frames whose ID is -1 and that are not yet imported, but only when the type of
        /// their parent page is enabled by the same flags that select pages.
        /// </summary>
        public void CreateSecTextFromUnreferencedFrames(MifElementStore mifElementStore, ref ParagraphBasedImportResult result, MIF2Config config)
        {
            //Frames that aren't referenced
            IEnumerable<MifFrame> unreferencedFrames =
                mifElementStore.FrameCollection.Where
                (
                    x => x.ID == -1 &&
                         x.AlreadyImported == false &&
                         (x.ParentPageType != MifPageType.BodyPage || config.ImportBodyPages) &&
                         (x.ParentPageType != MifPageType.HiddenPage || config.ImportHiddenPages) &&
                         ((x.ParentPageType != MifPageType.LeftMasterPage && x.ParentPageType != MifPageType.RightMasterPage && x.ParentPageType != MifPageType.OtherMasterPage) || config.ImportMasterPages) &&
                         (x.ParentPageType != MifPageType.ReferencePage || config.ImportReferencePages)
                 );

            foreach (MifFrame unreferencedFrame in unreferencedFrames)
            {
                AddPageAndFrameContentToResult(unreferencedFrame, mifElementStore, ref result, config);
                // Set after the frame's content is added, so the same frame is skipped by a later
                // call.
                unreferencedFrame.AlreadyImported = true;
            }
        }

        /// <summary>
        /// Handles an inline reference to a variable or cross-reference format. It always writes an
        /// inline tag with the name and Unique values. With the FirstUsage option, and only on the
        /// first reference to an element found in the collection, it also creates the definition
        /// section, sending it to definitionBuffer and its origin to sectionSourceBuffer.
        /// </summary>
        private void getTextFromElement<ElementType>(MifElement element, string nameElementAsString, string inlineTagName, List<ElementType> elementCollection, MifElementStore mifElementStore, VariableImportOptions importOption, ref TagNormalizer secText, ref ParagraphBasedImportResult definitionBuffer, MIF2Config config, List<SectionOrigin> sectionSourceBuffer) where ElementType : MifElement, IReferencedMifElement, IHaveGuid
        {
            //Preparing variables to create SectionTags
            string elName = element.GetChildsValueWhenExists(nameElementAsString, "val", "").First();
            // GetChildsValueWhenExists is called with an empty-string default, and the first
            // returned value is used.
            string elUniqueNum = element.GetChildsValueWhenExists("Unique", "val", "").First();

            string variableMMqSpecDisplay = null;
            // Only variables carry the mmqspecdisplay attribute: the Definition of the first
            // variable with that name. For cross-references it stays null.
            if (inlineTagName == "v")
            {
                // Adding the variable replace text specification.
                IEnumerable<MifVariableFormat> variablesWithReplaceTextSpec = mifElementStore.VariableCollection.Where(item => item.VariableName == elName);

                if (variablesWithReplaceTextSpec.Count() > 0)
                {
                    variableMMqSpecDisplay = variablesWithReplaceTextSpec.First().Definition;
                }
            }

            // Matching uses ElementId against the name child. If nothing matches, elementItem is
            // null and only the tag is written.
            ElementType elementItem = elementCollection.Find(x => x.ElementId == elName);

            // Reads the same six formatting attributes, with the same parsing rules, as
            // getElementFormat.
            FontFormat elementFormat = null;
            elementFormat = new FontFormat();
            string bold = element.GetAttributeValue("Bold");
            string italic = element.GetAttributeValue("Italic");
            string underline = element.GetAttributeValue("underline");
            string notInterpretedUnderline = element.GetAttributeValue("notinterpretedunderline");
            string subscript = element.GetAttributeValue("subscript");
            string superscript = element.GetAttributeValue("superscript");
            elementFormat.Bold = (!string.IsNullOrEmpty(bold) && bool.Parse(bold));
            elementFormat.Italic = (!string.IsNullOrEmpty(italic) && bool.Parse(italic));
            elementFormat.Underline = (!string.IsNullOrEmpty(underline) && bool.Parse(underline));
            elementFormat.NotInterpretedUnderline = (!string.IsNullOrEmpty(notInterpretedUnderline) && bool.Parse(notInterpretedUnderline));
            elementFormat.Subscript = (!string.IsNullOrEmpty(subscript) && bool.Parse(subscript));
            elementFormat.Superscript = (!string.IsNullOrEmpty(superscript) && bool.Parse(superscript));

            //Selecting the right method when we got all the necessary
            if (importOption != VariableImportOptions.FirstUsage || elementItem == null || elementItem.AlreadyImported)
            {
                mifImportHelper.AppendSectionTagToSecText(secText, inlineTagName, elementFormat, "name", elName, SectionTag.Types.Empty, "Unique", elUniqueNum, "mmqspecdisplay", variableMMqSpecDisplay);
            }
            else
            {
                mifImportHelper.AppendSectionTagToSecText(secText, inlineTagName, elementFormat, "name", elName, SectionTag.Types.Empty, "Unique", elUniqueNum, "mmqspecdisplay", variableMMqSpecDisplay);
                // Definition sections skip font normalization. Their origins go to the caller's
                // buffer instead of the store, so they travel with the paragraph's embedded
                // content.
                CreateSecTextsFromElements<ElementType>(mifElementStore, new List<ElementType> { elementItem }, ref definitionBuffer, config, false, true, sectionSourceBuffer);
                // Stops later references from creating the definition again.
                elementItem.AlreadyImported = true;
            }
        }

        /// <summary>
        /// Handles the start of a structured element. It writes an s-beg tag and, with the
        /// FirstUsage option, creates sections for the element definition's translatable parts the
        /// first time that definition is met.
        /// </summary>
        private void getTextFromElementBegin(MifElement element, MifElementStore mifElementStore, VariableImportOptions importOption, ref TagNormalizer secText, ref ParagraphBasedImportResult definitionBuffer, MIF2Config config, List<SectionOrigin> sectionSourceBuffer)
        {
            // The ETag value names the element, and it is matched against the EDTag of the
            // definitions.
            string elName = element.GetChildsValueWhenExists("ETag", "val", "").First();
            string elUniqueNum = element.GetChildsValueWhenExists("Unique", "val", "").First();

            MifElementDef mifElementDef = mifElementStore.ElementDefCollection.Find(x => x.EDTag == elName);

            FontFormat elementFormat = null;
            elementFormat = new FontFormat();
            string bold = element.GetAttributeValue("Bold");
            string italic = element.GetAttributeValue("Italic");
            string underline = element.GetAttributeValue("underline");
            string notInterpretedUnderline = element.GetAttributeValue("notinterpretedunderline");
            string subscript = element.GetAttributeValue("subscript");
            string superscript = element.GetAttributeValue("superscript");
            elementFormat.Bold = (!string.IsNullOrEmpty(bold) && bool.Parse(bold));
            elementFormat.Italic = (!string.IsNullOrEmpty(italic) && bool.Parse(italic));
            elementFormat.Underline = (!string.IsNullOrEmpty(underline) && bool.Parse(underline));
            elementFormat.NotInterpretedUnderline = (!string.IsNullOrEmpty(notInterpretedUnderline) && bool.Parse(notInterpretedUnderline));
            elementFormat.Subscript = (!string.IsNullOrEmpty(subscript) && bool.Parse(subscript));
            elementFormat.Superscript = (!string.IsNullOrEmpty(superscript) && bool.Parse(superscript));

            // With any option other than FirstUsage, with no matching definition, or with one
            // already imported, only the tag is written.
            if (importOption != VariableImportOptions.FirstUsage || mifElementDef == null || mifElementDef.AlreadyImported)
            {
                mifImportHelper.AppendSectionTagToSecText(secText, "s-beg", elementFormat, "id", elUniqueNum, SectionTag.Types.Empty, "name", elName);
            }
            else
            {
                mifImportHelper.AppendSectionTagToSecText(secText, "s-beg", elementFormat, "id", elUniqueNum, SectionTag.Types.Empty, "name", elName);
                // Unlike variables, the content of element definitions is font-normalized (false
                // argument).
                CreateSecTextsFromElements<MifElementDefContent>(mifElementStore, mifElementDef.TranslatableContentList, ref definitionBuffer, config, false, false, sectionSourceBuffer);
                mifElementDef.AlreadyImported = true;
                // Every part is marked imported, including those that tagNormalizeItem returned
                // null for.
                foreach (MifElementDefContent elementDefContent in mifElementDef.TranslatableContentList)
                {
                    elementDefContent.AlreadyImported = true;
                }
            }
        }

        /// <summary>
        /// Creates a paragraph format's definition section the first time a paragraph using it is
        /// imported. This happens for any import option other than Never, and only for formats that
        /// have a PgfNumFormat child.
        /// </summary>
        private void getTextFromPgf(MifElement element, MifElementStore mifElementStore, VariableImportOptions importOption, ref ParagraphBasedImportResult result, MIF2Config config)
        {
            if (importOption == VariableImportOptions.Never)
            {
                return;
            }

            // A paragraph without a PgfTag child gets no format section.
            MifElement pgfTagNode = (MifElement)element.Children.Find(x => x.Name == "PgfTag");
            bool elementHasPgfTag = pgfTagNode != null;
            if (elementHasPgfTag)
            {
                string pgfTagName = pgfTagNode.GetAttributeValue("val");

                MifPgf mifPgf = mifElementStore.PgfCollection.Find(x => x.PgfTag == pgfTagName);
                bool pgfTagInColl = mifPgf != null;
                // Formats with no numbering format are never emitted from here.
                bool pgfHasPgfNumFormatNode = mifPgf != null && mifPgf.Children.Find(x => x.Name == "PgfNumFormat") != null;
                if (pgfTagInColl && pgfHasPgfNumFormatNode)
                {
                    if (mifPgf.AlreadyImported == false)
                    {
                        CreateSecTextsFromElements<MifPgf>(mifElementStore, new List<MifPgf> { mifPgf }, ref result, config);
                    }
                    // Set even when the format was already imported, so it stays marked.
                    mifPgf.AlreadyImported = true;
                }
            }
        }

        /// <summary>
        /// Creates one definition section for each element that has real content. Section numbers
        /// continue from the result's current section count. Each origin goes to the store, or to
        /// sectionOriginBuffer when the caller wants to hand the origins over itself.
        /// </summary>
        public void CreateSecTextsFromElements<ElementType>(MifElementStore mifElementStore, List<ElementType> elementCollection, ref ParagraphBasedImportResult result, MIF2Config config, bool onlyUsedElements = false, bool dismissFontNormalization = false, List<SectionOrigin> sectionOriginBuffer = null) where ElementType : MifElement, IReferencedMifElement, IHaveGuid
        {
            // When every element is processed, processedItems refers to the caller's own list
            // rather than a copy.
            List<ElementType> processedItems = new List<ElementType>();

            if (onlyUsedElements)
            {
                // onlyUsedElements keeps only the elements flagged UsedInFile.
                processedItems = elementCollection.FindAll(x => x.UsedInFile);
            }
            else
            {
                processedItems = elementCollection;
            }

            foreach (ElementType mifElement in processedItems)
            {
                // Returns null for items already imported or with an empty definition, and marks
                // every other item imported.
                TagNormalizer normalizedItem = tagNormalizeItem(mifElement, mifElementStore.FontCollection, config, dismissFontNormalization);

                //if the normalized item is empty we just ignore it
                if (normalizedItem == null || normalizedItem.IsNotEntirelyWhiteSpace == false || normalizedItem.IsNotEntirelyInlineTag == false)
                {
                    continue;
                }

                // Section numbers start at 1. For example, with 5 sections already in the result,
                // this one becomes section 6.
                SectionOrigin sectionLocation = new SectionOrigin { SectionNumber = result.Sections.Count + 1, Origin = mifElement.TextSourceType, OriginGuid = mifElement.Guid };

                TranslatableSection translatableSection = new TranslatableSection(normalizedItem.GetSectionText(sectionLocation), null);

                // Definition sections are created with no segmentation and no split or join
                // allowed.
                SectionMeta meta = translatableSection.CreateNewMeta(false, normalizedItem.Length, 0, SectionSegmentationMode.NoSegmentation, SectionSplitJoinMode.NothingAllowed);
                // The comment names the kind of element and its id, and adds extra info in
                // parentheses when there is any.
                string msgContentToComment = "Definition of " + mifElement.DisplayedName + ": \"" + mifElement.ElementId + "\".";
                if (string.IsNullOrWhiteSpace(mifElement.AdditionalDisplayableInfo) == false)
                {
                    msgContentToComment += " (" + mifElement.AdditionalDisplayableInfo + ")";
                }
                meta.AddComment(new Comment(msgContentToComment, RentaZoResourceManager.Instance.GetString("DocConverters.MIF2 Converter"), new Bridarix.Utils.TimeStamp(DateTime.Now.ToUniversalTime()), (byte)CommentCategory.Information, CommentOrigin.User, CommentAppliesTo.Row));

                // The section's own number is also recorded as its part label.
                meta.PartLabels.Add(sectionLocation.SectionNumber);
                result.Sections.Add(translatableSection);
                if (sectionOriginBuffer == null)
                {
                    mifElementStore.AddSectionOrigin(sectionLocation);
                }
                else
                {
                    sectionOriginBuffer.Add(sectionLocation);
                }
            }
        }

        /// <summary>
        /// only accepts objects, that are sourced in MifElementStore; like MifElementDefTranslatableText or MifGraphics
        /// </summary>
        private TagNormalizer tagNormalizeItem<ItemType>(ItemType item, Dictionary<int, MifFont> fontCollection, MIF2Config config, bool dismissFontNormalization) where ItemType : ICanContainBuildingAndFontBlocks
        {
            // Returns null, and leaves the item unchanged, when it was already imported or has no
            // definition. Otherwise it marks the item imported before parsing, so a later call for
            // the same item returns null.
            if (item.AlreadyImported == true || string.IsNullOrEmpty(item.Definition))
            {
                return null;
            }
            item.AlreadyImported = true;
            // dismissFontNormalization is passed straight to the new buffer.
            TagNormalizer secTextForLeafParagraph = new TagNormalizer(mifImportHelper, fontCollection, config, dismissFontNormalization);
            string valAttribValue = item.Definition;
            // The item's default format is used for plain text runs. BuildingBlockRecognizer can
            // change it when font tags appear.
            FontFormat fontFormat = item.DefaultFormat(fontCollection);
            BuildingBlockRecognizerModeEnum buildingBlockRecognizerMode = BuildingBlockRecognizerModeEnum.Normal;

            // The mode is picked by the exact type argument. All other item types, for example
            // IndexEntry, use Normal mode.
            if (typeof(ItemType) == typeof(MifPgf))
            {
                buildingBlockRecognizerMode = BuildingBlockRecognizerModeEnum.PgfContent;
            }
            else if (typeof(ItemType) == typeof(MifElementDefContent))
            {
                buildingBlockRecognizerMode = BuildingBlockRecognizerModeEnum.ElementDefContent;
            }

            BuildingBlockRecognizer(ref secTextForLeafParagraph, valAttribValue, fontCollection, fontFormat, buildingBlockRecognizerMode);
            return secTextForLeafParagraph;
        }

        /// <summary>
        /// Splits a definition string into plain text and tags written into secText. A leading "X:"
        /// prefix in paragraph format content becomes an sl tag. Each match of the form
        /// &lt;$Name\&gt; becomes a bb tag. Each other &lt;Name\&gt; match becomes, depending on
        /// the mode, a font switch, a num tag, an ebb tag or literal text.
        /// </summary>
        public void BuildingBlockRecognizer(ref TagNormalizer secText, string valAttribValue, Dictionary<int, MifFont> fontCatalog, FontFormat fontFormat, BuildingBlockRecognizerModeEnum recognizerMode = BuildingBlockRecognizerModeEnum.Normal)
        {
            // Font tag names are gathered so that Normal mode can tell a font switch from other
            // angle-bracket content.
            List<string> tag = new List<string>();
            foreach (MifFont fontNode in fontCatalog.Values)
            {
                tag.Add(fontNode.FTag);
            }

            //Tag recognizing in Pgf content: e.g. A:<Help Zone><Text A>
            if (recognizerMode == BuildingBlockRecognizerModeEnum.PgfContent && valAttribValue.Length >= 2)
            {
                // Only the first two characters are tested, so the prefix must be exactly one
                // character followed by a colon.
                string pgfFTagPattern = @"^[A-z]:";
                MatchCollection pgfFTagRecognizer = Regex.Matches(valAttribValue.Substring(0, 2), pgfFTagPattern);
                if (pgfFTagRecognizer.Count > 0)
                {
                    // The prefix is removed before the building blocks are matched, so their match
                    // positions refer to the shortened string.
                    valAttribValue = valAttribValue.Substring(2);
                    // Appended without an explicit tag type, unlike the other tags written here.
                    mifImportHelper.AppendSectionTagToSecText(secText, "sl", null, "val", pgfFTagRecognizer[0].Value);
                }
            }

            //Building block pattern: <Word> or <$Word>
            MatchCollection buildingBlockMatches = Regex.Matches(valAttribValue, @"<[^\$\<\>]+\\>");
            MatchCollection backupBuildingBlockMatches = Regex.Matches(valAttribValue, @"< *\$[^\$\<\>]+\\>");

            //Mixing the 2 matchCollections
            List<Match> mixedMatchCollection = new List<Match>();
            // When both patterns match, their results are merged into one list in order of
            // position, so the text between tags is cut in order. For example, primary matches at
            // 0 and 20 and a '$' match at 10 give the order 0, 10, 20.
            if (buildingBlockMatches.Count > 0 && backupBuildingBlockMatches.Count > 0)
            {
                int matchIterator = 0;
                int backupMatchIterator = 0;
                while (matchIterator + backupMatchIterator < buildingBlockMatches.Count + backupBuildingBlockMatches.Count)
                {
                    // A primary match is taken when the '$' matches are used up, or when it comes
                    // first. Once the primary matches run out, the rest of the '$' matches are
                    // taken.
                    if (backupMatchIterator > backupBuildingBlockMatches.Count - 1 || (matchIterator < buildingBlockMatches.Count && buildingBlockMatches[matchIterator].Index < backupBuildingBlockMatches[backupMatchIterator].Index))
                    {
                        mixedMatchCollection.Add(buildingBlockMatches[matchIterator]);
                        matchIterator++;
                    }
                    else
                    {
                        mixedMatchCollection.Add(backupBuildingBlockMatches[backupMatchIterator]);
                        backupMatchIterator++;
                    }
                }
            }
            else if (buildingBlockMatches.Count > 0)
            {
                foreach (Match buildingBlock in buildingBlockMatches)
                {
                    mixedMatchCollection.Add(buildingBlock);
                }
            }
            else
            {
                foreach (Match backupBuildingBlock in backupBuildingBlockMatches)
                {
                    mixedMatchCollection.Add(backupBuildingBlock);
                }
            }

            //Processing the content, font descovery, fontfitting, build block recognition
            int lastProcessedIndex = 0;
            // Tracks at most one open font at a time, with -1 meaning none.
            OpenedFontInfo openFontInfo = new OpenedFontInfo { FontIsOpened = false, IdOfOpenedFont = -1 };

            foreach (Match group in mixedMatchCollection)
            {
                // Adds the text between the previous match and this one, with the current format.
                // For the first match this is the text before it.
                this.mifImportHelper.AddStringToSectionText(valAttribValue.Substring(lastProcessedIndex, group.Index - lastProcessedIndex), ref secText, fontFormat);
                // Only the second character is checked. A match with spaces between '<' and '$'
                // goes to the other branch.
                if (group.Value[1] == '$')
                {
                    // Drops "<$" and "\>". For example, "<$Page\>" (8 characters) gives
                    // Substring(2, 4) = "Page".
                    string bbName = group.Value.Substring(2, group.Value.Length - 4);
                    this.mifImportHelper.AppendSectionTagToSecText(secText, "bb", null, "name", bbName, SectionTag.Types.Empty);
                }
                else
                {
                    // Drops '<' and "\>". For example, "<Emphasis\>" (11 characters) gives
                    // Substring(1, 8) = "Emphasis".
                    string tagContent = group.Value.Substring(1, group.Value.Length - 3);
                    // Only Normal mode treats a font tag name as a font switch. The other modes
                    // turn the same text into num or ebb tags.
                    if (recognizerMode == BuildingBlockRecognizerModeEnum.Normal && tag.Contains(tagContent))
                    {
                        // new section begin, previous font section must be closed - usually this is the function of the paraPort.LastPgfAttrib FontChanger property.
                        if (openFontInfo.FontIsOpened)
                        {
                            // A font switch closes the font opened earlier, so font tags never
                            // nest.
                            this.mifImportHelper.AppendSectionTagToSecText(secText, "font", null, "id", openFontInfo.IdOfOpenedFont.ToString(), SectionTag.Types.Close);
                            openFontInfo.FontIsOpened = false;
                            openFontInfo.IdOfOpenedFont = -1;
                        }

                        MifFont result = fontCatalog.Values.FirstOrDefault(x => x.FTag == tagContent);
                        if (result != null)
                        {
                            openFontInfo.FontIsOpened = true;
                            openFontInfo.IdOfOpenedFont = result.FontId;
                            // The matched font's UpdateFormat receives fontFormat, which is then
                            // used for the text that follows.
                            result.UpdateFormat(fontFormat);
                            this.mifImportHelper.AppendSectionTagToSecText(secText, "font", null, "id", openFontInfo.IdOfOpenedFont.ToString(), SectionTag.Types.Open);
                        }
                    }
                    else if (recognizerMode == BuildingBlockRecognizerModeEnum.PgfContent)
                    {
                        this.mifImportHelper.AppendSectionTagToSecText(secText, "num", null, "val", group.Value.Substring(1, group.Value.Length - 3), SectionTag.Types.Empty);
                    }
                    else if (recognizerMode == BuildingBlockRecognizerModeEnum.ElementDefContent)
                    {
                        this.mifImportHelper.AppendSectionTagToSecText(secText, "ebb", null, "val", group.Value.Substring(1, group.Value.Length - 3), SectionTag.Types.Empty);
                    }
                    else
                    {
                        // In Normal mode, angle-bracket text that is not a font name is kept as
                        // literal text, with the "\>" escape turned back into '>'.
                        this.mifImportHelper.AddStringToSectionText(group.Value.Replace("\\>", ">"), ref secText, fontFormat);
                    }
                }
                // The next run of text starts right after this match.
                lastProcessedIndex = group.Index + group.Length;
            }

            // Adds any text after the last match. When there was no match at all, this is the
            // whole string.
            if (lastProcessedIndex < valAttribValue.Length)
            {
                this.mifImportHelper.AddStringToSectionText(valAttribValue.Substring(lastProcessedIndex, valAttribValue.Length - lastProcessedIndex), ref secText, fontFormat);
            }

            // this closes the last font still open. MIF always use opening tags.
            if (openFontInfo.FontIsOpened)
            {
                // Closes the last font so the buffer ends with balanced font tags.
                this.mifImportHelper.AppendSectionTagToSecText(secText, "font", null, "id", openFontInfo.IdOfOpenedFont.ToString(), SectionTag.Types.Close);
            }
        }

        /// <summary>
        /// Tells a deferred table reference from a frame reference in AddParaContentToResult.
        /// </summary>
        private enum ATblOrAFrame
        {
            ATbl,
            AFrame
        }
        /// <summary>
        /// A table or frame id noted while a paragraph is read, and imported after that paragraph's
        /// text is flushed.
        /// </summary>
        private struct ATblOrAFrameId
        {
            public int Id;
            public ATblOrAFrame IdType;
        }
    }
}
