/*
 * Lists the change-tracking commands: toggling, setting the view, accepting or rejecting one
 * change, all changes, or one change followed by a move, plus MoveNext and MovePrev.
 */
using RentaZo.Controls.EditBox;

namespace RentaZo.Controls.Editing
{
    public interface IChangeTrackingCommandHandler
    {
        void ToggleChangeTracking();

        void SetViewState(TrackChangesViewStates state);

        void Accept();

        void AcceptAll();

        void AcceptAndMove();

        void Reject();

        void RejectAll();

        void RejectAndMove();

        void MoveNext();

        void MovePrev();
    }
}
