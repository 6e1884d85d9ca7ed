/*
 * Declares review import actions and the levels of language matching, from exact match to any
 * language.
 */
namespace RentaZo.DocConverters.SDLXLIFF
{
    public enum SDLXLIFFReviewImportType
    {
        Accept,
        Reject,
        Import
    }
    public enum LanguageImportOptions
    {
        ExactLanguageMatch,
        MainLanguageMatch,
        AnyLanguage
    }
}
