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
    }
}
