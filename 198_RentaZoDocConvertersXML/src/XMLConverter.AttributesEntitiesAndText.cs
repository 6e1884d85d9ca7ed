using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Bridarix.Utils;
using RentaZo.Common;
using System.Collections;

using System.IO.Abstractions;


using RentaZo.Common.Model;
using RentaZo.Common.Job;

using RentaZo.Common.Resources;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Languages;
using static System.FormattableString;

using System.Text.RegularExpressions;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.DocConverters.XML
{
    public partial class XMLConverter : CharacterBasedConverterBase, IDocumentExaminer
    {
        /// <summary>
        /// Handles one reference named entname, without '&amp;' and ';', and returns the preview
        /// position moved past anything it inserted. Custom entities and names that don't resolve
        /// to a positive code point go through the configured representation. Resolved code points
        /// become text, or a protected reference for tab, CR or LF when breaking whitespace may not
        /// be emitted.
        /// </summary>
        private int ProcessEntityReference(string entname, int xmlfilepoz)
        {

            int intValue = XmlCommon.ResolveCharacterReference(entname);
            XmlEntity_v2 xmlEnt = filterconfig.GetEntity(entname);
            // Because of the ||, a custom entity takes the configured route even when its name
            // also resolves to a code point.
            if (intValue <= 0 || filterconfig.ContainsCustomEntity(entname))
            {
                // Representation types not listed here leave the switch with nothing added.
                switch (xmlEnt.Type)
                {
                    case EntityRepresentationType.Character:
                        {
                            // The entity's character is fed to every running extra-info collector
                            // (context, structural context, comment, preview id) and to the
                            // preview URL, so they match the text, and is then processed as
                            // ordinary text.
                            string strForStack = ((char)xmlEnt.Character).ToString();
                            tagContext.AppendExtraTagInfo(strForStack);
                            tagStructContext.AppendExtraTagInfo(strForStack);
                            tagComment.AppendExtraTagInfo(strForStack);
                            tagPreviewId.AppendExtraTagInfo(strForStack);
                            if (previewUrl != null) previewUrl.Append(strForStack);
                            // GetWSHandledForm applies the current whitespace handling to the
                            // single character before ProcessText splits it into translatable or
                            // protected parts.
                            WSHandledText filteredText = GetWSHandledForm(((char)xmlEnt.Character).ToString());
                            ProcessText(filteredText, xmlfilepoz);
                            filterconfig.ImportedEntities.Add(xmlEnt.Character, entname, filterconfig.GetCustomEntityNames());
                            break;
                        }
                    case EntityRepresentationType.InlineTag:
                        {
                            // The entity becomes an inline tag, so the extra-info conditions are
                            // checked as for a start tag.
                            CheckExtraTagInfoConditions(RentaZoXmlReaderStates.stag);
                            if (createPreveiwFile)
                                buffer.AddTransData('\uE012'.ToString(), xmlfilepoz);
                            else
                                buffer.AddTransData('\uE012'.ToString(), -1);

                            AddConvertControlerControlCharToStringBuffer('\uE012');

                            // The tag is an empty "mq:ch" element whose filtered "val" attribute
                            // keeps the entity name, with TextHolderSegment -1, the value
                            // AddInlineTagToFillBuffer uses for non-translatable attributes.
                            ExITag tagdef = new ExITag
                            {
                                Name = "mq:ch",
                                PlaceHolder = false,
                                Type = ExITagType.OpenClose
                            };

                            ExAttr[] atts = new ExAttr[1];
                            atts[0] = new ExAttr { Name = "val", Filtered = true, Value = entname, TextHolderSegment = -1 };

                            tagdef.Attributes = atts;

                            // Added both to inlineTags and, as a clone, to the preview list of the
                            // pending segment part.
                            inlineTags.Add(tagdef);
                            AddInlineTagToXsltPreviewDict(tagdef);
                            break;
                        } // case inlinetag
                    case EntityRepresentationType.RentaZoTag:
                        {
                            // Unlike the inline-tag case, this check uses the reader's current
                            // state.
                            CheckExtraTagInfoConditions(origFile.State);

                            AddConvertControlerControlCharToStringBuffer('\uE020');

                            // For entname "nbsp" this is "&nbsp;", kept verbatim as
                            // non-translatable data.
                            string wholestring = '&' + entname + ';';

                            buffer.AddNonTransData(cumulatedNonTranslatablePart, wholestring);
                            if (createPreveiwFile)
                            {
                                // Raw HTML mode writes the reference itself; the formatted preview
                                // shows it as escaped text inside a span.
                                if (rawHTMLmode)
                                {
                                    xmlPreveiwFile.Insert(xmlfilepoz, wholestring);
                                    xmlfilepoz += wholestring.Length;
                                }
                                else
                                {
                                    // Two inserts are made at a moving position; xmlfilepoz has to
                                    // move past each one so the second lands after the first. For
                                    // "nbsp" the preview gets '<span
                                    // class="entityReference">&amp;nbsp;</span> '.
                                    xmlPreveiwFile.Insert(xmlfilepoz, @"<span class=""entityReference"">&amp;");
                                    xmlfilepoz += @"<span class=""entityReference"">&amp;".Length;
                                    xmlPreveiwFile.Insert(xmlfilepoz, entname + @";</span> ");
                                    xmlfilepoz += (entname + @";</span> ").Length;
                                }
                            }
                        }
                        break; // case memoqtag
                } //switch
            }
            else
            {
                // Tab, CR and LF are protected only when the converter may not emit breaking
                // whitespace; otherwise they fall through to the text branch below.
                if (!this.CanEmitBreakingWS && (intValue == (int)'\t' ||
                    intValue == (int)'\r' ||
                    intValue == (int)'\n'))// stuff which has to be emitted in the target (breaking whitespaces, in this case)
                {
                    CheckExtraTagInfoConditions(origFile.State);
                    if (intValue == (int)'\t')
                        AddConvertControlerControlCharToStringBuffer('\uE020');
                    else
                        AddConvertControlerControlCharToStringBuffer('\uE021');

                    // For example, entname "#9" becomes "&#9;", so the reference text, not the raw
                    // character, goes into the protected data.
                    string wholestring = '&' + entname + ';';

                    buffer.AddNonTransData(cumulatedNonTranslatablePart, wholestring);
                    if (createPreveiwFile)
                    {
                        if (rawHTMLmode)
                        {
                            xmlPreveiwFile.Insert(xmlfilepoz, wholestring);
                            xmlfilepoz += wholestring.Length;
                        }
                        else
                        {
                            // Same two-step span insertion as in the entity-tag case, with each
                            // insert advancing xmlfilepoz.
                            xmlPreveiwFile.Insert(xmlfilepoz, @"<span class=""entityReference"">&amp;");
                            xmlfilepoz += @"<span class=""entityReference"">&amp;".Length;
                            xmlPreveiwFile.Insert(xmlfilepoz, entname + @";</span> ");
                            xmlfilepoz += (entname + @";</span> ").Length;
                        }
                    }
                }
                else
                {
                    // normal characters: let them processed by the other function
                    AddTextCharToStringBuffer((char)intValue);
                    // Position -1 is passed, so this character carries no preview position and
                    // xmlfilepoz is not advanced.
                    buffer.AddTransData(((char)intValue).ToString(), -1);
                    // With SaveNumericalCharacterReferencesAsEntities on, the code point and the
                    // name it came from are recorded in ImportedEntities.
                    if (this.filterconfig.SaveNumericalCharacterReferencesAsEntities)
                    {
                        filterconfig.ImportedEntities.Add(intValue, entname, filterconfig.GetCustomEntityNames());
                    }
                }
            }

            return xmlfilepoz;
        }

        /// <summary>
        /// Feeds a translatable attribute value through the text pipeline in order: its leading
        /// structural text, then alternating text runs and entity references, then its trailing
        /// structural text. The local xmlfilepoz carries the preview position from call to call.
        /// </summary>
        private void ProcessTranslatableAttribute(WSHandledText attvaltext, int xmlfilepoz)
        {
            //The first element is an empty sequence (empty string) until the first entity is found, and the last elemnt is an empty sequence (empty string), if the last thing in the value is an entity.
            //The elements in the list are non-entity - entity - non-entity - entity - ...  - entity - non-entity
            WSHandledText tmpa = new WSHandledText(attvaltext.StructuralStartingText)
            {
                HandledText = "",
                StructuralEndingText = "",
                StructuralStartingText = attvaltext.StructuralStartingText
            };
            xmlfilepoz = ProcessText(tmpa, xmlPreveiwFile != null ? xmlfilepoz : -1);

            List<string> segmentedAttributeValue = BreakAlongEntities(attvaltext.HandledText);
            // BreakAlongEntities returns an odd count 2k+1, so this runs k times, each time
            // pairing the text at an even index with the entity name after it. For "a&amp;b" the
            // list is ["a","amp","b"]: one pass handles "a" and "amp", and "b" is left for the
            // tail below.
            for (int i = 0; i < (segmentedAttributeValue.Count) / 2; ++i)
            {
                WSHandledText tmpwsh = new WSHandledText(segmentedAttributeValue[2 * i])
                {
                    HandledText = segmentedAttributeValue[2 * i],
                };
                // Structural text is cleared on the pieces so it is emitted only once, through
                // tmpa and tmpb.
                tmpwsh.StructuralStartingText = tmpwsh.StructuralEndingText = "";
                xmlfilepoz = ProcessText(tmpwsh, xmlPreveiwFile != null ? xmlfilepoz : -1);
                xmlfilepoz = ProcessEntityReference(segmentedAttributeValue[2 * i + 1], xmlfilepoz);
            }

            // The last element is always the text after the final entity, possibly empty.
            WSHandledText tmp = new WSHandledText(segmentedAttributeValue[segmentedAttributeValue.Count - 1])
            {
                HandledText = segmentedAttributeValue[segmentedAttributeValue.Count - 1]
            };
            tmp.StructuralStartingText = tmp.StructuralEndingText = "";
            xmlfilepoz = ProcessText(tmp, xmlPreveiwFile != null ? xmlfilepoz : -1);

            WSHandledText tmpb = new WSHandledText(attvaltext.StructuralEndingText)
            {
                HandledText = "",
                StructuralStartingText = "",
                StructuralEndingText = attvaltext.StructuralEndingText
            };
            xmlfilepoz = ProcessText(tmpb, xmlPreveiwFile != null ? xmlfilepoz : -1);
        }

        /// <summary>
        /// Splits text at references of the form "&amp;name;", where name holds letters, digits,
        /// '_' or '#'. It returns text runs and names, without '&amp;' and ';', alternately, always
        /// starting and ending with a text run. Walking the matches backwards and inserting at 0
        /// keeps the list in order. "x&amp;lt;y&amp;#65;" gives ["x","lt","y","#65",""], and text
        /// without references gives a single-element list.
        /// </summary>
        private List<string> BreakAlongEntities(string text)
        {
            System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(@"&[#a-zA-Z0-9_]+;");
            System.Text.RegularExpressions.MatchCollection mc = r.Matches(text);

            List<string> retv = new List<string>();
            // lastbegin marks where the text after the current match ends; it starts at the text
            // length and moves to each match start.
            int lastbegin = text.Length;
            for (int i = mc.Count - 1; i >= 0; --i)
            {
                int tmp = mc[i].Index + mc[i].Length;
                retv.Insert(0, text.Substring(tmp, lastbegin - tmp));
                retv.Insert(0, text.Substring(mc[i].Index + 1, mc[i].Length - 2));
                lastbegin = mc[i].Index;
            }
            // Whatever precedes the first match, possibly empty, becomes element 0.
            retv.Insert(0, text.Substring(0, lastbegin));

            return retv;
        }

        //return value: true if att is stored between <?xxxxx  ?>, false if not stored as processing instruction.
        private bool UpdateConfigPIAttributeWithValue(string attval, bool inspectOnly)
        {
            // A null value, or a trimmed value shorter than 4 characters, cannot be "<?...?>";
            // "<??>" is the shortest value that passes.
            if (attval == null) return false;
            string checkstr = attval.Trim();

            if (checkstr.Length < 4) return false;

            if (checkstr.Substring(0, 2) != "<?") return false;

            if (checkstr.Substring(checkstr.Length - 2) != "?>") return false;

            // With inspectOnly the check has no side effect; otherwise a match sets
            // HasProcessingInstructionAttributes in the filter configuration.
            if (!inspectOnly)
                filterconfig.HasProcessingInstructionAttributes = true;

            return true;
        }

        /// <summary>
        /// Builds an inline tag from tag's attributes, takes the name and placeholder flag from the
        /// configured tag akttag, decides for each attribute whether it is translatable, and adds
        /// the tag to inlineTags and the preview dictionary. xml:lang attributes are first removed
        /// from tag itself.
        /// </summary>
        private void AddInlineTagToFillBuffer(XmlTag_v2 akttag, ExITag tag)
        {
            //Removing the xml:lang atts.
            for (int j = tag.Attributes.Length - 1; j >= 0; --j)
            {
                // The comparison ignores case. Walking backwards keeps j valid after a removal,
                // and the array is rebuilt because arrays cannot shrink.
                if (tag.Attributes[j].Name.ToLowerInvariant() == "xml:lang")
                {
                    List<ExAttr> templist = new List<ExAttr>(tag.Attributes);
                    templist.RemoveAt(j);
                    tag.Attributes = templist.ToArray();
                }
            }

            ExITag tagdef = new ExITag
            {
                Name = akttag.Name,
                PlaceHolder = akttag.Placeholder,
                Type = tag.Type
            };

            // New ExAttr objects are made, so the flags set below go on the new tag and not on
            // tag's own attributes.
            ExAttr[] atts = new ExAttr[tag.Attributes.Length];
            for (int i = 0; i < atts.Length; ++i)
                atts[i] = new ExAttr();

            for (int i = 0; i < tag.Attributes.Length; ++i)
            {
                // Called only for its side effect: any "<?...?>" value marks the configuration as
                // having processing-instruction attributes.
                UpdateConfigPIAttributeWithValue(tag.Attributes[i].Value, false);

                atts[i].Name = tag.Attributes[i].Name;
                XmlAttribute_v2 tmpxmlatt = akttag.GetAttribute(tag.Attributes[i].Name, handleNamesCaseInsensitive);
                if (tmpxmlatt != null)
                {
                    // TextHolderSegment 0 marks the attribute as translatable and -1 as not;
                    // Filtered is copied from the configuration.
                    bool transatt = TranslateAttribute(tmpxmlatt, tag, akttag);

                    if (transatt)
                        atts[i].TextHolderSegment = 0;
                    else
                        atts[i].TextHolderSegment = -1;
                    atts[i].Filtered = tmpxmlatt.Filtered;
                }
                else // In case such data is not found in the filter configuration I consider the attribute not translatable.
                {
                    atts[i].TextHolderSegment = -1;
                    atts[i].Filtered = false;

                    // Attributes missing from the configuration are tolerated only for the
                    // open_open and html file types; any other type stops the import with an
                    // exception.
                    if (filetype != XmlType.open_open && filetype != XmlType.html)// Special handling of open-open xliff in this method for some reason.
                        throw new Exception("Unhandled attribute found during xmlbased import.");
                }
                // Non-null values have their entity references processed through
                // HelperMethods.ProcessEntities. A null value stays null, which AddOpenTagToMRD
                // writes as a bare name without "=".
                if (tag.Attributes[i].Value == null)
                    atts[i].Value = null;
                else
                    atts[i].Value = HelperMethods.ProcessEntities(filterconfig, tag.Attributes[i].Value, false);
            }

            tagdef.Attributes = atts;

            inlineTags.Add(tagdef);
            AddInlineTagToXsltPreviewDict(tagdef);
        }

        /// <summary>
        /// Appends a clone of tag to the list under DummySegmentpartLabel.
        /// ReplaceCurrentSegmentPartWithID later moves that list under the real segment part ID and
        /// starts a new empty one. Cloning keeps later changes to tag out of the stored copy.
        /// </summary>
        private void AddInlineTagToXsltPreviewDict(ExITag tag)
        {
            if (segmentpartItagListDict == null) return; // this will speed up the computation will the generation of memoqtran is in progress

            ExITag tagclone = tag.Clone();

            List<ExITag> templist = segmentpartItagListDict[DummySegmentpartLabel];
            templist.Add(tagclone);
            segmentpartItagListDict[DummySegmentpartLabel] = templist;
        }

        /// <summary>
        /// Builds one change-tracking record from akttag. The deletion flag comes from its
        /// track-change source; the author and timestamp come from the values of tag's attributes
        /// whose names the configuration marks as author or timestamp.
        /// </summary>
        private void AddChangeTrackInfoToFillBuffer(XmlTag_v2 akttag, ExITag tag)
        {
            ExChangeTrackInfo chtrinfo = new ExChangeTrackInfo
            {
                IsDeletion = (akttag.TrackChangeSource == TrackChangeSource.Delete)
            };
            foreach (XmlAttribute_v2 attr in akttag.GetAllAttributes())
            {
                if (attr.TrackChangeDataType == TrackChangeDataType.Author)
                {
                    chtrinfo.Author = tag.Attributes.FirstOrDefault(a => a.Name == attr.Name)?.Value; // NOTE: the names should be equal, but better be sure
                }
                else if (attr.TrackChangeDataType == TrackChangeDataType.Timestamp)
                {
                    DateTime timestamp;

                    // A missing attribute yields null, which TryParse rejects like any unparsable
                    // text, so both cases end as TimeStamp.MinValue; parsing follows the current
                    // culture.
                    if (DateTime.TryParse(tag.Attributes.FirstOrDefault(a => a.Name == attr.Name)?.Value, out timestamp))
                        chtrinfo.TimeStamp = new TimeStamp(timestamp);
                    else
                        chtrinfo.TimeStamp = TimeStamp.MinValue;
                } // We don't care about the revisioninfo attribute as the numbering of track changes is handled automatically by both word2007 and ttx.
            }
            trackChangeInfos.Add(chtrinfo);
        }

        /// <summary>
        /// Decides whether an attribute value is offered for translation. A "value" attribute, in
        /// any case, on a tag accepted by Needs7798SpecialTreatment is always translatable.
        /// Otherwise the configured attribute must be translatable for this tag, and the element
        /// must not be in the dynamic non-translatable case.
        /// </summary>
        private bool TranslateAttribute(XmlAttribute_v2 tmpxmlatt, ExITag tag, XmlTag_v2 akttag)
        {
            // 7798 <cp> elements must be handled specially: the <string value="..."/> elements must be used as translatable
            if (Needs7798SpecialTreatment(tag) &&
                tmpxmlatt.Name.ToLowerInvariant() == "value")
            {
                return true;
            }

            // dynamicNonTrans holds only when the element is not statically non-translated,
            // IsNonTranslatable reports it as non-translatable for this tag, and the element is
            // configured to hide translatable attributes in that case.
            bool dynamicNonTrans = (!akttag.NonTranslated && akttag.IsNonTranslatable(tag).NonTranslatable && akttag.HideTranslatableAttsInDynamicNontransCase);
            bool transatt = (tmpxmlatt != null && tmpxmlatt.IsTranslatable(tag, handleNamesCaseInsensitive) && (!dynamicNonTrans));
            return transatt;
        }


        private void LogContextRedefinition()
        {
            // This overload uses the reader's current line and column.
            LogContextRedefinition(origFile.Line, origFile.Column);
        }
        private void LogContextRedefinition(int line, int column)
        {
            // Records the position with precedingExtraInfoManager and shows the localized message,
            // formatted with line and column, in the progress dialog.
            PositionInFile err = new PositionInFile(line, column);
            precedingExtraInfoManager.ContextRedefinitionPositions.Add(err);

            var message = Invariant($"{RentaZoResourceManager.Instance.GetString("XmlConverter.ContextRedefinition")}");
            message = string.Format(message, line, column);
            AddMessageToProgressDlg(message, true);
        }

        /// <summary>
        /// Writes one non-translatable attribute of tag into the buffer as protected text and into
        /// the preview, choosing a quote character and escaping it in the value. When the attribute
        /// comes from the tag the reader is on, currentPosInFullValue is advanced past it, so the
        /// next call starts after this attribute in the original text.
        /// </summary>
        private void HandleNontransAttribute(ExITag tag, int attidx, bool changeLangAtt, ref int currentPosInFullValue)
        {
            // handle the " =' stuff. we have to export this	
            char chr = '"';
            // Quote choice: a value with '"' but no '\'' is quoted with '\'', so say "x" becomes
            // 'say "x"'; every other value, including one with both quotes, uses '"'.
            if (tag.Attributes[attidx].Value != null)
            {
                if (tag.Attributes[attidx].Value.Contains(@""""))
                {
                    if (tag.Attributes[attidx].Value.Contains(@"'"))
                    {
                        chr = '"';
                    }
                    else
                    {
                        chr = '\'';
                    }
                }// ok
                else
                {
                    chr = '"';
                }// ok
            }

            // The chosen quote is escaped, and the result is stored back into the attribute, so a
            // value with both quotes keeps its '\'' and turns each '"' into "&quot;". Values
            // shaped like "<?...?>" are left as they are, and inspectOnly true keeps the
            // configuration unchanged.
            if (null != tag.Attributes[attidx].Value && !UpdateConfigPIAttributeWithValue(tag.Attributes[attidx].Value, true))
			{// we don't want to export PI nodes in entity form. only character reference
                if (chr == '\'')
                {
                    tag.Attributes[attidx].Value = tag.Attributes[attidx].Value.Replace(@"'", @"&apos;");
                }
                else if (chr == '"')
                {
                    tag.Attributes[attidx].Value = tag.Attributes[attidx].Value.Replace(@"""", @"&quot;");
                }
            }


            string wholePossiblyWs;
            // When the tag matches the reader's current tag type, the whitespace that preceded the
            // attribute in the original text is kept; otherwise a single space is used.
            if (tag.Type == origFile.Tag.Type.ConvertToExITagType())
            {
                wholePossiblyWs = GetWsAfterPositionInFullValue(currentPosInFullValue) + tag.Attributes[attidx].Name;
                currentPosInFullValue = GetAttributeEndPosition(tag.Attributes[attidx], currentPosInFullValue);
            }
            else
            {
                // write an extra space to the text-processor if the tag is a close tag
                // in this way the possible whitespaces can cumulate and filter through to the target instead of throwing them away
                wholePossiblyWs = ' ' + tag.Attributes[attidx].Name;
            }
            if (tag.Attributes[attidx].Value != null)
            {
                // When the language attribute is retargeted, "#target-lang#" is written between
                // the quotes in place of the value, so lang="en" is written as
                // lang="#target-lang#".
                bool targetLanguageMarkAdded = ChangeLangAttributeInstance(tag.Attributes[attidx], changeLangAtt);
                if (!targetLanguageMarkAdded)
                {
                    wholePossiblyWs = wholePossiblyWs + "=" + chr + tag.Attributes[attidx].Value + chr; // this can be <att att="" att_new="value" />
                    buffer.AddNonTransData(cumulatedNonTranslatablePart, wholePossiblyWs);
                }
                else
                {
                    wholePossiblyWs = wholePossiblyWs + "=" + chr;
                    buffer.AddNonTransData(cumulatedNonTranslatablePart, wholePossiblyWs);
                    wholePossiblyWs = wholePossiblyWs + @"#target-lang#" + chr;
                    buffer.AddNonTransData(cumulatedNonTranslatablePart, @"#target-lang#", false);
                    buffer.AddNonTransData(cumulatedNonTranslatablePart, chr.ToString());
                }
            }
            else
            {
                // A null value writes only the name with its leading whitespace, without "=".
                buffer.AddNonTransData(cumulatedNonTranslatablePart, wholePossiblyWs);
            }
            if (createPreveiwFile)
            {
                // Raw HTML mode appends the same text as the buffer, marker included; the
                // formatted preview prints the attribute through HtmlPrintAttr with its escaped
                // value.
                if (rawHTMLmode)
                    xmlPreveiwFile.Append(wholePossiblyWs);
                else
                    HtmlPrintAttr(tag.Attributes[attidx].Name, tag.Attributes[attidx].Value, false);
            }
        }

        /// <summary>
        /// Writes the closing tag as protected text: the reader's original text when the tag type
        /// matches the reader's current tag, and otherwise a "&lt;/name&gt;" built from the
        /// reader's current name.
        /// </summary>
        private void AddClosingTagToMRD(XmlTag_v2 akttag, ExITag tag)
        {
            string wholetag = "</" + origFile.Name + ">";
            
            if (tag.Type == origFile.Tag.Type.ConvertToExITagType()){
                buffer.AddNonTransData(cumulatedNonTranslatablePart, origFile.FullValue);
            }
            else{
                buffer.AddNonTransData(cumulatedNonTranslatablePart, wholetag);
            }

            if (createPreveiwFile)
            {
                if (rawHTMLmode)
                {
                    // The "mmqphpcode" and "mmqphptext" elements are left out of the raw preview.
                    if (origFile.Name != "mmqphpcode" && origFile.Name != "mmqphptext")
                        xmlPreveiwFile.Append(wholetag);
                }
                else
                {
                    // akttag may be null, in which case the non-translated flag is false.
                    HtmlPrintTagBegin("/" + origFile.Name, ExITagType.Close, (akttag != null && akttag.NonTranslated));
                    HtmlPrintTagEnd();
                }
            }
        }

        /// <summary>
        /// Writes an opening tag as protected skeleton text and into the preview. With
        /// useReaderAsSource the reader's original text is copied unchanged. Otherwise the tag is
        /// rebuilt from tag's name and attributes; a rebuild is forced whenever the language
        /// attribute is to be changed, so that "#target-lang#" can go into its value.
        /// </summary>
        private void AddOpenTagToMRD(ExITag tag, XmlTag_v2 akttag, bool useReaderAsSource, bool changeLangAtt, Stack.TranslatabilityState originalTranslatableEnvironment)
        {
            // The buffer must have no pending protected text here; a non-empty
            // cumulatedNonTranslatablePart is treated as an error.
            if (cumulatedNonTranslatablePart.Length != 0)
            {// avoid <br>, see case 3-5211-822: this does not seem to happen when we want to avoid it
                throw new ApplicationException("When the skeleton is written there should be no unhandled cumulated nontrans stuff.");
            }

            if (changeLangAtt)
            {
                foreach (var att in tag.Attributes)
                    if (att.Name.ToLowerInvariant() == GetFileSpecificLangAttName())
                    {
                        useReaderAsSource = false;
                        break;
                    }
            }

            if (useReaderAsSource)
            {
                buffer.AddNonTransData(cumulatedNonTranslatablePart, origFile.FullValue);
            }
            else
            {
                buffer.AddNonTransData(cumulatedNonTranslatablePart, "<" + tag.Name);
                for (int i = 0; i < tag.Attributes.Length; ++i)
                {
                    // Same quote rule as in HandleNontransAttribute, but no characters in the
                    // value are replaced here.
                    char attQuoteChar = '"';
                    // A null value means a bare attribute name, written without "=" or quotes.
                    bool noEqualsHere = (null == tag.Attributes[i].Value);
                    if (!noEqualsHere)
                    {
                        if (tag.Attributes[i].Value.Contains(@""""))
                        {
                            if (tag.Attributes[i].Value.Contains(@"'"))
                                attQuoteChar = '"';
                            else
                                attQuoteChar = '\'';
                        }// ok
                        else
                        {
                            attQuoteChar = '"';
                        }// ok

                    }

                    string attstr = " " + tag.Attributes[i].Name;
                    if (!noEqualsHere)
                        attstr += "=" + attQuoteChar;
                    buffer.AddNonTransData(cumulatedNonTranslatablePart, attstr);
                    bool targetLanguageMarkAdded = ChangeLangAttributeInstance(tag.Attributes[i], changeLangAtt);
                    if (!targetLanguageMarkAdded)
                    {
                        var attvalue = tag.Attributes[i].Value;
                        if (attvalue != null)
                            buffer.AddNonTransData(cumulatedNonTranslatablePart, attvalue);
                    }
                    else
                    {
                        buffer.AddNonTransData(cumulatedNonTranslatablePart, @"#target-lang#", false);
                    }
                    if (!noEqualsHere)
                        buffer.AddNonTransData(cumulatedNonTranslatablePart, attQuoteChar.ToString());
                }

                // An OpenClose tag "br" without attributes is written as "<br />".
                if (tag.Type == ExITagType.OpenClose)
                {
                    buffer.AddNonTransData(cumulatedNonTranslatablePart, " /");
                }

                buffer.AddNonTransData(cumulatedNonTranslatablePart, ">");
            }
            if (createPreveiwFile)
            {
                if (rawHTMLmode)
                {
                    if (origFile.Name != "mmqphpcode" && origFile.Name != "mmqphptext")
                    {
                        // The raw preview starts from the original text and applies the two
                        // adjustments below.
                        string strForPreviewFile = origFile.FullValue;

                        // For link and script elements, the query part of each href value is cut
                        // out of the preview text, so "a.css?v=2" becomes "a.css".
                        if (origFile.Tag.Name.ToLower(System.Globalization.CultureInfo.InvariantCulture) == "link" || origFile.Tag.Name.ToLower(System.Globalization.CultureInfo.InvariantCulture) == "script")
                        {
                            // remove question mark in preview browser (optional)
                            foreach (var att in origFile.Tag.Attributes)
                            {
                                if (att.Name.ToLower(System.Globalization.CultureInfo.InvariantCulture) == "href" && att.Value.Contains("?"))
                                {
                                    strForPreviewFile = strForPreviewFile.Replace(att.Value, att.Value.Remove(att.Value.IndexOf("?")));
                                }
                            }
                        }
                        // In html files, a tag that contains a Content-Type meta declaration with
                        // a charset, compared case-insensitively, is replaced in the preview by
                        // one declaring utf-8.
                        if (filetype == XmlType.html && origFile.FullValue.ToLower(System.Globalization.CultureInfo.InvariantCulture).Contains(@"<META http-equiv=""Content-Type"" content=""text/html; charset=".ToLower(System.Globalization.CultureInfo.InvariantCulture)))
                        { // to assure html can be viewed in the converters preview area as html does not support utf8 but any codepage
                            strForPreviewFile = @"<meta http-equiv=""Content-Type"" content=""text/html; charset=utf-8"">";
                        }
                        xmlPreveiwFile.Append(strForPreviewFile);
                    }
                }
                else
                {
                    // The formatted preview prints the tag through HtmlPrintTagBegin and
                    // HtmlPrintTagEnd, and shows the target language's two-letter code where the
                    // buffer gets the marker.
                    if (akttag != null)
                        HtmlPrintTagBegin(origFile.Name, tag.Type, akttag.NonTranslated);
                    else
                        HtmlPrintTagBegin(origFile.Name, tag.Type, false);

                    for (int i = 0; i < tag.Attributes.Length; ++i)
                    {
                        var taga = tag.Attributes[i];
                        bool targetLanguageMarkAdded = ChangeLangAttributeInstance(taga, changeLangAtt);
                        if (!targetLanguageMarkAdded)
                            HtmlPrintAttr(taga.Name, taga.Value, false);
                        else
                            HtmlPrintAttr(taga.Name, LanguageData.GetIsoCode2LetterFromIsoCode3Letter(this.languagePair.Target.LangCode), false);
                    }
                    if (tag.Type == ExITagType.OpenClose)
                    {
                        xmlPreveiwFile.Append(" /");
                    }
                    HtmlPrintTagEnd();
                }
            }
        }

        private string GetFileSpecificLangAttName()
        {
            // HTML files use "lang"; every other file type uses "xml:lang".
            if (filetype == XmlType.html)
                return @"lang";
            else
                return @"xml:lang";
        }
        /// <summary>
        /// Returns true when att's value should become the "#target-lang#" marker. That needs a
        /// language pair, a name matching the file's language attribute ignoring case, the caller's
        /// permission and ChangeLangAtExport. For html the language in the value must also have a
        /// major language equal to the source language code; otherwise the attribute is left as it
        /// is.
        /// </summary>
        private bool ChangeLangAttributeInstance(ExAttr att, bool changeLangAtt)
        {
            // changeLangAtt: originally the only determinating factor was the filterconfig... so if we're excluding tags with the att, then we didn't change anything.
            // now this is flexible, we know when
            bool targetLanguageMarkAdded = (this.languagePair != null) && (att.Name.ToLowerInvariant() == GetFileSpecificLangAttName()) &&
                                            (changeLangAtt) && (this.filterconfig.ChangeLangAtExport);
            if (filetype == XmlType.html && targetLanguageMarkAdded)
            {
                RentaZo.Languages.Language langinattribute = new RentaZo.Languages.Language(LanguageData.GetIsoCode3LetterFromIsoCode2Letter(att.Value));
                if (langinattribute.MajorLang != this.languagePair.Source.LangCode)
                {
                    targetLanguageMarkAdded = false;
                }
            }
            return targetLanguageMarkAdded;
        }

        private void AddConvertControlerControlCharToStringBuffer(char c)
        {
            aktStringToParse.Append('\uE033');
            aktStringToParse.Append(c);
            buffer.AddDecoratedXPath(stack.DecoratedXpath);

            if (!buffer.HasTranslatableValue && c == '\uE021')
            {
                // The flush must not move the buffer's current index; a change is treated as an
                // error.
                long akttranstranstableidx = buffer.GetAktIdx();
                while (buffer.GetCount() > 0)
                {
                    string dummy = "";
                    BufferUnit tmpbufunit = buffer.GetValue(ref dummy, -1);
                    segmentedFile.Write(tmpbufunit.GetValue(ref dummy));
                }

                if (akttranstranstableidx != buffer.GetAktIdx())
                    throw new ApplicationException();
            }
        }

        private void AddTextCharToStringBuffer(char c)
        {
            if (c == '\uE033')
                aktStringToParse.Append(c);
            aktStringToParse.Append(c);
            this.buffer.AddDecoratedXPath(this.stack.DecoratedXpath);
        }

        private int ProcessText(WSHandledText wshtext, int prevfileIdx)
        {
            if (wshtext.StructuralStartingText.Length > 0)
            {
                buffer.AddNonTransData(this.cumulatedNonTranslatablePart, wshtext.StructuralStartingText);
                AddConvertControlerControlCharToStringBuffer('\uE021');
            }

            string curStr = wshtext.HandledText;
            if (curStr == null) return prevfileIdx;

            for (int i = 0; i < curStr.Length; ++i)
            {
                // A line separator breaks the segment when the configuration treats new lines as
                // segment breaks, or when the element preserves whitespace and asks for breaks at
                // new lines.
                bool fullwsDecissionFlag = (
                     IsLineSeparator(curStr[i]) && (this.filterconfig.TreatNewLineAsSegmentBreak || (this.stack.WSHandlingType == WSHandlingType.Preserve && this.stack.BreakSegmentAtNewLineIfTagIsWsPreserve))
                    );

                if (((!this.CanEmitBreakingWS) && ((IsLineSeparator(curStr[i])) || (curStr[i] == '\t'))) | fullwsDecissionFlag)
                {
                    if (fullwsDecissionFlag)
                        AddConvertControlerControlCharToStringBuffer('\uE021');
                    else
                        AddConvertControlerControlCharToStringBuffer('\uE020');

                    this.buffer.AddNonTransData(this.cumulatedNonTranslatablePart, curStr[i].ToString());

                    // Protected whitespace reaches the preview only under whitespace preservation.
                    // Raw mode inserts the character itself; otherwise line separators other than
                    // '\r' become "<br/>" and tabs become "&nbsp;&rarr;&nbsp;".
                    if (this.stack.WSHandlingType == WSHandlingType.Preserve && this.createPreveiwFile)
                    {
                        if (rawHTMLmode)
                        {
                            this.xmlPreveiwFile.Insert(prevfileIdx, curStr[i]);
                            prevfileIdx += 1;
                        }
                        else
                        {
                            if (IsLineSeparator(curStr[i]) && curStr[i] != '\r')//<br/> inserted already
                            {
                                this.xmlPreveiwFile.Insert(prevfileIdx, @"<br/>");
                                prevfileIdx += @"<br/>".Length;
                            }
                            if (curStr[i] == '\t')
                            {
                                this.xmlPreveiwFile.Insert(prevfileIdx, @"&nbsp;&rarr;&nbsp;");
                                prevfileIdx += @"&nbsp;&rarr;&nbsp;".Length;
                            }
                        }
                    }
                }
                else
                {
                    // Ordinary characters are translatable and carry the current preview position,
                    // which is not advanced here.
                    this.AddTextCharToStringBuffer(curStr[i]);
                    this.buffer.AddTransData(curStr[i].ToString(), prevfileIdx);
                }
            }

            // process the structural content for the protected texts
            if (wshtext.StructuralEndingText.Length > 0)
            {
                AddConvertControlerControlCharToStringBuffer('\uE021');
                this.buffer.AddNonTransData(this.cumulatedNonTranslatablePart, wshtext.StructuralEndingText);
            }

            return prevfileIdx;
        }

        public SegmentPartInfo ReplaceSegmentPart(string segmentPartStringID, int length, int offset)
        {
            // Public entry point that passes its arguments unchanged to
            // ReplaceCurrentSegmentPartWithID.
            return ReplaceCurrentSegmentPartWithID(segmentPartStringID, length, offset);
        }

        /// <summary>
        /// Moves the next length units of buffered content into segmentedFile and returns the
        /// segment part's extra info. "L0" writes every unit and adds no label. Any other ID writes
        /// only non-translatable units, puts "#ID#" into segmentedFile and, when a preview is
        /// built, inserts a label at the first translatable unit's preview position. Returns null
        /// if cancelled partway through.
        /// </summary>
        protected override SegmentPartInfo ReplaceCurrentSegmentPartWithID(string segmentPartStringID, int length, int offset)
        {
            long segmentstart = buffer.GetAktIdx();
            SegmentPartInfo retv;

            string tmpstr = null;
            EmptyTagExtraInfo emptyTagExtraInfo;

            if (segmentPartStringID == "L0")
            {
                while ((buffer.GetAktIdx() - segmentstart) < length)
                {
                    BufferUnit tmpbufunit = buffer.GetValue(ref tmpstr, -1);
                    segmentedFile.Write(tmpbufunit.GetValue(ref tmpstr));
                } // while
            }
            else
            {
                // The inline tags gathered under DummySegmentpartLabel now belong to this ID; the
                // key order is recorded and an empty list is put back for the next part.
                if (segmentpartItagListDict != null)
                {
                    List<ExITag> templist = segmentpartItagListDict[DummySegmentpartLabel];
                    segmentpartItagListDict.Remove(DummySegmentpartLabel);
                    segmentpartItagListDict.Add(segmentPartStringID, templist);
                    segmentpartItagListDictKeyOrder.Add(segmentPartStringID);
                    segmentpartItagListDict.Add(DummySegmentpartLabel, new List<ExITag>());
                }

                // Stays -1 until the first translatable unit supplies its preview position.
                int bufIndexOfHavingTransData = -1;

                int j = 0;
                while ((buffer.GetAktIdx() - segmentstart) < length)
                {
                    if (this.Cancelled) return null;

                    BufferUnit tmpbufunit = buffer.GetValue(ref tmpstr, j);
                    if (!tmpbufunit.GetTranslatability())
                    {
                        segmentedFile.Write(tmpbufunit.GetValue(ref tmpstr));
                    }
                    else if (bufIndexOfHavingTransData == -1)
                        bufIndexOfHavingTransData = tmpbufunit.prevfileIdx;

                    j += 1;
                }
                // The units read by position j are removed together once the loop ends.
                buffer.RemoveBufferUnitRange(0, j);

                // xslt preview
                if (createPreveiwFile && bufIndexOfHavingTransData > -1)
                {
                    // For ID "L12" the label is <span data-labIdx="12">LAB12</span>; the first
                    // character of the ID is dropped.
                    string label = @"<span data-labIdx=""" + segmentPartStringID.Substring(1) + @""">LAB" + segmentPartStringID.Substring(1) + "</span>";
                    // If the preview holds '"' at the insert position, "???" is inserted in place
                    // of the span.
                    if (bufIndexOfHavingTransData < xmlPreveiwFile.Length && xmlPreveiwFile[bufIndexOfHavingTransData] == '"') label = "???";
                    xmlPreveiwFile.Insert(bufIndexOfHavingTransData, label);
                    // Buffered preview positions after the insert point, and
                    // insertionpozAfterLastTag, are shifted by the label length so they still
                    // point at the same text.
                    buffer.ShiftXMLpreviewIndeces(bufIndexOfHavingTransData, label.Length);
                    if (insertionpozAfterLastTag >= bufIndexOfHavingTransData)
                        insertionpozAfterLastTag += label.Length;
                }

                // The label follows the non-translatable units of this part in segmentedFile.
                WriteLabelToSegmentedFile(segmentPartStringID);

                HtmlFlushPreviewFileBuffer(false);
            }

            retv = new SegmentPartInfo();

            emptyTagExtraInfo = buffer.EmptyTagExtraInfo;

            // The extra infos are computed for "L0" too, and a false result is logged as a context
            // redefinition at the reader's position. tmpstr is the last string filled in by the
            // buffer reads, or null if none happened.
            if (!stack.CalculateExtraInfosTakingEmptyTagIntoAccount(emptyTagExtraInfo, tmpstr,
                out retv.comment, out retv.context, out retv.structuralcontext, out retv.previewId))
            {
                LogContextRedefinition();
            }

            if (segmentPartStringID != "L0")
            { // We don't keep the info about the last characters not related to segmentparts in file.
                this.precedingExtraInfoManager.AddSegmentPartInfo(emptyTagExtraInfo, stack, segmentPartStringID, tmpstr);
            }

            return retv;
        }

        private void WriteLabelToSegmentedFile(string label)
        {
            // Label "L12" is written as "#L12#".
            segmentedFile.Write(@"#" + label + @"#");
        }

        /// <summary>
        /// Ends the import: optional warning log, flushing the remaining non-translatable units,
        /// saving comments, then closing the readers, the segmented file and the preview. Reader
        /// close errors are ignored, and a preview error goes to previewCreationFailed unless the
        /// import was cancelled. A segmented-file close error is rethrown last, so the preview is
        /// still finished when that close fails.
        /// </summary>
        public override void ImportFinished()
        {
            if (filterconfig.LogWarnings && errorlog.Length > 0)
            {
                // The warning log is shown only in interactive runs, through the service provider.
                if (!AppDefines.RunningInNonInteractiveEnvironment)
                {
                    MSDependencyContainer.Instance.ServiceProvider.GetRequiredService<ILogWarningInFileWithSaveFileDialog>().LogWarning(errorlog.ToString());
                }
            }

            if (cumulatedNonTranslatablePart.Length != 0)
            {
                throw new ApplicationException("There should be no leftover nontranslatable content at this point.");
            }

            string tmpstr = null;

            // Leftover translatable units are read off without being written; only
            // non-translatable ones go to segmentedFile. Cancelling stops the drain.
            while (buffer.GetCount() > 0)
            {
                if (this.Cancelled) break;

                BufferUnit tmpbufunit = buffer.GetValue(ref tmpstr, -1);
                if (!tmpbufunit.GetTranslatability())
                {
                    segmentedFile.Write(tmpbufunit.GetValue(ref tmpstr));
                }
            }

            if (commentDictionary != null) commentDictionary.Save(workingDirectory);

            try
            {
                origFile.Close();
                origStreamReaderForRentaZoXmlReader?.Close();
                nextStateStreamReaderForRentaZoXmlReader?.Close();
            }
            catch (Exception) { }

            Exception segmentedFileCloseError = null;
            try
            {
                segmentedFile.Close();
            }
            catch (Exception ex) { segmentedFileCloseError = ex; }

            try
            {
                if (this.createPreveiwFile)
                    FinishHTMLPreview();
            }
            catch (Exception ex)
            {
                if (!Cancelled) previewCreationFailed = ex;
            }

            if (segmentedFileCloseError != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(segmentedFileCloseError).Throw();
        }

        /// <summary>
        /// Writes the pending export values for the given segments and then the single character c,
        /// both through output and cpdetector.
        /// </summary>
        private void WriteExportValuesAndCharacter(char c, StreamWriter output, ExSegmentCollection segmentedText, ExTranslationStatusCollection status, ExportSegmentIndices indices, CodePageDetector cpdetector, FormattingFlags formatting, TrackChangesTagAndAttrNames tcRelatedNames, Dictionary<int, XmlConverterStates> groupOfLabels)
        {
            this.WriteExportValues(output, segmentedText, status, indices, cpdetector, formatting, tcRelatedNames, groupOfLabels);
            this.Write(c, cpdetector, output);
        }
    }
}
