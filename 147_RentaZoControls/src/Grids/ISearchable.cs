/*
 * Defines what find and replace need from a searchable view: the search start and selection end
 * positions, segment access, match display, warnings, conversion between grid and find positions,
 * and language codes. ISearchable covers searching; ICustomSearchable adds its own FindNext,
 * IReplaceable adds Replace, and IReplaceableExt extends that with closing an open undo copy.
 */
using System;
using System.Collections.Generic;

using RentaZo.Controls.FindReplace;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.DocElements.SegmentExpandedFormat;

namespace RentaZo.Controls.Grids
{
    public interface ISearchable
    {
        DocumentEditPosition SearchPosition { get; }

        DocumentEditPosition SelectionEndPosition { get; }

        int SearchSegmentCount { get; }

        bool IsEmpty { get; }

        bool CanWrapAround { get; }

        string DisplayName { get; }

        string QualifiedName { get; }

        string FullPath { get; }

        Guid DocumentGuid { get; }

        Segment GetSegmentAtPosition(DocumentEditPosition position);

        Guid MatchAddWarning(DocumentEditPosition position, SegmentCheckInfo warning, bool updateUI);

        void ShowMatch(FindResult position);

        void StartSearch(bool replaceAll, bool markAll);

        void EndOfFindReplaceOperation();

        List<SearchableItem> GetSearchableItems(int rowIx);

        /// <summary>
        /// GridPositionToFindPosition and FindPositionToGridPosition are the two directions of
        /// translation between grid positions and find-engine positions.
        /// </summary>
        FindPosition GridPositionToFindPosition(DocumentEditPosition pos);

        DocumentEditPosition FindPositionToGridPosition(FindPosition pos);

        int RowCount { get; }

        string GetSourceLanguageCode();

        string GetTargetLanguageCode();

        /// <summary>
        /// The flag has a public setter, so callers can both raise it and clear it.
        /// </summary>
        bool FindDataOrPositionChanged { get; set; }
    }

    public interface ICustomSearchable : ISearchable
    {
        FindResult FindNext(string text, FindSettings settings, ISegmentExpandedFormatConverter expandedFormatConverter);
    }

    public interface IReplaceable : ISearchable
    {
        SegmentReplaceResult Replace(DocumentEditPosition pos, ReplaceOptions replaceOptions, ISegmentExpandedFormatConverter expandedFormatConverter);
    }

    public interface IReplaceableExt : IReplaceable
    {
        /// <summary>
        /// first and last default to -1 when a caller leaves them out.
        /// </summary>
        void CloseFullUndoCopyIfOpen(string displayText, bool rowNumberChanged, int first = -1, int last = -1);
    }
}
