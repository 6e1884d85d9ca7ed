/*
 * Renders one termbase entry as an HTML fragment, or as a framed full page when fullPage is set.
 * EmitHtml first writes a skeleton full of <<name>> placeholders and then replaces each one with
 * escaped text or with the output of an emit method. Entry, language and term metadata all reach
 * GetTBMetaInfoHtml and createSpan, which wrap each value in a span classed by its scope. One
 * thumbnail list is shared along the way: createSpan adds a base64 thumbnail for every image meta
 * it renders, and emitThumbnails later turns at most four of them into links. For that reason the
 * thumbnails placeholder must be filled after the metas and language sets.
 */
namespace RentaZo.Termbase.Common
{
    using Bridarix.Utils.WebTools;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Globalization;
    using System.Linq;
    using System.Net;
    using System.Text;

    public partial class TBEntryHtmlFormatter : TBEntryHtmlFormatterBase
    {
        /// <summary>
        /// Format string with a single {0} slot that receives the URI-escaped file id. The default
        /// is ../ShowImage.ashx?id={0}. Extra retrieval parameters are appended with "&amp;", so
        /// the template is expected to already contain a query string.
        /// </summary>
        private readonly string imageLinkTemplate;

        /// <summary>
        /// Determines whether we should append parameters like <c>entryId</c>, <c>metaName</c> and <c>tbGuid</c>
        /// when creating the image link for thumbnails.<br/>
        /// If not, they will NOT be appended.
        /// <br/>
        /// Note that in this case, these parameters, the <c>entryId</c>, <c>metaName</c> and <c>tbGuid</c>,
        /// have to be specified as query string parameters when calling the service that produces the actual link.
        /// </summary>
        private readonly bool appendImageRetrievalParams;

        /// <summary>
        /// Gets the CSS that should be attached to the HTML fragment emitted by <see cref="EmitHtml(TBEntry,string,string,int,string,int,string,string,string,string,System.Globalization.CultureInfo,System.TimeZoneInfo,bool,bool,TBTopic[],Guid?)"/>
        /// </summary>
        public static string Css
        {
            // Builds a new style block on every read, wrapping whatever
            // TbEntryHtmlCssProvider.Instance returns for GetCssContent(false).
            get
            {
                StringBuilder sb = new StringBuilder();

                sb.AppendLine("<style type=\"text/css\">");
                sb.AppendLine(TbEntryHtmlCssProvider.Instance.GetCssContent(false));
                sb.AppendLine("</style>");

                return sb.ToString();
            }
        }

        /// <summary>
        /// stringProvider and fullPage go to the base class; the template and the flag are kept for
        /// building image URLs.
        /// </summary>
        public TBEntryHtmlFormatter(
            ITBEntryHtmlStringProvider stringProvider,
            bool fullPage,
            string imageLinkTemplate = @"../ShowImage.ashx?id={0}",
            bool appendImageRetrievalParams = true)
            : base(stringProvider, fullPage)
        {
            this.imageLinkTemplate = imageLinkTemplate;
            this.appendImageRetrievalParams = appendImageRetrievalParams;
        }

        /// <summary>
        /// Works in two phases: the whole layout is written first with placeholders, then
        /// StringBuilder.Replace swaps each placeholder everywhere it occurs. Any placeholder left
        /// without a replacement stays in the output as literal text.
        /// </summary>
        public override string EmitHtml(
            TBEntry entry,
            string sourceTBName,
            string sourceLangCode,
            int sourceTermIdx,
            string targetLangCode,
            int targetTermIdx,
            string imgLinkID,
            string editLinkID,
            string topicsLinkID,
            string addTopicLinkID,
            CultureInfo cultureInfo,
            TimeZoneInfo timeZoneInfo,
            bool onlySourceAndTargetLangs = false,
            bool showThumbnails = false,
            TBTopic[] topics = null,
            Guid? tbGuid = null)
        {
            StringBuilder sb = new StringBuilder();

            // if single Full page then append the framing head and body tags...
            if (fullPage)
            {
                sb.Append(frameOpen());
            }

            sb.AppendLine("<div class='entry'>");

            //Add the header section
            sb.AppendLine("  <div class='entry-head'>");
            sb.AppendLine("    <table width='100%'>");
            sb.AppendLine("      <tr class='header-row'>");
            sb.AppendLine("        <td align='left' valign='top'>");
            sb.AppendLine("          <span class='tbname'><<tbName>></span><br />");
            sb.AppendLine("          <<tbEntryId>>: [<span class='entry-level-meta-value'><<tbEntryIdValue>></span>]<br />");
            // This test is repeated before the created and creator placeholders are replaced
            // further down. Both places must stay in step, or the placeholders either render
            // literally or are never written.
            if (entry.Created != DateTime.MinValue && string.IsNullOrEmpty(entry.Creator) == false)
            {
                sb.AppendLine("          <<txtCreated>> <span class='entry-level-meta-value'><<created>></span> <<txtCreatedBy>> <span class='entry-level-meta-value'><<creator>></span>");
                sb.AppendLine("          <br />");
            }

            if (entry.LastModified != DateTime.MinValue && string.IsNullOrEmpty(entry.Modifier) == false)
            {
                sb.AppendLine("          <<txtModified>> <span class='entry-level-meta-value'><<modified>></span> <<txtModifiedBy>> <span class='entry-level-meta-value'><<modifier>></span>");
                sb.AppendLine("          <br />");
            }
            sb.AppendLine("        </td>");
            sb.AppendLine("        <td class='header-images' align='right' valign='top'>");
            sb.AppendLine("          <<imageLinks>>");
            sb.AppendLine("        </td>");
            sb.AppendLine("      </tr>");
            sb.AppendLine("    </table>");
            sb.AppendLine("  </div>");

            sb.AppendLine("  <div class='entry-metas'>");
            sb.AppendLine("    <<entryLevelMetas>>");
            sb.AppendLine("  </div>");

            sb.AppendLine("  <div class='langset-frame'>");
            sb.AppendLine(" <div class='clearfix'> ");
            sb.AppendLine("  <table class='langSet' cellpadding='0' cellspacing='0'>");
            sb.AppendLine("  <<langSets>>");
            sb.AppendLine("  </table>");
            // The images container is added only when showThumbnails is set, matching the guarded
            // thumbnails replacement below.
            if (showThumbnails)
            {
                sb.AppendLine("   <div class='images'>");
                sb.AppendLine("   <<thumbnails>>");
                sb.AppendLine("   </div>");
            }

            sb.AppendLine("  </div>");
            sb.AppendLine("  </div>");

            sb.AppendLine("</div>");

            // A non-null but empty topics array still produces the discussions frame, with an
            // empty topics div. The header's show-topics link, by contrast, needs at least one
            // topic.
            if (topics != null)
            {
                sb.AppendLine("<div class='topics-frame'>");
                sb.AppendLine("  <div class='topics-head'>");
                sb.AppendLine("    <table width='100%'>");
                sb.AppendLine("      <tr>");
                sb.AppendLine("        <td align='left' valign='top'>");
                sb.AppendLine("          <span class='tbname'><<discussionsHeader>></span><br />");
                sb.AppendLine("        </td>");
                sb.AppendLine("      </tr>");
                sb.AppendLine("    </table>");
                sb.AppendLine("  </div>");
                sb.AppendLine("  <div class='topics'>");
                sb.AppendLine("    <<discussions>>");
                sb.AppendLine("  </div>");
                sb.AppendLine("</div>");
            }

            // Fill in the meta labels
            sb.Replace("<<txtModified>>", HTMLEncodingHelper.EscapeHtml(stringProvider.Modified));
            sb.Replace("<<txtModifiedBy>>", HTMLEncodingHelper.EscapeHtml(stringProvider.By));
            sb.Replace("<<txtCreated>>", HTMLEncodingHelper.EscapeHtml(stringProvider.Created));
            sb.Replace("<<txtCreatedBy>>", HTMLEncodingHelper.EscapeHtml(stringProvider.By));
            // A null or empty termbase name becomes &nbsp; so the tbname span is never empty.
            if (!string.IsNullOrEmpty(sourceTBName))
                sb.Replace("<<tbName>>", HTMLEncodingHelper.EscapeHtml(sourceTBName));
            else
                sb.Replace("<<tbName>>", "&nbsp;");

            sb.Replace("<<tbEntryId>>", HTMLEncodingHelper.EscapeHtml(stringProvider.EntryId));
            sb.Replace("<<tbEntryIdValue>>", HTMLEncodingHelper.EscapeHtml(entry.ID.ToString()));
            if (entry.LastModified != DateTime.MinValue && string.IsNullOrEmpty(entry.Modifier) == false)
            {
                // The stored times are treated as UTC and shown in the viewer's zone with the
                // culture's "g" pattern. For example, with en-US and UTC, a value of 2009-06-15
                // 13:45 prints as 6/15/2009 1:45 PM.
                sb.Replace("<<modified>>", HTMLEncodingHelper.EscapeHtml(TimeZoneInfo.ConvertTimeFromUtc(entry.LastModified, timeZoneInfo).ToString("g", cultureInfo)));
                sb.Replace("<<modifier>>", HTMLEncodingHelper.EscapeHtml(entry.Modifier));
            }

            if (entry.Created != DateTime.MinValue && string.IsNullOrEmpty(entry.Creator) == false)
            {
                sb.Replace("<<created>>", HTMLEncodingHelper.EscapeHtml(TimeZoneInfo.ConvertTimeFromUtc(entry.Created, timeZoneInfo).ToString("g", cultureInfo)));
                sb.Replace("<<creator>>", HTMLEncodingHelper.EscapeHtml(entry.Creator));
            }

            // This list collects thumbnails while the entry metas and then the language sets are
            // rendered, in that order. It is read only by the thumbnails replacement, so moving
            // that replacement earlier would render no images.
            List<ThumbnailInfo> totalThumbList = new List<ThumbnailInfo>();

            sb.Replace("<<imageLinks>>", emitImageLinks(entry, topics, imgLinkID, editLinkID, topicsLinkID, addTopicLinkID));
            sb.Replace("<<entryLevelMetas>>", emitEntryLevelMetas(entry, cultureInfo, timeZoneInfo, totalThumbList));
            sb.Replace("<<langSets>>", emitLangSets(entry, sourceLangCode, sourceTermIdx, targetLangCode, targetTermIdx, cultureInfo, timeZoneInfo, totalThumbList, onlySourceAndTargetLangs));
            if (topics != null)
            {
                sb.Replace("<<discussionsHeader>>", emitDiscussionsHeader());
                sb.Replace("<<discussions>>", emitDiscussions(topics, timeZoneInfo, cultureInfo));
            }
            if (showThumbnails)
            {
                sb.Replace("<<thumbnails>>", emitThumbnails(totalThumbList, entry.ID, tbGuid));
            }
            if (fullPage)
            {
                // The closing frame is appended after every replacement, so placeholders are never
                // searched for inside it.
                sb.Append(frameClose());
            }

            return MakeLink(sb.ToString());
        }

        /// <summary>
        /// Excludes custom metas whose names exactly match Creator, CreateTime, LastModified or
        /// Modifier; the comparison is case-sensitive. The rest go to getCustomMetasHtml along with
        /// the thumbnail list and a flag that is true only when entry.Note is non-empty.
        /// </summary>
        protected override string emitEntryLevelMetas(
            TBEntry entry,
            CultureInfo cultureInfo,
            TimeZoneInfo timeZoneInfo,
            List<ThumbnailInfo> imageList)
        {
            string emLevelMetas = string.Empty;

            bool noteFoundAsBuiltIn = false;
            if (string.IsNullOrEmpty(entry.Note) == false)
                noteFoundAsBuiltIn = true;

            List<TBMetaInfo> metasForTB = new List<TBMetaInfo>();

            foreach (TBMetaInfo mi in entry.CustomMetas.MetaInfos)
            {
                if (mi.Name == "Creator" || mi.Name == "CreateTime" || mi.Name == "LastModified" || mi.Name == "Modifier")
                    continue;

                metasForTB.Add(mi);
            }

            //Get the custom meta values...
            emLevelMetas += getCustomMetasHtml(metasForTB, cultureInfo, timeZoneInfo, imageList, noteFoundAsBuiltIn);

            return emLevelMetas;
        }

        /// <summary>
        /// Returns an empty string when ContainsStrict finds no such language on the entry.
        /// Otherwise it writes a table row with the language code, prefixed by a [?] marker when
        /// the language needs moderation, and the terms. A second row holding language-level metas
        /// is added only when their HTML is non-empty.
        /// </summary>
        protected override string emitLanguage(
            TBEntry entry,
            string langCode,
            int termIdxToHilite,
            CultureInfo cultureInfo,
            TimeZoneInfo timeZoneInfo,
            List<ThumbnailInfo> imageList)
        {
            StringBuilder sb = new StringBuilder();

            if (entry.Languages.ContainsStrict(langCode))
            {
                sb.AppendLine("<tr>");

                sb.Append("  <td class='langname' valign='top' >");
                if (entry.Languages[langCode].NeedsModeration)
                {
                    sb.Append("<span class='needs-moderation'>[?] </span>");
                }

                sb.AppendLine(HTMLEncodingHelper.EscapeHtml(langCode) + "</td>");

                sb.AppendLine("  <td class='terms' valign='top'><<terms>></td>");
                sb.AppendLine("</tr>");

                // The terms are rendered before the language-level metas, so thumbnails from term
                // metas enter the shared list ahead of those from language metas.
                sb.Replace("<<terms>>", emitTerms(entry, langCode, termIdxToHilite, cultureInfo, timeZoneInfo, imageList));

                TBItem tbItem = entry.Languages[langCode];
                if (tbItem.CustomMetas != null && tbItem.CustomMetas.MetaInfos.Count > 0)
                {
                    string mL = getCustomMetasHtml(tbItem.CustomMetas.MetaInfos, cultureInfo, timeZoneInfo, imageList, false);
                    if (string.IsNullOrEmpty(mL) == false)
                    {
                        sb.AppendLine("<tr><td>&nbsp;</td><td class='language-level-meta-group' valign='top'>");
                        sb.Append(mL);
                        sb.AppendLine("</td></tr>");
                    }
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Counts terms from zero and wraps only the term whose position equals termIdxToHilite in
        /// the source-or-target-term span. With three terms and an index of 1, only the second term
        /// is wrapped; a negative or out-of-range index highlights none. Each term is followed by
        /// its own metas, when they render non-empty, and a line break.
        /// </summary>
        protected override string emitTerms(
            TBEntry entry,
            string langCode,
            int termIdxToHilite,
            CultureInfo cultureInfo,
            TimeZoneInfo timeZoneInfo,
            List<ThumbnailInfo> imageList)
        {
            StringBuilder sb = new StringBuilder();
            int termsIdx = 0;

            foreach (TBTerm t in entry.Languages[langCode].Terms)
            {
                string termText = string.Empty;
                string dir = emitTextDirection(langCode);
                // Forbidden terms keep the pretty-term class and also get forbidden-term. The dir
                // attribute comes from emitTextDirection for the language.
                if (t.IsForbidden)
                {
                    termText = "<span class='pretty-term forbidden-term' dir='" + dir + "'>" + HTMLEncodingHelper.EscapeHtml(t.Text) + "</span>";
                }
                else
                {
                    termText = "<span class='pretty-term' dir='" + dir + "'>" + HTMLEncodingHelper.EscapeHtml(t.Text) + "</span>";
                }

                //If the term is the one translated...
                if (termsIdx == termIdxToHilite)
                {
                    sb.Append("<span class=\"source-or-target-term\">" + termText + "</span>");
                }
                else
                {
                    sb.Append(termText);
                }

                string termLevelMetas = null;

                if (t.CustomMetas != null)
                    termLevelMetas = getCustomMetasHtml(t.CustomMetas.MetaInfos, cultureInfo, timeZoneInfo, imageList, false);

                if (string.IsNullOrEmpty(termLevelMetas) == false)
                {
                    sb.Append("<span class='term-level-meta-group'>" + termLevelMetas + "</span>");
                }

                sb.Append("<br />");

                termsIdx += 1;
            }

            return sb.ToString();
        }

        /// <summary>
        /// For a non-image value, writes the escaped name, a colon and the escaped value inside a
        /// span of the given class. For an image value with loaded data, writes only a placeholder
        /// anchor named after the meta. A null Data produces an empty string.
        /// </summary>
        protected override string createSpan(
            TBMetaInfo mi,
            string metaName,
            string metaValue,
            string className,
            List<ThumbnailInfo> imageList)
        {
            StringBuilder sb = new StringBuilder();

            if ((mi.Value is TBImageValue) == false)
            {
                sb.Append(HTMLEncodingHelper.EscapeHtml(metaName));
                sb.Append(":&nbsp;<span class='" + className + "'>");
                sb.Append(HTMLEncodingHelper.EscapeHtml(metaValue));
                sb.Append("</span>");
            }
            else
            {
                TBSatelliteProxy<TBImage> tbImageSatProxy = ((TBImageValue)mi.Value).Value;
                TBImage tbImage = tbImageSatProxy.Data;

                if (tbImage != null)
                {
                    // If any step in this block throws, nothing is appended, so the meta is
                    // missing from the output.
                    try
                    {
                        string category = tbImage.Category;

                        string span = "&nbsp;<span class='" + className + "'>";

                        // Only the category "image" gets a ShowImage-style link and a thumbnail.
                        // Every other category gets a media-placeholder anchor pointing to
                        // DownloadFile.ashx and adds nothing to the thumbnail list.
                        if (category == "image")
                        {
                            span += "<a rel='nofollow' href='#' class='image-placeholder' data-image='" + WebUtility.HtmlEncode(getImageLink(tbImageSatProxy.RecommendedFilename)) + "'>" + HTMLEncodingHelper.EscapeHtml(metaName) + "</a>";

                            // The image is decoded from the stored byte stream and shrunk by
                            // GetImageAsThumbnail. Both objects are disposed once the thumbnail's
                            // bytes have been taken.
                            using (Image image = Image.FromStream(tbImageSatProxy.Data.ImageBytes))
                            using (Bitmap im = GetImageAsThumbnail(image))
                            {
                                System.Drawing.ImageConverter imgCon = new ImageConverter();
                                // convert to base64string
                                byte[] imageBytes = (byte[])imgCon.ConvertTo(im, typeof(byte[]));
                                // Each entry records the file name, the base64 bytes and the
                                // meta's raw name. emitThumbnails uses the file name and meta name
                                // to build the full-size link.
                                imageList.Add(new ThumbnailInfo(tbImageSatProxy.RecommendedFilename, Convert.ToBase64String(imageBytes), mi.Name));
                            }
                        }
                        else
                        {
                            span += "<a rel='nofollow' href='#' class='media-placeholder' data-image='" + WebUtility.HtmlEncode("~/DownloadFile.ashx?id=" + Uri.EscapeDataString(tbImageSatProxy.RecommendedFilename ?? string.Empty)) + "'>" + HTMLEncodingHelper.EscapeHtml(metaName) + "</a>";
                        }

                        span += "</span>";
                        sb.Append(span);
                    }
                    catch
                    {
                    }
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// A null file id becomes empty before escaping. For example, a b.png with the default
        /// template gives ../ShowImage.ashx?id=a%20b.png.
        /// </summary>
        private string getImageLink(string fileId)
        {
            string imageLoadUrl = string.Format(imageLinkTemplate, Uri.EscapeDataString(fileId ?? string.Empty));
            return imageLoadUrl;
        }

        /// <summary>
        /// Starts from the same URL as getImageLink. When appendImageRetrievalParams is set, it
        /// adds entryId, the escaped metaName and tbGuid, writing Guid.Empty when no GUID is given.
        /// For example, entry 42 and meta Picture add
        /// &amp;entryId=42&amp;metaName=Picture&amp;tbGuid= followed by the GUID.
        /// </summary>
        private string getImageLinkWithRetrievalData(string fileId, int entryId, string metaName, Guid? tbGuid = null)
        {
            string imageLoadUrl = string.Format(imageLinkTemplate, Uri.EscapeDataString(fileId ?? string.Empty));
            if (appendImageRetrievalParams)
            {
                imageLoadUrl = string.Format(
                    "{0}&entryId={1}&metaName={2}&tbGuid={3}",
                    imageLoadUrl,
                    entryId,
                    Uri.EscapeDataString(metaName ?? string.Empty),
                    tbGuid ?? Guid.Empty);
            }

            return imageLoadUrl;
        }

        /// <summary>
        /// Returns HTML fragment for <see cref="TBMetaInfo"/>
        /// </summary>
        protected override string GetTBMetaInfoHtml(
            TBMetaInfo mi,
            string metaName,
            string metaValue,
            List<ThumbnailInfo> imageList,
            bool noteFoundAsBuiltIn)
        {
            StringBuilder sb = new StringBuilder();

            // Only entry scope passes the name through GetLocalizedMetaName, together with the
            // note flag; language and term names are used as given. Any scope outside the three
            // cases produces an empty string.
            switch (mi.Scope)
            {
                case TBMetaScope.Entry:
                    metaName = GetLocalizedMetaName(metaName, noteFoundAsBuiltIn);
                    sb.Append("<span class='entry-level-meta'>");
                    sb.Append(createSpan(mi, metaName, metaValue, "entry-level-meta-value", imageList));
                    sb.Append("</span>");
                    break;

                case TBMetaScope.Language:
                    sb.Append("<span class='language-level-meta'>");
                    sb.Append(createSpan(mi, metaName, metaValue, "language-level-meta-value", imageList));
                    sb.Append("</span>");
                    break;

                case TBMetaScope.Term:
                    sb.Append("<span class='term-level-meta'>");
                    sb.Append(createSpan(mi, metaName, metaValue, "term-level-meta-value", imageList));
                    sb.Append("</span>");
                    break;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Renders at most the first four collected thumbnails, in collection order. Each is an
        /// inline data-URI image wrapped in a link that opens the full image URL in a new window.
        /// </summary>
        protected override string emitThumbnails(List<ThumbnailInfo> imageList, int entryId, Guid? tbGuid = null)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < Math.Min(imageList.Count, 4); i++)
            {
                string imageLoadUrl = getImageLinkWithRetrievalData(imageList[i].FileName, entryId, imageList[i].MetaName, tbGuid);
                sb.AppendLine("<a href='" + WebUtility.HtmlEncode(imageLoadUrl) + "' target='_blank'><img  src='data:image/png;base64, " + imageList[i].ThumbBase64String + "'/>   </a>");
            }
            return sb.ToString();
        }
    }
}
