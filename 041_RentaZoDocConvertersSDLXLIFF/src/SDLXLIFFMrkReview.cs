/*
 * Walks the children of a segment element and builds a transformed copy in which tracked-change
 * and quality-feedback mrk markers are accepted, rejected or imported according to the
 * configuration, recording imported markers as review ranges. ReviewMrkImportHelper carries the
 * state for one walk: a position counter that counts text characters plus one unit per counted
 * opening tag and per closing tag of a non-empty element, a counter of text characters only, and a
 * stack of open reviews so that nested markers become child reviews. After the walk the caller's
 * element is replaced by the copy and the segment's found flags are set. Each top-level review is
 * then normalized: nested reviews not older than their parent cut the parent's text into pieces,
 * giving a flat list from which empty texts are dropped.
 */
using RentaZo.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace RentaZo.DocConverters.SDLXLIFF
{
   public class SDLXLIFFMrkReview : SDLXLIFFMrkReviewBase
   {
      /// <summary>
      /// Text characters, not tag positions, seen before this review began; Normalize compares it
      /// with child reviews to cut Text and moves it forward as pieces are split off.
      /// </summary>
      private int characterStartPos;
      /// <summary>
      /// Nested reviews in document order, added by ReviewMrkImportHelper.AddReview while this
      /// review is the innermost open one.
      /// </summary>
      private List<SDLXLIFFMrkReview> childReviewList;

      public bool OriginatesFromSource { get; private set; }
      /// <summary>
      /// Value of the helper's position counter when the marker was met; Endpos is set once the
      /// marker's content has been walked.
      /// </summary>
      public int StartPos { get; private set; }
      public int Endpos { get; private set; }
      public string Text { get; private set; }

      /// <summary>
      /// The ID comes from the sdl:revid attribute; XmlElement.GetAttribute returns an empty string
      /// when it is absent.
      /// </summary>
      public SDLXLIFFMrkReview(XmlElement el, ReviewType elType, int currentIndex, int characterCount, bool originatesFromSource)
         : base(el.GetAttribute("sdl:revid"), elType)
      {
         StartPos = currentIndex;
         characterStartPos = characterCount;
         // InnerText joins the text of all descendants, so the text of nested markers is part of
         // this review's text until Normalize cuts it out.
         Text = el.InnerText;
         childReviewList = new List<SDLXLIFFMrkReview>();
         OriginatesFromSource = originatesFromSource;
      }

      /// <summary>
      /// Builds a review piece from explicit values; Normalize uses it for the part of a parent's
      /// text that lies before a child.
      /// </summary>
      public SDLXLIFFMrkReview(string id, ReviewType elType, int currentIndex, string text, int characterStartPos, bool originatesFromSource) : base(id, elType)
      {
         StartPos = currentIndex;
         this.characterStartPos = characterStartPos;
         Text = text;
         childReviewList = new List<SDLXLIFFMrkReview>();
         OriginatesFromSource = originatesFromSource;
      }

      public void AddChildReview(SDLXLIFFMrkReview rev)
      {
         childReviewList.Add(rev);
      }

      public SDLXLIFFMrkReview GetLastChild()
      {
         // Last() throws on an empty list; AddReview calls this only right after AddChildReview,
         // so the list holds at least the review just added.
         return childReviewList.Last();
      }

      public void SetEndPosition(int index)
      {
         Endpos = index;
      }

      // Fonctions de normalisation des nested tags
      public List<SDLXLIFFMrkReview> Normalize(Dictionary<string, SDLXLIFFReviewElement> reviewCatalog)
      {

         List<SDLXLIFFMrkReview> completelist = new List<SDLXLIFFMrkReview>();
         // Deteled and FeedbackDeleted reviews are returned whole: their children are neither
         // normalized nor emitted, and no Category or Severity is passed down from them.
         if (Type == ReviewType.Deteled || Type == ReviewType.FeedbackDeleted)
         {
            return new List<SDLXLIFFMrkReview>() { this };
         }

         List<SDLXLIFFMrkReview> dellist = new List<SDLXLIFFMrkReview>();
         // Runs before the children are normalized, so a child that takes its parent's Category
         // and Severity passes them on when its own Normalize runs for the grandchildren.
         resolveUnsetGuids(reviewCatalog);

         // Each child yields its own flat list, so grandchildren arrive already split and are
         // treated here like direct children.
         foreach (SDLXLIFFMrkReview rm in childReviewList)
         {
            dellist.AddRange(rm.Normalize(reviewCatalog));
         }
         // Deletion pieces from below are emitted ahead of this review's pieces and do not cut its
         // text.
         completelist.AddRange(dellist.FindAll(rev => rev.Type == ReviewType.Deteled || rev.Type == ReviewType.FeedbackDeleted));
         dellist.RemoveAll(rev => rev.Type == ReviewType.Deteled || rev.Type == ReviewType.FeedbackDeleted);
         // Pieces dated earlier than this review are dropped and their text stays inside this
         // review's text; pieces with the same or a later date remain as cut points. Both IDs must
         // be catalog keys or the indexer throws KeyNotFoundException.
         dellist.RemoveAll(rev => reviewCatalog[rev.ID].GetDate().AsUtcDateTime().Ticks < reviewCatalog[ID].GetDate().AsUtcDateTime().Ticks);

         if (dellist.Count > 0)
         {
            // Pieces are taken in list order and each cut is measured from the current
            // characterStartPos, so they must lie in ascending, non-overlapping order; a piece
            // starting before the current start makes Substring throw.
            foreach (SDLXLIFFMrkReview child in dellist)
            {
               // Example: this starts at character 10 with Text abcdefgh and a child starts at 13
               // with text de; the leading piece is Substring(0, 3) = abc, Text becomes
               // Substring(5) = fgh and characterStartPos becomes 15.
               string parentText = Text.Substring(0, child.characterStartPos - characterStartPos);

               SDLXLIFFMrkReview completeParentRev = new SDLXLIFFMrkReview(ID, Type, StartPos, parentText, characterStartPos, child.OriginatesFromSource);
               // The leading piece keeps this review's ID, type and start position and ends where
               // the child starts.
               completeParentRev.SetEndPosition(child.StartPos);
               completelist.Add(completeParentRev);
               completelist.Add(child);
               Text = Text.Substring(child.characterStartPos - characterStartPos + child.Text.Length);
               // The remainder now starts where the child ended; its Endpos is left unchanged.
               StartPos = child.Endpos;
               characterStartPos = child.characterStartPos + child.Text.Length;
            }
            // The remainder after the last child is added even when its text is empty;
            // NormalizeReviews removes empty pieces later.
            completelist.Add(this);
         }
         else
         {
            completelist.Add(this);
         }

         return completelist;
      }

      private void resolveUnsetGuids(Dictionary<string, SDLXLIFFReviewElement> reviewCatalog)
      {
         foreach (SDLXLIFFMrkReview reviewElement in childReviewList)
         {
            // Only feedback reviews pass values down, and only to direct children that are
            // feedback reviews too; both catalog entries must be SDLXLIFFTQAElement or the casts
            // throw InvalidCastException.
            if (Type == ReviewType.FeedbackAdded || Type == ReviewType.FeedbackComment || Type == ReviewType.FeedbackDeleted)
            {
               if (reviewElement.Type == ReviewType.FeedbackAdded || reviewElement.Type == ReviewType.FeedbackComment || reviewElement.Type == ReviewType.FeedbackDeleted)
               {
                  // Only a child value equal to Guid.Empty is replaced; any other value the child
                  // already has is kept.
                  if (((SDLXLIFFTQAElement)reviewCatalog[reviewElement.ID]).Category == Guid.Empty)
                  {
                     ((SDLXLIFFTQAElement)reviewCatalog[reviewElement.ID]).Category = ((SDLXLIFFTQAElement)reviewCatalog[ID]).Category;
                  }
                  if (((SDLXLIFFTQAElement)reviewCatalog[reviewElement.ID]).Severity == Guid.Empty)
                  {
                     ((SDLXLIFFTQAElement)reviewCatalog[reviewElement.ID]).Severity = ((SDLXLIFFTQAElement)reviewCatalog[ID]).Severity;
                  }
               }
            }
         }
      }

      /// <summary>
      /// el is passed by ref because it is replaced with a deep clone of the transformed copy; the
      /// original element is left as it was, and the clone has no parent node.
      /// </summary>
      public static List<SDLXLIFFMrkReview> GetReviewsFromElement(ref XmlElement el, SDLXLIFFConfig config, Dictionary<string, SDLXLIFFReviewElement> reviewCatalog, SDLXLIFFSegmentBase seg, bool originatesFromSource)
      {
         // A fresh helper per call, so positions, character counts and the open-review stack start
         // empty for each element.
         ReviewMrkImportHelper reviewHelper = new ReviewMrkImportHelper(config);

         // The shallow clone keeps the element's name and attributes but no children; the walk
         // appends the transformed children to it.
         XmlElement transformedEl = (XmlElement)el.CloneNode(false);

         foreach (XmlNode child in el.ChildNodes)
         {
            handleTrackChangesInNode(ref transformedEl, child, reviewHelper, originatesFromSource);
         }

         el = transformedEl.CloneNode(true) as XmlElement;

         seg.TrackChangeFound = reviewHelper.TrackChangeFound;
         seg.TQAFound = reviewHelper.TQAFound;

         return reviewHelper.NormalizeReviews(reviewCatalog);
      }

      private static void handleTrackChangesInNode(ref XmlElement parent, XmlNode child, ReviewMrkImportHelper reviewHelper, bool originatesFromSource)
      {
         // Only mrk elements are checked for review types; any other element is copied with its
         // children walked the same way.
         if (child.NodeType == XmlNodeType.Element && ((XmlElement)child).Name == "mrk")
         {
            XmlElement element = (XmlElement)child;
            string mType = element.GetAttribute("mtype");
            switch (mType)
            {
               case "x-sdl-added":
                  reviewHelper.TrackChangeFound = true;
                  switch (reviewHelper.TrackChangesImportType)
                  {
                     case SDLXLIFFReviewImportType.Accept:
                        handleAccept(ReviewType.Added, element, ref parent, reviewHelper, originatesFromSource);
                        return;
                     case SDLXLIFFReviewImportType.Reject:
                        handleReject(ReviewType.Added, element, ref parent, reviewHelper, originatesFromSource);
                        return;
                     case SDLXLIFFReviewImportType.Import:
                        // Import drops the mrk wrapper but keeps its content: the review opens at
                        // the current position, the children are walked straight into parent, and
                        // RemoveLastParent closes it, so markers nested inside become its child
                        // reviews.
                        reviewHelper.AddReview(element, ReviewType.Added, originatesFromSource);
                        foreach (XmlNode childChildElement in element)
                        {
                           handleTrackChangesInNode(ref parent, childChildElement, reviewHelper, originatesFromSource);
                        }
                        reviewHelper.RemoveLastParent();

                        return;
                  }
                  break;
               case "x-sdl-deleted":
                  reviewHelper.TrackChangeFound = true;
                  switch (reviewHelper.TrackChangesImportType)
                  {
                     case SDLXLIFFReviewImportType.Accept:
                        handleAccept(ReviewType.Deteled, element, ref parent, reviewHelper, originatesFromSource);

                        return;
                     case SDLXLIFFReviewImportType.Reject:
                        handleReject(ReviewType.Deteled, element, ref parent, reviewHelper, originatesFromSource);
                        return;
                     case SDLXLIFFReviewImportType.Import:
                        // An imported deletion keeps the deleted text in the copy as well as
                        // recording it as a review.
                        reviewHelper.AddReview(element, ReviewType.Deteled, originatesFromSource);
                        foreach (XmlNode childChildElement in element)
                        {
                           handleTrackChangesInNode(ref parent, childChildElement, reviewHelper, originatesFromSource);
                        }
                        reviewHelper.RemoveLastParent();
                        return;
                  }
                  break;

               case "x-sdl-feedback-added":
                  reviewHelper.TQAFound = true;
                  switch (reviewHelper.QualityAssessedChangesImportType)
                  {
                     case SDLXLIFFReviewImportType.Accept:
                        handleAccept(ReviewType.FeedbackAdded, element, ref parent, reviewHelper, originatesFromSource);
                        return;
                     case SDLXLIFFReviewImportType.Reject:
                        handleReject(ReviewType.FeedbackAdded, element, ref parent, reviewHelper, originatesFromSource);
                        return;
                     case SDLXLIFFReviewImportType.Import:
                        // Importing quality feedback is allowed only in package import mode;
                        // otherwise the import stops with an exception carrying the localized
                        // message.
                        if (!reviewHelper.SDLStudioPackageImportMode)
                        {
                           throw new Exception(RentaZoResourceManager.Instance.GetString("SDLXLIFFConverter.TQAinNonPackageImport"));
                        }
                        reviewHelper.AddReview(element, ReviewType.FeedbackAdded, originatesFromSource);
                        foreach (XmlNode childChildElement in element)
                        {
                           handleTrackChangesInNode(ref parent, childChildElement, reviewHelper, originatesFromSource);
                        }
                        reviewHelper.RemoveLastParent();
                        return;
                  }
                  break;

               case "x-sdl-feedback-deleted":
                  reviewHelper.TQAFound = true;
                  switch (reviewHelper.QualityAssessedChangesImportType)
                  {
                     case SDLXLIFFReviewImportType.Accept:
                        handleAccept(ReviewType.FeedbackDeleted, element, ref parent, reviewHelper, originatesFromSource);
                        return;
                     case SDLXLIFFReviewImportType.Reject:
                         handleReject(ReviewType.FeedbackDeleted, element, ref parent, reviewHelper, originatesFromSource);
                        return;
                     case SDLXLIFFReviewImportType.Import:
                        if (!reviewHelper.SDLStudioPackageImportMode)
                        {
                           throw new Exception(RentaZoResourceManager.Instance.GetString("SDLXLIFFConverter.TQAinNonPackageImport"));
                        }
                        reviewHelper.AddReview(element, ReviewType.FeedbackDeleted, originatesFromSource);
                        foreach (XmlNode childChildElement in element)
                        {
                           handleTrackChangesInNode(ref parent, childChildElement, reviewHelper, originatesFromSource);
                        }
                        reviewHelper.RemoveLastParent();
                        return;
                  }
                  break;

               case "x-sdl-feedback-comment":
                  reviewHelper.TQAFound = true;
                  switch (reviewHelper.QualityAssessedChangesImportType)
                  {
                     case SDLXLIFFReviewImportType.Accept:
                         handleAccept(ReviewType.FeedbackComment, element, ref parent, reviewHelper, originatesFromSource);
                        return;
                     case SDLXLIFFReviewImportType.Reject:
                        handleReject(ReviewType.FeedbackComment, element, ref parent, reviewHelper, originatesFromSource);
                        return;
                     case SDLXLIFFReviewImportType.Import:
                        if (!reviewHelper.SDLStudioPackageImportMode)
                        {
                           throw new Exception(RentaZoResourceManager.Instance.GetString("SDLXLIFFConverter.TQAinNonPackageImport"));
                        }
                        reviewHelper.AddReview(element, ReviewType.FeedbackComment, originatesFromSource);
                        foreach (XmlNode childChildElement in element)
                        {
                           handleTrackChangesInNode(ref parent, childChildElement, reviewHelper, originatesFromSource);
                        }
                        reviewHelper.RemoveLastParent();
                        return;
                  }
                  break;

               // Other mrk types are copied as shallow clones with their children walked into
               // them; an x-sdl-comment marker takes no position, any other takes one for its
               // start tag and one for its end tag unless it was written empty.
               default:
                  if (element.GetAttribute("mtype") != "x-sdl-comment")
                  {
                     reviewHelper.MoveIndex();
                  }
                  XmlElement newChildEl = (XmlElement)child.CloneNode(false);
                  foreach (XmlNode nextChild in child)
                  {
                     handleTrackChangesInNode(ref newChildEl, nextChild, reviewHelper, originatesFromSource);
                  }
                  parent.AppendChild(newChildEl);
                  if (!element.IsEmpty && element.GetAttribute("mtype") != "x-sdl-comment")
                  {
                     reviewHelper.MoveIndex();
                  }
                  break;
            }
         }
         else if (child.NodeType == XmlNodeType.Element)
         {
            // Example: <g>ab</g> moves the position by 1, 2 and 1 for a total of 4 while the
            // character count grows by 2; a self-closing <x/> moves it by 1 only.
            reviewHelper.MoveIndex();
            XmlElement newChildEl = (XmlElement)child.CloneNode(false);
            foreach (XmlNode nextChild in child)
            {
               handleTrackChangesInNode(ref newChildEl, nextChild, reviewHelper, originatesFromSource);
            }
            parent.AppendChild(newChildEl);
            XmlElement childElement = child as XmlElement;
            if (!childElement.IsEmpty)
            {
               reviewHelper.MoveIndex();
            }
         }
         else
         {
            // Text and whitespace add their length to both counters; comments and other node types
            // are copied but count nothing.
            parent.AppendChild(child.CloneNode(true));
            reviewHelper.MoveIndex(child);
         }
      }

      /// <summary>
      /// Accepting keeps the content of additions and feedback, walked on into parent without the
      /// mrk wrapper, and drops deleted content without moving the counters; any other review type
      /// throws.
      /// </summary>
      private static void handleAccept(ReviewType reviewType, XmlElement el, ref XmlElement parent, ReviewMrkImportHelper reviewHelper, bool originatesFromSource)
      {
         switch (reviewType)
         {
            case ReviewType.Added:
            case ReviewType.FeedbackAdded:
            case ReviewType.FeedbackComment:
               foreach (XmlNode child in el)
               {
                  handleTrackChangesInNode(ref parent, child, reviewHelper, originatesFromSource);
               }
               break;
            case ReviewType.Deteled:
            case ReviewType.FeedbackDeleted:
               break;
            default:
               throw new Exception("Unknown review type!");
         }
      }

      /// <summary>
      /// Rejecting restores deleted content unchanged, including any markers nested in it, walks
      /// the content of comment feedback as usual, and drops added content; any other review type
      /// throws.
      /// </summary>
      private static void handleReject(ReviewType reviewType, XmlElement el, ref XmlElement parent, ReviewMrkImportHelper reviewHelper, bool originatesFromSource)
      {
         switch (reviewType)
         {
            case ReviewType.Deteled:
            case ReviewType.FeedbackDeleted:
               foreach (XmlNode child in el.ChildNodes)
               {
                  // Copied as is; the index and character count still move for the restored content.
                  parent.AppendChild(child.CloneNode(true));
                  countRestoredNode(child, reviewHelper);
               }
               break;
            case ReviewType.FeedbackComment:
               foreach (XmlNode child in el)
               {
                  handleTrackChangesInNode(ref parent, child, reviewHelper, originatesFromSource);
               }
               break;
            case ReviewType.Added:
            case ReviewType.FeedbackAdded:
               break;
            default:
               throw new Exception("Unknown review type!");
         }
      }

      /// <summary>
      /// Moves the counters the same way the walk in handleTrackChangesInNode does for a copied
      /// subtree, so positions after restored text line up; tracked markers nested in the restored
      /// content count as ordinary tags here.
      /// </summary>
      private static void countRestoredNode(XmlNode node, ReviewMrkImportHelper reviewHelper)
      {
         if (node.NodeType != XmlNodeType.Element)
         {
            reviewHelper.MoveIndex(node);
            return;
         }
         XmlElement element = (XmlElement)node;
         bool counted = !(element.Name == "mrk" && element.GetAttribute("mtype") == "x-sdl-comment");
         if (counted)
         {
            reviewHelper.MoveIndex();
         }
         foreach (XmlNode nextChild in node)
         {
            countRestoredNode(nextChild, reviewHelper);
         }
         if (counted && !element.IsEmpty)
         {
            reviewHelper.MoveIndex();
         }
      }
   }

   // Assitant chargé de l'import des mrk de tracks change. Note: The MRKs in SDLXLIFF can be nested!
   internal class ReviewMrkImportHelper
   {
      /// <summary>
      /// Top-level reviews only; nested ones hang under them as children.
      /// </summary>
      private List<SDLXLIFFMrkReview> reviews;
      /// <summary>
      /// Text characters plus one per counted opening tag and one per closing tag of a non-empty
      /// element.
      /// </summary>
      private int currentIndex;
      /// <summary>
      /// Text characters only; Normalize compares these to cut review texts.
      /// </summary>
      private int characterCount;
      /// <summary>
      /// Reviews whose markers are still open, innermost last; AddReview pushes and
      /// RemoveLastParent pops, so the calls must pair up around each marker's content.
      /// </summary>
      private List<SDLXLIFFMrkReview> parentList;

      public SDLXLIFFReviewImportType TrackChangesImportType;
      public SDLXLIFFReviewImportType QualityAssessedChangesImportType;
      public bool SDLStudioPackageImportMode;
      public bool TQAFound;
      public bool TrackChangeFound;

      public ReviewMrkImportHelper(SDLXLIFFConfig config)
      {
         reviews = new List<SDLXLIFFMrkReview>();
         currentIndex = 0;
         characterCount = 0;
         parentList = new List<SDLXLIFFMrkReview>();
         TrackChangesImportType = config.TrackChangesImportType;
         QualityAssessedChangesImportType = config.QualityAssessedChangesImportType;
         SDLStudioPackageImportMode = config.SDLStudioPackageImportMode;
      }

      /// <summary>
      /// Moves only the position counter, as used for tags, which add no text characters.
      /// </summary>
      public void MoveIndex(int n = 1)
      {
         currentIndex += n;
      }

      public void MoveIndex(XmlNode node)
      {
         if (node.NodeType == XmlNodeType.Text || node.NodeType == XmlNodeType.Whitespace || node.NodeType == XmlNodeType.SignificantWhitespace)
         {
            // Count() over a string counts UTF-16 code units, so a character outside the Basic
            // Multilingual Plane adds two to each counter.
            currentIndex += node.Value.Count();
            characterCount += node.Value.Count();
         }
      }

      public void AddReview(XmlElement el, ReviewType elType, bool originatesFromSource)
      {
         SDLXLIFFMrkReview tempReview = new SDLXLIFFMrkReview(el, elType, currentIndex, characterCount, originatesFromSource);

         // With no open marker the review is top-level; otherwise it becomes a child of the
         // innermost open one, and in both cases it is pushed as the new innermost.
         if (parentList.Count < 1)
         {
            reviews.Add(tempReview);
            parentList.Add(reviews.Last());
            return;
         }
         parentList.Last().AddChildReview(tempReview);
         parentList.Add(parentList.Last().GetLastChild());
      }

      public void RemoveLastParent()
      {
         if (parentList.Count > 0)
         {
            // The end position is the counter value after the marker's content has been walked.
            parentList.Last().SetEndPosition(currentIndex);
            parentList.RemoveAt(parentList.Count - 1);
         }
         else
         {
            throw new Exception("Top level review marker not found!");
         }
      }

      public List<SDLXLIFFMrkReview> NormalizeReviews(Dictionary<string, SDLXLIFFReviewElement> reviewCatalog)
      {
         List<SDLXLIFFMrkReview> list = new List<SDLXLIFFMrkReview>();
         foreach (SDLXLIFFMrkReview rev in reviews)
         {
            list.AddRange(rev.Normalize(reviewCatalog));
         }

         // Pieces with null or empty text are dropped, such as the remainder left when a child
         // review reaches the end of its parent's text.
         list.RemoveAll(rev => string.IsNullOrEmpty(rev.Text));

         return list;
      }
   }
}
