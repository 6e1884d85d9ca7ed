using System.Collections.Generic;

namespace RentaZo.TranslationEnvironment.Common.Numbers
{
    /// <summary>
    /// Builds recognizers for three uses: QA with explicit patterns, digits only, and editor
    /// lookup.
    /// </summary>
    public interface INumberRecognizerFactory
    {
        INumberRecognizer CreateForQa(IReadOnlyList<NumberLookupPattern> patterns);

        INumberRecognizer CreateForDigits();

        /// <param name="performOnOriginalView">During number lookup from the original view, only the English vars are set,
        /// so we don't set up property settings. performOnOriginalView determines that this function assumes that the lookups happen
        /// from the original view or not.</param>
        INumberRecognizer CreateForLookup(bool performOnOriginalView = false);
    }
}
