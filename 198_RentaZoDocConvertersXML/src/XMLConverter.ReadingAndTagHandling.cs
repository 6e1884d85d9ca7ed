/*
 * Feeds the conversion framework one character at a time. It takes characters from
 * aktStringToParse, and when that buffer is used up it reads reader states from origFile until one
 * yields translatable content or the file ends. Each state is routed by
 * stack.InNontranslatableEnvironment: such content goes to HandleNonTranslatableContent, and any
 * other content writes control markers, buffer data, inline tags and optional preview output. Tags
 * go through HandleOpeningTag or HandleClosingTag, which weigh the tag config against the
 * environment state and change, and may flush cumulatedNonTranslatablePart. The flush writes it as
 * plain non-translatable data or as an "mq:nt" placeholder tag. The skipOneRead and oneReadSkiped
 * flags let a structural tag's reader state be processed twice, first to emit a marker and then to
 * handle the tag itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Schema;
using Bridarix.Utils;
using Bridarix.Utils.WebTools;
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.XML
{
	public partial class XMLConverter :  CharacterBasedConverterBase, IDocumentExaminer 
	{
        #region DocConverterFramework

        public override char GetNextChar()
		{
			try
			{
				// Progress is reported from the reader's file position on every call, so it
				// advances with each returned character and not only when a new state is read.
				SetCurrentProgress(origFile.Position);

				// We handle cancels at regular intervals while extracting text, so it does not wait for conversion to be done.
				// File deletion is taken care of in the respective converter classes.
				if (Cancelled)
				{
				    // On cancel, the segmented file is deleted if it exists, and a failed delete
				    // is ignored so the cancel still returns '\0'.
				    if (FileSystem.File.Exists(segmentedFilePath))
				    {
				        try
				        {
                            FileSystem.File.Delete(segmentedFilePath);
				        }
                        catch{}
				    }

				    return '\0';
				}

				bool translatable = false;
				// A refill happens only when every buffered character has been returned. The
				// return at the end indexes aktStringToParse, so the refill must leave at least
				// one character in it.
				if (aktStringToParse.Length == aktStringToParseIdx)
				{
					translatable = false;
					aktStringToParse.Remove(0, aktStringToParse.Length);
					aktStringToParseIdx = 0;

					// A pending skipOneRead keeps the loop running even at end of file, so a
					// reader state kept for a second pass is still processed after the last read.
					while (translatable == false && (!origFile.EOF || skipOneRead))
					{
						if (Cancelled)
						{
							ImportFinished();
							return 'a';
						}
					
						// If the previous pass already reused the current state and the file is at
						// its end, the loop stops instead of reusing the same state again.
						if ((oneReadSkiped) && (origFile.EOF))
						{
							skipOneRead = false;
							oneReadSkiped = false;
							break; // while
						}
						// When skipOneRead is set, no read happens and the current reader state is
						// handled again. For a structural tag, the first pass sets skipOneRead and
						// returns the marker. The next refill sees the same tag with oneReadSkiped
						// true, so the first-visit branch is bypassed and the tag goes to
						// HandleOpeningTag or HandleClosingTag.
						if (skipOneRead)
						{
							skipOneRead = false;
							oneReadSkiped = true;
						}
						else
						{
							origFile.Read();
							oneReadSkiped = false;
						}

						// Reader errors are collected in errorlog and do not stop the loop.
						if (origFile.Error.Length > 0)
						{
							errorlog.Append(origFile.Error);
						}

						ExITag newExtraTag = null;
						ExAttr[] extraAttrs = null;

					    precedingExtraInfoManager.IsAtAttribute = false; // this is reset for each state read from file
						switch (origFile.State)
						{
							case RentaZoXmlReaderStates.scdata:
							{
							    if (stack.InNontranslatableEnvironment)
							    {
							        HandleNonTranslatableContent(origFile.FullValue);
							    }
							    else
							    {
							        CheckExtraTagInfoConditions(origFile.State);
							        AddConvertControlerControlCharToStringBuffer('\uE020');
							        buffer.AddNonTransData(cumulatedNonTranslatablePart, "<![CDATA[");
							        translatable = true;
							        var start = -1;
							        // In raw mode the text offset is the current preview length;
							        // otherwise it is the offset returned by HtmlPrintCData.
							        if (createPreveiwFile)
							        {
							            if (rawHTMLmode)
							            {
							                start = xmlPreveiwFile.Length;
							            }
							            else
							            {
							                start = HtmlPrintCData();
							            }
							        }
							        var txt = GetWSHandledForm(origFile.Value);
							        ProcessText(txt, start);
							        buffer.AddNonTransData(cumulatedNonTranslatablePart, "]]>");
							        AddConvertControlerControlCharToStringBuffer('\uE020');
							        translatable = true;
							    }
							    break;
							}

							// Comment handling depends on the configured mode, and an unknown mode
							// throws. Only the inline tag mode always marks the pass as
							// translatable, and the segment break mode does so only when an
							// imported comment has text.
							case RentaZoXmlReaderStates.scomment:
							{
							    if (stack.InNontranslatableEnvironment)
							    {
							        HandleNonTranslatableContent(origFile.FullValue);
							    }
							    else
							    {
							        CheckExtraTagInfoConditions(origFile.State);
							        switch (filterconfig.CommentHandling)
							        {
							            case CommentHandlingTypes.SegmentBreak:
							                translatable = HandleCommentAsSegmentBreak(translatable);
							                break;
							            case CommentHandlingTypes.InlineTag:
							                HandleCommentAsInlineTag();
							                translatable = true;
							                break;
							            case CommentHandlingTypes.SegmentPartBreak:
							                AddConvertControlerControlCharToStringBuffer('\uE020');
							                HandleNontranslatableComment();
							                break;
							            default:
							                throw new ArgumentOutOfRangeException();
							        }
							    }
								break;
							}

							case RentaZoXmlReaderStates.sdtd:
							{
							    if (stack.InNontranslatableEnvironment)
							    {
							        HandleNonTranslatableContent(origFile.FullValue);
							    }
							    else
							    {
							        CheckExtraTagInfoConditions(origFile.State);
							        AddConvertControlerControlCharToStringBuffer('\uE021');
							        buffer.AddNonTransData(cumulatedNonTranslatablePart, origFile.FullValue);
							    }
                                break;
							}

                            // Outside a non-translatable region, an entity reference is processed
                            // with the preview length as its offset, or -1 when there is no
                            // preview builder.
                            case RentaZoXmlReaderStates.sentity:
							{
							    if (stack.InNontranslatableEnvironment)
							    {
							        // Inside a non-translatable region, the extra-info collectors
							        // are fed before the entity text is accumulated.
							        AppendExtraTagInfosInNonTransRegion();
							        HandleNonTranslatableContent(origFile.FullValue);
							    }
							    else
							    {
							        ProcessEntityReference(origFile.Name, xmlPreveiwFile != null ? xmlPreveiwFile.Length : -1);
							        translatable = true;
							    }
								break;
							}

							case RentaZoXmlReaderStates.sscript:
							{
							    if (stack.InNontranslatableEnvironment)
							    {
							        HandleNonTranslatableContent(origFile.FullValue);
							    }
							    else
							    {
							        CheckExtraTagInfoConditions(origFile.State);
							        translatable = true;
							        // A processing instruction becomes an "mq:pi" placeholder
							        // inline tag only when the option is on and the instruction is
							        // not the XML declaration. Both paths set translatable, so the
							        // loop ends after one instruction.
							        if (filterconfig.ImportPIsAsInlineTags && !origFile.IsXmlDeclaration)
							        {
							            buffer.AddTransData('\uE012'.ToString(), -1);
							            AddConvertControlerControlCharToStringBuffer('\uE012');

							            newExtraTag = new ExITag
							            {
							                Name = "mq:pi",
							                PlaceHolder = true,
							                Type = ExITagType.OpenClose
							            };
							            // Name and value are parsed from the full text, and the
							            // "instruction" attribute keeps the full text minus its
							            // first and last character. For FullValue "<?a b?>" (7
							            // characters), Substring(1, 5) gives "?a b?". A FullValue
							            // shorter than two characters would make Substring throw.
							            var piName = GetNameOfPI(origFile.FullValue);
							            var piValue = GetValueOfPI(origFile.FullValue);
							            extraAttrs = new ExAttr[3];
							            extraAttrs[0] = new ExAttr
							            {
							                Name = "instruction",
							                Filtered = false,
							                Value = origFile.FullValue.Substring(1, origFile.FullValue.Length - 2),
							                TextHolderSegment = -1
							            };
							            extraAttrs[1] = new ExAttr
							            {
							                Name = "name",
							                Filtered = false,
							                Value = piName,
							                TextHolderSegment = -1
							            };
							            extraAttrs[2] = new ExAttr
							            {
							                Name = "value",
							                Filtered = false,
							                Value = piValue,
							                TextHolderSegment = -1
							            };
							            newExtraTag.Attributes = extraAttrs;
							            inlineTags.Add(newExtraTag);
							            AddInlineTagToXsltPreviewDict(newExtraTag);
							        }
							        else
							        {
							            AddConvertControlerControlCharToStringBuffer('\uE020');
							            buffer.AddNonTransData(cumulatedNonTranslatablePart, origFile.FullValue);
							            if (createPreveiwFile)
							            {
							                if (rawHTMLmode)
							                {
							                    xmlPreveiwFile.Append(origFile.FullValue);
							                }
							                else
							                {
							                    HtmlPrintProcInstruction(origFile.FullValue.Substring(1, origFile.FullValue.Length - 2));
							                }
							            }
							        }
							    }
								break;
							}

							case RentaZoXmlReaderStates.stag:
							{
							    // The iframe flag is set only once, and only for HTML input.
							    // TagRead and the TTML check run for every tag, before any
							    // translatability decision.
							    var newTag = new ExITag(origFile.Tag);
							    if (newTag.Name == "iframe" && !iframeFound && filetype == XmlType.html)
							    {
							        iframeFound = true;
							    }
							    TagRead?.Invoke();
							    TTMLHelper.IsTTMLFile(newTag);

							    XmlTag_v2 tagConfig = null;
							    // PreprocessTag is called only outside non-translatable
							    // environments, because of short-circuit evaluation. When it
							    // returns true, the tag needs no further handling here, and
							    // tagConfig may already have been filled through the ref argument.
							    if (stack.InNontranslatableEnvironment || !PreprocessTag(newTag, ref tagConfig))
							    {
							        // Falls back to the configured tag lookup, honouring the
							        // case-insensitivity setting, when preprocessing supplied no
							        // config.
							        tagConfig = tagConfig ?? filterconfig.GetTag(newTag.Name, handleNamesCaseInsensitive);
							        // The environment state is read before
							        // DetermineTranslatabilityChange is called, and both are
							        // passed on together, so the handlers know the state the tag
							        // was met in and the change it causes.
							        var envState = stack.TranslatableEnvironment;
							        var envChange = DetermineTranslatabilityChange(newTag, tagConfig);

							        // First visit of a structural tag. Pending inline
							        // non-translatable content is flushed so it becomes an inline
							        // tag before the break, the break marker is emitted, and
							        // skipOneRead makes the next refill handle the same tag for
							        // real.
							        if (tagConfig != null && !tagConfig.Inline && !oneReadSkiped)
							        {
							            if (envChange == Stack.TranslatabilityEnvironmentChangeType.InlineNonTranslatable2StructuralNonTranslatable
							                || envChange == Stack.TranslatabilityEnvironmentChangeType.InlineNonTranslatable2Translatable)
							            {
							                FlushCumulatedNonTranslatableContent(envChange);
							            }
							            // This flush also covers an inline non-translatable
							            // environment whose change value named a different
							            // transition. When the first flush has already emptied the
							            // builder, it does nothing.
							            if (stack.TranslatableEnvironment == Stack.TranslatabilityState.InlineNonTranslatable)
							            {
							                FlushCumulatedNonTranslatableContent(Stack.TranslatabilityEnvironmentChangeType.InlineNonTranslatable2StructuralNonTranslatable);
							            }
							            skipOneRead = true;
							            translatable = true;
							            AddSegmentBreakForStructuralTag(tagConfig);
							        }
							        else if (newTag.Type != ExITagType.Close)
							        {
							            if (HandleOpeningTag(newTag, tagConfig, envState, envChange))
							            {
							                translatable = true;
							            }
							        }
							        else
							        {
							            if (HandleClosingTag(newTag, tagConfig, envState, envChange))
							            {
							                translatable = true;
							            }
							            CheckExtraTagInfoConditions(origFile.State);
							        }
							    }
								break;
							}

                            // Text outside non-translatable regions is fed verbatim to the
                            // context, structural context, comment and preview-id collectors, and
                            // to the preview URL when one is being collected. Only text that is
                            // non-empty after whitespace handling counts as translatable.
                            case RentaZoXmlReaderStates.sbase:
							{
							    if (stack.InNontranslatableEnvironment)
							    {
							        AppendExtraTagInfosInNonTransRegion();
							        HandleNonTranslatableContent(origFile.FullValue);
							    }
							    else
							    {
							        tagContext.AppendExtraTagInfo(origFile.FullValue);
							        tagStructContext.AppendExtraTagInfo(origFile.FullValue);
							        tagComment.AppendExtraTagInfo(origFile.FullValue);
							        tagPreviewId.AppendExtraTagInfo(origFile.FullValue);
							        if (previewUrl != null)
							        {
							            previewUrl.Append(origFile.FullValue);
							        }
							        var txt = GetWSHandledForm(origFile.Value);
							        if (txt.Length > 0)
							        {
							            var start = -1;
							            if (createPreveiwFile)
							            {
							                start = xmlPreveiwFile.Length;
							            }
							            translatable = true;
							            ProcessText(txt, start);
							        }
							    }
								break;
							}
						}

					}

					if ((origFile.EOF) && (!skipOneRead))
					{
						if(stack.InNontranslatableEnvironment) 
						{
							if(stack.IsStructuralContent) {
								FlushCumulatedNonTranslatableContent(Stack.TranslatabilityEnvironmentChangeType.StructuralNonTranslatable2Translatable);
							}
							else {
								FlushCumulatedNonTranslatableContent(Stack.TranslatabilityEnvironmentChangeType.InlineNonTranslatable2Translatable);
							}
						}

						AddConvertControlerControlCharToStringBuffer('\uE021');
						AddConvertControlerControlCharToStringBuffer('\0');
					}
				}

				// The index is advanced first, so the character at the previous index is the one
				// returned.
				aktStringToParseIdx++;
				return aktStringToParse[aktStringToParseIdx - 1];
			}
			catch
			{
				// We handle cancels at regular intervals while extracting text, so it does not wait for conversion to be done.
				// File deletion is taken care of in the respective converter classes.
				if (Cancelled) return (char)0;
				throw;
			}
        }

        /// <summary>
        /// Passes the current reader state, raw text and source line and column to all four
        /// extra-info collectors. It also appends the raw text to the preview URL builder when one
        /// exists.
        /// </summary>
        private void AppendExtraTagInfosInNonTransRegion()
        {
            tagContext.AppendExtraTagInfoInNonTransRegion(filterconfig, origFile.State, origFile.FullValue, origFile.Line, origFile.Column);
            tagStructContext.AppendExtraTagInfoInNonTransRegion(filterconfig, origFile.State, origFile.FullValue, origFile.Line, origFile.Column);
            tagComment.AppendExtraTagInfoInNonTransRegion(filterconfig, origFile.State, origFile.FullValue, origFile.Line, origFile.Column);
            tagPreviewId.AppendExtraTagInfoInNonTransRegion(filterconfig, origFile.State, origFile.FullValue, origFile.Line, origFile.Column);
            if (previewUrl != null)
            {
                previewUrl.Append(origFile.FullValue);
            }
        }

        private void AddSegmentBreakForStructuralTag(XmlTag_v2 tagConfig)
        {
            if (tagConfig != null && tagConfig.TreatAsSegmentPart)
            {
                AddConvertControlerControlCharToStringBuffer('\uE020');
            }
            else
            {
                AddConvertControlerControlCharToStringBuffer('\uE021');
            }
        }

        /// <summary>
        /// Used to decide the third argument of AddOpenTagToMRD, which is false only for the pptx,
        /// docx and xlsx types.
        /// </summary>
        private static bool IsOfficeFileType(XmlType type)
        {
            return type == XmlType.pptx || type == XmlType.docx || type == XmlType.xlsx;
        }

        // Handles opening and empty tags; returns true if translatable content was produced.
        private bool HandleOpeningTag(ExITag newTag, XmlTag_v2 tagConfig, Stack.TranslatabilityState envState, Stack.TranslatabilityEnvironmentChangeType envChange)
        {
            // The segment-part info index is recorded and extra tag conditions are checked before
            // any stack change, so both see the state before this tag.
            precedingExtraInfoManager.SetLastValidSegmentPartInfoIndex();
            CheckExtraTagInfoConditions(origFile.State);
            TTMLHelper.AddPreviewIdIfNeeded(newTag, stack, filterconfig);

            // Only non-inline Open tags are pushed on the structural stack. Tags that the config
            // treats as empty expect no closing tag and are never pushed, so a later close does
            // not pop anything.
            if (newTag.Type == ExITagType.Open && (tagConfig == null || !tagConfig.Inline))
            {
                if (!filterconfig.TreatOpenTagAsEmpty(newTag.Name))
                {
                    AddToStack(newTag.Name, origFile.TagBeginningLine, origFile.TagBeginningColumn, GetWSHandlingType(newTag, tagConfig),
                        tagConfig != null && tagConfig.BreakSegmentAtNewLineIfTagIsWsPreserve, CalculateTranslatability(newTag, tagConfig, false));
                }
            }

            // A tag with no config is written as an open tag unless the environment is structural
            // non-translatable, in which case it is accumulated. Inline non-translatable content
            // is flushed first, so it becomes an "mq:nt" tag ahead of the unknown tag.
            if (tagConfig == null)
            {
                if (envState != Stack.TranslatabilityState.StructuralNonTranslatable)
                {
                    if (envState == Stack.TranslatabilityState.InlineNonTranslatable)
                    {
                        FlushCumulatedNonTranslatableContent(Stack.TranslatabilityEnvironmentChangeType.InlineNonTranslatable2StructuralNonTranslatable);
                    }
                    AddOpenTagToMRD(newTag, tagConfig, !IsOfficeFileType(filetype), true, envState);
                    AddConvertControlerControlCharToStringBuffer('\uE021');
                    return true;
                }
                HandleNonTranslatableContent(origFile.FullValue);
                return false;
            }

            // Extra-info collectors are reset only for tags that have content, not for
            // self-closing ones.
            if (newTag.Type != ExITagType.OpenClose)
            {
                ResetExtraTagInfos(tagConfig);
            }

            // Inline tags get their own stack entry and accept only two situations. In a
            // translatable environment with no change, or a change into inline non-translatable,
            // they are written as inline tags. Non-translatable situations are accumulated and
            // flushed on a change back to translatable. Any other combination throws.
            if (tagConfig.Inline)
            {
                if (newTag.Type == ExITagType.Open && !filterconfig.TreatOpenTagAsEmpty(newTag.Name))
                {
                    stack.PushInlineStackEntry(newTag.Name, GetWSHandlingType(newTag, tagConfig), CalculateTranslatability(newTag, tagConfig, true));
                }

                if (envState == Stack.TranslatabilityState.Translatable
                    && (envChange == Stack.TranslatabilityEnvironmentChangeType.None
                        || envChange == Stack.TranslatabilityEnvironmentChangeType.Translatable2InlineNonTranslatable))
                {
                    HandleInlineTagInTranslatableEnvironment(newTag, tagConfig, envState);
                    return true;
                }

                if (envState == Stack.TranslatabilityState.StructuralNonTranslatable
                    || (envState == Stack.TranslatabilityState.InlineNonTranslatable && envChange == Stack.TranslatabilityEnvironmentChangeType.None)
                    || envChange == Stack.TranslatabilityEnvironmentChangeType.InlineNonTranslatable2Translatable)
                {
                    HandleNonTranslatableContent(origFile.FullValue);
                    if (envChange == Stack.TranslatabilityEnvironmentChangeType.InlineNonTranslatable2Translatable
                        || envChange == Stack.TranslatabilityEnvironmentChangeType.StructuralNonTranslatable2Translatable)
                    {
                        FlushCumulatedNonTranslatableContent(envChange);
                    }
                    return false;
                }

                throw new ApplicationException("Every situation for inline open and openclose tags should be covered by now.");
            }

            // Structural tag path. The special treatment from Needs7798SpecialTreatment is
            // considered only when the tag carried extra info.
            EmptyTagExtraInfo emptyTagExtraInfo;
            var hasExtraInfo = ProcessExtraTagInfoFromStructuralOpeningTag(newTag, tagConfig, out emptyTagExtraInfo);
            var needsSpecialTreatment = hasExtraInfo && Needs7798SpecialTreatment(newTag);

            // The tag is written when the environment is not structural non-translatable, when
            // leaving that state, or when the special treatment forces it. In that last case,
            // accumulated content is flushed as if changing to translatable.
            if (envState != Stack.TranslatabilityState.StructuralNonTranslatable
                || envChange == Stack.TranslatabilityEnvironmentChangeType.StructuralNonTranslatable2Translatable
                || needsSpecialTreatment)
            {
                if (envChange == Stack.TranslatabilityEnvironmentChangeType.StructuralNonTranslatable2Translatable
                    || envChange == Stack.TranslatabilityEnvironmentChangeType.InlineNonTranslatable2Translatable
                    || envChange == Stack.TranslatabilityEnvironmentChangeType.InlineNonTranslatable2StructuralNonTranslatable)
                {
                    FlushCumulatedNonTranslatableContent(envChange);
                }
                else if (needsSpecialTreatment)
                {
                    FlushCumulatedNonTranslatableContent(Stack.TranslatabilityEnvironmentChangeType.StructuralNonTranslatable2Translatable);
                }

                // With extra info, the tag is rebuilt attribute by attribute and the empty-tag
                // info is handed to the buffer. Without it, the tag goes to AddOpenTagToMRD,
                // flagged translatable unless the config marks this tag non-translatable.
                if (hasExtraInfo || needsSpecialTreatment)
                {
                    WriteStructuralTagWithAttributes(newTag, tagConfig);
                    buffer.EmptyTagExtraInfo = emptyTagExtraInfo;
                }
                else
                {
                    AddOpenTagToMRD(newTag, tagConfig, !IsOfficeFileType(filetype), !tagConfig.IsNonTranslatable(newTag).NonTranslatable, envState);
                }
            }
            else
            {
                HandleNonTranslatableContent(origFile.FullValue);
            }

            // Every structural opening tag ends with a break marker and reports true, even when
            // its text was only accumulated as non-translatable.
            AddSegmentBreakForStructuralTag(tagConfig);
            return true;
        }

        private void ResetExtraTagInfos(XmlTag_v2 tagConfig)
        {
            // Each collector is reset only when the tag config names it, so collectors unrelated
            // to this tag keep what they have gathered.
            if (tagConfig.IsContextID)
            {
                tagContext.Reset();
            }
            if (tagConfig.IsComment)
            {
                tagComment.Reset();
            }
            if (tagConfig.IsStructContext)
            {
                tagStructContext.Reset();
            }
            if (tagConfig.IsPreviewUrl)
            {
                // A new preview URL builder is created while isPreviewUrlDefined is false.
                // Otherwise a warning with the tag's line and column is logged, and
                // isPreviewUrlDefinedWarningShown limits it to once per run.
                if (!isPreviewUrlDefined)
                {
                    previewUrl = new StringBuilder();
                }
                else if (!isPreviewUrlDefinedWarningShown)
                {
                    var message = RentaZoResourceManager.Instance.GetString("XmlConverter.TagPreviewUrlError");
                    message = string.Format(message, origFile.Line, origFile.Column);
                    ((IBasicProgressContext)progressListener).LogWarning(message);
                    isPreviewUrlDefinedWarningShown = true;
                }
            }
            if (tagConfig.IsPreviewId)
            {
                tagPreviewId.Reset();
            }
        }

        private void WriteStructuralTagWithAttributes(ExITag newTag, XmlTag_v2 tagConfig)
        {
            // The tag is rebuilt piece by piece. The position value tracks how far into the
            // original tag text has been copied, starting just after the tag name.
            buffer.AddNonTransData(cumulatedNonTranslatablePart, "<" + origFile.Name);
            var position = GetNextPositionInFullValue(origFile.Name, 0);
            if (createPreveiwFile)
            {
                if (rawHTMLmode)
                {
                    xmlPreveiwFile.Append("<" + origFile.Name);
                }
                else
                {
                    HtmlPrintTagBegin(origFile.Name, ExITagType.Open, tagConfig.NonTranslated);
                }
            }

            // When the tag type was not changed from the source, original whitespace and the
            // unparsed tail of the tag text are copied verbatim. When it was changed, a single
            // space and a regenerated ending are used instead.
            var tagIsUnchanged = newTag.Type == origFile.Tag.Type.ConvertToExITagType();

            for (var attrIdx = 0; attrIdx < newTag.Attributes.Length; attrIdx++)
            {
                var attribute = newTag.Attributes[attrIdx];
                UpdateConfigPIAttributeWithValue(attribute.Value, false);
                var attrConfig = tagConfig.GetAttribute(attribute.Name, handleNamesCaseInsensitive);
                if (attrConfig != null && TranslateAttribute(attrConfig, newTag, tagConfig))
                {
                    precedingExtraInfoManager.IsAtAttribute = true;
                    string attrPrefix;
                    if (tagIsUnchanged)
                    {
                        attrPrefix = GetWsAfterPositionInFullValue(position) + attribute.Name;
                        // Advances position past this attribute, so the next attribute's leading
                        // whitespace and the final tail are taken from the correct offset.
                        position = GetAttributeEndPosition(attribute, position);
                    }
                    else
                    {
                        attrPrefix = " " + attribute.Name;
                    }
                    // An attribute without a value gets no `="` and no closing quote, in both the
                    // buffer and the raw preview.
                    if (attribute.Value != null)
                    {
                        attrPrefix += "=\"";
                    }
                    buffer.AddNonTransData(cumulatedNonTranslatablePart, attrPrefix);
                    AddConvertControlerControlCharToStringBuffer('\uE021');

                    var start = -1;
                    if (createPreveiwFile)
                    {
                        if (rawHTMLmode)
                        {
                            xmlPreveiwFile.Append(attrPrefix);
                            // In raw preview, start points just after the opening quote that ends
                            // the prefix. The single appended '"' closes the attribute, and start
                            // is passed on with the value.
                            start = xmlPreveiwFile.Length;
                            if (attribute.Value != null)
                            {
                                xmlPreveiwFile.Append('"');
                            }
                        }
                        else
                        {
                            start = HtmlPrintAttr(attribute.Name, HelperMethods.ProcessEntities(filterconfig, attribute.Value, false), true);
                        }
                    }
                    if (attribute.Value != null)
                    {
                        var txt = GetWSHandledForm(attribute.Value);
                        ProcessTranslatableAttribute(txt, start);
                        buffer.AddNonTransData(cumulatedNonTranslatablePart, "\"");
                    }
                    AddConvertControlerControlCharToStringBuffer('\uE021');
                }
                else
                {
                    // Non-translatable attributes are written by HandleNontransAttribute, which
                    // moves position forward through the ref argument.
                    HandleNontransAttribute(newTag, attrIdx, !tagConfig.IsNonTranslatable(newTag).NonTranslatable, ref position);
                }
            }

            // Copies the rest of the original tag text from the tracked position, including its
            // original closing characters.
            if (tagIsUnchanged)
            {
                buffer.AddNonTransData(cumulatedNonTranslatablePart, origFile.FullValue.Substring(position));
            }
            else
            {
                if (newTag.Type == ExITagType.OpenClose)
                {
                    buffer.AddNonTransData(cumulatedNonTranslatablePart, " /");
                }
                buffer.AddNonTransData(cumulatedNonTranslatablePart, ">");
            }

            if (createPreveiwFile)
            {
                // " /" is appended to the preview for self-closing tags in both modes, before the
                // raw '>' or HtmlPrintTagEnd.
                if (newTag.Type == ExITagType.OpenClose)
                {
                    xmlPreveiwFile.Append(" /");
                }
                if (rawHTMLmode)
                {
                    xmlPreveiwFile.Append('>');
                }
                else
                {
                    HtmlPrintTagEnd();
                }
            }
        }

        // Handles closing tags; returns true if translatable content was produced.
        private bool HandleClosingTag(ExITag newTag, XmlTag_v2 tagConfig, Stack.TranslatabilityState envState, Stack.TranslatabilityEnvironmentChangeType envChange)
        {
            // Non-inline tags that expect a closing tag are popped here. If any sibling setting is
            // PrecedingAndFollowing and a collector has content, that content is recorded under
            // stack.DecoratedXpath before RemoveFromStack runs, so the path is read with this
            // element still on the stack.
            if ((tagConfig == null || !tagConfig.Inline) && !filterconfig.TreatOpenTagAsEmpty(newTag.Name))
            {
                if (tagConfig != null
                    && (tagConfig.CommentSiblingsAs == SiblingsAsType.PrecedingAndFollowing
                        || tagConfig.ContextSiblingsAs == SiblingsAsType.PrecedingAndFollowing
                        || tagConfig.PreviewIdSiblingsAs == SiblingsAsType.PrecedingAndFollowing))
                {
                    if (tagComment.HasContent || tagContext.HasContent || tagPreviewId.HasContent)
                    {
                        precedingExtraInfoManager.AddInfoForTag(stack.DecoratedXpath, tagComment.Content, tagContext.Content, tagPreviewId.Content, origFile.Line, origFile.Column);
                    }
                }
                RemoveFromStack(newTag.Name, origFile.TagBeginningLine, origFile.TagBeginningColumn);
            }

            // Inline closing tags pop their inline entry unless treated as empty. They then fall
            // into one of three outcomes: accumulated as non-translatable, flushed when moving
            // from inline to structural non-translatable, or written as an inline tag. Any other
            // combination throws.
            if (tagConfig != null && tagConfig.Inline)
            {
                if (!filterconfig.TreatOpenTagAsEmpty(newTag.Name))
                {
                    stack.PopInlineStackEntry(newTag.Name);
                }

                // Changes into a non-translatable state, or staying in one, make the closing tag
                // part of the non-translatable content and report false.
                if (envChange == Stack.TranslatabilityEnvironmentChangeType.Translatable2InlineNonTranslatable
                    || envChange == Stack.TranslatabilityEnvironmentChangeType.Translatable2StructuralNonTranslatable
                    || (envState == Stack.TranslatabilityState.StructuralNonTranslatable && envChange == Stack.TranslatabilityEnvironmentChangeType.None)
                    || (envState == Stack.TranslatabilityState.InlineNonTranslatable && envChange == Stack.TranslatabilityEnvironmentChangeType.None))
                {
                    HandleNonTranslatableContent(origFile.FullValue);
                    return false;
                }

                if (envChange == Stack.TranslatabilityEnvironmentChangeType.InlineNonTranslatable2StructuralNonTranslatable)
                {
                    FlushCumulatedNonTranslatableContent(envChange);
                    return false;
                }

                // Translatable2StructuralNonTranslatable also matches the first check above and is
                // caught there, so this branch in practice handles leaving inline non-translatable
                // and staying translatable.
                if (envChange == Stack.TranslatabilityEnvironmentChangeType.InlineNonTranslatable2Translatable
                    || (envState == Stack.TranslatabilityState.Translatable && envChange == Stack.TranslatabilityEnvironmentChangeType.None)
                    || envChange == Stack.TranslatabilityEnvironmentChangeType.Translatable2StructuralNonTranslatable)
                {
                    if (envState == Stack.TranslatabilityState.InlineNonTranslatable)
                    {
                        FlushCumulatedNonTranslatableContent(envChange);
                    }

                    if (tagConfig.TreatAsSegmentPart)
                    {
                        AddClosingTagToMRD(null, newTag);
                        AddConvertControlerControlCharToStringBuffer('\uE020');
                    }
                    else
                    {
                        AddConvertControlerControlCharToStringBuffer('\uE011');
                        if (createPreveiwFile)
                        {
                            buffer.AddTransData('\uE012'.ToString(), xmlPreveiwFile.Length);
                        }
                        else
                        {
                            buffer.AddTransData('\uE012'.ToString());
                        }
                        AddInlineTagToFillBuffer(tagConfig, newTag);
                        if (tagConfig.BreakSegmentAfterTag(newTag))
                        {
                            AddConvertControlerControlCharToStringBuffer('\uE021');
                        }
                    }
                    return true;
                }

                throw new ApplicationException("This should not be reachable.");
            }

            // Structural closing tags are written for every change value except None outside the
            // translatable state. The only other accepted case is staying structural
            // non-translatable, which accumulates the tag. Anything else throws.
            var writesClosingTag =
                (envState == Stack.TranslatabilityState.Translatable && envChange == Stack.TranslatabilityEnvironmentChangeType.None)
                || envChange == Stack.TranslatabilityEnvironmentChangeType.StructuralNonTranslatable2Translatable
                || envChange == Stack.TranslatabilityEnvironmentChangeType.InlineNonTranslatable2Translatable
                || envChange == Stack.TranslatabilityEnvironmentChangeType.InlineNonTranslatable2StructuralNonTranslatable
                || envChange == Stack.TranslatabilityEnvironmentChangeType.Translatable2StructuralNonTranslatable
                || envChange == Stack.TranslatabilityEnvironmentChangeType.Translatable2InlineNonTranslatable
                || envChange == Stack.TranslatabilityEnvironmentChangeType.StructuralNonTranslatable2InlineNonTranslatable;

            if (writesClosingTag)
            {
                // These four changes leave accumulated content behind, so it is flushed before the
                // closing tag is written.
                if (envChange == Stack.TranslatabilityEnvironmentChangeType.StructuralNonTranslatable2Translatable
                    || envChange == Stack.TranslatabilityEnvironmentChangeType.InlineNonTranslatable2StructuralNonTranslatable
                    || envChange == Stack.TranslatabilityEnvironmentChangeType.InlineNonTranslatable2Translatable
                    || envChange == Stack.TranslatabilityEnvironmentChangeType.StructuralNonTranslatable2InlineNonTranslatable)
                {
                    FlushCumulatedNonTranslatableContent(envChange);
                }
                AddClosingTagToMRD(tagConfig, newTag);
                AddSegmentBreakForStructuralTag(tagConfig);
                return true;
            }

            if (envState == Stack.TranslatabilityState.StructuralNonTranslatable && envChange == Stack.TranslatabilityEnvironmentChangeType.None)
            {
                HandleNonTranslatableContent(origFile.FullValue);
                return false;
            }

            throw new ApplicationException("This should be unreachable");
        }

        private static bool IsLineSeparator(char ch)
        {
            // Treats carriage return, line feed and U+2028 as line separators.
            return ch == '\r' || ch == '\n' || ch == '\u2028';
        }

        private void HandleCommentAsInlineTag()
        {
            buffer.AddTransData('\uE012'.ToString(), -1);

            AddConvertControlerControlCharToStringBuffer('\uE012');

            var newInlineTag = new ExITag
            {
                Name = "mq:cmt",
                PlaceHolder = false,
                Type = ExITagType.OpenClose
            };
            ExAttr[] extraAttrs;
            // Imported comments keep their text in a "val" attribute with TextHolderSegment 0.
            // Otherwise the text is catalogued, and only the returned name and numeric id are
            // stored, as "prv" and "id".
            if (filterconfig.ImportComments)
            {
                extraAttrs = new ExAttr[1];
                extraAttrs[0] = new ExAttr
                {
                    Name = "val",
                    Filtered = false,
                    Value = origFile.Value,
                    TextHolderSegment = 0
                };
                newInlineTag.Attributes = extraAttrs;
            } 
            else
            {
                string newName;

                int id = commentDictionary.CatalogizeComment(origFile.Value, out newName);

                extraAttrs = new ExAttr[2];
                extraAttrs[0] = new ExAttr
                {
                    Name = "prv",
                    Filtered = false,
                    Value = newName,
                    TextHolderSegment = -1
                };
                extraAttrs[1] = new ExAttr
                {
                    Name = "id",
                    Filtered = false,
                    Value = id.ToString(),
                    TextHolderSegment = -1
                };
                newInlineTag.Attributes = extraAttrs;
            }
            inlineTags.Add(newInlineTag);
            AddInlineTagToXsltPreviewDict(newInlineTag);
        }
        
        private bool HandleCommentAsSegmentBreak(bool Translatable)
		{
			if (filterconfig.ImportComments)
			{
                AddConvertControlerControlCharToStringBuffer('\uE021');
                buffer.AddNonTransData(cumulatedNonTranslatablePart, "<!--");
                var start = -1;
				if (createPreveiwFile)
				{
                    if (rawHTMLmode)
                    {
                        // In raw preview an empty "<!---->" is appended and start is moved past
                        // "<!--". With a preview length of 100, start becomes 104, between "<!--"
                        // and "-->".
                        start = xmlPreveiwFile.Length;
                        xmlPreveiwFile.Append("<!---->");
                        start += 4;
                    }
                    else
                    {
                        start = HtmlPrintComment("");
                    }
				}

                var txt = GetWSHandledForm(origFile.Value);
                if (txt.Length > 0)
                {
                    ProcessText(txt, start);
                    Translatable = true;
                }

                buffer.AddNonTransData(cumulatedNonTranslatablePart, "-->");
                AddConvertControlerControlCharToStringBuffer('\uE021');
			}
			else
			{
				AddConvertControlerControlCharToStringBuffer('\uE021');
				HandleNontranslatableComment();
			}

			return Translatable;
		}
		
        private void HandleNontranslatableComment()
		{
			// The full comment goes to the buffer as non-translatable data. The raw preview
			// rebuilds it from the inner value, and the HTML preview prints only the inner value.
			buffer.AddNonTransData(cumulatedNonTranslatablePart, origFile.FullValue);

            if (createPreveiwFile)
            {
                if (rawHTMLmode)
                {
                    xmlPreveiwFile.Append("<!--" + origFile.Value + "-->");
                }
                else
                {
                    HtmlPrintComment(origFile.Value);
                }
            }
        }

        private void FlushCumulatedNonTranslatableContent(Stack.TranslatabilityEnvironmentChangeType transChange)
		{
            // Nothing is written when nothing has been accumulated, so callers can flush
            // unconditionally. This return also happens before the change type is checked, so an
            // unsupported change does not throw when the builder is empty.
            if (cumulatedNonTranslatablePart.Length == 0) return;

            // The text is copied out and the builder cleared before anything is written, so the
            // builder passed to AddNonTransData below is already empty.
            var flush = cumulatedNonTranslatablePart.ToString();
			cumulatedNonTranslatablePart.Clear();

            switch (transChange)
            {
                case Stack.TranslatabilityEnvironmentChangeType.InlineNonTranslatable2Translatable:
                case Stack.TranslatabilityEnvironmentChangeType.StructuralNonTranslatable2Translatable:
                    buffer.AddNonTransData(cumulatedNonTranslatablePart, flush);
                    
                    if (createPreveiwFile) 
                    {
                        if (rawHTMLmode)
                        {
                            // In raw preview the flushed text is not appended when the current
                            // reader state is a tag named "mmqphpcode".
                            if (origFile.State == RentaZoXmlReaderStates.stag && origFile.Name == "mmqphpcode")
                            {
                                break;
                            }
                            xmlPreveiwFile.Append(flush);
                        }
                        else
                        {
                            // The HTML preview shows flushed text escaped inside a span with class
                            // "nontrans".
                            xmlPreveiwFile.Append("<span class=\"nontrans\">");
                            xmlPreveiwFile.Append(HTMLEncodingHelper.EscapeHtml(flush));
                            xmlPreveiwFile.Append("</span>");
                        }
                    }
                    break;
                case Stack.TranslatabilityEnvironmentChangeType.StructuralNonTranslatable2InlineNonTranslatable:
                case Stack.TranslatabilityEnvironmentChangeType.InlineNonTranslatable2StructuralNonTranslatable:
                {
                    buffer.AddTransData('\uE012'.ToString(), -1);
                    AddConvertControlerControlCharToStringBuffer('\uE012');

                    var newInlineTag = new ExITag
                    {
                        Name = "mq:nt",
                        PlaceHolder = true,
                        Type = ExITagType.OpenClose
                    };
                    var extraAttrs = new ExAttr[1];
                    extraAttrs[0] = new ExAttr
                    {
                        Name = "val",
                        Filtered = false,
                        Value = flush,
                        TextHolderSegment = -1
                    };
                    newInlineTag.Attributes = extraAttrs;

                    inlineTags.Add(newInlineTag);
                    AddInlineTagToXsltPreviewDict(newInlineTag);

                    break;
                }
                // Any other change type, including None, throws when there is content to flush.
                default:
                    throw new ArgumentException("This changes should not trigger a flush operation.");
            }
        }

		#endregion
	}
}
