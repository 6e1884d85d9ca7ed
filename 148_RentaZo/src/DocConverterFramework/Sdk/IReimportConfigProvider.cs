/*
 * Declares lookups of import metadata and filter configuration per reimport document match, plus
 * RegisterMe for matches and a Prepare step.
 */
using RentaZo.CoreStructures;
using RentaZo.Common;
namespace RentaZo.DocConverterFramework.Sdk
{
    public interface IReimportConfigProvider
    {
        ImportMetaData GetImportMetaData(DocumentMatchForReimport documentMatchForReimport);
        DocumentConverterConfigurationBase GetFilterConfig(DocumentMatchForReimport documentMatchForReimport);
        void RegisterMe(DocumentMatchForReimport documentMatchForReimport);
        void Prepare();
    }
}
