using RentaZo.TranslationEnvironment.Common.Numbers;
using System.Collections.Generic;

namespace RentaZo.TranslationEnvironment.Common
{
    /// <summary>
    /// Supplies the number patterns for the QA number checker, selected by target language and
    /// measurement setting.
    /// </summary>
    public interface IQANumberRecognitionPatternStore
    {
        /// <summary>
        /// Returns the list of regex patterns for recognizing numbers for the number checker.
        /// </summary>
        IReadOnlyList<NumberLookupPattern> GetPatterns(string targetLang, string measurements);
    }
}
