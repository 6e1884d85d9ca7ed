
/*
 * Enumerates the ways LiveDocs data can be held in handoff import settings.
 */
namespace RentaZo.Project.PackageImport.Models.ImportSettings.Handoff
{
    public enum LiveDocsDataTypes
    {
        None,
        Binary,
        Zipped
    }
}
