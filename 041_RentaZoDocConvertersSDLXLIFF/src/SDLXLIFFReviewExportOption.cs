/*
 * Declares two enumerations of options and types for exporting reviews, with members left at
 * default values.
 */
namespace RentaZo.DocConverters.SDLXLIFF
{
    public enum SDLXLIFFReviewExportOption
    {
        None,
        TrackChanged,
        TQA
    }
    public enum SDLXLIFFReviewExportType
    {
        GlobalOptions,
        Final,
        ChangeTracked
    }
}
