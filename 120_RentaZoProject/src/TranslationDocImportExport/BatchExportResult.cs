#nullable disable
namespace RentaZo.Project.TranslationDocImportExport
{
    /// <summary>
    /// Describes the type of the result of a Batch Export.
    /// </summary>
    public enum BatchExportResult
    {
        Successful,
        Processing,
        Canceled,
    }
}
