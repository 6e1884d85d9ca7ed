namespace RentaZo.Termbase.Common
{
    using Bridarix.Utils.WebTools;
    using System;
    using System.Globalization;
    using System.Text;

    public partial class TBEntryHtmlFormatter : TBEntryHtmlFormatterBase
    {
        /// <summary>
        /// Each link appears only when its ID argument is non-empty. The topics link also needs a
        /// non-null, non-empty topics array, and the image link needs entry.Image to be non-null.
        /// For example, if only editLinkID is given, the result is a single edit-entry anchor with
        /// no line break.
        /// </summary>
        protected string emitImageLinks(TBEntry entry, TBTopic[] topics, string imgLinkID, string editLinkID, string topicsLinkID, string addTopicLinkID)
        {
            StringBuilder sb = new StringBuilder();

            if (string.IsNullOrEmpty(topicsLinkID) == false && topics != null && topics.Length > 0)
            {
                string encodedLinkText = HTMLEncodingHelper.EscapeHtml(stringProvider.LinkTextTopics);

                sb.Append("<a href='#' class='show-topics' id='" + topicsLinkID + "' title='" + encodedLinkText + "'>&nbsp;</a>");
            }

            if (string.IsNullOrEmpty(addTopicLinkID) == false)
            {
                string encodedLinkText = HTMLEncodingHelper.EscapeHtml(stringProvider.LinkTextAddTopic);

                sb.Append("<a href='#' class='add-topic' id='" + addTopicLinkID + "' title='" + encodedLinkText + "'>&nbsp;</a>");
            }

            // The break goes in only when a topics or add-topic link was written, so a header with
            // only edit and image links has no leading blank line.
            if (sb.Length > 0)
                sb.Append("<br/>");

            if (string.IsNullOrEmpty(editLinkID) == false)
            {
                string encodedLinkText = HTMLEncodingHelper.EscapeHtml(stringProvider.LinkTextEdit);

                sb.Append("<a href='#' class='edit-entry' id='" + editLinkID + "' title='" + encodedLinkText + "'>&nbsp;</a>");
            }

            if (string.IsNullOrEmpty(imgLinkID) == false && entry.Image != null)
            {
                string encodedLinkText = HTMLEncodingHelper.EscapeHtml(stringProvider.LinkTextImage);

                sb.Append("<a href='#' class='show-image' id='" + imgLinkID + "' title='" + encodedLinkText + "'>&nbsp;</a>");
            }

            return sb.ToString();
        }

        protected string emitDiscussionsHeader()
        {
            return HTMLEncodingHelper.EscapeHtml(stringProvider.DiscussionsHeader);
        }

        /// <summary>
        /// Writes one div per topic in array order and returns an empty string for an empty array.
        /// StatusInt 0 gives the topic-open class, and any other value gives topic-resolved. The
        /// caller must pass a non-null array, because the foreach would throw on null; EmitHtml
        /// calls this only when topics is non-null.
        /// </summary>
        protected string emitDiscussions(TBTopic[] topics, TimeZoneInfo timeZoneInfo, CultureInfo cultureInfo)
        {
            StringBuilder sb = new StringBuilder();

            foreach (TBTopic t in topics)
            {
                if (t.StatusInt == 0)
                {
                    sb.Append("<div class='topic-open'>");
                }
                else
                {
                    sb.Append("<div class='topic-resolved'>");
                }
                // The anchor id is the prefix showTopic_ followed by the topic's GUID, which ties
                // each summary link to its topic.
                sb.Append("  <div class='topic-summary'><a href='#' id='showTopic_" + t.TopicGuid.ToString() + "'>" + HTMLEncodingHelper.EscapeHtml(t.Summary) + "</a></div>");
                sb.Append("  <div class='topic-problem'>" + HTMLEncodingHelper.EscapeHtml(t.Problem) + "</div>");
                if (string.IsNullOrEmpty(t.Answer) == false)
                {
                    sb.Append("  <div class='topic-answer'>-&gt;&nbsp;" + HTMLEncodingHelper.EscapeHtml(t.Answer) + "</div>");
                }

                // The UTC modification time is shifted into the given zone and then formatted with
                // the culture's short date and time pattern "g". ConvertTimeFromUtc throws if the
                // value's Kind is Local.
                string modified = HTMLEncodingHelper.EscapeHtml(TimeZoneInfo.ConvertTimeFromUtc(t.LastModifiedDateUtc, timeZoneInfo).ToString("g", cultureInfo));
                sb.Append("  <div class='topic-modified'>" + HTMLEncodingHelper.EscapeHtml(stringProvider.Modified) + "&nbsp;" + modified + "</div>");
                sb.Append("</div>");
            }

            return sb.ToString();
        }
    }
}
