/*
 * Turns each parsed tag into converter state before its content is handled. A format-specific
 * preprocessing step rewrites tag types and attributes for several office and layout formats and
 * emits formatting control characters. Other steps read context, comment, structural context and
 * preview attributes into the shared stack, or into a per-tag holder for empty tags. Empty tags
 * keep their values in an EmptyTagExtraInfo for the caller to consume later, while open tags hand
 * them to the stack at once. The inline-tag and translatability helpers write to the shared string
 * and fill buffers, and two small helpers split a processing-instruction string into its name and
 * value.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Linq;

using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using System.Text;


namespace RentaZo.DocConverters.XML
{
	/// <summary>
	/// XMLConverter class.
	/// </summary>
	public partial class XMLConverter : CharacterBasedConverterBase, IDocumentExaminer
	{
        /// <summary>
        /// This method reads special handling attrbitues from a tag,
        /// and stores their values in the context/comment/preview ID/struct context
        /// stacks.
        /// </summary>
        /// <param name="tag">The tag</param>
        /// <param name="akttag"></param>
        /// <returns>True if this element needed 7798 special treatment.</returns>
        private bool ProcessExtraTagInfoFromStructuralOpeningTag(ExITag tag, XmlTag_v2 akttag, out EmptyTagExtraInfo emptyTagExtraInfo)
        {
            // Becomes true once any attribute is translated or the tag qualifies for the 7798
            // special treatment; once true it stays true for the remaining attributes.
            bool ret = false;

            // Stays null for open and close tags. Every later write to it sits on a path guarded
            // by tag.Type == OpenClose, which is exactly when it is created below.
            emptyTagExtraInfo = null;

            if (tag.Type == ExITagType.OpenClose)
            {
                emptyTagExtraInfo = new EmptyTagExtraInfo();
            }

            // With no attributes the loop is skipped, the method returns false and an empty tag
            // still gets an empty holder. Each attribute is matched to its configuration entry by
            // name, honouring the case-insensitivity setting. An attribute without an entry is
            // still passed to TranslateAttribute and the 7798 check, but skips all context
            // handling below.
            for (int iAtts = 0; iAtts < tag.Attributes.Length; iAtts++)
            {
                XmlAttribute_v2 akttagattr = akttag.GetAttribute(tag.Attributes[iAtts].Name, this.handleNamesCaseInsensitive);

                if (this.TranslateAttribute(akttagattr, tag, akttag))
                {
                    ret = true;
                }

                // 7798 special handling
                if (!ret)
                {
                    // The 7798 check looks only at the tag and the stack, not at the current
                    // attribute, so it runs again for each attribute until ret becomes true; after
                    // that the short-circuit skips it.
                    ret = Needs7798SpecialTreatment(tag);
                }

                // Process context type attributes ( can be either MARK, or MARKCONTEXT )
                // if they are present in the current tag. Remember that they will apply
                // for this tag's data OR for this tag and its siblings since that seems
                // to be how this always worked...
                //
                // Just for context, here are the semantics explained:
                // AttributeContextCommentType.None -> do nothing (no special treatment)
                // AttributeContextCommentType.ThisTag -> an XML tag with < TAGNAME MARKCONTEXT="something" ...> tag
                // AttributeContextCommentType.ThisTagAndItsSiblings -> an XML tag with < TAGNAME MARKCONTEXT-ONSIBLINGS="something" ...> tag
                // AttributeContextCommentType.AttributeOnly -> an ATTRIBUTE with MARK="something".
                if (null != akttagattr)
                {
                    // All ok by default.
                    bool ok = true;

                    // We build the decorated value for all of these cases.
                    string decval = HelperMethods.HandleContextNewLines(HelperMethods.ProcessEntities(this.filterconfig, tag.Attributes[iAtts].Value, false));

                    // Context values are entity-decoded and newline-adjusted. An empty tag's
                    // Content context is parked in the holder, so ok stays true. Every other path
                    // goes through the stack setters, and a false result from them is logged as a
                    // context redefinition below.
                    switch (akttagattr.ContextType)
                    {
                        // For an empty tag the value waits in the holder until the caller consumes
                        // it at the tag's end; for an open tag the stack receives it at once.
                        case AttributeContextCommentType.Content:
                            // If this is an empty tag, that is, it looks like <tag optionA="valueA" ... optionN="valueN"/name, just remember
                            // it, we'll consume it at the end.
                            if (tag.Type == ExITagType.OpenClose)
                            {
                                // If several Content-context attributes appear on the same empty
                                // tag, each overwrites the holder's Context, so the last one wins.
                                emptyTagExtraInfo.Context = decval;
                            }
                            else
                            {
                                // If this is an open tag, then we need to be able to consume it as soon as possible.
                                ok = this.stack.SetContextForContent(decval);
                            }

                            break;

                        // For an empty tag both kinds are narrowed to content-only on the stack
                        // rather than parked in the holder; an open tag registers the value for
                        // its content and its siblings.
                        case AttributeContextCommentType.ContentAndSibling:
                        case AttributeContextCommentType.AttributeOnly:
                            // If this is an empty tag, the context applies to the current content only.
                            if (tag.Type == ExITagType.OpenClose)
                            {
                                ok = this.stack.SetContextForContent(decval);
                            }
                            else
                            {
                                // If this is an open tag, then we need to be able to consume it as soon as possible.
                                ok = this.stack.SetContextForContentAndSibling(decval);
                            }

                            break;
                    }

                    // Only the context setters can clear ok; the comment, structural context and
                    // preview ID handling below reports no failure.
                    if (!ok)
                    {
                        LogContextRedefinition();
                    }

                    // We build the decorated value for all of these cases.
                    string val = HelperMethods.ProcessEntities(this.filterconfig, tag.Attributes[iAtts].Value, false);

                    // Comments are entity-decoded but, unlike context and structural context, not
                    // passed through HandleContextNewLines. The routing mirrors the context
                    // switch: Content on an empty tag waits in the holder, and everything else
                    // goes onto the stack.
                    switch (akttagattr.CommentType)
                    {
                        case AttributeContextCommentType.Content:
                            if (tag.Type == ExITagType.OpenClose)
                            {
                                emptyTagExtraInfo.Comment = val;
                            }
                            else
                            {
                                this.stack.AddCommentForContent(val);
                            }

                            break;

                        case AttributeContextCommentType.ContentAndSibling:
                        case AttributeContextCommentType.AttributeOnly:
                            if (tag.Type == ExITagType.OpenClose)
                            {
                                this.stack.AddCommentForContent(val);
                            }
                            else
                            {
                                this.stack.AddCommentForContentAndSibling(val);
                            }

                            break;
                    }

                    // We build the decorated value for all of these cases.
                    string structval = HelperMethods.HandleContextNewLines(HelperMethods.ProcessEntities(this.filterconfig, tag.Attributes[iAtts].Value, false));

                    // Only Content and ContentAndSibling are handled here, so an AttributeOnly
                    // structural context leaves both the stack and the holder untouched. The
                    // Content branch tests for a non-empty tag first, the reverse of the other
                    // switches, but routes the same way.
                    switch (akttagattr.StructContextType)
                    {
                        case AttributeContextCommentType.Content:
                            if (tag.Type != ExITagType.OpenClose)
                            {
                                this.stack.SetStructContextForContent(structval);
                            }
                            else
                            {
                                emptyTagExtraInfo.StrucutralContext = structval;
                            }

                            break;

                        case AttributeContextCommentType.ContentAndSibling:
                            if (tag.Type == ExITagType.OpenClose)
                            {
                                this.stack.SetStructContextForContent(structval);
                            }
                            else
                            {
                                this.stack.SetStructContextForContentAndSibling(structval);
                            }

                            break;
                    }

                    // We directly extract this value, but we are prepared for a context/comment setup inside.
                    string previewVal = HelperMethods.ProcessEntities(this.filterconfig, tag.Attributes[iAtts].Value, false);

                    // Only the first preview URL attribute is kept as the base URL. The flags are
                    // instance state, so every later one is ignored and only the first repeat
                    // produces a warning, reported with its line and column.
                    if (akttagattr.IsPreviewUrl)
                    {
                        if (!this.isPreviewUrlDefined)
                        {
                            externalPreviewInfoBaseUrl = previewVal;
                            isPreviewUrlDefined = true;
                        }
                        else
                        {
                            if (!this.isPreviewUrlDefinedWarningShown)
                            {
                                // The resource string receives the current line and column as its
                                // two format arguments.
                                string msg = RentaZoResourceManager.Instance.GetString("XmlConverter.TagPreviewUrlError");
                                msg = String.Format(msg, this.origFile.Line, this.origFile.Column);
                                this.progressListener.LogWarning(msg);

                                isPreviewUrlDefinedWarningShown = true;
                            }
                        }
                    }

                    // Preview IDs follow the same routing as comments: the holder for Content on
                    // an empty tag, content-only on the stack for the other empty-tag cases, and
                    // content plus siblings on the stack for open tags.
                    switch (akttagattr.PreviewIdType)
                    {
                        case AttributeContextCommentType.Content:
                            if (tag.Type != ExITagType.OpenClose)
                            {
                                this.stack.AddPreviewIdForContent(previewVal);
                            }
                            else
                            {
                                emptyTagExtraInfo.PreviewId = previewVal;
                            }

                            break;

                        case AttributeContextCommentType.ContentAndSibling:
                        case AttributeContextCommentType.AttributeOnly:
                            if (tag.Type == ExITagType.OpenClose)
                            {
                                this.stack.AddPreviewIdForContent(previewVal);
                            }
                            else
                            {
                                this.stack.AddPreviewIdForContentAndSibling(previewVal);
                            }

                            break;
                    }

                    // Check if to store this attribute value for externally processed preview.
                    bool c1OnAttr = AttributeContextCommentType.AttributeOnly == akttagattr.CommentType;
                    // Any of the three AttributeOnly markings also records the attribute with the
                    // stack's current decorated XPath and source position.
                    bool c2OnAttr = AttributeContextCommentType.AttributeOnly == akttagattr.ContextType;
                    bool c3OnAttr = AttributeContextCommentType.AttributeOnly == akttagattr.PreviewIdType;

                    if (c1OnAttr || c2OnAttr || c3OnAttr)
                    {
                        // Each slot carries the raw attribute value, without entity processing,
                        // only for the kinds marked AttributeOnly and null for the rest; a
                        // comment-only marking yields (value, null, null). The last argument is
                        // true for open and close tags and false for empty ones.
                        string commVal = c1OnAttr ? tag.Attributes[iAtts].Value : null;
                        string contVal = c2OnAttr ? tag.Attributes[iAtts].Value : null;
                        string prevVal = c3OnAttr ? tag.Attributes[iAtts].Value : null;

                        this.precedingExtraInfoManager.AddInfoForAttribute(this.stack.DecoratedXpath, commVal, contVal, prevVal, this.origFile.Line, this.origFile.Column, emptyTagExtraInfo == null);
                    }
                }
            }

            // Reports only translation or 7798 need. Context data has already been applied as a
            // side effect, and for empty tags the caller must still consume emptyTagExtraInfo.
            return ret;
        }

        /// <summary>
        /// Checks all extratag collector singletons for leaking content.
        /// </summary>
        /// <param name="state">Current element or file state.</param>
        private void CheckExtraTagInfoConditions(RentaZoXmlReaderStates state)
        {
            // Runs the same condition check on each of the four collectors (context, structural
            // context, comment, preview ID), passing the reader state and the current source
            // position so each can report against it.
            this.tagContext.CheckExtraTagInfoCondition(state, this.origFile.Line, this.origFile.Column);
            this.tagStructContext.CheckExtraTagInfoCondition(state, this.origFile.Line, this.origFile.Column);
            this.tagComment.CheckExtraTagInfoCondition(state, this.origFile.Line, this.origFile.Column);
            this.tagPreviewId.CheckExtraTagInfoCondition(state, this.origFile.Line, this.origFile.Column);
        }

        /// <summary>
        /// Determines whether a param tag inside an object tag needs 7798 special treatment.
        /// </summary>
        /// <param name="tag">The tag being checked.</param>
        private bool Needs7798SpecialTreatment(ExITag tag)
        {
            // Applies only to HTML input. The tag must be a param element whose parent on the
            // stack is object, or a param nested in a param under object, and it must carry a name
            // attribute with a trigger value. Names are compared lowercased, so PARAM inside
            // OBJECT also matches.
            bool ret = false;

            if (this.filetype == XmlType.html && tag.Name.ToLowerInvariant() == "param")
            {
                // && binds tighter than ||, so this reads as (at least one entry and top is
                // object) or (at least two entries, top is param and the one below is object). The
                // count checks come first, so the top-name lookups only run when those entries
                // exist.
                if (this.stack.Count >= 1 && this.stack.TopTagName.ToLowerInvariant() == "object" ||
                    this.stack.Count >= 2 && this.stack.TopTagName.ToLowerInvariant() == "param" && this.stack.Top2ndTagName.ToLowerInvariant() == "object")
                {
                    // Example: <param name="Keyword" value="..."> directly under <object> matches,
                    // because the name value lowercases to keyword.
                    if (tag.Attributes.Any(x => x.Name.ToLowerInvariant() == "name" && this.Is7798TranslationTriggerValue(x.Value)))
                    {
                        ret = true;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// This method determines wether the attribute value has a constant that suggests
        /// it needs 7798 special treatment.
        /// </summary>
        /// <param name="attval">Attribute value</param>
        /// <returns>True if the attribute value is a trigger.</returns>
        private bool Is7798TranslationTriggerValue(string attval)
        {
            // Lowercasing makes Button, BUTTON and button equivalent; button and keyword are
            // triggers in every mode.
            attval = attval.ToLowerInvariant();

            if (attval == "button" || attval == "keyword")
            {
                return true;
            }
            else
            {
                // The RoboHelp flag widens the trigger set to command and itemN values.
                if (this.IsRobohelpFor7798SpetialTreatment)
                {
                    if (attval == "command")
                    {
                        return true;
                    }

                    int lastItemNo;
                    // Matches item followed by something int.TryParse accepts. item12 passes, item
                    // alone fails the length test, and items fails the parse. Since TryParse
                    // allows a leading sign and surrounding whitespace, item-3 also passes.
                    if (attval.Length > 4 && attval.Substring(0, 4) == "item" && int.TryParse(attval.Substring(4), out lastItemNo))
                    {
                        return true;
                    }
                }
            }

            // Any other value, and command or itemN when the RoboHelp flag is off, is not a
            // trigger.
            return false;
        }

        /// <summary>
        /// Handles inline tags if we are in a translatable environment.
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="akttag"></param>
        /// <param name="originalTranslatableEnvironment"></param>
        private void HandleInlineTagInTranslatableEnvironment(ExITag tag, XmlTag_v2 akttag, Stack.TranslatabilityState originalTranslatableEnvironment)
        {
            // Segment-part inline tags are written out as an opening mark, and the buffer gets a
            // start-content control character. Every other inline tag becomes a placeholder
            // character in the translatable text, and its markup is kept in the fill buffer.
            if (true == akttag.TreatAsSegmentPart)
            {
                // The data-type attribute is left out for pptx, docx and xlsx and written for
                // every other file type. The translatability flag passed on is the negation of the
                // tag configuration's non-translatable verdict for this tag.
                bool omitDataTypeAttribute = (XmlType.pptx == this.filetype || XmlType.docx == this.filetype || XmlType.xlsx == this.filetype);

                AddOpenTagToMRD(tag, akttag, !omitDataTypeAttribute, !akttag.IsNonTranslatable(tag).NonTranslatable, originalTranslatableEnvironment);

                AddConvertControlerControlCharToStringBuffer(ConverterControlChars.StartTagContentControler);
            }
            else
            {
                if (this.createPreveiwFile == true)
                {
                    // When a preview file is being built, the placeholder is recorded together
                    // with the current length of the preview output.
                    this.buffer.AddTransData(ConverterControlChars.InlineTag.ToString(), this.xmlPreveiwFile.Length);
                }
                else
                {
                    this.buffer.AddTransData(ConverterControlChars.InlineTag.ToString());
                }

                // Empty tags get a single inline marker, and open tags get a start-inline marker
                // instead.
                if (tag.Type == ExITagType.OpenClose)
                {
                    this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.InlineTag);
                }
                else
                {
                    this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.StartInlineTag);
                }

                // When the configuration breaks the segment after this tag, the end-of-content
                // marker follows the inline marker, before the tag's markup reaches the fill
                // buffer.
                if (akttag.BreakSegmentAfterTag(tag))
                {
                    this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.EndTagContentControler);
                }

                this.AddInlineTagToFillBuffer(akttag, tag);
            }
        }

        /// <summary>
        /// Handles the tracking of translatability changes.
        /// </summary>
        /// <param name="tag">Tag to check.</param>
        /// <param name="akttag">Tag desc.</param>
        /// <returns></returns>
        private Stack.TranslatabilityEnvironmentChangeType DetermineTranslatabilityChange(ExITag tag, XmlTag_v2 akttag)
        {
            // Empty tags, and open or close tags the configuration treats as empty, leave the
            // translatability environment unchanged.
            Stack.TranslatabilityEnvironmentChangeType envChange = Stack.TranslatabilityEnvironmentChangeType.None;

            if (tag.Type == ExITagType.Open && !this.filterconfig.TreatOpenTagAsEmpty(tag.Name))
            {
                // The first argument is true when the tag has no configuration entry or is not
                // inline, so unconfigured tags count like block tags. Open tags supply their own
                // computed translatability, while close tags pass only their name and leave the
                // decision to the stack.
                envChange = this.stack.DetermineTranslatabilityChange(akttag == null || (akttag != null && akttag.Inline == false), this.CalculateTranslatability(tag, akttag, false));
            }
            else if (tag.Type == ExITagType.Close && !this.filterconfig.TreatOpenTagAsEmpty(tag.Name))
            {
                envChange = this.stack.DetermineTranslatabilityChange(tag.Name, akttag == null || (akttag != null && akttag.Inline == false));
            }

            return envChange;
        }

        /// <summary>
        /// Sets the proper data type and translatability status for tags that have
        /// no corresponding XML configuration entry based on custom rules for the
        /// various document types.
        /// </summary>
        /// <param name="tag">The XML tag to be fake-configured</param>
        /// <param name="akttag">The tag configuration</param>
        /// <returns>TRUE if inline tag must be treated as segment part. FALSE otherwise.</returns>
        private bool PreprocessTag(ExITag tag, ref XmlTag_v2 akttag)
        {
            // Set by any format branch that consumed the tag as a formatting or track-change
            // marker, telling the caller to treat the tag as inline.
            bool treatTagAsInline = false;

            // MIF Font and struct-Font tags carry their direction in a tagtype attribute. It is
            // removed, and "o" makes the tag an open tag while any other value makes it a close
            // tag.
            if (XmlType.mif == this.filetype)
            {
                if (tag.Name == "Font" || tag.Name == "struct-Font")
                {
                    foreach (ExAttr attr in tag.Attributes)
                    {
                        if (attr.Name == "tagtype")
                        {
                            string val = attr.Value;
                            // Replacing tag.Attributes inside the loop does not disturb it,
                            // because foreach over an array evaluates the array once. If tagtype
                            // appears twice, each occurrence is removed in turn and the last one
                            // decides the type.
                            List<ExAttr> attrs = new List<ExAttr>(tag.Attributes);
                            attrs.Remove(attr);
                            tag.Attributes = attrs.ToArray();
                            tag.Type = (val == "o" ? ExITagType.Open : ExITagType.Close);
                        }
                    }
                }
            }

            // The IDML, ODT and INX branches switch on origFile.Name rather than tag.Name. A close
            // tag emits the end marker, while open and empty tags both emit the start marker;
            // names outside the switch leave treatTagAsInline as it was.
            if (XmlType.idml == this.filetype)
            {
                bool handled = true;
                switch (this.origFile.Name)
                {
                    case "b":
                        if (tag.Type == ExITagType.Close)
                            this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.EndBoldTagInIdml);
                        else
                            this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.StartBoldTagInIdml);
                        break;
                    case "i":
                        if (tag.Type == ExITagType.Close)
                            this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.EndItalicTagInIdml);
                        else
                            this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.StartItalicTagInIdml);
                        break;
                    case "u":
                        if (tag.Type == ExITagType.Close)
                            this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.EndUnderlineTagInIdml);
                        else
                            this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.StartUnderlineTagInIdml);
                        break;

                    default:
                        handled = false;
                        break;
                }
                if (handled)
                    treatTagAsInline = true;
            }

            // In ODT an rtl close tag switches back to left-to-right, and an rtl open or empty tag
            // starts right-to-left, only when the preprocessing flag is on. The bold, italic and
            // underline mapping below runs regardless of that flag.
            if (XmlType.odt == this.filetype)
            {
                if (tag.Name == "rtl" && this.usePreprocForItags)
                {
                    if (tag.Type == ExITagType.Close)
                    {
                        this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.FormattingLeftToRightStart);
                    }
                    else
                    {
                        this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.FormattingRightToLeftStart);
                    }
                    treatTagAsInline = true;
                }

                bool handled = true;
                switch (this.origFile.Name)
                {
                    case "b":
                        if (tag.Type == ExITagType.Close)
                            this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.EndBoldTagInIdml);
                        else
                            this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.StartBoldTagInIdml);
                        break;
                    case "i":
                        if (tag.Type == ExITagType.Close)
                            this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.EndItalicTagInIdml);
                        else
                            this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.StartItalicTagInIdml);
                        break;
                    case "u":
                        if (tag.Type == ExITagType.Close)
                            this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.EndUnderlineTagInIdml);
                        else
                            this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.StartUnderlineTagInIdml);
                        break;

                    default:
                        handled = false;
                        break;
                }
                if (handled)
                    treatTagAsInline = true;
            }

            // INX uses the full words bold, italic and underline rather than the single letters
            // used by IDML and ODT.
            if (XmlType.inx == this.filetype)
            {
                bool handled = true;
                switch (this.origFile.Name)
                {
                    case "bold":
                        if (tag.Type == ExITagType.Close)
                            this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.EndBoldTagInIdml);
                        else
                            this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.StartBoldTagInIdml);
                        break;
                    case "italic":
                        if (tag.Type == ExITagType.Close)
                            this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.EndItalicTagInIdml);
                        else
                            this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.StartItalicTagInIdml);
                        break;
                    case "underline":
                        if (tag.Type == ExITagType.Close)
                            this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.EndUnderlineTagInIdml);
                        else
                            this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.StartUnderlineTagInIdml);
                        break;

                    default:
                        handled = false;
                        break;
                }
                if (handled)
                    treatTagAsInline = true;
            }

            // Nothing here runs unless the preprocessing flag is on. The transform attributes are
            // resolved first because they rewrite tag.Type, which the formatting switch below
            // reads.
            if (XmlType.pptx == this.filetype || XmlType.docx == this.filetype)
            {
                if (this.usePreprocForItags)
                {
                    if (XmlType.docx == this.filetype)
                    {
                        string transformType = null;
                        ExAttr transformAttribute = null;

                        // In docx a drawingmltag marker selects the DrawingML transform (o/c);
                        // without it the WordprocessingML transform (open/close/openclose)
                        // applies. For docx all attributes are scanned, so the last transform
                        // attribute wins, whereas pptx stops at the first.
                        bool hasDrawingMLMarker = false;

                        foreach (ExAttr att in tag.Attributes)
                        {
                            if (att.Name == "transform")
                            {
                                transformType = att.Value;
                                transformAttribute = att;
                            }

                            if (att.Name == "drawingmltag")
                            {
                                hasDrawingMLMarker = true;
                            }
                        }

                        if (hasDrawingMLMarker)
                        {
                            // remove the drawingmltag attrib
                            tag.Attributes = tag.Attributes.Where(a => a.Name != "drawingmltag").ToArray();

                            // do drawingml specific transformation only
                            this.PreprocessDrawingMLTag(tag, transformAttribute, transformType);
                        }
                        else
                        {
                            this.PreprocessWordProcessingMLTag(tag, transformAttribute, transformType);
                        }
                    }

                    if (XmlType.pptx == this.filetype)
                    {
                        string transformType = null;
                        ExAttr transformAttribute = null;

                        foreach (ExAttr att in tag.Attributes)
                        {
                            if (att.Name == "transform")
                            {
                                transformType = att.Value;
                                transformAttribute = att;
                                break;
                            }
                        }

                        this.PreprocessDrawingMLTag(tag, transformAttribute, transformType);
                    }

                    // rtl-on and rtl-off emit direction markers whatever the tag type, and
                    // underline-none always emits the end-underline marker, even for an open tag.
                    // The other names use the tag type as in the IDML branch.
                    bool specialExportInhibitionCase = true;
                    switch (this.origFile.Name)
                    {
                        case "rtl-on":
                            this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.FormattingRightToLeftStart);
                            break;
                        case "rtl-off":
                            this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.FormattingLeftToRightStart);
                            break;
                        case "b":
                            if (tag.Type == ExITagType.Close)
                                this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.EndBoldTagInIdml);
                            else
                                this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.StartBoldTagInIdml);
                            break;
                        case "i":
                            if (tag.Type == ExITagType.Close)
                                this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.EndItalicTagInIdml);
                            else
                                this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.StartItalicTagInIdml);
                            break;
                        case "underline-sng":
                            if (tag.Type == ExITagType.Close)
                                this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.EndUnderlineTagInIdml);
                            else
                                this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.StartUnderlineTagInIdml);
                            break;
                        case "underline-none":
                            this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.EndUnderlineTagInIdml);
                            break;
                        case "vertAlign-sub":
                            if (tag.Type == ExITagType.Close)
                                this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.EndSubTagInIdml);
                            else
                                this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.StartSubTagInIdml);
                            break;
                        case "vertAlign-super":
                            if (tag.Type == ExITagType.Close)
                                this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.EndSuperTagInIdml);
                            else
                                this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.StartSuperTagInIdml);
                            break;
                        default:
                            specialExportInhibitionCase = false;
                            break;
                    }
                    if (specialExportInhibitionCase)
                        treatTagAsInline = true;

                    // if this is an inline open/close/open+close tag that is translatable, export it converted into its own mrk tag
                    akttag = this.filterconfig.GetTag(this.origFile.Name, this.handleNamesCaseInsensitive);
                    // Only inline tags configured as segment parts are prepared for export as
                    // their own marked tag, with a separate routine for pptx and for docx.
                    if (akttag != null && akttag.Inline && akttag.TreatAsSegmentPart)
                    {
                        if (XmlType.pptx == this.filetype)
                        {
                            this.PreprocessPPTXInlineTagForExport(tag);
                        }
                        if (XmlType.docx == this.filetype || XmlType.xlsx == this.filetype)
                        {
                            this.PreprocessDOCXInlineTagForExport(tag);
                        }
                    }
                }
            }

            if (XmlType.xlsx == this.filetype)
            {
                if (this.usePreprocForItags)
                {
                    if (tag.Name == "mq-ch")
                    {
                        tag.Name = "mq:ch"; //for valid xml
                    }

                    // Unlike the other formats, xlsx emits a marker only for open and close tags.
                    // An empty b, i, u, sub or super tag emits nothing but is still reported as
                    // inline.
                    bool specialExportInhibitionCase = true;
                    switch (this.origFile.Name)
                    {
                        case "b":
                            if (tag.Type == ExITagType.Open)
                                this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.StartBoldTagInIdml);
                            if (tag.Type == ExITagType.Close)
                                this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.EndBoldTagInIdml);
                            break;
                        case "i":
                            if (tag.Type == ExITagType.Open)
                                this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.StartItalicTagInIdml);
                            if (tag.Type == ExITagType.Close)
                                this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.EndItalicTagInIdml);
                            break;
                        case "u":
                            if (tag.Type == ExITagType.Open)
                                this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.StartUnderlineTagInIdml);
                            if (tag.Type == ExITagType.Close)
                                this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.EndUnderlineTagInIdml);
                            break;
                        case "sub":
                            if (tag.Type == ExITagType.Open)
                                this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.StartSubTagInIdml);
                            if (tag.Type == ExITagType.Close)
                                this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.EndSubTagInIdml);
                            break;
                        case "super":
                            if (tag.Type == ExITagType.Open)
                                this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.StartSuperTagInIdml);
                            if (tag.Type == ExITagType.Close)
                                this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.EndSuperTagInIdml);
                            break;
                        default:
                            specialExportInhibitionCase = false;
                            break;
                    }
                    if (specialExportInhibitionCase)
                        treatTagAsInline = true;
                }
            }

            if (XmlType.imageloca == this.filetype)
            {
                // Returns true only for if elements, each of which emits exactly one formatting
                // marker.
                if (this.ImageLocalizationRelatedTagPreprocessing(tag))
                {
                    treatTagAsInline = true;
                }
            }

            // For docx and autodetected input, tags configured with a track-change source become
            // track-change markers, and empty tags are left alone. akttag is looked up again here,
            // overwriting any earlier lookup in this method for the caller.
            if (XmlType.docx == this.filetype || XmlType.autodetect == this.filetype)
            {
                akttag = this.filterconfig.GetTag(this.origFile.Name, this.handleNamesCaseInsensitive);
                if (akttag != null && akttag.TrackChangeSource != TrackChangeSource.None && tag.Type != ExITagType.OpenClose)
                {
                    if (ExITagType.Close == tag.Type)
                    {
                        // On close the end marker is written before the entry is popped by name.
                        // On open the start marker and change information are written before the
                        // entry is pushed, so the stack follows the nesting of track-change tags.
                        this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.TrackChangeEndTag);
                        this.stack.PopTrackChangesStackEntry(akttag.Name);
                    }
                    else
                    {
                        this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.TrackChangeStartTag);
                        this.AddChangeTrackInfoToFillBuffer(akttag, tag);
                        this.stack.PushTrackChangesStackEntry(akttag);
                    }
                    treatTagAsInline = true;
                }
            }

            return treatTagAsInline;
        }

        #region PreProcess methods

        /// <summary>
        /// This method does preprocessing before export for WordProcessingML elements with attribute transform
        /// 
        /// Tag options are:
        /// transform="open" -> ExITagType.StartTag,
        /// transform="close" -> ExITagType.EndTag,
        /// transform="openclose" -> ExITagType.EmptyTag,
        /// </summary>
        /// <param name="tag">The tag being preprocessed</param>
        /// <param name="tra">we remove the original transform Attribute out of the Tag attribute Array</param>
        /// <param name="transformType">the art of transform we do Tag open/close or openclose</param>
        private void PreprocessWordProcessingMLTag(ExITag tag, ExAttr tra, string transformType)
        {
            // remove the transform attrib
            if (tra != null)
            {
                // The transform attribute is stripped whenever it exists, even for tags whose type
                // is then left unchanged.
                tag.Attributes = tag.Attributes.Where(a => a.Name != "transform").ToArray();
            }
            if (transformType != null)
            {
                // The rewrite applies to tags without struct- in their name, plus struct-rpr and
                // struct-idx, and struct-idx always becomes an empty tag whatever the transform
                // value. Example: struct-p with transform="open" loses the attribute but keeps its
                // type, while r with transform="close" becomes a close tag.
                if (!tag.Name.Contains("struct-") || tag.Name == "struct-rpr" || tag.Name == "struct-idx")
                {
                    if (tag.Name == "struct-idx")
                    {
                        tag.Type = ExITagType.OpenClose;
                    }
                    else
                    {
                        switch (transformType)
                        {
                            case "open":
                                tag.Type = ExITagType.Open;
                                break;
                            case "close":
                                tag.Type = ExITagType.Close;
                                break;
                            case "openclose":
                                tag.Type = ExITagType.OpenClose;
                                break;
                            default:
                                // Any other transform value on a tag that qualified above throws.
                                throw new Exception("Unexpected transform type.");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This method does preprocessing before export for DrawingML elements with attribute transform
        /// 
        /// Tag options are:
        /// transform="o" -> ExITagType.StartTag,
        /// transform="c" -> ExITagType.EndTag,
        /// </summary>
        /// <param name="tag">The tag being preprocessed</param>
        /// <param name="tra">we remove the original transform Attribute out of the Tag attribute Array</param>
        /// <param name="transformType">the art of transform we do "o" -> Tag open, "c" -> Tag close</param>
        private void PreprocessDrawingMLTag(ExITag tag, ExAttr tra, string transformType)
        {
            // remove the transform attrib
            if (tra != null)
            {
                // Unlike the WordprocessingML version, every tag with a transform value is
                // rewritten here, and only o and c are accepted. openclose or any other value
                // throws, so DrawingML tags cannot be turned into empty tags this way.
                tag.Attributes = tag.Attributes.Where(a => a.Name != "transform").ToArray();
            }
            if (transformType != null)
                switch (transformType)
                {
                    case "o":
                        tag.Type = ExITagType.Open;
                        break;
                    case "c":
                        tag.Type = ExITagType.Close;
                        break;
                    default:
                        throw new Exception("Unexpected transform type.");
                }
        }

        /// <summary>
        /// Preparation for imageloc internal tag handling.
        /// </summary>
        /// <param name="tag">Tag being considered.</param>
        /// <returns>True, if to treat this as inline tag.</returns>
        private bool ImageLocalizationRelatedTagPreprocessing(ExITag tag)
        {
            // Guard: this step belongs to image localization input only.
            if (XmlType.imageloca != this.filetype)
            {
                throw new Exception("This should be reached only through image loca workflow.");
            }

            // We have to turn the alterate tag name into the existing one.
            if (origFile.Name != "if")
            {
                // Any element other than if is left for normal processing and is not treated as
                // inline.
                return false;
            }

            // The face (f) and begin/end (t) attributes are read. If one is repeated the last
            // occurrence wins, and if one is missing it stays null and the checks below throw.
            // Both attributes remain on the tag.
            string beginendFrag = null;
            string faceFrag = null;
            foreach (ExAttr attr in tag.Attributes)
            {
                if (attr.Name == "f")
                {
                    faceFrag = attr.Value;
                }

                if (attr.Name == "t")
                {
                    beginendFrag = attr.Value;
                }
            }



            // t must be o or c, and f one of b, i, u, sub or sup, so the switch below always emits
            // exactly one marker. Example: f="sup" with t="o" emits the superscript start marker,
            // and with t="c" its end marker.
            if (beginendFrag != "o" && beginendFrag != "c")
            {
                throw new Exception("Image loca formating type can only be o=open and c=close.");
            }

            if (faceFrag != "b" && faceFrag != "i" && faceFrag != "u" && faceFrag != "sup" && faceFrag != "sub")
            {
                throw new Exception("Image loca formating format can only be b/i/u/sub/sup.");
            }

            switch (faceFrag)
            {
                case "b":
                    if (beginendFrag == "c")
                    {
                        this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.EndBoldTagInIdml);
                    }
                    else
                    {
                        this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.StartBoldTagInIdml);
                    }

                    break;
                case "i":
                    if (beginendFrag == "c")
                    {
                        this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.EndItalicTagInIdml);
                    }
                    else
                    {
                        this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.StartItalicTagInIdml);
                    }

                    break;
                case "u":
                    if (beginendFrag == "c")
                    {
                        this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.EndUnderlineTagInIdml);
                    }
                    else
                    {
                        this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.StartUnderlineTagInIdml);
                    }

                    break;
                case "sub":
                    if (beginendFrag == "c")
                    {
                        this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.EndSubTagInIdml);
                    }
                    else
                    {
                        this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.StartSubTagInIdml);
                    }

                    break;
                case "sup":
                    if (beginendFrag == "c")
                    {
                        this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.EndSuperTagInIdml);
                    }
                    else
                    {
                        this.AddConvertControlerControlCharToStringBuffer(ConverterControlChars.StartSuperTagInIdml);
                    }

                    break;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Gets the name of the PI token
        /// </summary>
        /// <param name="piString">the string of the PI</param>
        /// <returns>the name of the token</returns>
        private string GetNameOfPI(string piString)
        {
            // Assumes two delimiter characters before and two after the instruction. Example:
            // "<?foo bar?>" has its blank at index 5, giving Substring(2, 3) = "foo". "<?foo?>"
            // has no blank and gives Substring(2, 7 - 4) = "foo". A blank at index 0 counts as no
            // blank.
            int indexOfBlank = piString.IndexOf(' ');
            if (indexOfBlank > 0)
            {
                return piString.Substring(2, indexOfBlank - 2);
            }
            else
            {
                return piString.Substring(2, piString.Length - 4);
            }
        }

        /// <summary>
        /// Gets the value of the PI token
        /// </summary>
        /// <param name="piString">the string of the PI</param>
        /// <returns>the attribute value</returns>
        private string GetValueOfPI(string piString)
        {
            int indexOfBlank = piString.IndexOf(' ');
            if (indexOfBlank > 0)
            {
                //slice off till last two
                int len = indexOfBlank + 1;
                // Takes everything after the first blank up to, but not including, the last two
                // characters. Example: "<?foo bar?>" has length 11 and len 6, giving Substring(6,
                // 9 - 6) = "bar". With several words, as in "<?foo a b?>", the whole rest "a b" is
                // returned.
                string result = piString.Substring(len, (piString.Length - 2) - len);
                return result;
            }
            else
            {
                // Without a blank after the first character there is no value, so the empty string
                // is returned.
                return String.Empty;
            }
        }
	}
}
