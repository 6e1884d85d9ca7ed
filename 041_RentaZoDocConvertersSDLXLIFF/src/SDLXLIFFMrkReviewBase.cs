/*
 * Holds a review marker's id and type and renders them as an SDLXLIFF "mrk" open tag.
 */
using System;

namespace RentaZo.DocConverters.SDLXLIFF
{
	public class SDLXLIFFMrkReviewBase
	{
		public string ID { get; }

		public ReviewType Type { get; }

		public SDLXLIFFMrkReviewBase(string id, ReviewType type)
		{
			ID = id;
			Type = type;
		}

		/// <summary>
		/// Maps the type to its x-sdl mtype string and throws on any other type. The ID is
		/// concatenated as given, and the result is an open tag without a closing "mrk".
		/// </summary>
		public override string ToString()
		{
			string text = "";
			switch (Type)
			{
				case ReviewType.Added:
					text = "x-sdl-added";
					break;
				case ReviewType.Deteled:
					text = "x-sdl-deleted";
					break;
				case ReviewType.FeedbackAdded:
					text = "x-sdl-feedback-added";
					break;
				case ReviewType.FeedbackDeleted:
					text = "x-sdl-feedback-deleted";
					break;
				case ReviewType.FeedbackComment:
					text = "x-sdl-feedback-comment";
					break;
				default:
					throw new Exception("Unknown review marker type!");
			}
			return "<mrk mtype=\"" + text + "\" sdl:revid=\"" + ID + "\">";
		}
	}
}
