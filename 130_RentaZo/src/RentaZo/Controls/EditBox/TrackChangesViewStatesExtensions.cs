/*
 * Turns each TrackChangesViewStates value into a yes-or-no test by equality with one member.
 * ShowAnyTypeOfChanges is true for both ShowChanges and ShowMinorVersionDiff.
 */
namespace RentaZo.Controls.EditBox
{
    public static class TrackChangesViewStatesExtensions
    {
        public static bool ShowChanges(this TrackChangesViewStates state) => state == TrackChangesViewStates.ShowChanges;

        public static bool ShowFinal(this TrackChangesViewStates state) => state == TrackChangesViewStates.Final;

        public static bool ShowOriginal(this TrackChangesViewStates state) => state == TrackChangesViewStates.Original;

        public static bool ShowMinorVersionDiff(this TrackChangesViewStates state) => state == TrackChangesViewStates.ShowMinorVersionDiff;

        public static bool ShowAnyTypeOfChanges(this TrackChangesViewStates state) => state.ShowChanges() || state.ShowMinorVersionDiff();
    }
}
