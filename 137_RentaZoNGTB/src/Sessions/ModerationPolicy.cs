/*
 * Marks an entry added by a non-moderator to a moderated term base as a new submission pending
 * moderation.
 */
using RentaZo.NGTB.Model;

namespace RentaZo.NGTB.Sessions;

internal static class ModerationPolicy
{
    public static Entry ApplyAddModeration(Entry entry, TermBaseInfo info, SessionUser user)
    {
        // A null user, a moderator, or an unmoderated term base leaves the entry as given.
        if (user is null || user.IsModerator || !info.IsModerated) return entry;
        // The submitter is recorded under their own login name.
        return entry with
        {
            Modifier = string.IsNullOrEmpty(user.Name) ? entry.Modifier : user.Name,
            NeedsModeration = true,
            PendingState = PendingState.NewBorn,
        };
    }
}
