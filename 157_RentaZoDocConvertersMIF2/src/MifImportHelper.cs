/*
 * Helpers for importing a parsed MIF document into translatable sections. MergeParaLines and
 * CollectHiddenConditionalTexts rewrite the MIF node tree in place. The first folds each
 * paragraph's ParaLine elements into one. The second moves content found between conditional-text
 * markers into ConditionEntity records in the element store and leaves a placeholder element
 * behind. The String, Char and tag methods turn MIF String and Char elements into characters and
 * inline tags on a TagNormalizer, with tabs and hard returns becoming tags.
 * AddSecTextToParagraphBasedImportResult then turns the collected text into numbered sections,
 * registers a SectionOrigin for each one in the store, and resets the caller's normalizer and
 * temporary results for the next section.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Linq;
using RentaZo.DocConverterFramework.Sdk;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.CoreStructures;

namespace RentaZo.DocConverters.MIF2
{
    /// <summary>
    /// Holds no fields, so each method works only on its arguments; the instance is also handed to
    /// every new TagNormalizer that AddSecTextToParagraphBasedImportResult creates.
    /// </summary>
    public class MifImportHelper
    {
        /// <summary>
        /// For each paragraph, keeps the first ParaLine child and appends the children of every
        /// later ParaLine to it in order. It then removes all ParaLines and every "end of ParaLine"
        /// comment from the paragraph. The merged ParaLine is added back at the end of the
        /// paragraph's children, followed by one new "end of ParaLine" comment. So lines L1 and L2
        /// end up as [other children..., L1 holding L2's children, comment]. The list is changed in
        /// place and the ref is never reassigned.
        /// </summary>
        public void MergeParaLines(ref List<MifPara> paraCollection)
        {
            // Declared outside the paragraph loop, so the value carries from one paragraph to the
            // next until another TextRectID is parsed; a val that does not parse sets it to 0, as
            // int.TryParse does.
            int textRectId = -1;
            foreach (MifPara para in paraCollection)
            {
                // The first ParaLine is the one kept; later ones are folded into it.
                MifElement paraLineReferring = (MifElement)para.Children.Find(child => child.Name == "ParaLine");
                // FindAll returns a new list, so removing from para.Children inside this loop does
                // not disturb the enumeration.
                foreach (MifElement element in para.Children.FindAll(child => child.Name == "ParaLine"))
                {
                    if (element != paraLineReferring)
                    {
                        foreach (IMifNode child in element.Children)
                        {
                            paraLineReferring.Children.Add(child);
                        }
                    }
                    // The kept line is removed as well and re-added at the end below, which moves
                    // it after any sibling that used to follow it.
                    para.Children.Remove(element);
                }
                // If several TextRectID elements end up in the merged line, the last one parsed
                // wins.
                foreach (IMifNode currentChild in paraLineReferring.Children)
                {
                    switch (currentChild.Name)
                    {
                        case "TextRectID":
                            int.TryParse(((MifElement)currentChild).GetAttributeValue("val"), out textRectId);
                            break;
                    }
                }
                foreach (MifComment comment in para.Children.FindAll(child => child.Name == "RentaZoMifComment"))
                {
                    if (comment.Value == "end of ParaLine")
                    {
                        para.Children.Remove(comment);
                    }
                }
                para.Children.Add(paraLineReferring);
                para.Children.Add(new MifComment("end of ParaLine"));
                para.TextRectID = textRectId;
            }
        }

        /// <summary>
        /// Writes an element with no content, so it is closed as an empty element. The attribute is
        /// written only when both its name and value are non-empty; otherwise the element is
        /// written bare.
        /// </summary>
        public void WriteElementWithAttribute(XmlTextWriter writer, string elementName, string attribName, string attribValue)
        {
            writer.WriteStartElement(elementName);
            if (!string.IsNullOrEmpty(attribName) && !string.IsNullOrEmpty(attribValue))
            {
                writer.WriteStartAttribute(attribName);
                writer.WriteValue(attribValue);
                writer.WriteEndAttribute();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Adds the val text of a MIF String element to the normalizer, with bold, italic,
        /// underline, subscript and superscript flags taken from the element's attributes. Nothing
        /// is added inside a cross-reference or when val is null or empty.
        /// </summary>
        public void AddMifStringElementToSecText(MifElement stringElement, ref TagNormalizer secText, bool insideXRef)
        {
            string stringVal = stringElement.GetAttributeValue("val");
            if (!insideXRef && !string.IsNullOrEmpty(stringVal))
            {
                // The escaped sequence \> becomes a plain > before the text is added.
                string convertedVal = stringVal.Replace(@"\>", ">");

                FontFormat fontFormat = new FontFormat();

                string Bold = stringElement.GetAttributeValue("Bold");
                string Italic = stringElement.GetAttributeValue("Italic");
                string Underline = stringElement.GetAttributeValue("underline");
                string Subscript = stringElement.GetAttributeValue("subscript");
                string Superscript = stringElement.GetAttributeValue("superscript");

                // An absent attribute means false. A present value must be one that bool.Parse
                // accepts ("True" or "False", in any case), or an exception is thrown.
                fontFormat.Bold = !string.IsNullOrEmpty(Bold) && bool.Parse(Bold);
                fontFormat.Italic = !string.IsNullOrEmpty(Italic) && bool.Parse(Italic);
                fontFormat.Underline = !string.IsNullOrEmpty(Underline) && bool.Parse(Underline);
                fontFormat.Subscript = !string.IsNullOrEmpty(Subscript) && bool.Parse(Subscript);
                fontFormat.Superscript = !string.IsNullOrEmpty(Superscript) && bool.Parse(Superscript);

                // Tabs and carriage returns in the text become tags in AddStringToSectionText.
                AddStringToSectionText(convertedVal, ref secText, fontFormat);
            }
        }

        /// <summary>
        /// Turns the text collected in ftnSecText for sourceGuid into one or more numbered
        /// TranslatableSections in result, then appends the sections held in tempResult. Finally it
        /// replaces ftnSecText, tempResult and tempSectionSources with fresh instances, so the
        /// caller starts the next section empty. Each section number is result.Sections.Count + 1
        /// at the moment the section is built. The same number is stored as the meta part label and
        /// on the SectionOrigin registered in mifElementStore.
        /// </summary>
        public void AddSecTextToParagraphBasedImportResult(MifElementStore mifElementStore, ref TagNormalizer ftnSecText, ref ParagraphBasedImportResult tempResult,
            SectionOrigin sourceGuid, ref List<SectionOrigin> tempSectionSources, ref ParagraphBasedImportResult result, MIF2Config config, string commentText = null, string indexEntryCollectionKey = null)
        {
            // Splitting happens only when the config says hard returns break segments and the
            // comment is not one of the marker comments.
            bool segmentationByHardReturn = config.HardReturnBreaksSegment;
            SectionText secText = ftnSecText.GetSectionText(sourceGuid);

            //if the comment text comes from a marker, we don't need the segmentation by hard return because the commenttext should be one segment/section
            bool cmtCmesFrmMrkrVal = commentTextComesFromMarker(commentText);

            // if segmentationByHardReturn true -> create several TranslatableSections with one comment
            if (segmentationByHardReturn && !cmtCmesFrmMrkrVal)
            {
                // First pass: cut the text into pieces, each ending with the hr tag that closed
                // it; the text after the last hr forms the final piece. For example, "A", hr, "B"
                // gives ["A", hr] and ["B"].
                List<SectionText> secTextlist = new List<SectionText>();
                SectionText currentSecText = new SectionText();
                foreach (SectionChar sChar in secText.Chars)
                {
                    if (sChar.ITag != null && sChar.ITag.Name == "hr")
                    {
                        // In some cases, tag is the first char for some reason -> solve that to avoid error
                        if (currentSecText.Chars.Count == 0)
                        {
                            // An hr with no text before it and no earlier piece is left out.
                            if (secTextlist.Count == 0)
                            {
                                continue;
                            }
                            secTextlist[secTextlist.Count - 1].Chars.Add(sChar); // Add tag at the end of the last sectiontext item
                            continue;
                        }
                        SectionText newSecText = new SectionText();
                        foreach (var sChr in currentSecText.Chars)
                        {
                            newSecText.Chars.Add(sChr);
                        }
                        newSecText.Chars.Add(sChar);
                        secTextlist.Add(newSecText);
                        currentSecText = new SectionText();
                    }
                    else
                    {
                        currentSecText.Chars.Add(sChar);
                    }
                }
                // Added even when empty; the second pass decides whether it becomes a section.
                secTextlist.Add(currentSecText);
                //add to translatable section list
                List<SectionChar> carriedTags = new List<SectionChar>();
                SectionOrigin lastAddedOrigin = null;
                List<SectionChar> lastAddedTags = null;
                // Second pass: each piece gets its own copy of the origin. The tags of a piece
                // that turns out empty are carried into the next piece's before-tags.
                for (int i = 0; i < secTextlist.Count; ++i)
                {
                    SectionText tempSecText = secTextlist[i];
                    SectionOrigin newSectionOrigin = sourceGuid.Copy();
                    newSectionOrigin.SectionNumber = result.Sections.Count + 1;
                    List<SectionChar> beforeTags = new List<SectionChar>(carriedTags);
                    // Only the first piece gets all of the source's leading inline tags. Later
                    // pieces get just its font tags, so formatting reopens after each split.
                    if (i == 0) //first part of segmentation
                    {
                        beforeTags.AddRange(sourceGuid.GetInlineTagsBeforeSection());
                    }
                    else
                    {
                        beforeTags.AddRange(sourceGuid.GetFontInlineTagsBeforeSection());
                    }
                    newSectionOrigin.SetInLineTagsBeforeSection(beforeTags);

                    List<SectionChar> tags = new List<SectionChar>();
                    // Trailing hr tags leave the section text and become after-tags. They are
                    // taken from the end, so several of them are listed last-first.
                    while (sectionNotEmpty(tempSecText) && tempSecText.Chars[tempSecText.Chars.Count - 1].ITag != null && tempSecText.Chars[tempSecText.Chars.Count - 1].ITag.Name == "hr")
                    {
                        tags.Add(tempSecText.Chars[tempSecText.Chars.Count - 1]);
                        tempSecText.Chars.RemoveAt(tempSecText.Chars.Count - 1);
                    }

                    // Likewise, only the last piece gets all trailing inline tags; earlier pieces
                    // close just the font tags.
                    if (i == secTextlist.Count - 1) //last part of segmentation
                    {
                        tags.AddRange(sourceGuid.GetInlineTagsAfterSection());
                    }
                    else
                    {
                        tags.AddRange(sourceGuid.GetFontInlineTagsAfterSection());
                    }
                    newSectionOrigin.SetInlineTagsAfterSection(tags);

                    // A piece counts as empty when, after its hr tags are removed, it holds only
                    // whitespace and no tags; such a piece creates no section and registers no
                    // origin.
                    if (sectionNotEmpty(tempSecText))
                    {
                        TranslatableSection result_translatableSection = new TranslatableSection(tempSecText, null, SectionSegmentationMode.SegmentSource);
                        SectionMeta meta = result_translatableSection.CreateNewMeta(false, tempSecText.Length);
                        if (!string.IsNullOrEmpty(commentText))
                        {
                            // The author is the converter name from the resource manager, and the
                            // time is the current time in UTC.
                            meta.AddComment(new Comment(commentText, RentaZoResourceManager.Instance.GetString("DocConverters.MIF2 Converter"), new TimeStamp(DateTime.Now.ToUniversalTime()), 0, CommentOrigin.SourceFile));
                        }
                        meta.PartLabels.Add(newSectionOrigin.SectionNumber);
                        result.Sections.Add(result_translatableSection);

                        mifElementStore.AddSectionOrigin(newSectionOrigin);
                        // Tags carried from earlier empty pieces have now been placed, so the
                        // carry starts over.
                        carriedTags.Clear();
                        lastAddedOrigin = newSectionOrigin;
                        lastAddedTags = tags;
                    }
                    else
                    {
                        // The tags of a piece without a section move to the next section, or to
                        // the last added one when no section follows.
                        carriedTags = beforeTags;
                        carriedTags.AddRange(tags);
                    }
                }
                // Tags still carried after the last piece go to the end of the last section
                // created. If no section was created, they are not stored anywhere.
                if (lastAddedOrigin != null && carriedTags.Count > 0)
                {
                    lastAddedTags.AddRange(carriedTags);
                    lastAddedOrigin.SetInlineTagsAfterSection(lastAddedTags);
                }
            }
            else
            {
                //no segmentation by hard return needed -> commentText is one part of segmentation or hard return is not relevant because commentText comes form a marker
                if (sectionNotEmpty(secText))
                {
                    // Unsplit case: a single section copies all of the source's before and after
                    // inline tags.
                    SectionOrigin newSectionOrigin = sourceGuid.Copy();
                    newSectionOrigin.SectionNumber = result.Sections.Count + 1;
                    newSectionOrigin.SetInLineTagsBeforeSection(sourceGuid.GetInlineTagsBeforeSection());
                    newSectionOrigin.SetInlineTagsAfterSection(sourceGuid.GetInlineTagsAfterSection());
                    TranslatableSection result_translatableSection = new TranslatableSection(secText, null, SectionSegmentationMode.SegmentSource);
                    SectionMeta meta = result_translatableSection.CreateNewMeta(false, secText.Length);
                    if (!string.IsNullOrEmpty(commentText))
                    {
                        meta.AddComment(new Comment(commentText, RentaZoResourceManager.Instance.GetString("DocConverters.MIF2 Converter"), new TimeStamp(DateTime.Now.ToUniversalTime()), 0, CommentOrigin.SourceFile));
                    }
                    meta.PartLabels.Add(newSectionOrigin.SectionNumber);
                    result.Sections.Add(result_translatableSection);
                    mifElementStore.AddSectionOrigin(newSectionOrigin);

                    // When the store holds the index entry named by the key, that entry is linked
                    // to the section just created.
                    if (!string.IsNullOrEmpty(indexEntryCollectionKey))
                    {
                        if (mifElementStore.IndexEntryCollection.ContainsKey(indexEntryCollectionKey))
                        {
                            mifElementStore.IndexEntryCollection[indexEntryCollectionKey].SectionNumber = newSectionOrigin.SectionNumber;
                        }
                    }
                }
            }

            //add temp result to result
            for (int i = 0; i < tempResult.Sections.Count; ++i)
            {
                // Sections collected separately in tempResult follow the main text and are
                // numbered after it; tempSectionSources[i] must hold the origin of
                // tempResult.Sections[i]. Inner boundaries get only font tags, while the first
                // section keeps its copied before-tags and the last keeps its copied after-tags.
                TranslatableSection tempTSection = tempResult.Sections[i];
                SectionOrigin newSectionOrigin = tempSectionSources[i].Copy();
                newSectionOrigin.SectionNumber = result.Sections.Count + 1;
                if (i != 0)
                {
                    newSectionOrigin.SetInLineTagsBeforeSection(tempSectionSources[i].GetFontInlineTagsBeforeSection());
                }
                if (i != tempResult.Sections.Count - 1)
                {
                    newSectionOrigin.SetInlineTagsAfterSection(tempSectionSources[i].GetFontInlineTagsAfterSection());
                }
                TranslatableSection result_translatableSection = new TranslatableSection(tempTSection.Source, null, SectionSegmentationMode.SegmentSource);
                SectionMeta meta = result_translatableSection.CreateNewMeta(false, tempTSection.Source.Length);
                // Only the first meta's comments are copied; deleted comments stay marked as
                // deleted.
                foreach (CommentEntry cmt in tempTSection.MetaList[0].AllComments)
                {
                    Comment tmpComment = new Comment(cmt.Text, cmt.CreatorUser, cmt.CreationTime, cmt.Category, cmt.Origin);
                    if (cmt.IsDeleted)
                    {
                        tmpComment = tmpComment.AsDeleted();
                    }
                    meta.AddComment(tmpComment);
                }
                meta.PartLabels.Add(newSectionOrigin.SectionNumber);
                result.Sections.Add(result_translatableSection);
                mifElementStore.AddSectionOrigin(newSectionOrigin);     
            }

            // TagNormalizer for the sectiontext of the next section
            ftnSecText = new TagNormalizer(this, mifElementStore.FontCollection, config); //normalizer for text frame elements

            // ParagraphBasedImportResult for the next section
            tempResult = new ParagraphBasedImportResult()
            {
                Sections = new List<TranslatableSection>()
            };
            tempSectionSources = new List<SectionOrigin>();

            // InlineTags for the next section
            foreach (SectionChar inlineTag in sourceGuid.GetInlineTagsBeforeSection()) {
                // Every font tag the source opened before its text is reopened in the new
                // normalizer, so the next section starts in the same font. A tag is skipped when
                // its id does not parse or names no font in FontCollection.
                if (inlineTag.ITag.Name == "font")
                {
                    int fontId;
                    MifFont mifFont;
                    if (int.TryParse(inlineTag.ITag.Attributes.Find(x => x.Name == "id").Value, out fontId) && mifElementStore.FontCollection.TryGetValue(fontId, out mifFont)) {
                        ftnSecText.AppendFontTag(mifFont, fontId);
                    }
                }
            }
        }

        /// <summary>
        /// True only for the four exact comment texts used for header/footer and index markers;
        /// their text stays one section even when hard returns would split it.
        /// </summary>
        private bool commentTextComesFromMarker(string commentText)
        {
            if (commentText == "Header/Footer $1 marker" 
                || commentText == "Header/Footer $2 marker"
                || commentText == "Index entry"
                || commentText == "Index main ref entry")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true at the first char that is a tag or a non-whitespace character. A section of
        /// only whitespace, of chars with no value and no tag, or with no chars at all counts as
        /// empty.
        /// </summary>
        private bool sectionNotEmpty(SectionText secText)
        {
            foreach (SectionChar sChar in secText.Chars)
            {
                var tag = sChar.ITag;
                if (!sChar.Char.HasValue || char.IsWhiteSpace(sChar.Char.Value))
                {
                    if (tag == null)
                        continue;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds a tag named sectionTagName with up to three attributes, each added only when both
        /// its name and value are non-empty, and appends it to the normalizer. With a format the
        /// tag carries its bold, italic, underline, superscript and subscript flags; without one,
        /// AppendITag adds it plain.
        /// </summary>
        public void AppendSectionTagToSecText(TagNormalizer st, string sectionTagName, FontFormat format, string attributeName = null, string sectionTagValue = null, SectionTag.Types tagType = SectionTag.Types.Empty, string attributeName2 = null, string sectionTagValue2 = null, string attributeName3 = null, string sectionTagValue3 = null)
        {
            SectionTag stag = new SectionTag(tagType, sectionTagName);
            if (!string.IsNullOrEmpty(attributeName) && !string.IsNullOrEmpty(sectionTagValue))
            {
                stag.Attributes.Add(new SectionAttribute(attributeName, sectionTagValue));
            }
            if (!string.IsNullOrEmpty(attributeName2) && !string.IsNullOrEmpty(sectionTagValue2))
            {
                stag.Attributes.Add(new SectionAttribute(attributeName2, sectionTagValue2));
            }
            if (!string.IsNullOrEmpty(attributeName3) && !string.IsNullOrEmpty(sectionTagValue3))
            {
                stag.Attributes.Add(new SectionAttribute(attributeName3, sectionTagValue3));
            }
            if (format != null)
            {
                st.AddSectionChar(SectionChar.CreateITag(stag, format.Bold,
                    format.Italic, format.Underline, format.Superscript, format.Subscript));
            }
            else
            {
                st.AppendITag(stag);
            }
        }

        /// <summary>
        /// Same as the TagNormalizer overload, but appends straight to a SectionText's chars and
        /// takes at most two attributes.
        /// </summary>
        public void AppendSectionTagToSecText(SectionText st, string sectionTagName, FontFormat format, string attributeName = null, string sectionTagValue = null, SectionTag.Types tagType = SectionTag.Types.Empty, string attributeName2 = null, string sectionTagValue2 = null)
        {
            SectionTag stag = new SectionTag(tagType, sectionTagName);
            if (!string.IsNullOrEmpty(attributeName) && !string.IsNullOrEmpty(sectionTagValue))
            {
                stag.Attributes.Add(new SectionAttribute(attributeName, sectionTagValue));
            }
            if (!string.IsNullOrEmpty(attributeName2) && !string.IsNullOrEmpty(sectionTagValue2))
            {
                stag.Attributes.Add(new SectionAttribute(attributeName2, sectionTagValue2));
            }
            if (format != null)
            {
                st.Chars.Add(SectionChar.CreateITag(stag, format.Bold, format.Italic, format.Underline, format.Superscript, format.Subscript));
            }
            else
            {
                st.AppendITag(stag);
            }
        }

        /// <summary>
        /// Adds text one character at a time. A tab becomes an mq:ch tag whose val is a tab. A
        /// carriage return, or the Unicode symbol for carriage return (U+240D), becomes an hr tag.
        /// Any other character, line feed included, is added as a plain char with the given
        /// formatting. The hr tags made here are what AddSecTextToParagraphBasedImportResult splits
        /// on.
        /// </summary>
        public void AddStringToSectionText(string text, ref TagNormalizer secText, FontFormat fontFormat = null)
        {
            var charSequence = text;
            for (int i = 0; i < charSequence.Length; i++)
            {
                char nextChar = charSequence[i];
                if (nextChar == '\x0009')
                {
                    AppendSectionTagToSecText(secText, "mq:ch", fontFormat, "val", "\t");
                }
                else if ((nextChar == '\x240D' || nextChar == '\x000D'))
                {
                    AppendSectionTagToSecText(secText, "hr", fontFormat, "name", "HardReturn");
                }
                else
                {
                    // Flags start false and are set only when a format is given, so a null format
                    // yields unformatted text.
                    SectionChar sectionChar = SectionChar.CreateChar(nextChar, false, false, false, false, false);
                    if (fontFormat != null)
                    {
                        sectionChar.FmtBold = fontFormat.Bold;
                        sectionChar.FmtItalic = fontFormat.Italic;
                        sectionChar.FmtUnderline = fontFormat.Underline;
                        sectionChar.FmtSub = fontFormat.Subscript;
                        sectionChar.FmtSuper = fontFormat.Superscript;
                    }
                    secText.AddSectionChar(sectionChar);
                }
            }
        }

        /// <summary>
        /// Converts a MIF Char element, whose val names a special character, into a tag or text on
        /// the normalizer, using the element's format attributes. Tab and HardReturn become the
        /// same tags AddStringToSectionText produces. Nothing is added inside a cross-reference or
        /// for an empty val.
        /// </summary>
        public void ConvertCharElementsToInlineTags(MifElement element, bool insideXRef, ref TagNormalizer secText, bool importForcedHyphen, bool importForcedHyphenAsTag)
        {
            string charValue = element.GetAttributeValue("val");

            FontFormat fontFormat = new FontFormat();
            string Bold = element.GetAttributeValue("Bold");
            string Italic = element.GetAttributeValue("Italic");
            string Underline = element.GetAttributeValue("underline");
            string Subscript = element.GetAttributeValue("subscript");
            string Superscript = element.GetAttributeValue("superscript");
            fontFormat.Bold = !string.IsNullOrEmpty(Bold) && bool.Parse(Bold);
            fontFormat.Italic = !string.IsNullOrEmpty(Italic) && bool.Parse(Italic);
            fontFormat.Underline = !string.IsNullOrEmpty(Underline) && bool.Parse(Underline);
            fontFormat.Subscript = !string.IsNullOrEmpty(Subscript) && bool.Parse(Subscript);
            fontFormat.Superscript = !string.IsNullOrEmpty(Superscript) && bool.Parse(Superscript);

            if (!insideXRef && !string.IsNullOrEmpty(charValue))
            {
                if (charValue == "Tab")
                {
                    AppendSectionTagToSecText(secText, "mq:ch", fontFormat, "val", "\t");
                }
                else if (charValue == "HardReturn")
                {
                    AppendSectionTagToSecText(secText, "hr", fontFormat, "name", "HardReturn");
                }
                else if (charValue == "HardHyphen" & importForcedHyphen & importForcedHyphenAsTag)
                {
                    // HardHyphen becomes an hy tag only when both hyphen flags are set.
                    AppendSectionTagToSecText(secText, "hy", fontFormat, "name", "ForcedHyphen");
                }
                else
                {
                    // HardHyphen with only importForcedHyphen set is added as a mapped character;
                    // with importForcedHyphen off it is left out. Every other name goes through
                    // CharacterMapping.
                    if (charValue != "HardHyphen" | importForcedHyphen)
                    {
                        secText.AppendString(CharacterMapping.Instance.ConvertMifCharNameToChar(charValue), fontFormat.Bold, fontFormat.Italic, fontFormat.Underline, fontFormat.Superscript, fontFormat.Subscript);
                    }
                }
            }
        }

        /// <summary>
        /// Walks every ParaLine of every paragraph and moves the content between a conditional-text
        /// start marker and its end marker into ConditionEntity records in the store. The first
        /// node gathered becomes a placeholder holding the entity's Guid; later nodes are cloned
        /// into that entity and removed. The open-marker state spans ParaLines and paragraphs, but
        /// the placeholder flag resets per paragraph. So a run crossing paragraphs gets one entity
        /// per paragraph, each with the same ID.
        /// </summary>
        public void CollectHiddenConditionalTexts(ref MifElementStore mifElementStore)
        {
            // Holds the InCondition names of the latest Conditional element; each new entity
            // copies this list.
            List<string> elevatedConditionNames = new List<string>();
            bool conditionalMarkerOpened = false;
            int conditionalMarkerNum = -1;
            bool conditionalContentPlaceHolder = false;
            foreach (MifPara mifPara in mifElementStore.ParaCollection) // each MIF paragraph needs to be checked
            {
                conditionalContentPlaceHolder = false;
                var paraLines = mifPara.Children.FindAll(x => x.Name == "ParaLine");
                foreach (MifElement childOfParaLine in paraLines) //there can be more ParaLines
                {
                    // The current child's position in the ParaLine, passed to the gatherer so it
                    // can record which positions to remove.
                    int removableElementNo = 0;
                    List<int> removableElementsByCollector = new List<int>();
                    foreach (IMifNode currentChild in childOfParaLine.Children)
                    {
                        switch (currentChild.Name)
                        {
                            case "Conditional":
                                // Each Conditional element replaces the names taken from the one
                                // before.
                                elevatedConditionNames.Clear();
                                elevatedConditionNames.AddRange(((MifElement)currentChild).GetChildsValueWhenExists("InCondition", "val", "dummy condition name"));

                                gatherConditionContent(conditionalMarkerOpened, ref conditionalContentPlaceHolder, conditionalMarkerNum,
                                    elevatedConditionNames, mifElementStore, mifPara, currentChild, removableElementsByCollector, removableElementNo, childOfParaLine.Children);
                                break;
                            case "Marker":
                                XmlDocument markerAsXml;
                                ((MifElement)currentChild).ConvertMifElementToXmlDocument(out markerAsXml);
                                MifMarker uniMarker = null;
                                using (XmlNodeReader nodeReader = new XmlNodeReader(markerAsXml))
                                {
                                    nodeReader.Read();
                                    uniMarker = MifMarker.ReadElement(nodeReader, mifElementStore.IndexEntryCollection);
                                }
                                if (uniMarker != null && uniMarker.MType == MarkerType.ConditionalText)
                                {
                                    // A start marker's MText is "-" followed by the run number, so
                                    // "-3" gives ID 3 and text that does not parse gives 0. The
                                    // placeholder flag is reset so the start marker itself becomes
                                    // the placeholder of a new entity.
                                    if (uniMarker.MText != null && uniMarker.MText.Length > 1 && uniMarker.MText[0] == '-') //Start of Condition(s)
                                    {
                                        conditionalMarkerOpened = true;
                                        int.TryParse(uniMarker.MText.Substring(1, uniMarker.MText.Length - 1), out conditionalMarkerNum);
                                        conditionalContentPlaceHolder = false;
                                        gatherConditionContent(conditionalMarkerOpened, ref conditionalContentPlaceHolder, conditionalMarkerNum,
                                                                elevatedConditionNames, mifElementStore, mifPara, currentChild, removableElementsByCollector, removableElementNo, childOfParaLine.Children);
                                    }
                                    else if (uniMarker.MText != null && uniMarker.MText.Length > 1 && uniMarker.MText[0] == '=') //End of Condition(s)
                                    {
                                        // The end marker is gathered into the open run before the
                                        // run is closed, so it ends up in the entity.
                                        gatherConditionContent(conditionalMarkerOpened, ref conditionalContentPlaceHolder, conditionalMarkerNum,
                                                                elevatedConditionNames, mifElementStore, mifPara, currentChild, removableElementsByCollector, removableElementNo, childOfParaLine.Children);
                                        conditionalMarkerOpened = false;
                                        conditionalMarkerNum = -1;
                                        conditionalContentPlaceHolder = false;
                                    }
                                }
                                else
                                {
                                    // Markers that are not conditional-text markers are gathered
                                    // like ordinary content while a run is open.
                                    gatherConditionContent(conditionalMarkerOpened, ref conditionalContentPlaceHolder, conditionalMarkerNum,
                                                                elevatedConditionNames, mifElementStore, mifPara, currentChild, removableElementsByCollector, removableElementNo, childOfParaLine.Children);
                                }
                                break;
                            // Node types that are moved while a run is open; all other children
                            // stay in place.
                            case "String":
                            case "Char":
                            case "Variable":
                            case "XRef":
                            case "AFrame":
                            case "ATbl":
                            case "FNote":
                            case "TextInsetEnd":
                            case "SuffixBegin":
                            case "PrefixEnd":
                            case "TextInset":
                            case "Font":
                            case "ElementBegin":
                            case "ElementEnd":
                            case "XRefEnd":
                                gatherConditionContent(conditionalMarkerOpened, ref conditionalContentPlaceHolder, conditionalMarkerNum,
                                        elevatedConditionNames, mifElementStore, mifPara, currentChild, removableElementsByCollector, removableElementNo, childOfParaLine.Children);
                                break;
                            default: break;
                        }
                        // Counted for every child, including comments and unhandled names, so it
                        // always equals the child's position in Children.
                        removableElementNo++;
                    }

                    // Removing from the last recorded position down keeps the lower positions,
                    // which are still pending, valid.
                    for (int i = removableElementsByCollector.Count - 1; i >= 0; i--)
                    {
                        childOfParaLine.Children.RemoveAt(removableElementsByCollector[i]); // i don't like the user of indexNo here, but there is no other option for direct removal
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing unless a run is open. The first node gathered since the placeholder flag
        /// was reset is cloned into a new ConditionEntity, with the run number as ID and a copy of
        /// the current condition names. That node is then rewritten in place as an empty
        /// placeholder element carrying the entity's Guid, and the flag is set through the ref.
        /// Later nodes are cloned into the last entity in the store, and their positions are
        /// recorded for removal.
        /// </summary>
        private void gatherConditionContent(bool starterMarkerFound, ref bool placeholderWasInserted, int openedMarkerNumber, List<string> lastConditionNames, MifElementStore mifElementStore, MifPara para, IMifNode child,
                                            List<int> removableElements, int loopIndex, List<IMifNode> children)
        {
            if (starterMarkerFound)
            {
                // Taken before the node is renamed, so the ending-comment lookup below uses the
                // original element name.
                string childName = ((MifElement)child).Name;
                if (!placeholderWasInserted)
                {
                    //child string should not be deleted, but replaced
                    ConditionEntity localCondEnt = new ConditionEntity(para.Guid)
                    {
                        ID = openedMarkerNumber,
                        InCondition = new List<string> (lastConditionNames),
                        AlreadyImported = false
                    };
                    // Cloned because the node itself is emptied and renamed next.
                    localCondEnt.Content.Add((MifElement)child.Clone());
                    mifElementStore.ConditionEntities.Add(localCondEnt);

                    ((MifElement)child).Name = "mmqReplacedConditionalContent";
                    ((MifElement)child).Attributes.Clear();
                    ((MifElement)child).Children.Clear();
                    ((MifElement)child).IsEmpty = true;
                    ((MifElement)child).Attributes.Add(new MifAttribute("Guid", localCondEnt.Guid.ToString()));
                    placeholderWasInserted = true;
                }
                else
                {
                    // Relies on the last entity in the store being the one this run created.
                    mifElementStore.ConditionEntities.Last().Content.Add((MifElement)child.Clone());
                    removableElements.Add(loopIndex); //element marked for deletion
                }
                //comments should be added to the removable list
                addEndingCommentToRemovableList(loopIndex + 1, children, removableElements, childName);
            }
        }

        /// <summary>
        /// Records for removal the closing comment that follows a Marker, ElementBegin, Variable,
        /// Font or Conditional element; other names have none. Starting just after the element, it
        /// skips nodes that are neither MifComment nor MifElement and checks the first one it
        /// finds. The position is recorded only if that node is the matching end comment, such as
        /// "end of Font" after a Font.
        /// </summary>
        private void addEndingCommentToRemovableList(int index, List<IMifNode> children, List<int> removableElements, string elementName)
        {
            if (children.Count < 1)
            {
                return;
            }
            string commentForCheck = string.Empty;
            switch(elementName)
            {
                case "Marker": commentForCheck = "end of Marker"; break;
                case "ElementBegin": commentForCheck = "end of ElementBegin"; break;
                case "Variable": commentForCheck = "end of Variable"; break;
                case "Font": commentForCheck = "end of Font"; break;
                case "Conditional": commentForCheck = "end of Conditional"; break;
                default: return;
            }
            while (index < children.Count && (!(children[index] is MifComment) && !(children[index] is MifElement)))
            {
                index++; //find the nearest next comment
            }

            if (index < children.Count && children[index].Name == "RentaZoMifComment" && ((MifComment)children[index]).Value == commentForCheck)
            {
                removableElements.Add(index); //ending comment marked for deletion
            }
        }

        /// <summary>
        /// A list of condition names counts as shown when the store's active boolean expression
        /// evaluates true for it. Without an expression, it counts as shown when any name matches a
        /// Shown condition in ConditionCollection. In that second case, names not in the collection
        /// are ignored and an empty list gives false. A null list throws ArgumentNullException.
        /// </summary>
        public bool ConditionIsShown(MifElementStore mifElementStore, List<string> conditionNames)
        {
            if (conditionNames == null)
            {
                throw new ArgumentNullException(nameof(conditionNames));
            }
            if (mifElementStore.ActiveBoolCondExpression != null)
            {
                if (mifElementStore.ActiveBoolCondExpression.GetExpressionValue(conditionNames))
                {
                    return true;
                }
            }
            else
            {
                foreach (string conditionName in conditionNames)
                {
                    MifCondition conditionClone = mifElementStore.ConditionCollection.Find(x => x.CTag == conditionName);
                    if (conditionClone != null && conditionClone.Shown)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Sets UsedInFile on the entity whose ElementId equals each name. Only the first match per
        /// name is marked, and names with no match are skipped.
        /// </summary>
        public void SetUsedInFileProperties<ElementType>(List<string> usedEntitiesList, List<ElementType> entityCollection) where ElementType: IReferencedMifElementLight
        {
            foreach (string varName in usedEntitiesList)
            {
                var identifiedEntity = entityCollection.Find(x => x.ElementId == varName);
                if (identifiedEntity != null)
                {
                    identifiedEntity.UsedInFile = true;
                }
            }
        }
    }

    /// <summary>
    /// Holds the InCondition names of a condition; it is valid when it holds at least one name.
    /// </summary>
    public class ValidConditionDescriptor
    {
        public bool ConditionIsValid 
        { 
            get
            {
                return InConditionNames.Count() > 0;
            } 
        }
        public List<string> InConditionNames = new List<string>();

        /// <summary>
        /// Returns a new list with the same names, so callers can change it without touching
        /// InConditionNames.
        /// </summary>
        public List<string> CopyInConditionNames()
        {
            List<string> result = new List<string>();

            foreach(string conditionName in InConditionNames)
            {
                result.Add (conditionName);
            }
            return result;
        }
    }
}
