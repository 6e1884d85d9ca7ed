using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.SDLXLIFF {

  /// <summary>
  /// Export handler that handles review markers SDLXLIFF exports.
  /// </summary>
  internal class TransUnitExportReviewHandler {

    private LQAModel lqaModel;
    private SDLXLIFFReviewExportOption reviewExportOption;

    private Dictionary<string, SDLXLIFFReviewElement> reviewsFound = new Dictionary<string, SDLXLIFFReviewElement>();
    private List<string> unprocessedReviewIds = new List<string>();
    private Dictionary<string, List<SDLXliffComment>> tqaCommentsFound = new Dictionary<string, List<SDLXliffComment>>();

    private ReviewStackHandler reviewStackHandler = new ReviewStackHandler();
    private InlineTagStackHandler inlineTagStackHandler = new InlineTagStackHandler();

    private List<ChangeTrackSection> insertions = new List<ChangeTrackSection>();
    private List<ChangeTrackSection> deletions = new List<ChangeTrackSection>();
    private LQAErrorContainer lqaErrors = new LQAErrorContainer();
    private Dictionary<Guid, CharRange> lqaErrorRanges = new Dictionary<Guid, CharRange>();

    private TQA projectTQAInfo = new TQA();

    /// <summary>
    /// Constructor of transUnit export handler; checks whether track changes are supposed to be exported to the SDLXLIFF and initializes change tracking information to corresponding value.
    /// </summary>
    /// <param name="exportConfig">Document export config containing information on how the export is being performed (export config).</param>
    /// <param name="projectTQAInfo">Information about TQA settings from rentaZo document package.</param>
    /// <param name="sectionText">Change Tracking sections to be exported.</param>
    /// <param name="isSource">True if the source is being exported.</param>
    /// <param name="meta">Section meta containing LQA errors.</param>
    /// <param name="globalTrackChangesExportType">Global change tracking export type (the setting from the Options dialog).</param>
    public TransUnitExportReviewHandler(SDLXLIFFConfig exportConfig, TQA projectTQAInfo, SectionText sectionText, bool isSource, SectionMeta meta,
                                        DocumentExportInfo.TrackChangesExport globalTrackChangesExportType) {
      // Each export option takes effect only if its export type is ChangeTracked, or
      // UseGlobalSetting with the global option exporting change tracking. Otherwise the field
      // keeps its default value.
      if (exportConfig.ReviewExportOption == SDLXLIFFReviewExportOption.TrackChanged) {
        if (exportConfig.TrackChangesExportType == SDLXLIFFReviewExportType.ChangeTracked ||
          (exportConfig.TrackChangesExportType == SDLXLIFFReviewExportType.GlobalOptions && globalTrackChangesExportType == DocumentExportInfo.TrackChangesExport.Export)) {
          this.reviewExportOption = SDLXLIFFReviewExportOption.TrackChanged;
        }
      }
      if (exportConfig.ReviewExportOption == SDLXLIFFReviewExportOption.TQA) {
        if (exportConfig.QualityAssessedChangesExportType == SDLXLIFFReviewExportType.ChangeTracked
          || (exportConfig.QualityAssessedChangesExportType == SDLXLIFFReviewExportType.GlobalOptions && globalTrackChangesExportType == DocumentExportInfo.TrackChangesExport.Export)) {
          this.reviewExportOption = SDLXLIFFReviewExportOption.TQA;
        }
      }
      // For source with change-track info, the config is overridden: TQA when the meta has LQA
      // errors, otherwise TrackChanged.
      if (isSource && sectionText.HasChangeTrackInfo) {
        if (meta?.LQAErrors.Count > 0) {
          reviewExportOption = SDLXLIFFReviewExportOption.TQA;
        } else {
          reviewExportOption = SDLXLIFFReviewExportOption.TrackChanged;
        }
      }
      // Change-track lists stay empty unless export is enabled and the section has change-track
      // info. Then no markers are ever opened.
      if (reviewExportOption != SDLXLIFFReviewExportOption.None && sectionText.HasChangeTrackInfo) {
        insertions = sectionText.Insertions.ToList();
        deletions = sectionText.Deletions.ToList();
        if (reviewExportOption == SDLXLIFFReviewExportOption.TQA) {
          lqaErrors = new LQAErrorContainer(meta != null ? meta.LQAErrors : new LQAErrorContainer().AsReadOnly());
          foreach (var error in lqaErrors) {
            // Range lookup uses meta, so reaching this point with a non-null error list requires
            // meta to be non-null.
            lqaErrorRanges.Add(error.ErrorID, meta.GetLQAErrorRange(error.ErrorID));
          }
          // Without a TQA model, lqaModel stays null. Markers are still written, but their TQA
          // catalog entries are skipped in getOpenTagsForTQA.
          if (projectTQAInfo.TQAFound) {
            this.projectTQAInfo = projectTQAInfo;
            this.lqaModel = projectTQAInfo.BuildLQAModelFromPackage("default");
          }
        }
      }
      gatherUnprocessedReviewMarkers(sectionText);
    }

    private void gatherUnprocessedReviewMarkers(SectionText sectionText) {
      foreach (SectionChar c in sectionText.Chars.Where(ch => ch.ITag != null)) {
        // Only SDL review mrk types with a revid are collected. Their catalog entries are later
        // copied unchanged from the old catalog.
        if (c.ITag.Name == "mrk" && c.ITag.GetAttribute("mtype") != null) {
          string reviewType = c.ITag.GetAttribute("mtype");
          if (reviewType == "x-sdl-added" || reviewType == "x-sdl-deleted" ||
            reviewType == "x-sdl-feedback-added" || reviewType == "x-sdl-feedback-deleted" || reviewType == "x-sdl-feedback-comment") {
            string id = c.ITag.GetAttribute("sdl:revid");
            if (id != null) {
              unprocessedReviewIds.Add(id);
            }
          }
        }
      }
    }

    /// <summary>
    /// If a change-tracking section starts at the current index, a review marker will be created for the current index.
    /// Additionally, a corresponding close tag for this element will be added to the ReviewStackHandler object.
    /// </summary>
    /// <param name="index">The current reading index from the target section.</param>
    /// <param name="formatHandler">Format handler object that creates inserted elements.</param>
    /// <param name="commentHandler">Comment handler that creates comment elements.</param>
    /// <returns>Empty string if there is no review marker to be created at the current index, opening a new review-marker otherwise.</returns>
    public string GetOpenTagsForReviewMarker(int index, TransUnitExportFormatHandler formatHandler, TransUnitExportCommentHandler commentHandler) {
      StringBuilder sb = new StringBuilder();

      if (reviewExportOption == SDLXLIFFReviewExportOption.TrackChanged) {
        sb.Append(getOpenTagsForTrackChange(insertions, index));
        sb.Append(getOpenTagsForTrackChange(deletions, index, isInsertion: false));
      } else if (reviewExportOption == SDLXLIFFReviewExportOption.TQA) {
        sb.Append(getOpenTagsForTQA(index));
      }

      // Surroundings are added only when some marker was opened. This keeps formatting, comments
      // and inline tags undisturbed at indexes without a marker.
      if (sb.Length > 0) {
        return getReviewMarkerWithSurroundings(sb.ToString(), formatHandler, commentHandler);
      }
      return sb.ToString();
    }

    /// <summary>
    /// If a change-tracking section ends at the current index, a closing tag for review marker created for change tracking section will be added.
    /// Review-marker that needs to be closed at the supplied index will need to be found in the saved stack of review markers.
    /// </summary>
    /// <param name="index">The current reading index from the target section.</param>
    /// <param name="formatHandler">Format handler that takes care of exporting inserted elements.</param>
    /// <param name="commentHandler">Comment handler that takes care of closing and opening comments (we need to close the comment since it can hold review-markers, and it has to be closed before the review marker is closed).</param>
    /// <returns>Empty string if there is no review marker to be closed at the current index, corresponding closing tag if there is one.</returns>
    public string GetCloseTagsForReviewMarker(int index, TransUnitExportFormatHandler formatHandler, TransUnitExportCommentHandler commentHandler) {
      StringBuilder sb = new StringBuilder();
      // Closing uses the stack alone, so it works for both track-change and TQA markers.
      sb.Append(reviewStackHandler.CloseReviewsAtIndex(index));
      if (sb.Length > 0) {
        return getReviewMarkerWithSurroundings(sb.ToString(), formatHandler, commentHandler);
      }
      return sb.ToString();
    }

    /// <summary>
    /// Creates text for a review marker with open/closed comments and inline tags so that review markers don't interfere with our export of other items (comments,
    /// inline tags and formatting items).
    /// </summary>
    /// <param name="reviewMarker">The review marker tag to be exported.</param>
    /// <param name="formatHandler">Format handler that takes care of closing and opening formatting.</param>
    /// <param name="commentHandler">Comment handler that takes care of closing and opening comments.</param>
    private string getReviewMarkerWithSurroundings(string reviewMarker, TransUnitExportFormatHandler formatHandler, TransUnitExportCommentHandler commentHandler) {
      StringBuilder sb = new StringBuilder();
      // Order matters. Formatting and comments are closed before inline tags, and the marker sits
      // between the inline close and reopen. This keeps the XML properly nested around the mrk,
      // and the steps are mirrored in reverse when reopening.
      sb.Append(formatHandler.HandleFormatingExportForInsertedElement(reviewMarker, false));
      sb.Append(commentHandler.CloseComments());
      sb.Append(inlineTagStackHandler.CloseInlineTags());
      sb.Append(reviewMarker);
      sb.Append(inlineTagStackHandler.ReopenInlineTags());
      sb.Append(commentHandler.ReopenComments(formatHandler));
      return sb.ToString();
    }

    /// <summary>
    /// Checks list of sections for a matching section (section that starts from the current reading index specified by the parameter), and creates an apropriate mrk element.
    /// </summary>
    /// <param name="changeTrackSectionList">List of track changes to be checked for a matching section.</param>
    /// <param name="index">The current reading index from the target section.</param>
    /// <param name="isInsertion">True if processing insertions, false if processing deletions.</param>
    private string getOpenTagsForTrackChange(List<ChangeTrackSection> changeTrackSectionList, int index, bool isInsertion = true) {
      StringBuilder sb = new StringBuilder();
      // Every section starting at this index opens its own marker with a new Guid. Each is closed
      // at its section end.
      foreach (ChangeTrackSection changeTrack in changeTrackSectionList.Where(chTr => chTr.Start.Value == index)) {
        SDLXLIFFMrkReviewBase mrkReview = new SDLXLIFFMrkReviewBase(Guid.NewGuid().ToString(), isInsertion ? ReviewType.Added : ReviewType.Deteled);
        sb.Append(mrkReview.ToString());
        reviewStackHandler.AddReviewToStack(mrkReview, changeTrack.End.Value);
        reviewsFound.Add(mrkReview.ID, new SDLXLIFFTrackChangeElement(mrkReview.ID, mrkReview.Type, changeTrack.Author, changeTrack.TimeStamp));
      }
      return sb.ToString();
    }

    /// <summary>
    /// Checks list of TQA LQA errors for a matching section (section that starts from the current reading index specified by the parameter), and creates an apropriate mrk element.
    /// </summary>
    /// <param name="index">The current reading index from the target section.</param>
    private string getOpenTagsForTQA(int index) {
      StringBuilder sb = new StringBuilder();
      // Only errors whose range starts exactly at this index open a marker. The marker ID reuses
      // the error ID, so a duplicate ID throws in the dictionaries.
      foreach (KeyValuePair<Guid, CharRange> lqaRange in lqaErrorRanges.Where(range => range.Value.Start.Value == index)) {
        LQAErrorInfo lqaError = lqaErrors[lqaRange.Key];

        SDLXLIFFMrkReviewBase mrkReview;
        // The timestamp defaults to now. It is replaced by the first insertion or deletion
        // starting here, or by the first comment's time for comment-only feedback.
        TimeStamp timeStamp = new TimeStamp(DateTime.UtcNow);
        string commentKey = string.Empty;

        // Insertion takes precedence over deletion when both start at the same index.
        if (insertions.Any(ins => ins.Start.Value == index)) {
          mrkReview = new SDLXLIFFMrkReviewBase(((Guid)lqaError.ErrorID).ToString(), ReviewType.FeedbackAdded);
          timeStamp = insertions.First(ins => ins.Start.Value == index).TimeStamp;
        }
        else if (deletions.Any(del => del.Start.Value == index)) {
          mrkReview = new SDLXLIFFMrkReviewBase(((Guid)lqaError.ErrorID).ToString(), ReviewType.FeedbackDeleted);
          timeStamp = deletions.First(del => del.Start.Value == index).TimeStamp;
        }
        else {
          mrkReview = new SDLXLIFFMrkReviewBase(((Guid)lqaError.ErrorID).ToString(), ReviewType.FeedbackComment);
          if (lqaError.CommentCount > 0) {
            timeStamp = lqaError.Comments.First().CreationTimeUTC;
          }
        }

        if (lqaError.CommentCount > 0) {
          commentKey = Guid.NewGuid().ToString();
          // Each error with comments gets its own new key. The same key is stored on the TQA
          // element so both can be linked on export.
          tqaCommentsFound.Add(commentKey, new List<SDLXliffComment>());
          foreach (LQACommentItem comment in lqaError.Comments) {
            tqaCommentsFound[commentKey].Add(new SDLXliffComment(comment.CommentText, comment.Creator, comment.CreationTimeUTC, SDLXliffComment.SeverityLevels.Low));
          }
        }

        sb.Append(mrkReview.ToString());
        reviewStackHandler.AddReviewToStack(mrkReview, lqaRange.Value.End.Value);
        // Without a model, the marker is written and stacked but has no catalog entry in
        // reviewsFound.
        if (lqaModel != null) {
          Guid category = getCategoryIdx(lqaError);
          Guid severity = projectTQAInfo.GetSeverityGuid(lqaModel.SeverityLevelNames[lqaError.SeverityIdx]);
          reviewsFound.Add(mrkReview.ID, new SDLXLIFFTQAElement(mrkReview.ID, mrkReview.Type, lqaError.CreatorUser, timeStamp, category, severity, commentKey));
        }
      }
      return sb.ToString();
    }

    /// <summary>
    /// Tries to find the Category attribute inside LQA model using LQA error.
    /// </summary>
    /// <param name="lqaError">LQA error object from which to get LQA error category indexes.</param>
    /// <returns>Guid of the found category.</returns>
    private Guid getCategoryIdx(LQAErrorInfo lqaError) {
      string category = string.Empty;
      // A negative subcategory index means the category has no subcategory, so an empty
      // subcategory name is passed.
      if (lqaError.SubCategoryIdx >= 0) {
        category = lqaModel.CategorySubcategories[lqaModel.CategoryNames[lqaError.CategoryIdx]][lqaError.SubCategoryIdx];
      }
      return projectTQAInfo.GetCategoryGuid(lqaModel.CategoryNames[lqaError.CategoryIdx], category);
    }

    /// <summary>
    /// Adds all the reviews and review comments from this export to the reviews and review comments new file info list
    /// (used to create new SDLXLIFF).
    /// </summary>
    public void AddReviewsAndReviewCommentsToExportList(FileInfoList fileInfoList, WarningHandler warningHandler) {
      fileInfoList.AddReviewsToNewReviewList(reviewsFound, warningHandler);
      fileInfoList.AddReviewCommentsToNewCommentList(tqaCommentsFound, warningHandler);
      // Reviews seen only as raw mrk tags are copied from the old catalog so their markers still
      // resolve.
      foreach (string id in unprocessedReviewIds) {
        fileInfoList.CopyReviewFromOldCatalog(id);
      }
    }

    /// <summary>
    /// Updated inline tag stack.
    /// </summary>
    /// <param name="iTag">Inline tag to be added/removed from stack.</param>
    public void UpdateInlineTagStack(SectionTag iTag) {
      switch (iTag.TagType) {
        // Tags of any type other than Open or Close leave the stack unchanged.
        case SectionTag.Types.Open: inlineTagStackHandler.AddInlineTagToStack(iTag); break;
        case SectionTag.Types.Close: inlineTagStackHandler.RemoveLastInlineTagFromStack(iTag); break;
      }
    }
  }

  /// <summary>
  /// Class that handles timely opening and closing of review markers. This is necessary because a review marker can be opened and closed at an arbitrary place
  /// determined by rentaZo, long after the last review marker has already been opened (all reviews don't have end tags). Accordingly, this class holds the information
  /// about indexes where a certain review marker must be closed.
  /// </summary>
  public class ReviewStackHandler {
    private List<SDLXLIFFMrkReviewBase> reviewStack;
    private Dictionary<string, int> endPoints;

    public ReviewStackHandler() {
      this.reviewStack = new List<SDLXLIFFMrkReviewBase>();
      this.endPoints = new Dictionary<string, int>();
    }

    /// <summary>
    /// Adds to the stack a review marker with it's corresponding end point and ID.
    /// </summary>
    /// <param name="mrkReview">Mrk element to be added to the stack.</param>
    /// <param name="mrkEnd">End point (review marker at the end point will be closed).</param>
    public void AddReviewToStack(SDLXLIFFMrkReviewBase mrkReview, int mrkEnd) {
      this.reviewStack.Add(mrkReview);
      // Review IDs must be unique per handler, because Add throws on a duplicate key.
      this.endPoints.Add(mrkReview.ID, mrkEnd);
    }

    /// <summary>
    /// Checks whether there are review markers that need to be closed at the supplied index. If there are, the apropriate review markers are removed from the stack
    /// and returned as a closing tag.
    /// </summary>
    /// <param name="index">The current reading index from the target section.</param>
    /// <returns>Closing tags of the review markers ending at the index, empty string if there are none.</returns>
    public string CloseReviewsAtIndex(int index) {
      StringBuilder sb = new StringBuilder();
      // End points are never removed from the dictionary, so a second call with the same index
      // would look up an ID already gone from the stack and Single would throw.
      foreach (KeyValuePair<string, int> endPoint in endPoints.Where(point => point.Value == index)) {
        SDLXLIFFMrkReviewBase toRemove = reviewStack.Single(r => r.ID == endPoint.Key);
        reviewStack.Remove(toRemove);
        sb.Append("</mrk>");
      }
      return sb.ToString();
    }
  }

  /// <summary>
  /// Class that handles timely closing of inline tags. Arises from the problem that review markers, since they don't have a closing position defined by rentaZo, can at any place in the transunit
  /// break an inline tag element. Accordingly, the information about inline tags needs to be saved and an inline tag needs to be opened/closed as many times as necessary (for every new review marker element that arises).
  /// </summary>
  public class InlineTagStackHandler {
    private List<SectionTag> inlineTagStack;

    public InlineTagStackHandler() {
      inlineTagStack = new List<SectionTag>();
    }

    /// <summary>
    /// Adds an inline tag to the end of the stack.
    /// </summary>
    /// <param name="iTag">The inline tag to be added to the stack.</param>
    public void AddInlineTagToStack(SectionTag iTag) {
      inlineTagStack.Add(iTag);
    }

    /// <summary>
    /// Removes the last inline tag from stack.
    /// </summary>
    /// <param name="iTag">The inline tag that is being closed.</param>
    public void RemoveLastInlineTagFromStack(SectionTag iTag) {
      // Closing must match the most recent open tag by name. A mismatch aborts the export.
      if (inlineTagStack[inlineTagStack.Count - 1].Name == iTag.Name) {
        inlineTagStack.RemoveAt(inlineTagStack.Count - 1);
      } else {
        throw new Exception("Name of the inline tag we want to close does not correspond to the last inline tag opened!");
      }
    }

    /// <summary>
    /// Closes all the open inline tags (necessary when we come upon a review-marker - if we don't someone will get negative index exception because inline tags and review-markers are parallel).
    /// </summary>
    /// <returns>Returns the list of inline tags in reverse order of their creation, to create a string representation for inline tags that need to be closed.</returns>
    public string CloseInlineTags() {
      StringBuilder sb = new StringBuilder();
      // Tags are closed innermost first, which keeps the nesting valid.
      for (int i = inlineTagStack.Count - 1; i >= 0; i--) {
        sb.Append("</" + inlineTagStack[i].Name + ">");
      }
      return sb.ToString();
    }

    /// <summary>
    /// Recreates open inline tags (so that the export of xliff is as before we came upon the review marker).
    /// </summary>
    /// <returns>Returns the list of inline tags in order of their creation, to create a string representation for inline tags that need to be reopened.</returns>
    public string ReopenInlineTags() {
      StringBuilder sb = new StringBuilder();
      for (int i = 0; i < inlineTagStack.Count; i++) {
        sb.Append("<" + inlineTagStack[i].Name);
        foreach (SectionAttribute attr in inlineTagStack[i].Attributes) {
          // Attribute values are written as they are stored, with no escaping.
          sb.Append(string.Format(" {0}=\"{1}\"", attr.Name, attr.Value));
        }
        sb.Append(">");
      }
      return sb.ToString();
    }
  }
}
