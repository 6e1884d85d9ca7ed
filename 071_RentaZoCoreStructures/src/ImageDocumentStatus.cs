/*
 * Stages of an image document, each stored in one byte.
 */
namespace RentaZo.CoreStructures
{
    public enum ImageDocumentStatus : byte
    {
        Imported = 0,
        Transcribed = 1,
        OutForLocalization = 2,
        Localized = 3,
    }
}
