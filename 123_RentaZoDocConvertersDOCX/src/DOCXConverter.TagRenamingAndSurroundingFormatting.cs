/*
 * Converts Word inline tags between their DOCX names and short internal tag names, in both
 * directions. On import, RenameTags renames or replaces bookmarks, comments, hyperlinks, breaks,
 * tabs, date parts and note references; on export it maps the short names back and rebuilds
 * comment references, tab elements and hyperlink relationships. Formatting around footnote and
 * endnote references travels as attributes on the reference: AddExplicitFormattingInformation
 * records it on import, and GetSurroundingFormattingFromAttributes with
 * AddSurroundingFormattingTagToList turns it back into tags placed around the reference on export.
 * Hyperlink targets go through relationshipContainer, read on import and written back on export,
 * with the anchor joined to the target and later split off again. OrderCloseTagRange reorders a
 * run of closing elements against a stack of open ids, and LooseMMQPrefix strips an "mmq-" prefix
 * from element names.
 */
using System.Collections.Generic;
using System.Linq;

using RentaZo.DocConverters.OpenXML.Common;
using RentaZo.DocConverters.OpenXML.Framework;
using RentaZo.DocConverterFramework.Sdk;
using System;
using RentaZo.Common;

namespace RentaZo.DocConverters.DOCX
{
    /// <summary>
    /// Implements inline and external tag extraction from DOCX converter.
    /// </summary>
    public partial class DOCXConverter : 
        CharacterBasedConverterBase, 
        IOpenXMLConverter, 
        IDocumentExaminer
    {
        /// <summary>
        /// Reorders the elements list[closeRangeStart..closeRangeEnd] (both ends inclusive) so
        /// their w:id values come in the reverse order of openidstack, whose last entry is the most
        /// recently opened id. Ids are popped from openidstack as they are matched, so the caller's
        /// stack is changed too. Example: the stack is [a, b] and the range holds ids [a, b]. At
        /// position 0, a does not match the top b, so b is found at position 1 and the two are
        /// swapped, giving [b, a], and b is popped. At position 1, a matches the new top and is
        /// popped, leaving closes in the order b, a.
        /// </summary>
        private void OrderCloseTagRange(List<ITransUnitObject> list,
             int closeRangeStart, int closeRangeEnd, List<string> openidstack)
        {
            // With no open ids there is nothing to match against, so the list is left untouched.
            if (openidstack.Count == 0)
            {
                return;
            }

            // Inserting at index 0 while walking backwards gives idlist in the same order as the
            // range, so idlist[k] always describes list[closeRangeStart + k].
            List<string> idlist = new List<string>();
            for(int i = closeRangeEnd; i >= closeRangeStart; i--)
            {
                // Every item in the range must be a TransUnitElement; the as-cast yields null for
                // anything else and the call on it would throw.
                idlist.Insert(0, (list[i] as TransUnitElement).GetAttributeValue(@"w:id"));
            }

            // Matching starts from the top of the stack, the innermost open id.
            int opensidstackindex = openidstack.Count - 1;
            for(int i = 0; i < idlist.Count && opensidstackindex >= 0; i++)
            {
                // The element at this position already closes the innermost open id, so that id is
                // popped and the next position is checked against the id below it.
                if (idlist[i] == openidstack[opensidstackindex])
                {
                    if(opensidstackindex >= 0)
                    {
                        openidstack.RemoveAt(opensidstackindex);
                        opensidstackindex--;
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    // The search covers the whole idlist, including positions already passed, and
                    // takes the first match.
                    int findindex = -1;
                    for(int j = 0; j < idlist.Count; j++)
                    {
                        if(idlist[j] == openidstack[opensidstackindex])
                        {
                            findindex = j;
                            break;
                        }
                    }

                    // The swap is applied to idlist and to the list in the same way, so the two
                    // stay aligned for the next comparisons.
                    if(findindex != -1)
                    {
                        string changeID = idlist[i];
                        idlist[i] = idlist[findindex];
                        idlist[findindex] = changeID;

                        ITransUnitObject changeElement = list[closeRangeStart + i];
                        list[closeRangeStart + i] = list[closeRangeStart + findindex];
                        list[closeRangeStart + findindex] = changeElement;

                        if (opensidstackindex >= 0)
                        {
                            openidstack.RemoveAt(opensidstackindex);
                            opensidstackindex--;
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        // No element in the range closes this open id, so matching moves one entry
                        // down the stack without popping it. i-- makes the same position be
                        // compared again against that lower id. The skipped id stays in
                        // openidstack for the caller.
                        if(opensidstackindex >= 0)
                        {
                            opensidstackindex--;
                            i--;
                        }
                        else
                        {
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works in place on the unit's object list. With import true it maps DOCX element names to
        /// short tags and returns. Otherwise it maps the short tags back to DOCX names and splits
        /// text objects. Replacements are written at the same index, and inserted helper objects
        /// are stepped over so they are not processed again.
        /// </summary>
        private void RenameTags(List<ITransUnitObject> list, bool import)
        {
            int i;
            TransUnitElement tueCurrent;
            string break_type;
            TransUnitText ttReplace;

            if (import)
            {
                // Only TransUnitElement objects are renamed here; text and other objects are
                // skipped.
                for (i = 0; i < list.Count; i++)
                {
                    if (!(list[i] is TransUnitElement))
                    {
                        continue;
                    }

                    tueCurrent = list[i] as TransUnitElement;
                    switch (tueCurrent.LocalName)
                    {
                        // Unprefixed attributes get the w prefix first, so lookups such as w:id
                        // can find them. The open transform attribute marks this as the opening
                        // half of the bmk pair, and export turns it back into w:bookmarkStart.
                        case @"bookmarkStart":
                            ResolveNameSpaceForAttributes(tueCurrent,
                                @"w");
                            tueCurrent.AddTransformAttribute(
                                ExITagType.Open);
                            tueCurrent.RenameTag(@"bmk");
                            break;

                        case @"noBreakHyphen":
                            // The element is replaced by a text object holding this single
                            // character, so the hyphen travels as part of the text. The export
                            // branch passes every text through SplitByNoBreakHyphen.
                            var noBreakHyphen = '‑';
                            ttReplace = new TransUnitText(noBreakHyphen.ToString());
                            list.RemoveAt(i);
                            list.Insert(i, ttReplace);
                            break;

                        case @"bookmarkEnd":
                            ResolveNameSpaceForAttributes(tueCurrent,
                                @"w");
                            tueCurrent.AddTransformAttribute(
                                ExITagType.Close);
                            tueCurrent.RenameTag(@"bmk");
                            break;

                        // The surrounding run formatting is stored as attributes on the renamed
                        // reference, and export rebuilds it with
                        // GetSurroundingFormattingFromAttributes.
                        case @"footnoteRef":
                            tueCurrent.RenameTag(@"fntr");
                            AddExplicitFormattingInformation(tueCurrent, list);
                            break;

                        case @"commentRangeStart":
                            tueCurrent.AddTransformAttribute(
                                ExITagType.Open);
                            tueCurrent.RenameTag(@"cmt");
                            break;

                        case @"footnoteReference":
                            tueCurrent.RenameTag(@"fnt");
                            AddExplicitFormattingInformation(tueCurrent, list);
                            break;

                        case @"dayShort":
                            tueCurrent.RenameTag(@"day");
                            break;

                        case @"yearLong":
                            tueCurrent.RenameTag(@"yearL");
                            break;

                        // Matched only so that it is left unchanged.
                        case @"excl-ext":
                            break;

                        case @"monthShort":
                            tueCurrent.RenameTag(@"month");
                            break;
                        case @"endnoteReference":
                            tueCurrent.RenameTag(@"ent");
                            AddExplicitFormattingInformation(tueCurrent,
                                list);
                            break;

                        case @"yearShort":
                            tueCurrent.RenameTag(@"year");
                            break;

                        case @"monthLong":
                            tueCurrent.RenameTag(@"monthL");
                            break;

                        // Hyperlinks keep their relationship id. The target file and path are
                        // copied into fileName and href attributes, so they can be edited and then
                        // written back through SetRelationship on export.
                        case @"hyperlink":
                            tueCurrent.RenameTag(@"hlnk");
                            
                            // remove existing href attribute
                            tueCurrent.RemoveAttribute(@"fileName", true);
                            // Any fileName or href already on the element is dropped, so that only
                            // values taken from the relationship remain.
                            tueCurrent.RemoveAttribute(@"href", true);
                            
                            // find relationship with the root document and transfer it into the tag
                            if (tueCurrent.HasAttribute(@"id", true))
                            {
                                // The relationship is looked up by the current processed file,
                                // after ChangeDocumentName, and by the hyperlink's id. If no
                                // relationship is found, neither attribute is added.
                                Relationship rel = relationshipContainer.GetRelationship(
                                    ChangeDocumentName(framework.ProcessedFileStack.CurrentProcessedFile),
                                    tueCurrent.GetAttributeValue(@"id", true));
                                if (rel != null)
                                {
                                    tueCurrent.AddAttribute(new TransUnitAttribute(@"fileName", 
                                        null, rel.FileName));
                                    var href = rel.Path;
                                    // When Path equals the relationship's Value, no href attribute
                                    // is written. The export branch then builds the href from the
                                    // link's visible text instead.
                                    var shouldBreakOutAnchorInto_Href_Anchor = href != rel.Value;
                                    if (shouldBreakOutAnchorInto_Href_Anchor)
                                    {
                                        if (tueCurrent.HasAttribute(@"w:anchor", false))
                                        {
                                            // The anchor is joined to the href. For example, path
                                            // "a.docx" with w:anchor "top" gives "a.docx#top".
                                            // DetachAndRestoreAnchor splits this again on export.
                                            href = href + '#' + tueCurrent.GetAttributeValue(@"w:anchor");
                                        }
                                        tueCurrent.AddAttribute(new TransUnitAttribute(@"href",
                                            null, href));
                                    }
                                }
                            }
                            break;

                        case @"commentRangeEnd":
                            tueCurrent.AddTransformAttribute(
                                ExITagType.Close);
                            tueCurrent.RenameTag(@"cmt");
                            break;

                        // Breaks are namespaced like bookmarks so that the w:type lookups below
                        // find the attribute.
                        case @"br":
                            ResolveNameSpaceForAttributes(tueCurrent,
                                @"w");
                            if (tueCurrent.HasAttribute(@"w:type", false))
                            {
                                tueCurrent.GetAttributeValue(
                                    @"w:type");
                            }
                            else
                            {
                                // A break with no type is treated as a text-wrapping break, so the
                                // check below treats both the same way. The attribute is added as
                                // the read ones are (no namespace URI), so that the namespaces taken
                                // off the unit list "type" once for "br".
                                tueCurrent.AddAttribute(
                                    new TransUnitAttribute(
                                    @"w:type", null,
                                    @"textWrapping"));
                            }

                            break_type = tueCurrent.GetAttributeValue(
                                @"w:type");
                            // A text-wrapping break, whether typed or defaulted above, stays a br
                            // element when LineBreakHandling is InlineTag. This break leaves the
                            // switch before the rename. Every other break, for example w:type
                            // "page", becomes sbr.
                            if (!(break_type != @"textWrapping") &&
                                configuration.LineBreakHandling ==
                                DOCXTagImportType.InlineTag)
                            {
                                break;
                            }

                            tueCurrent.RenameTag(@"sbr");
                            break;

                        case @"dayLong":
                            tueCurrent.RenameTag(@"dayL");
                            break;

                        // A tab becomes one of three things: a plain tab character in the text, an
                        // mq-ch tag, or an mq:ch tag.
                        case @"tab":
                            if (this.CanEmitBreakingWS)
                            {
                                // When breaking whitespace may be emitted, the tab becomes plain
                                // text. The break leaves the switch, so none of the tag handling
                                // below applies.
                                list[i] = new TransUnitText("\t");
                                break;
                            }

                            // Only the mq-ch name is matched by the export branch, which turns it
                            // back into a w:tab element.
                            if (this.configuration.TabHandling !=
                                    DOCXTagImportType.InlineTag &&
                                this.configuration.TabHandling !=
                                    DOCXTagImportType.DontProcess)
                            {
                                tueCurrent.RenameTag(@"mq-ch");
                            }
                            else
                            {
                                tueCurrent.RenameTag(@"mq:ch");
                            }

                            // The tab becomes a single open-close tag whose val attribute carries
                            // the tab character. Export checks that attribute before rebuilding
                            // w:tab.
                            tueCurrent.ChangeType(
                                ExITagType.OpenClose);
                            tueCurrent.AddAttribute(
                                new TransUnitAttribute(
                                @"val", null, "\t"));
                            break;

                        case @"endnoteRef":
                            tueCurrent.RenameTag(@"entr");
                            AddExplicitFormattingInformation(tueCurrent,
                                list);
                            break;

                        // Hidden and excluded runs share one tag name, and the original kind is
                        // kept in the type attribute.
                        case @"hidden":
                            tueCurrent.RenameTag(@"mq:nt");
                            tueCurrent.Attributes.Add(
                                new TransUnitAttribute(@"type", null,
                                    @"hidden"));
                            break;

                        case @"excl":
                            tueCurrent.RenameTag(@"mq:nt");
                            tueCurrent.Attributes.Add(
                                new TransUnitAttribute(@"type", null,
                                    @"excl"));
                            break;
                    }
                }

                // Returning here keeps the export loop below from running on imported content.
                return;
            }

            // export

            for (i = 0; i < list.Count; i++)
            {
                // this is an import-export tag
                if (list[i] is TransUnitElement)
                {
                    // Export: short tag names are mapped back to DOCX element names.
                    tueCurrent = list[i] as TransUnitElement;

                    switch (tueCurrent.LocalName)
                    {
                        // The open and close halves of a bmk pair become separate open-close DOCX
                        // elements, chosen by IsClose.
                        case @"bmk":
                            if (!tueCurrent.IsClose)
                            {
                                tueCurrent.RenameTag(@"w:bookmarkStart");
                            }
                            else
                            {
                                tueCurrent.RenameTag(@"w:bookmarkEnd");
                            }
                            tueCurrent.ChangeType(
                                ExITagType.OpenClose);
                            break;

                        // Comment ranges are rebuilt the same way as bookmarks. A closing range
                        // can also get a comment reference placed right after it.
                        case @"cmt":
                            if (!tueCurrent.IsClose)
                            {
                                tueCurrent.RenameTag(
                                    @"w:commentRangeStart");
                                tueCurrent.ChangeType(
                                    ExITagType.OpenClose);
                            }
                            else
                            {
                                tueCurrent.RenameTag(
                                    @"w:commentRangeEnd");
                                tueCurrent.ChangeType(
                                    ExITagType.OpenClose);
                                // The comment id is read through the same lookup that also checks
                                // namespaced names, the one used for the other id checks.
                                string commentidstr = tueCurrent.GetAttributeValue(@"id", true);

                                // Ids listed in NoCommentRefTagIDs get no comment reference. The
                                // rename above has already been done, so continue only skips the
                                // reference insertion.
                                if(configuration.NoCommentRefTagIDs.Contains(commentidstr))
                                {
                                    continue;
                                }

                                // A reference element with a matching w:id is added only for ids
                                // in foundCommentIds.
                                if (foundCommentIds.Contains(
                                    tueCurrent.GetAttributeValue(@"id", true)))
                                {
                                    var commentRef = new TransUnitElement(
                                        @"w:commentReference", null,
                                        true, false, true, null
                                    );
                                    commentRef.Attributes.Add(
                                        new TransUnitAttribute(
                                        @"w:id", null,
                                        tueCurrent.GetAttributeValue(@"id", true)
                                        )
                                    );

                                    // don't try to filter the comment again with this
                                    // code
                                    list.Insert(i + 1, commentRef);
                                    // Steps over the inserted reference so the next pass of the
                                    // loop does not examine it.
                                    ++i;
                                }
                            }
                            break;

                        case @"sbr":
                            tueCurrent.RenameTag(@"w:br");
                            break;

                        case @"day":
                            tueCurrent.RenameTag(@"w:dayShort");
                            break;

                        // The b, i, underline and vertical-alignment attributes stored on import
                        // are turned into formatting tags around the reference, and the attributes
                        // are removed from it.
                        case @"fnt":
                            List<ITransUnitObject> elementsToInsertBefore;
                            List<ITransUnitObject> elementsToInsertAfter;
                            GetSurroundingFormattingFromAttributes(list,
                                tueCurrent, out elementsToInsertBefore,
                                out elementsToInsertAfter);
                            tueCurrent.RenameTag(@"w:footnoteReference");
                            // The after-list is inserted first, at i + 1, while i still points at
                            // the reference. Inserting the before-list first would move the
                            // reference and need i + 1 + its count.
                            list.InsertRange(i + 1, elementsToInsertAfter);
                            list.InsertRange(i, elementsToInsertBefore);
                            // This moves i onto the last inserted after-element, so the loop's i++
                            // goes past the whole group. Example: i = 5 with 1 before and 2 after
                            // puts the before-tag at 5, the reference at 6 and the after-tags at 7
                            // and 8. i becomes 8, and the next pass starts at 9.
                            i += elementsToInsertBefore.Count +
                                    elementsToInsertAfter.Count;
                            break;

                        // Endnote references get the same handling as footnote references above.
                        case @"ent":
                            List<ITransUnitObject> elementsToInsertBeforeNote;
                            List<ITransUnitObject> elementsToInsertAfterNote;
                            GetSurroundingFormattingFromAttributes(list,
                                tueCurrent, out elementsToInsertBeforeNote,
                                out elementsToInsertAfterNote);
                            tueCurrent.RenameTag(@"w:endnoteReference");
                            list.InsertRange(i + 1, elementsToInsertAfterNote);
                            list.InsertRange(i, elementsToInsertBeforeNote);
                            i += elementsToInsertBeforeNote.Count +
                                    elementsToInsertAfterNote.Count;
                            break;

                        case @"month":
                            tueCurrent.RenameTag(@"w:monthShort");
                            break;

                        case @"monthL":
                            tueCurrent.RenameTag(@"w:monthLong");
                            break;

                        case @"yearL":
                            tueCurrent.RenameTag(@"w:yearLong");
                            break;

                        // The mq-ch tag made on import carries the tab in its val attribute.
                        case @"mq-ch":
                            string car = tueCurrent.GetAttributeValue(
                                @"val");

                            // Any val other than a tab character stops the export with an
                            // exception instead of writing a wrong element.
                            if (car != "\t")
                                throw new System.Exception("Unexpected character in mq:ch tag");

                            // The tag is replaced by a new empty w:tab element, so none of its
                            // attributes are kept.
                            list.RemoveAt(i);
                            list.Insert(i, new TransUnitElement(@"w:tab", null, true, false, true, null));

                            break;

                        // Only the three known type values are accepted, and the tag is renamed to
                        // the type value itself. Any other value throws.
                        case @"mq-nt":
                            string type_value =
                                tueCurrent.GetAttributeValue(@"type");

                            if (type_value == @"hidden" ||
                                type_value == @"excl" ||
                                type_value == @"excl-ext")
                            {
                                tueCurrent.RenameTag(type_value);
                            }
                            else
                            {
                                throw new System.Exception("Unexpected nt type.");
                            }
                            break;

                        case @"year":
                            tueCurrent.RenameTag(@"w:yearShort");
                            break;

                        case @"dayL":
                            tueCurrent.RenameTag(@"w:dayLong");
                            break;

                        // The footnote reference mark gets the same surrounding-formatting
                        // handling as fnt.
                        case @"fntr":
                            List<ITransUnitObject> elementsToInsertBeforeFootnoteRef;
                            List<ITransUnitObject> elementsToInsertAfterFootnoteRef;
                            GetSurroundingFormattingFromAttributes(list,
                                tueCurrent, out elementsToInsertBeforeFootnoteRef,
                                out elementsToInsertAfterFootnoteRef);
                            tueCurrent.RenameTag(@"w:footnoteRef");
                            list.InsertRange(i + 1, elementsToInsertAfterFootnoteRef);
                            list.InsertRange(i, elementsToInsertBeforeFootnoteRef);
                            i += elementsToInsertBeforeFootnoteRef.Count +
                                    elementsToInsertAfterFootnoteRef.Count;
                            break;

                        // The endnote reference mark gets the same surrounding-formatting handling
                        // as fnt.
                        case @"entr":
                            List<ITransUnitObject> elementsToInsertBeforeEndnoteRef;
                            List<ITransUnitObject> elementsToInsertAfterEndnoteRef;
                            GetSurroundingFormattingFromAttributes(list,
                                tueCurrent, out elementsToInsertBeforeEndnoteRef,
                                out elementsToInsertAfterEndnoteRef);
                            tueCurrent.RenameTag(@"w:endnoteRef");
                            list.InsertRange(i + 1, elementsToInsertAfterEndnoteRef);
                            list.InsertRange(i, elementsToInsertBeforeEndnoteRef);
                            i += elementsToInsertBeforeEndnoteRef.Count +
                                    elementsToInsertAfterEndnoteRef.Count;
                            break;

                        // Before writing the relationship, the hyperlink needs both its
                        // relationship id and its fileName.
                        case @"hlnk":

                            tueCurrent.RenameTag(@"w:hyperlink");
                            // Without both values no relationship can be written, so the helper
                            // attributes are only removed and the element is kept as w:hyperlink.
                            if (!tueCurrent.HasAttribute(@"id", true) ||
                                !tueCurrent.HasAttribute(@"fileName", true))
                            {
                                // relationship id or file name is missing
                                tueCurrent.RemoveAttribute(@"href", true);
                                tueCurrent.RemoveAttribute(@"fileName", true);
                                break;
                            }
                            
                            string tmp_refid = tueCurrent.GetAttributeValue(
                                    @"id", true);
                            string tmp_filename = tueCurrent.GetAttributeValue(
                                    @"fileName", true);
                            string href = null;
                            // An href attribute set on import is used as it is. Otherwise the
                            // target is read from the link's text.
                            if (tueCurrent.HasAttribute(@"href", true))
                            {
                                href = tueCurrent.GetAttributeValue(
                                        @"href", true);
                            }
                            else //generate href
                            {
                                // The scan starts at the hyperlink's own opening tag and stops at
                                // the first closing hlnk tag, or at the end of the list.
                                for (int j = i; j < list.Count; j++)
                                {
                                    TransUnitElement tag = list[j] as TransUnitElement;
                                    if(tag != null && tag.LocalName == @"hlnk" && tag.IsClose)
                                    {
                                        break;
                                    }
                                    // exclude tracked changes
                                    if (list[j].ContainsText && list[j].IsImportableContent)
                                    {
                                        if (href == null)
                                        {
                                            href = string.Empty;
                                        }
                                        href += list[j].GetXmlValue();
                                    }
                                }
                            }
                            // href stays null when the link had neither an href attribute nor any
                            // qualifying text, and then it is passed to SetRelationship as null.
                            if (href != null)
                            {
                                // remove all spaces from the href string (yes, they can be present in there)
                                href = href.Replace(" ", string.Empty);
                                // The anchor is split off only when the element has w:anchor and
                                // no preview is being built. import is always false here, because
                                // the import branch has already returned.
                                if (tueCurrent.HasAttribute(@"w:anchor", false) &&
                                    !import && !InPreviewCreation)
                                {
                                    // detach anchor
                                    // chack if we are allowed to change the href
                                    // this needed because when creating the 2nd preview the converter trys 
                                    // to restore the doc from the 1st preview, but the first preview is 
                                    // changed and the anchor is not in it.
                                    href = DetachAndRestoreAnchor(tueCurrent, href);
                                }
                            }
                            // The relationship is written under the original file name and id,
                            // with the hyperlink relationship type.
                            relationshipContainer.SetRelationship(tmp_filename,
                                tmp_refid, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/hyperlink", href);
                            // fileName and href were only carriers for the relationship and are
                            // not written into the DOCX element.
                            tueCurrent.RemoveAttribute(@"href", true);
                            tueCurrent.RemoveAttribute(@"fileName", true);
                            break;

                        // Permission range markers only get their w prefix back.
                        case @"permStart":
                            tueCurrent.RenameTag(@"w:permStart");
                            break;

                        case @"permEnd":
                            tueCurrent.RenameTag(@"w:permEnd");
                            break;
                    }
                }
                else if (list[i] is TransUnitText)
                {
                    // Text objects are split by SplitByNoBreakHyphen. When more than one part
                    // comes back, the parts replace the text.
                    TransUnitText text = list[i] as TransUnitText;
                    List<ITransUnitObject> parts = text.SplitByNoBreakHyphen();
                    if (parts.Count != 1)
                    {
                        list.RemoveAt(i);
                        list.InsertRange(i, parts);
                        // i-- makes the loop look at the first inserted part on its next pass, so
                        // the new parts go through the export switch as well.
                        i--;
                    }
                }
            }
        }

        /// <summary>
        /// Reverses the anchor joining done on import. Everything after the last '#' becomes the
        /// w:anchor value, and the part before it is returned as the href. Example: "a.docx#top"
        /// gives w:anchor "top" and returns "a.docx".
        /// </summary>
        private string DetachAndRestoreAnchor(TransUnitElement tue, string href)
        {
            var anchorIndex = href.LastIndexOf("#");
            if (anchorIndex > -1)
            {
                tue.ChangeAttribute(@"w:anchor", href.Substring(anchorIndex + 1));
                href = href.Substring(0,anchorIndex);
            }
            else
            {
                // With no '#' in the href, w:anchor is set to an empty value and the href is
                // returned unchanged.
                tue.ChangeAttribute(@"w:anchor", "");
            }
            return href;
        }

        /// <summary>
        /// Gives every unprefixed attribute of the element the given namespace prefix, so later
        /// lookups by prefixed name, such as "w:type", match it.
        /// </summary>
        private void ResolveNameSpaceForAttributes(TransUnitElement tue,
            string nameSpace)
        {
            foreach (TransUnitAttribute tua in tue.Attributes)
            {
                // An attribute whose Name equals its LocalName has no prefix yet. Attributes that
                // already have a prefix are left as they are.
                if (tua.Name == tua.LocalName)
                {
                    tua.AddNamespace(nameSpace);
                }
            }
        }

        /// <summary>
        /// Finds the previous formatting from attribute information.
        /// Determines which formatting elements need to be added
        /// after and before the current tag.
        /// </summary>
        private static void GetSurroundingFormattingFromAttributes(
            List<ITransUnitObject> list, TransUnitElement tue,
            out List<ITransUnitObject> elementsToInsertBefore,
            out List<ITransUnitObject> elementsToInsertAfter)
        {
            // These are the tag names searched for before the reference. Underline and vertical
            // alignment use their element names here, not the attribute names stored on the
            // reference.
            string[] formattingTags = { @"b", @"i", @"u",
                                        @"vertAlign" };

            // Maps each formatting tag name to the nearest element of that name found before the
            // reference.
            Dictionary<string, TransUnitElement> lastFormattings =
                new Dictionary<string, TransUnitElement>();

            // IndexOf returns -1 when the reference is not in the list, so the loop does not run
            // and no earlier formatting is found.
            int indexOfTue = list.IndexOf(tue);
            for (int i = indexOfTue - 1; i >= 0; i--)
            {
                if (!(list[i] is TransUnitElement))
                    continue;

                TransUnitElement currentTue = list[i] as TransUnitElement;
                // The scan runs backwards, so the first element found per name is the nearest one,
                // and later matches are ignored.
                if (lastFormattings.ContainsKey(currentTue.Name))
                    continue;

                //the element is the one we're looking for
                if (formattingTags.Contains(currentTue.Name))
                {
                    // Once all four names are found, the scan stops early. Otherwise it continues
                    // back to the start of the list.
                    lastFormattings[currentTue.Name] = currentTue;
                }

                //if we found the needed number of formatting elements,
                // then get out of here.
                if (lastFormattings.Count == 4)
                    break;
            }

            //create the required elements
            elementsToInsertBefore = new List<ITransUnitObject>();
            // Both lists start empty, so a reference with none of the attributes gets no tags
            // around it.
            elementsToInsertAfter = new List<ITransUnitObject>();

            // Each attribute present produces a pair of tags. The attribute is then removed, so it
            // is not written to the output element.
            if (tue.HasAttribute(@"b", false))
            {
                var boldOpenTag = new TransUnitElement(
                    @"b", null, false, false, true, null
                );
                var boldCloseTag = new TransUnitElement(
                    @"b", null, false, true, true, null
                );

                AddSurroundingFormattingTagToList(tue, elementsToInsertBefore,
                    elementsToInsertAfter, boldOpenTag, boldCloseTag, @"b",
                    lastFormattings);

                tue.RemoveAttribute(@"b", false);
            }
            if (tue.HasAttribute(@"i", false))
            {
                var italicsOpenTag = new TransUnitElement(
                    @"i", null, false, false, true, null
                );
                var italicsCloseTag = new TransUnitElement(
                    @"i", null, false, true, true, null
                );

                AddSurroundingFormattingTagToList(tue, elementsToInsertBefore,
                    elementsToInsertAfter, italicsOpenTag, italicsCloseTag, @"i",
                    lastFormattings);

                tue.RemoveAttribute(@"i", false);
            }

            // Underline is rebuilt as a u tag whose open form has type "sng" and close form has
            // type "none". It is matched against earlier u elements.
            if (tue.HasAttribute(@"underline-sng", false))
            {
                var underlineOpenTag = new TransUnitElement(
                    @"u", null, false, false, true, null
                );
                underlineOpenTag.AddAttribute(
                    new TransUnitAttribute(
                    @"type", null, @"sng")
                );

                var underlineCloseTag = new TransUnitElement(
                    @"u", null, false, true, true, null
                );
                underlineCloseTag.AddAttribute(
                    new TransUnitAttribute(
                    @"type", null, @"none")
                );

                AddSurroundingFormattingTagToList(tue, elementsToInsertBefore,
                    elementsToInsertAfter, underlineOpenTag, underlineCloseTag, 
                    @"underline-sng", lastFormattings);
                tue.RemoveAttribute(@"underline-sng", false);
            }

            // Subscript and superscript both map to vertAlign tags. Their open forms have types
            // "subscript" and "superscript", and their close forms have type "none".
            if (tue.HasAttribute(@"vertAlign-sub", false))
            {
                var openTag = new TransUnitElement(
                    @"vertAlign", null, false, false, true, null
                );
                openTag.AddAttribute(
                    new TransUnitAttribute(
                    @"type", null, @"subscript")
                );
                var closeTag = new TransUnitElement(
                    @"vertAlign", null, false, true, true, null
                );
                closeTag.AddAttribute(
                    new TransUnitAttribute(
                    @"type", null, @"none")
                );
                AddSurroundingFormattingTagToList(tue, elementsToInsertBefore,
                    elementsToInsertAfter, openTag, closeTag,
                    @"vertAlign-sub", lastFormattings);
                tue.RemoveAttribute(@"vertAlign-sub", false);
            }

            if (tue.HasAttribute(@"vertAlign-super", false))
            {
                var openTag = new TransUnitElement(
                    @"vertAlign", null, false, false, true, null
                );
                openTag.AddAttribute(
                    new TransUnitAttribute(
                    @"type", null, @"superscript")
                );
                var closeTag = new TransUnitElement(
                    @"vertAlign", null, false, true, true, null
                );
                closeTag.AddAttribute(
                    new TransUnitAttribute(
                    @"type", null, @"none")
                );
                AddSurroundingFormattingTagToList(tue, elementsToInsertBefore,
                    elementsToInsertAfter, openTag, closeTag,
                    @"vertAlign-super", lastFormattings);
                tue.RemoveAttribute(@"vertAlign-super", false);
            }
        }

        /// <summary>
        /// Adds one pair of formatting tags for the reference. If the stored attribute value is
        /// "1", the open tag goes before the reference and the close tag after it. Any other value
        /// reverses them. After that, the after-list also gets the nearest earlier element with the
        /// same name, or the close tag if there is none. Example: b="1" with no earlier b gives
        /// before [b open] and after [b close, b close].
        /// </summary>
        private static void AddSurroundingFormattingTagToList(
            TransUnitElement tue,
            List<ITransUnitObject> elementsToInsertBefore,
            List<ITransUnitObject> elementsToInsertAfter,
            TransUnitElement open,
            TransUnitElement close,
            string attname,
            Dictionary<string, TransUnitElement> lastFormattings
            )
        {
            // Only the exact value "1" counts as on. "0", or any other value, puts the close tag
            // before the reference.
            if (tue.GetAttributeValue(attname) == @"1")
            {
                elementsToInsertBefore.Add(open);
                elementsToInsertAfter.Add(close);
            }
            else
            {
                elementsToInsertBefore.Add(close);
                elementsToInsertAfter.Add(open);
            }

            // The nearest earlier element with this name is added to the after-list as the same
            // object, which means it appears in the list a second time.
            if (lastFormattings.ContainsKey(open.Name))
            {
                elementsToInsertAfter.Add(lastFormattings[open.Name]);
            }
            else
            {
                elementsToInsertAfter.Add(close);
            }
        }

        /// <summary>
        /// If the tue is a footnote or endnote footnote ref or tag, 
        /// it will add attributes such as b="1" or i="1" to the tue.
        /// If such a tag does not exist, it will explicitly add 
        /// b="0" or i="0".
        /// </summary>
        private void AddExplicitFormattingInformation(
            TransUnitElement tue, List<ITransUnitObject> list)
        {
            // Scans every element before the reference back to the start of the list. For each
            // formatting name it finds, it adds one attribute to the reference, set from the
            // nearest such element. Names that never occur before the reference get no attribute.
            int indexOfTue = list.IndexOf(tue);
            for (int i = indexOfTue - 1; i >= 0; i--)
            {
                if (!(list[i] is TransUnitElement))
                    continue;

                TransUnitElement currentTue = list[i] as TransUnitElement;
                // These names match the attribute names that
                // GetSurroundingFormattingFromAttributes reads back on export.
                if (currentTue.Name == @"b" ||
                    currentTue.Name == @"i" ||
                    currentTue.Name == @"underline-sng" ||
                    currentTue.Name == @"vertAlign-sub" ||
                    currentTue.Name == @"vertAlign-super")
                {
                    //formatting tag found
                    if (!tue.HasAttribute(currentTue.Name, false))
                        //no formatting added previously.
                    {
                        // The nearest earlier tag decides the value, because names already added
                        // are skipped further back. Example: [b open, text, b close, reference]
                        // gives b="0".
                        string init = currentTue.GetAttributeValue(@"transform") == @"open" ? "1" : "0";
                        tue.AddAttribute(
                            new TransUnitAttribute(
                            currentTue.Name, null, init)
                        );
                    }
                }
            }
        }

        /// <summary>
        /// Replaces each element whose name starts with "mmq-" and is not in specialMmqTagNames
        /// with a copy named without those four characters. For example, "mmq-x" becomes "x".
        /// </summary>
        private void LooseMMQPrefix(List<ITransUnitObject> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] is TransUnitElement)
                {
                    TransUnitElement tue = list[i] as TransUnitElement;
                    // IndexOf equal to 0 means the prefix sits at the very start of the name. A
                    // match found later in the name does not count.
                    if(tue.Name.IndexOf("mmq-") == 0 && 
                        !specialMmqTagNames.Contains(tue.Name))
                    {
                        // The copy keeps the namespace URI, the empty, close and simple-token
                        // flags, and the type of the original element.
                        TransUnitElement newTue = new TransUnitElement(tue.Name.Substring(4), 
                            tue.NamespaceURI, tue.IsEmpty, tue.IsClose, tue.IsSimpleToken, tue.Type);
                        foreach (TransUnitAttribute attribute in tue.Attributes)
                        {
                            newTue.AddAttribute(attribute);
                        }
                        // The same attribute and child objects are added to the new element, so
                        // the original and the copy hold the same objects.
                        foreach (var child in tue.Childs)
                        {
                            newTue.Childs.Add(child);
                        }
                        
                        // The copy is put at the same index, so the loop's next pass moves on to
                        // the following object.
                        list.RemoveAt(i);
                        list.Insert(i, newTue);
                    }
                }
            }
        }
    }
}
