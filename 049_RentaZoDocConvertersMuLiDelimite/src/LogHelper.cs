/*
 * Writes two localized warnings through the progress context, each picked by a resource key and
 * filled in with the caller's arguments.
 */
using RentaZo.Common;
using RentaZo.Languages;

namespace RentaZo.DocConverters.MuLiDelimited
{
    internal static class LogHelper
    {
        public static void LogInPlaceTranslationWarning(IProgressContext progressContext, string documentName, string preferredLanguageCode)
        {
            // The preferred language code is turned into its long display name before it becomes a
            // message argument.
            progressContext.LogWarningLocalized(ExceptionMessageSources.RentaZo, "MuLiDelimitedConverter.InPlaceTranslation.PossibleCollidingTranslations.Warning",
                                                documentName, Language.GetLongName(preferredLanguageCode));
        }

        /// <summary>
        /// The cell indices arrive as one preformatted string.
        /// </summary>
        public static void LogNumberTranslationWarning(IProgressContext progressContext, string cellIndices)
        {
            progressContext.LogWarningLocalized(ExceptionMessageSources.RentaZo, "MuLiDelimitedConverter.NumberTranslation.ConversionFailed.Warning",
                                                cellIndices);
        }
    }
}
