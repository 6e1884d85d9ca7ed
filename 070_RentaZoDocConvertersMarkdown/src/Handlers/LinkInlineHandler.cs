/*
 * Translates Markdig link syntax to and from section tags named mq:mdlink. On import, an inline
 * link becomes an opening and a closing tag around its text. A link reference definition is cut
 * out of the skeleton stream and replaced by a part label, plus a section that holds one empty
 * tag. The url and title of non-reference links are stored as translatable attributes. On export,
 * HandleLinkInlineTag reads those attributes back into a LinkContext, and
 * ExportInlineTagsTakingLinksIntoAccount buffers each character of a link in a per-level
 * StringBuilder until its closing tag, then rebuilds the Markdown with Export or
 * ExportLinkReferenceDefinition; nested links are tracked by LinkNumber in LinkInlineExportInfo,
 * so tags must arrive in balanced open/close order.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using Markdig.Helpers;
using Markdig.Syntax;
using Markdig.Syntax.Inlines;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.Markdown.Preview;

namespace RentaZo.DocConverters.Markdown.Handlers
{
    internal static class LinkInlineHandler
    {
        
        #region Import
        
        /// <summary>
        /// Builds the opening tag for a link. A reference link stores only non-translatable
        /// attributes, because its URL belongs to the definition; url and title are kept there only
        /// for the preview. An inline link goes through GatherLinkAttributes, so its url and title
        /// also join SectionAttributes as translatable values.
        /// </summary>
        public static void OpeningLinkInlineImport(LinkInline linkInline, LinkInlineImportContext linkInlineImportContext)
        {
            SectionTag iTag = new SectionTag(SectionTag.Types.Open, "mq:mdlink");
            if (linkInline.Reference != null)  // This link is a reference to a LinkReferenceDefinition
            {
                string label;
                // Maps Markdig's label kinds to what Export later writes: Empty gives "" and
                // exports as "[text][]", None gives null and exports as the shortcut "[text]", and
                // a local label is copied out of LabelWithTrivia, so "[Docs][ref]" stores "ref".
                switch (linkInline.LocalLabel)
                {
                    case LocalLabel.Empty:
                        label = string.Empty;
                        break;
                    case LocalLabel.None:
                        label = null;
                        break;
                    default:
                        string text = linkInline.LabelWithTrivia.Text;
                        label = text?.Substring(linkInline.LabelWithTrivia.Start, linkInline.LabelWithTrivia.Length);
                        break;
                }
                AddTagAttribute(iTag, "label", label);
                // bool.ToString() writes "True" or "False"; SetLinkAttributes reads these back
                // with bool.TryParse, which ignores case.
                AddTagAttribute(iTag, "isReferencedLink", true.ToString());
                AddTagAttribute(iTag, "isImage", linkInline.IsImage.ToString());
                // The id is written but SetLinkAttributes ignores it, as it ignores urlForPreview
                // and titleForPreview.
                AddTagAttribute(iTag, "id", linkInlineImportContext.LinkInlineTagIdNumber.ToString());
                AddTagAttribute(iTag, "urlForPreview", linkInline.Url);
                AddTagAttribute(iTag, "titleForPreview", linkInline.Title);
                
                FormattingHandler.AppendSectionTagToSectionText(linkInlineImportContext.SectionText, linkInlineImportContext.FormattingInformation, linkInlineImportContext.InterpretFormattingAsInlineTag, iTag, linkInlineImportContext.PreviewCreator);
            }
            else
            {
                AddTagAttribute(iTag, "id", linkInlineImportContext.LinkInlineTagIdNumber.ToString());
                GatherLinkAttributes(iTag, linkInlineImportContext.SectionAttributes, linkInline.Url, linkInline.UnescapedUrl, linkInline.Title, linkInline.UnescapedTitle, linkInline.UrlHasPointyBrackets, linkInline.TitleEnclosingCharacter, linkInline.TriviaBeforeUrl, linkInline.TriviaAfterUrl, linkInline.TriviaAfterTitle, linkInline.IsImage);

                FormattingHandler.AppendSectionTagToSectionText(linkInlineImportContext.SectionText, linkInlineImportContext.FormattingInformation, linkInlineImportContext.InterpretFormattingAsInlineTag, iTag, linkInlineImportContext.PreviewCreator);
            }
        }

        /// <summary>
        /// The closing tag carries only isImage; at export all other link data comes from the
        /// LinkContext filled at the opening tag.
        /// </summary>
        public static void ClosingLinkInlineImport(LinkInline linkInline, SectionText sectionText, FormattingInformation formattingInformation, bool interpretFormattingAsInlineTag, PreviewCreator previewCreator)
        {
            SectionTag iTag = new SectionTag(SectionTag.Types.Close, "mq:mdlink");
            AddTagAttribute(iTag, "isImage", linkInline.IsImage.ToString());
            FormattingHandler.AppendSectionTagToSectionText(sectionText, formattingInformation, interpretFormattingAsInlineTag, iTag, previewCreator);
        }
        
        /// <summary>
        /// Turns a link reference definition into its own section holding one empty mq:mdlink tag,
        /// and puts a part label in the skeleton where the definition stood. The order matters: the
        /// skeleton text before the definition is flushed first, then the start index skips the
        /// definition's span, and only then is the label written in its place.
        /// </summary>
        public static void ImportLinkReferenceDefinition(LinkReferenceDefinition linkReferenceDefinition, LinkReferenceDefinitionImportContext linkReferenceDefinitionImportContext)
        {
            SkeletonParameters skeletonParameters = linkReferenceDefinitionImportContext.ImportContext.SkeletonParameters;
            
            // Write the markdown content from this starting point of the skeleton file to the beginning of the current markdown object 
            // (ie. link reference definition) to skeleton file. 
            WriteDataToFile.WriteValueToFile(skeletonParameters.SkeletonStreamWriter, skeletonParameters.MarkdownString, skeletonParameters.StartIndexForSkeleton, linkReferenceDefinition.Span.Start);
            // Span.End is inclusive, so +1 resumes the skeleton at the first character after the
            // definition; without this the definition would be copied into the skeleton as well as
            // into the section.
            skeletonParameters.SetStartIndexForSkeleton(linkReferenceDefinition.Span.End + 1);
            
            // Create SectionTag and AddToSectionText();
            SectionTag iTag = new SectionTag(SectionTag.Types.Empty, "mq:mdlink"); 
            // The definition's trivia before the title fills the triviaAfterUrl slot and its
            // trailing trivia fills the triviaAfterTitle slot, matching the order in which
            // GetStringCorrespondingToALink joins them; isImage is always false for a definition.
            GatherLinkAttributes(iTag, linkReferenceDefinitionImportContext.SectionAttributes, linkReferenceDefinition.Url, linkReferenceDefinition.UnescapedUrl, linkReferenceDefinition.Title, linkReferenceDefinition.UnescapedTitle, linkReferenceDefinition.UrlHasPointyBrackets, linkReferenceDefinition.TitleEnclosingCharacter, linkReferenceDefinition.TriviaBeforeUrl, linkReferenceDefinition.TriviaBeforeTitle, linkReferenceDefinition.TriviaAfter, false);
            string label = linkReferenceDefinition.LabelWithTrivia.Text?.Substring(linkReferenceDefinition.LabelWithTrivia.Start, linkReferenceDefinition.LabelWithTrivia.Length);
            AddTagAttribute(iTag, "label", label);
            AddTagAttribute(iTag, "isLinkReferenceDefinition", true.ToString());
            AddTagAttribute(iTag, "id", linkReferenceDefinitionImportContext.LinkInlineTagIdNumber.ToString());
            // Appended straight to SectionText rather than through FormattingHandler, so no
            // formatting information is applied to this tag.
            linkReferenceDefinitionImportContext.SectionText.AppendITag(iTag);
           
            // Write the RentaZo label to indicate where this piece of markdown object begins
            WriteDataToFile.WriteRentaZoLabelToFile(skeletonParameters.SkeletonStreamWriter, linkReferenceDefinitionImportContext.ImportContext.PartLabel);
           
            // Create section and add to list of Sections
            linkReferenceDefinitionImportContext.ImportContext.AddSection(linkReferenceDefinitionImportContext.SectionText,
                linkReferenceDefinitionImportContext.SectionAttributes, true);
            
            // Even though link reference definitions are in one line (here we don't add any soft line break because of block structure nesting), we still need to
            // increment its count, otherwise it might be that this is the only line that belongs to a RentaZo label
            linkReferenceDefinitionImportContext.LineCountBelongingToOnePartLabel.Add(linkReferenceDefinitionImportContext.ImportContext.PartLabel, 1);
        }
        #endregion
        
        #region Export
        
        /// <summary>
        /// Decides whether the current character belongs to link handling, and returns false when
        /// it does not, so that the caller writes it normally. LinkNumber is the index of the
        /// innermost open link and is -1 when none is open. Characters between an opening and a
        /// closing tag are formatted into LinkTexts[LinkNumber] instead of result.
        /// wasLastCharWritten is passed by reference so the caller's formatting state follows the
        /// link buffers.
        /// </summary>
        public static bool ExportInlineTagsTakingLinksIntoAccount(System.Text.StringBuilder result, SectionChar ch, string value, LinkInlineExportInfo linkInlineExportInfo,  LinkContext linkContext, bool interpretFormattingAsInlineTag, FormattingExportData markdownFormattingExportData, FormattingToUseAtExport formattingToUseAtExport, ref bool wasLastCharWritten, EscapeOptions escapeOptions)
        {
            bool isInsideLink = true;

            // Covers both the opening tag itself and any plain character while a link is open,
            // that is LinkInlineTagInfo None with LinkNumber at least 0.
            if (linkContext.LinkInlineTagInfo == LinkInlineTagInfo.FoundOpeningLinkInlineTag || (linkContext.LinkInlineTagInfo == LinkInlineTagInfo.None && linkInlineExportInfo.LinkNumber > -1))
            {
                if (linkContext.LinkInlineTagInfo == LinkInlineTagInfo.FoundOpeningLinkInlineTag)
                {
                    // Added before the buffer lookups below, which rely on LinkNumber pointing at
                    // this new link rather than the enclosing one.
                    linkInlineExportInfo.AddNewLinkContext(linkContext);
                    wasLastCharWritten = HandleFormattedOpeningLinkAtExport(ch, linkContext, linkInlineExportInfo, interpretFormattingAsInlineTag, markdownFormattingExportData, formattingToUseAtExport, wasLastCharWritten);
                }
                wasLastCharWritten = FormattingHandler.AppendFormattedValueToResult(ch, value, linkInlineExportInfo.LinkTexts[linkInlineExportInfo.LinkNumber], markdownFormattingExportData, formattingToUseAtExport, interpretFormattingAsInlineTag, wasLastCharWritten,  escapeOptions, true);
            }
            else if (linkContext.LinkInlineTagInfo == LinkInlineTagInfo.FoundClosingLinkInlineTag)
            {
                // If we found the opening tag of another link inside this link, then we will save into linkText of the outer link
                // the complete text of the inner link. In that case linkNumber is always >= 1.
                // On the other hand, if there are no nested links, we will append the current linkText to the result.
                // In that case the linkNumber is always = 0
                string linkString = Export(linkInlineExportInfo.LinkContexts[linkInlineExportInfo.LinkNumber], linkInlineExportInfo.LinkTexts[linkInlineExportInfo.LinkNumber].ToString(), linkInlineExportInfo.OpeningLinkDelimiterWasFormatted);

                // Example: in "[![logo](l.png)](home)" the image closes at LinkNumber 1, so
                // "![logo](l.png)" is appended to the outer link's buffer; the outer link then
                // closes at 0 and is written to result.
                if (linkInlineExportInfo.LinkNumber == 0)
                {
                    result.Append(linkString);
                }
                else
                {
                    linkInlineExportInfo.LinkTexts[linkInlineExportInfo.LinkNumber - 1].Append(linkString);
                }
                
                // Removed only after the string is built and placed, because Export and the append
                // above both index by the current LinkNumber.
                linkInlineExportInfo.RemoveCurrent();
            }
            else if (linkContext.LinkInlineTagInfo == LinkInlineTagInfo.FoundLinkReferenceDefinitionTag)
            {
                // A definition tag is empty, so there is no buffered text and its Markdown goes
                // straight to result.
                string linkString = ExportLinkReferenceDefinition(linkContext);
                result.Append(linkString);
            }
            else
            {
                isInsideLink = false;
            }

            return isInsideLink;
        }
                
        /// <summary>
        /// Rebuilds a link from its context and buffered text. A reference link gives "[text]" plus
        /// the stored label: "ref" yields "[Docs][ref]", "" yields "[Docs][]" and null yields the
        /// shortcut "[Docs]", and images get a leading "!". When the opening delimiter was
        /// formatted, the bracket is left out, because HandleFormattedOpeningLinkAtExport already
        /// wrote it, with its formatting marks, at the start of the buffer.
        /// </summary>
        public static string Export(LinkContext linkContext, string linkText, bool openingLinkDelimiterWasFormatted = false)
        {
            string openCharacter = linkContext.IsImage ? "![" : "[";
            
            // If the opening link delimiter was formatted, we will output the formatting +% and add the rest of the opening link delimiter after the exported content.
            if (openingLinkDelimiterWasFormatted)
            {
                openCharacter = "";
            }

            if (linkContext.IsReferencedLink)
            {
                string label = linkContext.Label == null ? "" : $"[{linkContext.Label}]";
                return $"{openCharacter}{linkText}]{label}";
            }

            return GetStringCorrespondingToALink(linkContext, linkText, false, openingLinkDelimiterWasFormatted);
        }

        /// <summary>
        /// Passes empty link text because a definition has none; the label, URL and title all come
        /// from the context.
        /// </summary>
        public static string ExportLinkReferenceDefinition(LinkContext linkContext)
        {
            return GetStringCorrespondingToALink(linkContext, string.Empty, true);
        }

        /// <summary>
        /// A delimiter that Markdig did not turn into a link, such as a lone "[", is kept in the
        /// section text as its literal characters.
        /// </summary>
        public static void HandleLinkDelimiterInline(SectionText sectionText, LinkDelimiterInline linkDelimiterInline)
        {
            sectionText.AppendString(linkDelimiterInline.ToLiteral(), false);
        }
        #endregion
        
        #region Handle LinkInlineTag
        
        /// <summary>
        /// Fills a LinkContext from an mq:mdlink tag during export. An opening tag only loads
        /// attributes, and a closing tag is marked so that ExportInlineTagsTakingLinksIntoAccount
        /// emits the link. An empty tag is a link reference definition, so it both loads attributes
        /// and is marked as such; any other tag type leaves the context unchanged.
        /// </summary>
        public static void HandleLinkInlineTag(SectionTag iTag, LinkContext linkContext)
        {
            switch (iTag.TagType)
            {
                case SectionTag.Types.Open:
                    SetLinkAttributes(iTag.Attributes, linkContext);
                    break;
                case SectionTag.Types.Close:
                    linkContext.FoundClosingInlineTag();
                    break;
                case SectionTag.Types.Empty:
                    SetLinkAttributes(iTag.Attributes, linkContext);
                    linkContext.FoundLinkReferenceDefinitionTag();
                    break;
            }
        }

        /// <summary>
        /// Reads the attributes written at import back into typed values. Names not listed, such as
        /// id, urlForPreview and titleForPreview, are skipped. Missing attributes keep the defaults
        /// below, so an absent title exports as nothing and an absent label as null. A value that
        /// bool.TryParse cannot read sets its flag to false.
        /// </summary>
        private static void SetLinkAttributes(List<SectionAttribute> attributes, LinkContext linkContext)
        {
            // Set default values
            string url = string.Empty;
            string title = string.Empty;
            string titleEnclosingChar = string.Empty;
            string triviaBeforeUrl = string.Empty;
            string triviaAfterUrl = string.Empty;
            string triviaAfterTitle = string.Empty;
            string label = null;
            bool urlHasPointyBrackets = false;
            bool isImage = false;
            bool isReferencedLink = false;
            bool isLinkReferenceDefinition = false;
            
            foreach (var attribute in attributes)
            {
                switch (attribute.Name)
                {
                    case "url":
                        url = attribute.Value;
                        break;
                    case "title":
                        title = attribute.Value;
                        break;
                    case "urlHasPointyBrackets":
                        bool.TryParse(attribute.Value, out urlHasPointyBrackets);
                        break;
                    case "titleEnclosingChar":
                        titleEnclosingChar = attribute.Value;
                        break;
                    case "triviaBeforeUrl":
                        triviaBeforeUrl = attribute.Value;
                        break;
                    case "triviaAfterUrl":
                        triviaAfterUrl = attribute.Value;
                        break;
                    case "triviaAfterTitle":
                        triviaAfterTitle = attribute.Value;
                        break;
                    case "isImage":
                        bool.TryParse(attribute.Value, out isImage);
                        break;
                    case "label":
                        label = attribute.Value == "null" ? null : attribute.Value; // Set the label value to null if the ref was observed as shortcut, if the attribute value was stored as null into SectionAttribute.
                        break;
                    case "isReferencedLink":
                        bool.TryParse(attribute.Value, out isReferencedLink);
                        break;
                    case "isLinkReferenceDefinition":
                        bool.TryParse(attribute.Value, out isLinkReferenceDefinition);
                        break;
                }
            }
            
            linkContext.SetLinkAttributes(url, title, urlHasPointyBrackets, titleEnclosingChar, triviaBeforeUrl, triviaAfterUrl, triviaAfterTitle, isImage, label, isReferencedLink, isLinkReferenceDefinition);
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Joins the parts in Markdown order. For an inline link with url "a.png", title "T",
        /// enclosing char '"' and a single space as triviaAfterUrl, it returns "[text](a.png "T")";
        /// with pointy brackets the URL becomes "&lt;a.png&gt;". For a definition the left side is
        /// "[label]:" and there is no closing parenthesis, so triviaBeforeUrl " " gives "[ref]:
        /// a.png". An empty TitleEnclosingChar, the default when no title was stored, adds no quote
        /// characters.
        /// </summary>
        private static string GetStringCorrespondingToALink(LinkContext linkContext, string linkText, bool isLinkReferenceDefinition, bool openingLinkDelimiterWasFormatted = false)
        {
            string label = linkContext.Label;
            string urlOpeningBracket = linkContext.UrlHasPointyBrackets ? "<" : "";
            string urlClosingBracket = linkContext.UrlHasPointyBrackets ? ">" : "";
            string titleOpeningBracket = linkContext.TitleEnclosingChar;
            // Only "(" needs a different closing character; '"' and '\'' close with themselves.
            string titleClosingBracket = titleOpeningBracket == "(" ? ")" : titleOpeningBracket;
            string openCharacter = linkContext.IsImage ? "![" : "[";
            
            // If the opening link delimiter was formatted, we will output the formatting +% and add the rest of the opening link delimiter after the exported content.
            if (openingLinkDelimiterWasFormatted)
            {
                openCharacter = "";
            }
            
            string leftSide = isLinkReferenceDefinition ? "[" + label + "]:" : 
                openCharacter + linkText + "](";
            
            string rightSide = isLinkReferenceDefinition ? "" :
                 ")";
            
            return leftSide + linkContext.TriviaBeforeUrl + urlOpeningBracket + linkContext.Url + 
                   urlClosingBracket + linkContext.TriviaAfterUrl + titleOpeningBracket + linkContext.Title + 
                   titleClosingBracket + linkContext.TriviaAfterTitle + rightSide;
        }

        /// <summary>
        /// Converts Markdig link data into tag attributes. url and title are translatable and are
        /// also added to sectionAttributes. titleEnclosingChar is stored only with a non-empty
        /// title, and each trivia only when it has text, so export falls back to empty strings for
        /// them.
        /// </summary>
        private static void GatherLinkAttributes(SectionTag tag, List<SectionAttribute> sectionAttributes, string url, StringSlice unescapedUrl, string title, StringSlice unescapedTitle, bool urlHasPointyBrackets, char titleEnclosingCharacter, StringSlice triviaBeforeUrl, StringSlice triviaAfterUrl, StringSlice triviaAfterTitle, bool isImage)
        {
            // Since a non-labelled link with a backslash before an escapable character only has its "unescapedUrl"/"unescapedTitle" defined, we need to override
            // the url/title definitions if the unescaped ones are defined.
            if (unescapedUrl.Start != 0 && unescapedUrl.End != 0 && !unescapedUrl.IsEmpty)
            {
                url = unescapedUrl.Text?.Substring(unescapedUrl.Start, unescapedUrl.Length);
            }
            
            if (!string.IsNullOrEmpty(url)) // AddTagAttribute() would throw an exception because we are trying to write to the result (xliff) a "null" value.
            { 
                AddTagAttribute(tag, "url", url, true, sectionAttributes);
            }

            if (unescapedTitle.Start != 0 && unescapedTitle.End != 0 && !unescapedTitle.IsEmpty)
            {
                title = unescapedTitle.Text?.Substring(unescapedTitle.Start, unescapedTitle.Length);
            }
            
            if (!string.IsNullOrEmpty(title)) // AddTagAttribute() would throw an exception because we are trying to write to the result (xliff) a "null" value.
            { 
                AddTagAttribute(tag, "title", title, true, sectionAttributes);
            }
            // Always written, as is isImage, so these two flags are never left to export defaults.
            AddTagAttribute(tag, "urlHasPointyBrackets",
                urlHasPointyBrackets.ToString());
            if (!string.IsNullOrEmpty(title))            
            {
                AddTagAttribute(tag, "titleEnclosingChar", titleEnclosingCharacter.ToString());
            }
            AddTriviaTagAttribute(tag, "triviaBeforeUrl", triviaBeforeUrl);
            AddTriviaTagAttribute(tag, "triviaAfterUrl", triviaAfterUrl);
            AddTriviaTagAttribute(tag, "triviaAfterTitle", triviaAfterTitle);
            AddTagAttribute(tag, "isImage", isImage.ToString());
        }
        
        // This method will only be called with the isTranslatable flag, if the SectionAttribute applies
        private static void AddTagAttribute(SectionTag tag, string name, string value, bool isTranslatable = false, List<SectionAttribute> sectionAttributes = null)
        {
            // The same SectionAttribute object goes into the tag and, when it is translatable and
            // a list is given, into sectionAttributes; calls without a list keep it on the tag
            // only.
            SectionAttribute sa = new SectionAttribute(name, value)
            {
                IsTranslatable = isTranslatable
            };
            tag.Attributes.Add(sa);

            if (isTranslatable)
            {
                sectionAttributes?.Add(sa);
            }
        }
        
        private static void AddTriviaTagAttribute(SectionTag tag, string name, StringSlice trivia)
        {
            // A slice with null Text yields null, and no attribute is added.
            string triviaString = trivia.Text?.Substring(trivia.Start, trivia.Length);
            
            if(!string.IsNullOrEmpty(triviaString))
            {
                AddTagAttribute(tag, name, triviaString);
            }
        }
        
        /// <summary>
        /// Handles an opening link tag whose character carries formatting, such as a bold span that
        /// starts at the bracket. It formats "[%" (or "![%") into a scratch builder and keeps
        /// everything before the "%", that is the formatting marks plus the bracket, in the link
        /// buffer. It also records in markdownFormattingExportData where bold and italic start
        /// within that buffer. Setting OpeningLinkDelimiterWasFormatted makes Export skip its own
        /// bracket.
        /// </summary>
        private static bool HandleFormattedOpeningLinkAtExport(SectionChar ch, LinkContext linkContext, LinkInlineExportInfo linkInlineExportInfo, bool interpretFormattingAsInlineTag, FormattingExportData markdownFormattingExportData, FormattingToUseAtExport formattingToUseAtExport, bool wasLastCharWritten)
        {
            // For an unformatted bracket the flag is cleared, so Export writes the bracket itself,
            // and wasLastCharWritten is returned unchanged.
            if (!ch.FmtAny)
            {
                linkInlineExportInfo.OpeningLinkDelimiterWasFormatted = false;
                return wasLastCharWritten;
            }

            string openCharacter = linkContext.IsImage ? "![%" : "[%";
            var formattedBracket = new System.Text.StringBuilder();
            
            // Handle the formatting "%" before the opening link delimiter.
            FormattingHandler.AppendFormattedValueToResult(ch, openCharacter, formattedBracket, markdownFormattingExportData, formattingToUseAtExport, interpretFormattingAsInlineTag, wasLastCharWritten, EscapeOptions.DoNotUnescape, false);
            
            // Set starting index according to the various openCharacters that can exist.
            int startIndex = linkInlineExportInfo.LinkTexts[linkInlineExportInfo.LinkNumber].Length;
            // Indices are relative to the buffer length before the bracket is appended. With both
            // bold and italic, bold starts at startIndex and italic two characters later, because
            // the code reserves two characters for the bold marker; for an empty buffer that gives
            // 0 and 2.
            if (ch.FmtBold)
            {
                markdownFormattingExportData.StartingBold = formattingToUseAtExport.FormattingTypeForBoldText.AsString();
                
                // Insert before any starting italic characters because, formatting starts before them.
                markdownFormattingExportData.StartingBoldIndex = startIndex;
                startIndex += 2; 
                
                markdownFormattingExportData.WasBoldWritten = true;
            }
            if (ch.FmtItalic)
            {
                markdownFormattingExportData.StartingItalic = formattingToUseAtExport.FormattingTypeForItalicText.AsString();
                
                markdownFormattingExportData.StartingItalicIndex = startIndex;
                markdownFormattingExportData.WasItalicWritten = true;
            }
            if (ch.FmtSuper)
            {
                markdownFormattingExportData.WasSuperWritten = true;
            }
            if (ch.FmtSub)
            {
                markdownFormattingExportData.WasSubWritten = true;
            }
            
            
            // Have to send true at the end of this method, otherwise "*[*text" will export as "[*text*]
            var formattedBracketString = formattedBracket.ToString();
            // Taking the substring up to the first "%" drops the placeholder and anything the
            // formatter wrote after it.
            linkInlineExportInfo.LinkTexts[linkInlineExportInfo.LinkNumber].Append(formattedBracketString.Substring(0, formattedBracketString.IndexOf("%")));
            linkInlineExportInfo.OpeningLinkDelimiterWasFormatted = true;
            wasLastCharWritten = false;
            return wasLastCharWritten;
        }

        #endregion
    }
}
