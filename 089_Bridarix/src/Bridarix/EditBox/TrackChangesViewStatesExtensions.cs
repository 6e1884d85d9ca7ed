/*
 * Boolean shortcuts over TrackChangesViewStates. Each basic predicate tests for exactly one enum
 * value. The combined check builds on two of those predicates, so callers can ask about a mode
 * without comparing values themselves.
 */
namespace Bridarix.EditBox
{
    public static class TrackChangesViewStatesExtensions
    {
        public static bool ShowChanges(this TrackChangesViewStates state)
        {
            return state == TrackChangesViewStates.ShowChanges;
        }

        public static bool ShowFinal(this TrackChangesViewStates state)
        {
            return state == TrackChangesViewStates.Final;
        }

        public static bool ShowOriginal(this TrackChangesViewStates state)
        {
            return state == TrackChangesViewStates.Original;
        }

        public static bool ShowMinorVersionDiff(this TrackChangesViewStates state)
        {
            return state == TrackChangesViewStates.ShowMinorVersionDiff;
        }

        /// <summary>
        /// True only for ShowChanges or ShowMinorVersionDiff; Final, Original and any other state
        /// give false.
        /// </summary>
        public static bool ShowAnyTypeOfChanges(this TrackChangesViewStates state)
        {
            return state.ShowChanges() || state.ShowMinorVersionDiff();
        }
    }
}
