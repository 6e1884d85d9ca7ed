using RentaZo.MTInterfaces;

namespace RentaZo.TranslationEnvironment.MT.Common
{
    /// <summary>
    /// Holds one provider's translations; the array is shared with the caller, not copied.
    /// </summary>
    public class MTResults
    {
        public readonly string MtProviderId;

        private TranslationResult[] translations { get; set; }
        public TranslationResult[] Translations { get => translations; }

        public MTResults(string mtProvider, TranslationResult[] translations)
        {
            MtProviderId = mtProvider;
            this.translations = translations;
        }

        /// <summary>
        /// Any index outside the array throws IndexOutOfRangeException, and a null array throws as
        /// well.
        /// </summary>
        public TranslationResult GetTranslationAt(int index)
        {
            return translations[index];
        }

        /// <summary>
        /// This method can be used to set AIQE data for translations individually, if MT and the data
        /// estimators are aligned 1-1 for the translations.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="confidence"></param>
        /// <param name="confidenceProvider"></param>
        public void SetAIQEDataForTranslationWithIndex(int index, double confidence, string confidenceProvider)
        {
            // Both values are written straight onto the shared TranslationResult, so the caller's
            // array sees the change.
            translations[index].Confidence = confidence;
            translations[index].ConfidenceProviderName = confidenceProvider;
        }
    }
}
