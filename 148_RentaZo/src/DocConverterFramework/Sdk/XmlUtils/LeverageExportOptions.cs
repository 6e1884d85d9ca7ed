/*
 * Holds two independent boolean settings, both false until a caller sets them.
 */
namespace RentaZo.DocConverterFramework.Sdk.XmlUtils
{
    public class LeverageExportOptions
    {
        public bool ExportSourceText { get; set; }
        public bool RemoveExistingPIs { get; set; }
    }
}
