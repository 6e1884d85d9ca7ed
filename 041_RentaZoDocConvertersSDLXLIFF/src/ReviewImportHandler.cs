using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.SDLXLIFF {

  /// <summary>
  /// Class that performs tasks that have to do wiht SDLXLIFF review markers on import.
  /// </summary>
  public class ReviewImportHandler {

    private ChangeTrackSectionCollection sourceChangeTrackSectionCollection;
    private ChangeTrackSectionCollection targetChangeTrackSectionCollection;
    private Dictionary<string, SDLXLIFFReviewElement> reviewCatalog;
    private TQA projectTQAInfo;
    private LQAModel lqaModel;

    private List<SDLXLIFFMrkReview> sourceReviews;
    private List<SDLXLIFFMrkReview> targetReviews;

    private TagPositionStorageForSectionCreation segmentTagPositionStorage;
    private int segmentAlreadyProcessedSourceLength;
    private int segmentAlreadyProcessedTargetLength;
    private FileInfoList fileInfoList;

    public ReviewImportHandler(FileInfoList fileInfoList) {
      this.sourceChangeTrackSectionCollection = new ChangeTrackSectionCollection();
      this.targetChangeTrackSectionCollection = new ChangeTrackSectionCollection();
      this.sourceReviews = new List<SDLXLIFFMrkReview>();
      this.targetReviews = new List<SDLXLIFFMrkReview>();
      this.segmentTagPositionStorage = new TagPositionStorageForSectionCreation();
      this.segmentAlreadyProcessedSourceLength = 0;
      this.segmentAlreadyProcessedTargetLength = 0;
      this.reviewCatalog = fileInfoList.ReviewCatalog;
      this.projectTQAInfo = fileInfoList.ProjectTQAInfo;
      this.fileInfoList = fileInfoList;
      if (projectTQAInfo.TQAFound) {
        lqaModel = projectTQAInfo.BuildLQAModelFromPackage("default");
      }
    }

    /// <summary>
    /// Update information for segment.
    /// Takes all reviews that appear inside the parameter section and initializes current tag index (variable used to calculate the positions where change-tracking elements are opened and closed).
    /// </summary>
    /// <param name="reviews">List of review markers that appear inside the parameter section.</param>
    /// <param name="tagPositionStorage">Object that holds information about tag positions of inline tags relative to the segment.</param>
    /// <param name="section">The section for which the method will gather review elements.</param>
    public void UpdateInformationForSegment(List<SDLXLIFFMrkReview> reviews, TagPositionStorageForSectionCreation tagPositionStorage, TranslatableSection section) {
      // Reviews are split by origin so that source and target markers are positioned against their
      // own text and stored in separate change-tracking collections.
      this.sourceReviews = reviews.Where(rev => rev.OriginatesFromSource).ToList();
      this.targetReviews = reviews.Where(rev => !rev.OriginatesFromSource).ToList();
      this.segmentTagPositionStorage = tagPositionStorage;
      // Section-relative offset for this segment: one past the last end point of the segments
      // already read, or 0 for the first segment. For example, if the last source end point is 41,
      // this segment's positions start at 42.
      this.segmentAlreadyProcessedSourceLength = (section.SourceSegEndPoints.Count == 0) ? 0 : section.SourceSegEndPoints.Last() + 1;
      this.segmentAlreadyProcessedTargetLength = (section.TargetSegEndPoints.Count == 0) ? 0 : section.TargetSegEndPoints.Last() + 1;
    }

    /// <summary>
    /// Method that will search for all review markers that are present in the section, and create change tracking sections and LQA errors
    /// from that information.
    /// </summary>
    /// <param name="meta">SectionMeta object that will receive LQA errors.</param>
    /// <param name="startingWsCount">The number of whitespaces at the start of the target segment that are imported into rentaZo.</param>
    internal void GatherReviewElements(SectionMeta meta, int startingWsCount) {
      // Source and target go through the same routine. Only the review list, the collection and
      // the already-processed offset differ.
      gatherReviewElements(meta, startingWsCount, sourceReviews, sourceChangeTrackSectionCollection, segmentAlreadyProcessedSourceLength, isSource: true);
      gatherReviewElements(meta, startingWsCount, targetReviews, targetChangeTrackSectionCollection, segmentAlreadyProcessedTargetLength, isSource: false);
    }

    /// <summary>
    /// Every review ID must be present in the review catalog; a missing ID makes the indexer throw.
    /// Insertions and deletions are gathered locally and handed to the collection in one call after
    /// the loop.
    /// </summary>
    private void gatherReviewElements(SectionMeta meta, int startingWsCount, List<SDLXLIFFMrkReview> reviews, ChangeTrackSectionCollection changeTrackSectionCollection, int segmentAlreadyProcessedLength, bool isSource) {
      List<ChangeTrackSection> insertionList = new List<ChangeTrackSection>();
      List<ChangeTrackSection> deletionList = new List<ChangeTrackSection>();

      foreach (SDLXLIFFMrkReview review in reviews) {
        SDLXLIFFReviewElement catalogItem = reviewCatalog[review.ID];

        // Maps a marker position in the raw segment to a section position. It adds the processed
        // offset, then drops interpreted tag positions and leading whitespace. For example, offset
        // 42, raw position 10, 2 interpreted tags before it and 1 leading space give 49.
        int startPos = getPositionWithoutInterpretedTags(segmentAlreadyProcessedLength, review.StartPos, startingWsCount, segmentTagPositionStorage.CountInterpretedPositionsBeforeIndex(review.StartPos, isSource));
        int endPos = getPositionWithoutInterpretedTags(segmentAlreadyProcessedLength, review.Endpos, startingWsCount, segmentTagPositionStorage.CountInterpretedPositionsBeforeIndex(review.Endpos, isSource));
        // The length is taken after both ends are converted, so interpreted tags inside the marker
        // do not count toward it.
        int length = endPos - startPos;

        // LQA error ranges are segment-relative, so the processed offset is 0 here.
        // Change-tracking sections are section-relative.
        int startPosForLQAError = getPositionWithoutInterpretedTags(0, review.StartPos, startingWsCount, segmentTagPositionStorage.CountInterpretedPositionsBeforeIndex(review.StartPos, isSource));

        switch (catalogItem.GetReviewType()) {
          case ReviewType.Added:
            insertionList.Add(new ChangeTrackSection((CharIndex)startPos, length, catalogItem.GetAuthor(), catalogItem.GetDate()));
            break;
          case ReviewType.Deteled:
            deletionList.Add(new ChangeTrackSection((CharIndex)startPos, length, catalogItem.GetAuthor(), catalogItem.GetDate()));
            break;
          // Feedback insertions and deletions produce both a change-tracking range and an LQA
          // error over the same span. Comment feedback produces only the error.
          case ReviewType.FeedbackAdded:
            insertionList.Add(new ChangeTrackSection((CharIndex)startPos, length, catalogItem.GetAuthor(), catalogItem.GetDate()));
            // The "as" cast yields null when the catalog entry is not a TQA element, and
            // getLQAError then dereferences it.
            meta.AddLQAError(getLQAError(review, catalogItem as SDLXLIFFTQAElement, meta), CharRange.CreateFromStartLength(new CharIndex(startPosForLQAError), length));
            break;
          case ReviewType.FeedbackDeleted:
            deletionList.Add(new ChangeTrackSection((CharIndex)startPos, length, catalogItem.GetAuthor(), catalogItem.GetDate()));
            meta.AddLQAError(getLQAError(review, catalogItem as SDLXLIFFTQAElement, meta), CharRange.CreateFromStartLength(new CharIndex(startPosForLQAError), length));
            break;
          case ReviewType.FeedbackComment:
            meta.AddLQAError(getLQAError(review, catalogItem as SDLXLIFFTQAElement, meta), CharRange.CreateFromStartLength(new CharIndex(startPosForLQAError), length));
            break;
          default:
            // Any review type added to the enum must get a case here, or the import aborts.
            throw new Exception("Unknown review type!");
        }
      }

      changeTrackSectionCollection.AddChangeTrackSectionData(insertionList, deletionList);
    }

    private LQAErrorInfo getLQAError(SDLXLIFFMrkReview review, SDLXLIFFTQAElement catalogItem, SectionMeta meta) {
      // Feedback markers require a TQA model in the package. lqaModel is only built when TQAFound
      // is true.
      if (!projectTQAInfo.TQAFound) {
        throw new Exception("No TQA model was found for the project!");
      }

      // The review ID must be in Guid format, or the Guid constructor throws. If that ID is
      // already used by an error in this meta, a fresh Guid is taken so error IDs stay unique per
      // section.
      Guid errorId = new Guid(review.ID);

      if (meta.LQAErrors.Any(error => ((Guid)error.ErrorID).Equals(errorId)))
        errorId = Guid.NewGuid();

      // Defaults: category index 0 and subcategory index -1, where -1 means no subcategory. The
      // export side treats a negative subcategory index the same way.
      int categoryIdx = 0;
      int subCategoryIdx = -1;

      var (categoryName, subCategoryName, severityName) = ("", "", "");
      projectTQAInfo.GetCategoryInfo(catalogItem.Category, ref categoryName, ref subCategoryName, ref severityName);

      // The indexes are positions in the model's category enumeration order. If the category name
      // is not found, categoryIdx ends equal to the category count.
      foreach (var lqaCategory in lqaModel.CategorySubcategories) {
        if (!lqaCategory.Key.Equals(categoryName)) {
          categoryIdx++;
          continue;
        } else if (string.IsNullOrEmpty(subCategoryName)) {
          break;
        } else {
          subCategoryIdx = 0;
          // If the subcategory name is not found, subCategoryIdx ends equal to the subcategory
          // count.
          foreach (var lqaSubCategory in lqaCategory.Value) {
            if (lqaSubCategory.Equals(subCategoryName)) {
              break;
            }
            subCategoryIdx++;
          }
          break;
        }
      }

      int severityIdx = projectTQAInfo.GetSeverityIndex(catalogItem.Severity);

      List<LQACommentItem> lqaComments = new List<LQACommentItem>();
      // Comments are attached only when the file info list knows the comment ID. Otherwise the
      // error gets an empty comment list.
      if (fileInfoList.ContainsCommentId(catalogItem.CommentId)) {
        List<SDLXliffComment> commentsWithId = fileInfoList.ReturnCommentsWithId(catalogItem.CommentId);
        foreach (var comment in commentsWithId)
          lqaComments.Add(new LQACommentItem(comment.User, comment.Date, comment.Comment));
      }

      // Both segment arguments are empty segments built fresh.
      return new LQAErrorInfo(errorId, categoryIdx, subCategoryIdx, severityIdx, new SegmentBuilder().ToSegment(), new SegmentBuilder().ToSegment(), lqaComments, catalogItem.GetAuthor(), false, false);
    }

    /// <summary>
    /// Adds change tracking sections to the source and target sections.
    /// </summary>
    /// <param name="source">The new source section.</param>
    /// <param name="target">The new target section.</param>
    internal void AddTrackChanges(SectionText source, SectionText target) {
      // Source change tracking is set only when the collection holds data. Target data is always
      // set, even when empty.
      if (sourceChangeTrackSectionCollection.HoldsChangeTrackData) {
        source.SetChangeTrackData(sourceChangeTrackSectionCollection.Insertions.ToArray(), sourceChangeTrackSectionCollection.Deletions.ToArray());
      }
      target.SetChangeTrackData(targetChangeTrackSectionCollection.Insertions.ToArray(), targetChangeTrackSectionCollection.Deletions.ToArray());
    }

    /// <summary>
    /// Adds change tracking sections to the source section.
    /// </summary>
    /// <param name="source">The new source section.</param>
    internal void AddTrackChangesToSource(SectionText source) {
      if (sourceChangeTrackSectionCollection.HoldsChangeTrackData) {
        source.SetChangeTrackData(sourceChangeTrackSectionCollection.Insertions.ToArray(), sourceChangeTrackSectionCollection.Deletions.ToArray());
      }
    }

    /// <summary>
    /// Calculates the current position that will be used in change tracking sections and LQA comments.
    /// We need to remove whitespaces and positions of interpreted tags from the start of the segment, as well as add the positions of whitespace tags that have been added to
    /// start of the target text element in Batch Task Preview.
    /// </summary>
    /// <param name="position">The number of characters of all the source segments that have been read before this one. It will be added to the position.</param>
    /// <param name="startingWsCount">The number of whitespaces at the start of the resulting line.</param>
    private int getPositionWithoutInterpretedTags(int position, int revPosition, int startingWsCount, int interpretedTagsBeforePosition) {
      // Pure arithmetic, so a negative result is possible if the subtracted counts exceed position
      // plus revPosition.
      return position + revPosition - interpretedTagsBeforePosition - startingWsCount;
    }

    /// <summary>
    /// Checks whether the given reading position falls into any review marker element for the current segment, and if it does it returns true.
    /// </summary>
    /// <param name="isSource">True if it's opening a review for the source segment.</param>
    /// <returns>True if the supplied index falls into a review marker scope, false otherwise.</returns>
    public bool IsContainedByAnyReviewElement(int index, bool isSource) {
      if (isSource) {
        return isContainedByAnyReviewElement(index, sourceReviews, segmentAlreadyProcessedSourceLength, isSource);
      } else {
        return isContainedByAnyReviewElement(index, targetReviews, segmentAlreadyProcessedTargetLength, isSource);
      }
    }

    private bool isContainedByAnyReviewElement(int index, List<SDLXLIFFMrkReview> reviews, int segmentAlreadyProcessedLength, bool isSource) {
      foreach (SDLXLIFFMrkReview review in reviews) {
        // Leading whitespace is passed as 0 here, unlike in gatherReviewElements, so the index is
        // compared in unadjusted section positions.
        int startPos = getPositionWithoutInterpretedTags(segmentAlreadyProcessedLength, review.StartPos, 0, segmentTagPositionStorage.CountInterpretedPositionsBeforeIndex(review.StartPos, isSource));
        int endPos = getPositionWithoutInterpretedTags(segmentAlreadyProcessedLength, review.Endpos, 0, segmentTagPositionStorage.CountInterpretedPositionsBeforeIndex(review.Endpos, isSource));
        // The range is half-open: the start index is inside, the end index is not.
        if (index >= startPos && index < endPos) {
          return true;
        }
      }
      return false;
    }
  }
}
