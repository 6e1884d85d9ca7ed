namespace RentaZo.CoreStructures
{
    /// <summary>
    /// Plain byte constants rather than an enum, so callers compare raw bytes; 0 means translation
    /// is still in progress.
    /// </summary>
    public static class TranslationStatus {
        public const byte TranslationInProgress = 0;
        public const byte TranslationFinished = 1;
        public const byte ProofreadingFinished = 2;
        // Named by 022's AutoPropagateController beside TranslationStates.ManuallyConfirmed: a confirmed row state of a
        // newer model (confirmed after a significant change). No row of this model takes it: the value lies between
        // ManuallyConfirmed and Reviewer1Confirmed and is not in TranslationStates, so GetFilteredState never yields it.
        public const ushort ConfirmedSignificantChange = 3100;
    }
}
