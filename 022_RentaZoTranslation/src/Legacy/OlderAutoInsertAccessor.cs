using RentaZo.CoreStructures;

namespace RentaZo.Translation.Legacy
{
    /// <summary>
    /// The older not-confirmed translation states that 177's AutoInsertUntilGotoNextController reads and sets (in no part):
    /// the codes 022's controller gives the same states (not confirmed, match inserted, source copied, assembled or MT).
    /// </summary>
    public enum OlderTranslationState : ushort
    {
        Untranslated = 0,
        VeldeViklatedNotConfirmed = 1000,
        PretranslateCopiedSource = 2000,
        MachineTranslatedNotConfirmed = 4000,
    }

    /// <summary>
    /// The older accessor calls of 177's AutoInsertUntilGotoNextController, written from its calls on the current
    /// DocumentAccessor: the row's state, source and match rate are read from the row and its decoration; the match rate and
    /// the several-exact-matches flag, held by the inserted match now, are set through it.
    /// </summary>
    internal static class OlderAutoInsertAccessor
    {
        public static OlderTranslationState GetTranslationState(this DocumentAccessor accessor, int row)
        {
            return (OlderTranslationState)accessor[row].Decoration.TranslationState;
        }

        public static void SetTranslationStateNotConfirmed(this DocumentAccessor accessor, int row, OlderTranslationState state)
        {
            accessor.SetTranslationStateNotConfirmed(row, (ushort)state);
        }

        public static Segment GetSource(this DocumentAccessor accessor, int row)
        {
            return accessor[row].Source;
        }

        public static string GetSourceText(this DocumentAccessor accessor, int row)
        {
            return accessor[row].Source.FinalPlainText;
        }

        public static int GetMatchRate(this DocumentAccessor accessor, int row)
        {
            return accessor[row].Decoration.MatchRate;
        }

        /// <summary>A rate of 0 leaves the row without an inserted match (its rate reads 0).</summary>
        public static void SetMatchRate(this DocumentAccessor accessor, int row, int matchRate)
        {
            InsertedMatch current = accessor[row].Decoration.InsertedMatch;
            accessor.SetInsertedMatch(row, matchRate == 0 ? null : new InsertedMatch(InsertedMatch.MatchTypeFuzzy, accessor[row].Source, accessor[row].Target, "",
                matchRate, 0, current != null && current.MultipleExactMatches, false));
        }

        public static void SetMultipleExactMatches(this DocumentAccessor accessor, int row, bool multiple)
        {
            InsertedMatch current = accessor[row].Decoration.InsertedMatch;
            if (current == null || current.MultipleExactMatches == multiple)
                return;
            accessor.SetInsertedMatch(row, new InsertedMatch(current.MatchType, current.Source, current.Target, current.MatchSource, current.MatchRate,
                current.OriginalMatchRateIfPatched, multiple, current.HitForOriginalSegementVersion));
        }
    }
}
