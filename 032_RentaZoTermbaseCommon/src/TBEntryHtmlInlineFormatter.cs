/*
 * Renders one termbase entry as an inline-styled HTML fragment, or as a full page when fullPage is
 * set. EmitHtml writes a fixed template with <<name>> placeholders and then fills each one through
 * StringBuilder.Replace. The entry metas, language sets, terms and thumbnails come from the
 * overridable emit methods. While those run, createSpan adds a thumbnail for each image meta to
 * one shared list, and emitThumbnails reads that list last. Every meta span ends in "; ", so
 * callers trim the final one with removeLastSemicolon.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Net;
using Bridarix.Utils.WebTools;
using System.Drawing;

namespace RentaZo.Termbase.Common
{
	public class TBEntryHtmlInlineFormatter : TBEntryHtmlFormatterBase
	{
		public TBEntryHtmlInlineFormatter(ITBEntryHtmlStringProvider stringProvider, bool fullPage)
			: base(stringProvider, fullPage)
		{
			
		}

		/// <summary>
		/// The whole markup is built first and filled in afterwards, so a placeholder must be in
		/// the template before its Replace call. A placeholder the template leaves out is simply
		/// not found and nothing is inserted. Examples are &lt;&lt;modified&gt;&gt; when there is
		/// no modifier, and &lt;&lt;thumbnails&gt;&gt; when showThumbnails is false.
		/// </summary>
		public override string EmitHtml(TBEntry entry, string sourceTBName, string sourceLangCode, int sourceTermIdx,
			string targetLangCode, int targetTermIdx, string imgLinkID, string editLinkID, string topicsLinkID,
			string addTopicLinkID, CultureInfo cultureInfo, TimeZoneInfo timeZoneInfo, bool onlySourceAndTargetLangs = false,
			bool showThumbnails = false, TBTopic[] topics = null, Guid? tbGuid = null)
		{
			StringBuilder sb = new StringBuilder();
			if (fullPage) sb.Append(frameOpen());
			
			//TERM START
			sb.AppendLine(@"<div style='margin-bottom: 15pt;'>"); //term
			sb.AppendLine(@"  <div style='padding: 2pt 2pt 4pt 2pt; background-color: #64829c; color: #d2d7dc; font-weight: bold;'>");

			sb.AppendLine(@"    <table width='100%'>");
			sb.AppendLine(@"      <tr>");
			sb.AppendLine(@"        <td align='left' valign='top'>");
			sb.AppendLine(@"          <span style='font-weight: bold; color: white;'><<tbName>></span><br />");
			// The modification line is written only when there is both a real date and a modifier
			// name. The same test guards the later <<modified>> and <<modifier>> substitution, so
			// the two conditions must stay identical or raw placeholders reach the output.
			if (!entry.LastModified.Equals(DateTime.MinValue) && !(string.IsNullOrEmpty(entry.Modifier)))
			{
				sb.AppendLine(@"          <<txtModified>> <span style='font-weight: bold; color: white;'><<modified>></span> <<txtModifiedBy>> <span style='font-weight: bold; color: white;'><<modifier>></span>");
                sb.AppendLine(@"          <br />");
			}

			sb.AppendLine(@"        </td>");
			sb.AppendLine(@"        <td align='right' valign='top'>");
			sb.AppendLine(@"          <<editEntryLink>><br />");
			sb.AppendLine(@"          <<showImageLink>>"); 
			sb.AppendLine(@"        </td>");
			sb.AppendLine(@"      </tr>");
			sb.AppendLine(@"    </table>");
			sb.AppendLine(@"  </div>");

			sb.AppendLine(@"  <div style='font-size: 90%; padding: 4pt 8pt 10pt 8pt; text-align: left;'>");
			sb.AppendLine(@"    <<entryLevelMetas>>");
			sb.AppendLine(@"  </div>");

			sb.AppendLine(@"  <div style='font-weight: bold; line-height: 140%; padding: 6pt 6pt 0; overflow: auto;'>");

			// langsets table
			sb.AppendLine("  <table style='float: left;' cellpadding='0' cellspacing='0'>");
			sb.AppendLine("  <<langSets>>");
			sb.AppendLine("  </table>");

			// thumbnail div
			if (showThumbnails)
			{
				sb.AppendLine("   <div style='float: left; width: 150px; margin: 0 0 0 50px; text-decoration: underline;'>");
				sb.AppendLine("   <<thumbnails>>");
				sb.AppendLine("   </div>");
			}
			sb.AppendLine(@"  </div>"); //div of langsets

			sb.AppendLine(@"</div>"); //div of term
			//TERM END

			// language independent meta info
			sb.Replace("<<txtModified>>", HTMLEncodingHelper.EscapeHtml(stringProvider.Modified));
			sb.Replace("<<txtModifiedBy>>", HTMLEncodingHelper.EscapeHtml(stringProvider.By));

			if (!string.IsNullOrEmpty(sourceTBName))
			{
				sb.Replace("<<tbName>>", HTMLEncodingHelper.EscapeHtml(sourceTBName));
			}
			else
			{
				// A non-breaking space keeps the header cell from being empty when no termbase
				// name is given.
				sb.Replace("<<tbName>>", "&nbsp;");
			}

			if (!entry.LastModified.Equals(DateTime.MinValue) && !(string.IsNullOrEmpty(entry.Modifier))) //final modify information
			{
				// LastModified is treated as UTC and shifted into the viewer's time zone. It is
				// then printed with the "g" pattern, which is the culture's short date plus short
				// time. A value whose Kind is Local makes ConvertTimeFromUtc throw.
				sb.Replace("<<modified>>", HTMLEncodingHelper.EscapeHtml(TimeZoneInfo.ConvertTimeFromUtc(entry.LastModified, timeZoneInfo).ToString("g", cultureInfo)));
				sb.Replace("<<modifier>>", HTMLEncodingHelper.EscapeHtml(entry.Modifier));
			}


			// image collection
			List<ThumbnailInfo> imageList = new List<ThumbnailInfo>();

			sb.Replace("<<editEntryLink>>", this.emitEditEntryLink(entry, editLinkID));
			sb.Replace("<<showImageLink>>", this.emitShowImageLink(entry, imgLinkID));
			sb.Replace("<<entryLevelMetas>>", emitEntryLevelMetas(entry, cultureInfo, timeZoneInfo, imageList));
			sb.Replace("<<langSets>>", emitLangSets(entry, sourceLangCode, sourceTermIdx, targetLangCode, targetTermIdx,
				cultureInfo, timeZoneInfo, imageList, onlySourceAndTargetLangs));

			//thumbnails
			if (showThumbnails)
			{
				// This must run after the entry metas and language sets above have filled
				// imageList. If it ran earlier, the thumbnail block would always be empty.
				sb.Replace("<<thumbnails>>", emitThumbnails(imageList, entry.ID));
			}


			if (fullPage) sb.Append(frameClose());

			return MakeLink(sb.ToString());
		}

		/// <summary>
		/// Renders the entry's own custom metas as one semicolon-separated run. A non-empty
		/// entry.Note is passed to getCustomMetasHtml as the noteFoundAsBuiltIn flag, which reaches
		/// GetLocalizedMetaName for entry-scope names.
		/// </summary>
		protected override string emitEntryLevelMetas(TBEntry entry, CultureInfo cultureInfo, TimeZoneInfo timeZoneInfo,
			List<ThumbnailInfo> imageList)
		{
			string output = "";

			bool noteFoundAsBuiltIn = false;
			if (!String.IsNullOrEmpty(entry.Note))
			{
				noteFoundAsBuiltIn = true;
			}

            List<TBMetaInfo> filteredMetaInfos = new List<TBMetaInfo>();
            // Creator, CreateTime, LastModified and Modifier are dropped by exact, case-sensitive
            // name, so a meta named "modifier" would still be shown.
            foreach (TBMetaInfo metaInfo in entry.CustomMetas.MetaInfos) //filtering built-in metas
            {
                if (metaInfo.Name != "Creator" //metas in the full list should be excluded
                   && metaInfo.Name != "CreateTime"
                   && metaInfo.Name != "LastModified"
                   && metaInfo.Name != "Modifier")
                {
                    filteredMetaInfos.Add(metaInfo);
                }
            }
			output += getCustomMetasHtml(filteredMetaInfos, cultureInfo, timeZoneInfo, imageList, noteFoundAsBuiltIn);

			// Each meta ends in "; ", so the last separator is trimmed here.
			return removeLastSemicolon(output);
		}

		/// <summary>
		/// Returns an empty string when the entry lacks the language, so a missing language adds no
		/// row. Otherwise it emits one row with the language code and its terms. A second row of
		/// language metas follows when any exist.
		/// </summary>
		protected override string emitLanguage(TBEntry entry, string langCode, int termIdxToHilite, CultureInfo cultureInfo,
			TimeZoneInfo timeZoneInfo, List<ThumbnailInfo> imageList)
		{
			StringBuilder sb = new StringBuilder();

			if (entry.Languages.ContainsStrict(langCode))
			{
				sb.AppendLine(@"<tr>");
				sb.Append(@"  <td style='width: 50pt; text-align: right;' valign='top' >");

				if (entry.Languages[langCode].NeedsModeration)
				{
					// A red [?] before the code marks a language set that needs moderation.
					sb.Append(@"<span style='color: Red; font-weight: bold;'>[?] </span>");
				}

				sb.AppendLine(langCode + "</td>");
				sb.AppendLine(@"  <td style='padding-left: 10px; color: #bb6942;' valign='top'><<terms>></td>");
				sb.AppendLine(@"</tr>");

				// Terms
				sb.Replace("<<terms>>", emitTerms(entry, langCode, termIdxToHilite, cultureInfo, timeZoneInfo, imageList));

				// Language custom metas
				TBItem language = entry.Languages[langCode];
				// The metas row is added only when the language carries at least one meta.
				if (language.CustomMetas.MetaInfos.Count != 0)
				{
					sb.AppendLine(@"<tr><td>&nbsp;</td><td style='font-size: 80%; color: #202020; padding-left: 4pt;' valign='top'>");
					if (language.CustomMetas != null)
					{
						sb.Append(removeLastSemicolon(getCustomMetasHtml(language.CustomMetas.MetaInfos, cultureInfo, timeZoneInfo,
							imageList, false)));
					}
					sb.AppendLine("</td></tr>");
				}
			}

			return sb.ToString();

		}

		/// <summary>
		/// i is the term's position in the language's list, so termIdxToHilite is zero-based, and
		/// -1 or any index past the end highlights nothing. Example: with terms A, B and C and
		/// termIdxToHilite 1, only B gets the highlight background.
		/// </summary>
		protected override string emitTerms(TBEntry entry, string langCode, int termIdxToHilite, CultureInfo cultureInfo,
			TimeZoneInfo timeZoneInfo, List<ThumbnailInfo> imageList)
		{
			StringBuilder sb = new StringBuilder();
			int i = 0;
			foreach (TBTerm term in entry.Languages[langCode].Terms)
			{
				string termText = "";

				// Forbidden terms are struck through. When the term is also highlighted, the
				// highlight span wraps around the strike-through span.
				if (term.IsForbidden)
				{
					termText = "<span style='text-decoration: line-through;'>" + HTMLEncodingHelper.EscapeHtml(term.Text) +
						"</span>";
				}
				else
				{
					termText = HTMLEncodingHelper.EscapeHtml(term.Text);
				}

				if (i == termIdxToHilite)
				{
					sb.Append("<span style='background-color: #d7dee6;'>" + termText + "</span>");
				}
				else
				{
					sb.Append(termText);
				}

				string metaHtml = null;
				if (term.CustomMetas != null)
				{
					metaHtml = getCustomMetasHtml(term.CustomMetas.MetaInfos, cultureInfo, timeZoneInfo, imageList, false);
				}

				// Term metas appear in brackets after the term, as in "text [Name: value]". A null
				// or empty metaHtml adds no brackets.
				if (!string.IsNullOrEmpty(metaHtml))
				{
					sb.Append("<span style='font-size: 80%; color: #64829c;'> [" + removeLastSemicolon(metaHtml) + "]</span>");
				}

				// Every term ends in a line break, including the last one.
				sb.Append("<br />");

				i++;
			}

			return sb.ToString();
		}

		/// <summary>
		/// Wraps one meta according to its scope, and only entry-scope names are localized. Since
		/// the switch has no default, a scope other than Entry, Language or Term yields an empty
		/// string.
		/// </summary>
		protected override string GetTBMetaInfoHtml(TBMetaInfo mi, string metaName, string metaValue,
			List<ThumbnailInfo> imageList, bool noteFoundAsBuiltIn)
		{
			StringBuilder sb = new StringBuilder();

			switch (mi.Scope)
			{
				case TBMetaScope.Entry:
					//localize, if it is predefined name
					metaName = GetLocalizedMetaName(metaName, noteFoundAsBuiltIn);
					sb.Append("<span style='color: #202020; font-weight: bold;'>");
					// Entry metas show a bold name and a normal-weight value.
					sb.Append(createSpan(mi, metaName, metaValue, "color: #202020; font-weight: normal;", imageList));
					sb.Append("; </span>");
					break;
				case TBMetaScope.Language:
					sb.Append("<span style='padding-left: 3pt;'>");
					sb.Append(createSpan(mi, metaName, metaValue, "font-weight: lighter;", imageList));
					sb.Append("; </span>");
					break;
				case TBMetaScope.Term:
					sb.Append(createSpan(mi, metaName, metaValue, "font-weight: lighter;", imageList));
					// Term metas get no wrapping span, because emitTerms already places them
					// inside its own bracketed span.
					sb.Append("; ");
					break;
			}

			return sb.ToString();
		}

		/// <summary>
		/// Text values become an escaped "name: value" pair. Image-valued metas become an icon
		/// link. Those in the "image" category also add a thumbnail to imageList, and any other
		/// category links to a file download. An image meta whose satellite data is null produces
		/// an empty string.
		/// </summary>
		protected override string createSpan(TBMetaInfo mi, string metaName, string metaValue, string style,
			List<ThumbnailInfo> imageList)
		{
			StringBuilder sb = new StringBuilder();

			// URL or other text
			if (!(mi.Value is TBImageValue))
			{
				sb.Append(HTMLEncodingHelper.EscapeHtml(metaName));
				sb.Append(@":&nbsp;<span style='" + style + "'>");
				sb.Append(HTMLEncodingHelper.EscapeHtml(metaValue));
				sb.Append("</span>");
			}
				//Image or media
			else
			{
				TBSatelliteProxy<TBImage> satelliteProxy = ((TBImageValue) mi.Value).Value;
				TBImage satelliteData = satelliteProxy.Data;
				if (satelliteData != null)
				{
					string categoryName = satelliteData.Category;
					// do not use the encoded version, that would make the message picture not work
					sb.Append(@"&nbsp;<span style='" + style + "'>");
					if (categoryName == "image")
					{
						sb.Append(RenderMedia("../img/ico-image.gif",
							"~/ShowImage.ashx?id=" + WebUtility.UrlEncode(satelliteProxy.RecommendedFilename), metaName));

						//make thumbnails from the picture
						using (Image img = Image.FromStream(satelliteProxy.Data.ImageBytes))
						//make thumbnails
						using (Bitmap thumb = GetImageAsThumbnail(img))
						{
							ImageConverter converter = new ImageConverter();
							Byte[] strm = (Byte[]) converter.ConvertTo(thumb, typeof(Byte[]));
							imageList.Add(new ThumbnailInfo(satelliteProxy.RecommendedFilename, Convert.ToBase64String(strm),
								mi.Name));
						}
					}
					else
					{
						sb.Append(RenderMedia("../img/ico-media.gif", "~/DownloadFile.ashx?id=" + WebUtility.UrlEncode(satelliteProxy.RecommendedFilename),
							metaName));
					}

					sb.Append("</span>");
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// The link target goes in an HTML-encoded data-image attribute while href stays '#'. The
		/// icon is a CSS background, and the 18px left padding leaves room for it beside the
		/// escaped name.
		/// </summary>
		private static string RenderMedia(string imageUrl, string dataImage, string metaName)
		{
			return
				"<a rel='nofollow' href='#' style=\"display: inline-block; " +
				"height: 14px; padding-left: 18px; background: url('" + imageUrl + "') no-repeat;\"" +
				" data-image='" + WebUtility.HtmlEncode(dataImage) + "'>" +
				HTMLEncodingHelper.EscapeHtml(metaName) +
				"</a>";
		}

		/// <summary>
		/// Emits at most four thumbnails, taken from the first four collected. For example, with
		/// six image metas the last two get an icon link but no thumbnail. Each thumbnail embeds
		/// its Base64 bytes inline and links to the full image in a new window.
		/// </summary>
		protected override string emitThumbnails(List<ThumbnailInfo> imageList, int entryId, Guid? tbGuid = null)
		{
			StringBuilder thumbsSB = new StringBuilder();
            int max = Math.Min(imageList.Count, 4);
            for (int i = 0; i < max; i++)
            {
                thumbsSB.AppendLine
                    (
                        // graceful fallback for inlining
                        "<a href='" + WebUtility.HtmlEncode("../ShowImage.ashx?id=" + imageList[i].FileName) + "' target='_blank'>" +
                        "<img src='data:image/png;base64, " + imageList[i].ThumbBase64String + "' style='display:block; float: left; overflow: hidden; max-width: 300px; max-height: 300px; margin: 0 5px 5px 0; border: 1px solid #AFBECD; text-align: center;' />" +
                        "   </a>"
                    );
            }
			return thumbsSB.ToString();
		}
	}
}
