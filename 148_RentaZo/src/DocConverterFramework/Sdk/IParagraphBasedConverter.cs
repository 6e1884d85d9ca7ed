using System.IO.Abstractions;
using RentaZo.CoreStructures;

namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// Represents the interface for document converters responsible for handling
    /// general paragraph based documents.
    /// </summary>
    public interface IParagraphBasedConverter : IDocumentConverter
    {
        #region methods

        /// <summary>
        /// Exports the translations.
        /// </summary>
        void ExportDocument(System.Collections.Generic.List<TranslatableSection> sections,
            ParagraphBasedDocumentExportInfo docExportInfo, ParagraphBasedConverterConfigBase conig);

        /// <summary>
        /// Imports the document.
        /// </summary>
        /// <returns>Import result</returns>        
        ParagraphBasedImportResult ImportDocument(ParagraphBasedImportOptions pbio, ParagraphBasedConverterConfigBase documentConverterConfigurationBase);

        #endregion
    }
}
