/*
 * Declares review kinds and a contract for review items that write themselves through an XML
 * writer and report date, kind and author.
 */
using System.Xml;
using Bridarix.Utils;

namespace RentaZo.DocConverters.SDLXLIFF
{
    public enum ReviewType
    {
        Added,
        Deteled,
        FeedbackAdded,
        FeedbackDeleted,
        FeedbackComment
    }
    public interface SDLXLIFFReviewElement {
        void WriteReview(XmlTextWriter writer);
        TimeStamp GetDate();
        ReviewType GetReviewType();
        string GetAuthor();
    }
}
