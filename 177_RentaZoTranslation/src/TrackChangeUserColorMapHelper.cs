using System;

using Bridarix.Utils;

using RentaZo.CoreStructures;
using RentaZo.CoreStructures.DocElements.ChangeTracking;

namespace RentaZo.Translation
{
    /// <summary>
    /// Helper class for building the mapping which helps referring to a color by the associated user name.
    /// User color mapping is based on the modification time: the oldest modification gets the 0 index color, the second oldest - 1, etc.
    /// The current user, even if he did not modify, gets the last user index.
    /// Its useful when user change its name, then would be nice to have the same colors for its modifications.
    /// (Track changes color preview itself has different requirements, and uses exact userName-color mapping.)
    /// </summary>
    public class TrackChangeUserColorMapHelper
    {
        /// <summary>
        /// Builds the user color index map in the order of each user last modification time: the oldest modification gets the 0 index color, the second oldest - 1, etc.
        /// The current user has the greatest index (with current time of modification, the greatest value).
        /// </summary>
        public static UsersOrderByEditTime BuildUserIndexMapFromRows(ReadOnlyRowCollection rows, string currentUserName)
        {
            var result = new UsersOrderByEditTime();

            foreach (TranslationRowImpl row in rows)
            {
                addUsersFromSegment(row.Source, result);
                addUsersFromSegment(row.Target, result);
            }

            result.TryAddUserEditTime(currentUserName, new TimeStamp(DateTime.UtcNow));

            result.Sort();

            return result;
        }

        private static void addUsersFromSegment(Segment segment, UsersOrderByEditTime addedUsers)
        {
            var lowLvSegment = (Segment)segment;

            addUsersFromChangeTrackRanges(lowLvSegment.Insertions, addedUsers);
            addUsersFromChangeTrackRanges(lowLvSegment.Deletions, addedUsers);
        }

        private static void addUsersFromChangeTrackRanges(ChangeTrackRange[] changeTrackRanges, UsersOrderByEditTime addedUsers)
        {
            if (changeTrackRanges == null)
                return;
            foreach (var range in changeTrackRanges)
                addedUsers.TryAddUserEditTime(range.Author, range.TimeStamp);
        }
    }
}
