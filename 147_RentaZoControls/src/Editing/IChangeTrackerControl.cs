/*
 * Describes a control whose rows carry tracked changes. It exposes the active row, the row count,
 * a command handler, and the enabled and view states. Callers can test one side of a row for
 * insertions or deletions, jump there, and accept or reject all changes or a range.
 */
using RentaZo.Common;
using RentaZo.Controls.EditBox;
using RentaZo.CoreStructures;

namespace RentaZo.Controls.Editing
{
    public interface IChangeTrackerControl : ISegmentPairSourceControlEx, IEditableControlEx
    {
        int ActiveRowIndex { get; }

        int RowCount { get; }

        IChangeTrackingCommandHandler ChangeTrackingHandler { get; }

        ChangeTrackingEnabledStates ChangeTrackingEnabledState { get; set; }

        TrackChangesViewStates ChangeTrackingViewState { get; set; }

        /// <summary>
        /// A row is addressed by index together with a source or target side, the same pair
        /// JumpToSegment takes, so a caller can test a row and then jump to it with identical
        /// arguments.
        /// </summary>
        bool RowHasInsertionsDeletions(int rowIndex, SourceOrTarget side);

        void JumpToSegment(int rowIndex, SourceOrTarget side);

        bool CanModifyChangeTrackingView { get; }

        void AcceptAll();

        void AcceptRange();

        void RejectAll();

        void RejectRange();

        bool HasSelectedRows { get; }
    }
}
