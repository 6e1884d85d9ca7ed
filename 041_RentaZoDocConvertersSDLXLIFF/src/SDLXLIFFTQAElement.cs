/*
 * A feedback review definition that adds a category, a severity and a comment reference to the
 * author, date, id and type of a track-change review. It is built from a "rev-def" element or from
 * separate values, and written back by WriteReview.
 */
using Bridarix.Utils;
using System;
using System.Globalization;
using System.Xml;

namespace RentaZo.DocConverters.SDLXLIFF
{
	public class SDLXLIFFTQAElement : SDLXLIFFTrackChangeElement
	{
		public Guid Category;

		public Guid Severity;

		public readonly string CommentId;

		public SDLXLIFFTQAElement(string id, ReviewType type, XmlElement reviewEl)
			: base(id, type, reviewEl)
		{
			// An empty or missing attribute gives Guid.Empty. A non-empty value that is not a
			// valid GUID makes the Guid constructor throw.
			Category = (string.IsNullOrEmpty(reviewEl.GetAttribute("fbCategory")) ? Guid.Empty : new Guid(reviewEl.GetAttribute("fbCategory")));
			Severity = (string.IsNullOrEmpty(reviewEl.GetAttribute("fbSeverity")) ? Guid.Empty : new Guid(reviewEl.GetAttribute("fbSeverity")));
			CommentId = string.Empty;
			// Only the first direct child named "cmt" is used. Without one, CommentId stays empty.
			foreach (XmlNode childNode in reviewEl.ChildNodes)
			{
				if (childNode.LocalName == "cmt")
				{
					CommentId = (childNode as XmlElement).GetAttribute("id");
					break;
				}
			}
		}

		public SDLXLIFFTQAElement(string id, ReviewType type, string author, TimeStamp date, Guid category, Guid severity, string commentId)
			: base(id, type, author, date)
		{
			Category = category;
			Severity = severity;
			CommentId = commentId;
		}

		/// <summary>
		/// Only the three feedback types are accepted; any other type throws. The date is the UTC
		/// time in invariant "G" format with "+00:00" appended.
		/// </summary>
		public void WriteReview(XmlTextWriter writer)
		{
			writer.WriteStartElement("rev-def");
			writer.WriteAttributeString("id", id);
			switch (GetReviewType())
			{
				case ReviewType.FeedbackAdded:
					writer.WriteAttributeString("type", "FeedbackAdded");
					break;
				case ReviewType.FeedbackDeleted:
					writer.WriteAttributeString("type", "FeedbackDeleted");
					break;
				case ReviewType.FeedbackComment:
					writer.WriteAttributeString("type", "FeedbackComment");
					break;
				default:
					throw new Exception("Unknown TQA review type!");
			}
			writer.WriteAttributeString("author", GetAuthor());
			string value = GetDate().AsUtcDateTime().ToString("G", CultureInfo.InvariantCulture);
			writer.WriteAttributeString("date", value + "+00:00");
			// Empty category and severity, and an empty comment id, are left out, matching how the
			// XML constructor reads them back as empty.
			if (Category != Guid.Empty)
			{
				writer.WriteAttributeString("fbCategory", Category.ToString());
			}
			if (Severity != Guid.Empty)
			{
				writer.WriteAttributeString("fbSeverity", Severity.ToString());
			}
			if (!string.IsNullOrEmpty(CommentId))
			{
				writer.WriteStartElement("sdl:cmt");
				writer.WriteAttributeString("id", CommentId);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
	}
}
