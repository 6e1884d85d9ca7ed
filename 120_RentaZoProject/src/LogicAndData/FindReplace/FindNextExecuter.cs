/*
 * Searches one document for the next match, walking its rows, then the searchable items of each
 * row, then the characters of each item's segment. A single FindPosition cursor carries the state
 * between FindNext, FindInRow and FindInSearchableItem; it holds the row, item index, character
 * offset and expanded offset. Each method either returns a match or moves the cursor past what it
 * has checked. IsEndReached compares the cursor with the document end and with the optional upper
 * limit. Documents implementing ICustomSearchable do their own searching instead.
 */
using System;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.FindReplace;
using RentaZo.Controls.Grids;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.DocElements.SegmentExpandedFormat;
using RentaZo.TranslationEnvironment.FindReplace;

namespace RentaZo.Project.LogicAndData.FindReplace
{
    /// <summary>
    /// Handles the FinNext operation in the documents.
    /// </summary>
    public class FindNextExecuter
    {
        private readonly ISearchable currentDocument;
        private readonly ISegmentSearcher segmentSearcher;
        private readonly ISegmentExpandedFormatConverter expandedFormatConverter;

        //the current position in the actual document
        private FindPosition currentPosition;

        /// <summary>
        /// Initializes a new instance of the <see cref="FindNextExecuter"/> class.
        /// </summary>
        /// <param name="currentDoc">The current doc.</param>
        public FindNextExecuter(ISearchable currentDoc)
        {
            currentDocument = currentDoc;
            expandedFormatConverter = DependencyCollector.GetDependency<ISegmentExpandedFormatConverter>("SegmentExpandedFormatConverter");
            var sourceLanguageCode = currentDocument.GetSourceLanguageCode();
            var targetLanguageCode = currentDocument.GetTargetLanguageCode();
            // An empty or null target code is replaced by the source code before the segment
            // searcher is built.
            targetLanguageCode = !string.IsNullOrEmpty(targetLanguageCode) ? targetLanguageCode : sourceLanguageCode;
            segmentSearcher = TheSegmentSearcherFactory.MakeSegmentSearcher(sourceLanguageCode, targetLanguageCode);
        }

        public Guid DocumentGuid => currentDocument.DocumentGuid;

        public ISearchable Document => currentDocument;

        /// <summary>
        /// Finds the next occurrence of the searched string.
        /// </summary>
        /// <returns>Returns a <see cref="FindResult"/> instance.</returns>
        public FindResult FindNext(string text, FindSettings settings)
        {
            if (currentDocument == null)
            {
                return null;
            }

            // Custom searchables bypass the cursor entirely and are given the expanded-format
            // converter to search with.
            if (currentDocument is ICustomSearchable customSearchable)
            {
                return customSearchable.FindNext(text, settings, expandedFormatConverter);
            }

            // Each call restarts from the caller's start position, or from row 0, item 0,
            // character 0 when none is given.
            currentPosition = settings.StartPosition ?? new FindPosition(0, 0, CharIndex.Zero);
            // The loop variable only counts rows. The row actually searched is
            // currentPosition.RowIx, which FindInRow moves down by one each time it finishes a row
            // without a match, keeping the two in step.
            for (int i = currentPosition.RowIx; i < currentDocument.RowCount; i++)
            {
                if (IsEndReached(settings.UpperLimit))
                {
                    return FindResult.NotFound;
                }
                FindResult result = FindInRow(text, settings);
                if (!result.IsNotFound)
                {
                    return result;
                }
            }
            return FindResult.NotFound;
        }


        /// <summary>
        /// Finds the specified text in a row.
        /// </summary>
        private FindResult FindInRow(string text, FindSettings settings)
        {
            // A row with no searchable items yields NotFound; currentPosition is then moved to
            // the next row.
            var searchableItems = currentDocument.GetSearchableItems(currentPosition.RowIx);
            if (searchableItems is null)
            {
                // An expanded offset of -1 is the value used when expanded tags are off, matching
                // the invalid expanded range case in FindInSearchableItem.
                currentPosition = new FindPosition(currentPosition.RowIx + 1, 0, CharIndex.Zero, settings.ExpandedTags ? 0 : -1);
                return FindResult.NotFound;
            }
            for (int j = currentPosition.SearchableIndex; j < searchableItems.Count; j++)
            {
                if (IsEndReached(settings.UpperLimit))
                {
                    return FindResult.NotFound;
                }
                SearchableItem item = searchableItems[j];
                // An item is searched only if its type is in FindWhere and text remains past the
                // cursor offset; an empty segment is still searched. Example: with the cursor at
                // character 5, a 5-character segment is skipped, while a 6-character one is
                // searched from offset 5.
                if (settings.FindWhere.Contains(item.Type) && (item.Segment.Length > currentPosition.CharPos.Value || item.Segment.Length == 0))
                {
                    FindResult result = FindInSearchableItem(text, settings, item);
                    if (!result.IsNotFound)
                    {
                        return result;
                    }
                }
                // After an item is done the cursor moves to the start of the next item, so only
                // the first item checked in a row can start mid-segment.
                currentPosition = new FindPosition(currentPosition.RowIx, j + 1, CharIndex.Zero, settings.ExpandedTags ? 0 : -1);
            }
            currentPosition = new FindPosition(currentPosition.RowIx + 1, 0, CharIndex.Zero, settings.ExpandedTags ? 0 : -1);
            return FindResult.NotFound;
        }


        /// <summary>
        /// Finds the specified text in a row part.
        /// </summary>
        private FindResult FindInSearchableItem(string text, FindSettings settings, SearchableItem searchableItem)
        {
            var rowIndex = currentPosition.RowIx;
            var searchableIndex = currentPosition.SearchableIndex;

            var searchParams = new SegmentFindParams(segmentSearcher, text, currentPosition.CharPos, currentPosition.ExpandedCharPos, settings.CaseSensitive, settings.MatchType, settings.IsRegex, IsSearchInSource(searchableItem), settings.ExpandedTags, expandedFormatConverter);
            SegmentSearchResult result = searchableItem.Segment.FindInSegment(searchParams);
            if (!result.IsNotFound)
            {
                // A match is rejected when its start lies at or beyond the upper limit, even
                // though the segment search found it.
                FindPosition foundPosition = new FindPosition(rowIndex, searchableIndex, result.Range.Start, result.ExpandedRange.Start);
                if (IsEndReached(foundPosition, settings.UpperLimit))
                {
                    return FindResult.NotFound;
                }
                // The cursor is moved to the end of the match, so searching again from
                // currentPosition begins after it instead of finding it again.
                currentPosition = new FindPosition(rowIndex, searchableIndex, result.Range.End, result.ExpandedRange.IsInvalid
                                                                                                       ? -1
                                                                                                       : result.ExpandedRange.End);
                return new FindResult(searchableItem, new FindPositionRange(rowIndex, searchableIndex, result.Range, result.ExpandedRange));
            }
            currentPosition = new FindPosition(rowIndex, searchableIndex + 1, CharIndex.Zero, settings.ExpandedTags ? 0 : -1);
            return FindResult.NotFound;
        }

        private static bool IsSearchInSource(SearchableItem searchableItem)
        {
            // Comments are searched as if they were on the source side, whatever their Side.
            return searchableItem.Side == SourceOrTargetSide.Source || searchableItem.Type == FindWhereScope.Comment;
        }

        private bool IsEndReached(FindPosition upperLimit)
        {
            return IsEndReached(currentPosition, upperLimit);
        }

        /// <summary>
        /// Positions compare in row, then item, then character order. Example: a limit of row 3,
        /// item 1, character 10 stops a cursor at row 3, item 1, character 10 or at row 3, item 2,
        /// but not at row 3, item 1, character 9. The document-end test reads currentPosition, and
        /// a null limit leaves that test as the only stop.
        /// </summary>
        private bool IsEndReached(FindPosition current, FindPosition upperLimit)
        {
            if (currentPosition.RowIx >= currentDocument.RowCount)
            {
                return true;
            }
            if (upperLimit is null)
            {
                return false;
            }
            if (current.RowIx > upperLimit.RowIx)
            {
                return true;
            }
            if (current.RowIx == upperLimit.RowIx && current.SearchableIndex > upperLimit.SearchableIndex)
            {
                return true;
            }
            if (current.RowIx == upperLimit.RowIx && current.SearchableIndex == upperLimit.SearchableIndex &&
                current.CharPos >= upperLimit.CharPos)
            {
                return true;
            }
            return false;
        }
    }
}
