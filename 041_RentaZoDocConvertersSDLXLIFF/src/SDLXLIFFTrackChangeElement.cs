/*
 * A review definition with id, type, author and date. ReadSDLXLIFFReviewCatalog reads a "rev-defs"
 * element into a dictionary by id, creating track-change elements for added and deleted text and
 * SDLXLIFFTQAElement for feedback types. WriteReviews writes the catalog back, dispatching each
 * entry to the matching WriteReview. The "type" attribute is absent for Added both when read and
 * when written.
 */
using Bridarix.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace RentaZo.DocConverters.SDLXLIFF
{
	public class SDLXLIFFTrackChangeElement : SDLXLIFFReviewElement
	{
		internal string id;

		private ReviewType type;

		private string author;

		private TimeStamp date;

		/// <summary>
		/// A missing author becomes an empty string, and a missing date becomes DateTime.MinValue.
		/// A date that DateTime.Parse cannot read throws.
		/// </summary>
		public SDLXLIFFTrackChangeElement(string id, ReviewType type, XmlElement reviewEl)
			: this(id, type, reviewEl.GetAttribute("author"), reviewEl.HasAttribute("date") ? new TimeStamp(DateTime.Parse(reviewEl.GetAttribute("date"), CultureInfo.InvariantCulture)) : new TimeStamp(DateTime.MinValue))
		{
		}

		public SDLXLIFFTrackChangeElement(string id, ReviewType type, string author, TimeStamp date)
		{
			this.id = id;
			this.type = type;
			this.author = author;
			this.date = date;
		}

		/// <summary>
		/// Returns an empty dictionary unless the root element is "rev-defs". Every child of the
		/// root is expected to be an element.
		/// </summary>
		public static Dictionary<string, SDLXLIFFReviewElement> ReadSDLXLIFFReviewCatalog(string revDefs)
		{
			Dictionary<string, SDLXLIFFReviewElement> result = new Dictionary<string, SDLXLIFFReviewElement>();
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(revDefs);
			XmlNode documentElement = xmlDocument.DocumentElement;
			if (documentElement.Name.Equals("rev-defs") && documentElement.NodeType == XmlNodeType.Element)
			{
				foreach (object childNode in documentElement.ChildNodes)
				{
					XmlElement xmlElement = childNode as XmlElement;
					string attribute = xmlElement.GetAttribute("id");
					// For a repeated id, only the first definition is kept and later ones are
					// skipped.
					if (result.ContainsKey(attribute))
					{
						continue;
					}
					string attribute2 = xmlElement.GetAttribute("type");
					// An empty or missing type means Added, and any type not listed below throws.
					if (!(attribute2 == ""))
					{
						switch (attribute2)
						{
							case "Delete":
								result.Add(attribute, new SDLXLIFFTrackChangeElement(attribute, ReviewType.Deteled, xmlElement));
								break;
							case "FeedbackAdded":
								result.Add(attribute, new SDLXLIFFTQAElement(attribute, ReviewType.FeedbackAdded, xmlElement));
								break;
							case "FeedbackDeleted":
								result.Add(attribute, new SDLXLIFFTQAElement(attribute, ReviewType.FeedbackDeleted, xmlElement));
								break;
							case "FeedbackComment":
								result.Add(attribute, new SDLXLIFFTQAElement(attribute, ReviewType.FeedbackComment, xmlElement));
								break;
							default:
								throw new Exception("Unhandled review definition type!");
						}
					}
					else
					{
						result.Add(attribute, new SDLXLIFFTrackChangeElement(attribute, ReviewType.Added, xmlElement));
					}
				}
			}
			return result;
		}

		/// <summary>
		/// The SDLXLIFFTQAElement test must come first, because that class derives from this one
		/// and WriteReview is not virtual. Entries of other review element types are skipped.
		/// </summary>
		public static void WriteReviews(XmlTextWriter writer, Dictionary<string, SDLXLIFFReviewElement> reviewCatalog)
		{
			foreach (KeyValuePair<string, SDLXLIFFReviewElement> item in reviewCatalog)
			{
				if (item.Value is SDLXLIFFTQAElement)
				{
					(item.Value as SDLXLIFFTQAElement).WriteReview(writer);
				}
				else if (item.Value is SDLXLIFFTrackChangeElement)
				{
					(item.Value as SDLXLIFFTrackChangeElement).WriteReview(writer);
				}
			}
		}

		/// <summary>
		/// Added writes no "type" attribute, which the catalog reader maps back to Added. Only
		/// Added and deleted are accepted here; other types throw.
		/// </summary>
		public void WriteReview(XmlTextWriter writer)
		{
			writer.WriteStartElement("rev-def");
			writer.WriteAttributeString("id", id);
			switch (type)
			{
				case ReviewType.Added:
					break;
				case ReviewType.Deteled:
					writer.WriteAttributeString("type", "Delete");
					break;
				default:
					throw new Exception("Unknown track change review type!");
			}
			writer.WriteAttributeString("author", author);
			// The date is the UTC time in invariant "G" format with "+00:00" appended, the same as
			// the feedback writer.
			string value = date.AsUtcDateTime().ToString("G", CultureInfo.InvariantCulture);
			writer.WriteAttributeString("date", value + "+00:00");
			writer.WriteEndElement();
		}

		public TimeStamp GetDate()
		{
			return date;
		}

		public ReviewType GetReviewType()
		{
			return type;
		}

		public string GetAuthor()
		{
			return author;
		}
	}
}
