using RentaZo.TranslationEnvironment.Common;

namespace RentaZo.QA.Checkers.NumberFormatting
{
    internal partial class MissingMeasurementChecker
    {
        /// <summary>
        /// A plain (grouped or ungrouped) number whose value could be read.
        /// </summary>
        private static bool HasNumericValueAndCorrectType(NumberHit hit)
        {
            return hit.NumericValue.HasValue && hit.IsGroupedOrUngrouped;
        }
    }
}
