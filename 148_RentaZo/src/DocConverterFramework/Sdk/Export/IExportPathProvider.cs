/*
 * Exposes a document's info along with two settable export paths, one general and one for checks.
 */
using RentaZo.CoreStructures;

namespace RentaZo.DocConverterFramework.Sdk.Export
{
    public interface IExportPathProvider
    {
        DocumentInfo DocumentInfo { get; }
        string ExportPath { get; set; }
        string ExportPathForChecks { get; set; }
    }
}
